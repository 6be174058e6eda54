/*
 * Converts colors to and from "0x"-prefixed RRGGBB hex strings; alpha is not written, and it reads
 * back as 1.
 */
using UnityEngine;

namespace Altetia.Util
{
	public static class ColorUtil
	{
		public static string ColorToHex(Color _color)
		{
			// Each channel is truncated, not rounded, so 0.5 becomes 127, written as "7F".
			return "0x" + ((int)(_color.r * 255)).ToString ("X2") + ((int)(_color.g * 255)).ToString ("X2") + ((int)(_color.b * 255)).ToString ("X2");
		}

		public static Color HexToColor(string _hex)
		{
			// The first two characters are skipped as the prefix, so the input needs at least
			// eight characters.
			byte r = byte.Parse (_hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse (_hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse (_hex.Substring (6, 2), System.Globalization.NumberStyles.HexNumber);
			return new Color (r / 255f, g / 255f, b / 255f);
		}
	}
}
