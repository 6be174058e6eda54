/*
 * Asks localeManager to set the same key on every tk2dTextMesh under gameObject, inactive ones
 * included, with a null third argument.
 */
using UnityEngine;
using Altetia.Util;
using Altetia.Locale;

namespace Altetia.Util
{
	public static class LocaleUtil
	{
		public static void SetTextOnChildren(GameObject gameObject, string key, LocaleManager localeManager)
		{
			tk2dTextMesh[] labels = gameObject.GetComponentsInChildren<tk2dTextMesh>(true);
			int iIndex = 0;
			int iLength = labels.Length;
			for(iIndex=0;iIndex<iLength;iIndex++)
			{
				tk2dTextMesh label = labels[iIndex];
				localeManager.SetText(key, label, null);
			}
		}
	}
}
