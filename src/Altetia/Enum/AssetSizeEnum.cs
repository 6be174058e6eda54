/*
 * Size multipliers whose values are the scale factors one, two and four.
 */
using System;
namespace Altetia.Enum{
	public enum AssetSizeEnum {
		SIZE_1X = 1,
		SIZE_2X = 2,
		SIZE_4X = 4		
	}
}
