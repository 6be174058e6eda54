/*
 * Wraps UILoader construction for an asset key and optional data; the non-generic overload types
 * the loaded screen as AbstractUI.
 */
using UnityEngine;
using Altetia.UI;
using Altetia.Asset;
using Altetia.Enum;

namespace Altetia.UI {
	public static class UIFactory {					
		public static UILoader<T> Create<T>(string _assetKey, object _data = null) where T : AbstractUI
		{	
			return new UILoader<T>(_assetKey, _data);
		}

		public static UILoader<AbstractUI> Create(string _assetKey, object _data = null)
		{	
			return new UILoader<AbstractUI>(_assetKey, _data);
		}
	}
}
