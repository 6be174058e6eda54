/*
 * Asset helpers: a settable multiplier, a cast, cloning an asset to read one component, and
 * stripping resolution and clone tags from names.
 */
using System.Text.RegularExpressions;
using UnityEngine;

namespace Altetia.Util
{
	public static class AssetUtil
	{
		/// <summary>
		/// Removes every "1X", "2X", "4X" and "(Clone)", so "Button2X(Clone)" becomes "Button".
		/// </summary>
		static readonly Regex sz_AssetNameStripper = new Regex("(1X|2X|4X|\\(Clone\\))");

		public static float ASSET_MULTIPLIER { get; set; }

		public static T ConvertObjToType<T>(object _obj) where T : Object
		{
			return (T)_obj;
		}

		public static T ExtractComponent<T>(UnityEngine.Object _obj) where T : UnityEngine.Component
		{
			// Instantiates a copy of the asset, which stays in the scene; the cast requires the
			// asset to be a GameObject.
			GameObject container = (GameObject)GameObject.Instantiate(_obj);
			return container.GetComponent<T>();
		}

		public static string StripAssetName(string _assetName)
		{
			return sz_AssetNameStripper.Replace(_assetName, string.Empty);
		}
	}
}
