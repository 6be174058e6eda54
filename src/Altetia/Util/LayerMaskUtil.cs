using UnityEngine;

namespace Altetia.Util
{
	public static class LayerMaskUtil
	{
		/// <summary>
		/// A mask with the bit of each named layer set.
		/// </summary>
		public static LayerMask Create(params string[] _layerNames)
		{
			LayerMask mask = new LayerMask();
			foreach (string layerName in _layerNames)
			{
				mask.value |= 1 << LayerMask.NameToLayer(layerName);
			}

			return mask;
		}
	}
}
