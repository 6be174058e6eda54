/*
 * Formatting for integers with thousands separators and for durations in seconds shown as
 * HH:MM:SS.
 */
namespace Altetia.Util
{
	using UnityEngine;
	
	public static class FormatUtil
	{
		public static string FormatIntWithCommas(int _value)
		{
			string strValue = _value.ToString ();
			int iIndex = 0;
			int iLength = strValue.Length;
			int iSignLength = _value < 0 ? 1 : 0;
			// For -1234567: length 8 and sign 1 give (8-1-1)/3 = 2 commas. Inserts at 5, then at
			// 2, give "-1,234,567". Each insert goes left of earlier ones, so indices from the
			// original length stay valid.
			int iNumCommas = (iLength - iSignLength - 1) / 3;
			
			for(iIndex = 1; iIndex <= iNumCommas; iIndex ++)
			{
				strValue = strValue.Insert(iLength - (iIndex * 3), ",");
			}
			
			return strValue;		
		}

		public static string FormatTimeHHMMSSFromSeconds(float _seconds)
		{
			// 3725.9 s gives 1 h, 2 min, 5 s, shown as "01:02:05". Fractions are floored, and
			// hours of 100 or more print in full.
			int iHours = Mathf.FloorToInt (_seconds / 3600);
			int iMinutes = Mathf.FloorToInt ((_seconds - iHours * 3600) / 60);
			int iSeconds = Mathf.FloorToInt (_seconds - iHours * 3600 - iMinutes * 60);
			
			string strValue = string.Empty;
			
			strValue = (iHours < 10 ? "0" + iHours : iHours.ToString()) + ":";
			strValue += (iMinutes < 10 ? "0" + iMinutes : iMinutes.ToString()) + ":";
			
			strValue += iSeconds < 10 ? "0" + iSeconds : iSeconds.ToString();
			
			
			return strValue;
		}
	}
}
