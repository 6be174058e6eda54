using UnityEngine;
using System.Collections.Generic;
using Altetia.Core;

namespace Altetia.UI
{
	/// <summary>
	/// Holds the named UI layers and hands screen loaders their manager before they load.
	/// </summary>
	public class UIManager : KMonoBehaviour
	{
		private Camera m_Camera;
		private Dictionary<string, UILayer> m_Layers = new Dictionary<string, UILayer>();

		public static UIManager Create(string _id, Camera _camera)
		{
			GameObject go = new GameObject();
			go.name = "[UI Manager] - " + _id;
			DontDestroyOnLoad(go);

			UIManager manager = go.AddComponent<UIManager>();
			manager.m_Camera = _camera;

			return manager;
		}

		/// <summary>
		/// A null camera means the manager's camera.
		/// </summary>
		public UILayer AddLayer(string _id, float _zValue, Camera _camera)
		{
			UILayer layer = UILayer.Create(_id, _zValue, _camera == null ? m_Camera : _camera);
			layer.transform.parent = CachedTransform;
			m_Layers.Add(_id, layer);

			return layer;
		}

		public UILayer GetLayer(string _id)
		{
			return m_Layers[_id];
		}

		public void ClearLayer(string _id)
		{
			GetLayer(_id).Show(null);
		}

		public UILoader<T> Show<T>(UILoader<T> _loader, bool _forceShow = false, string _forcedLayer = null) where T : AbstractUI
		{
			_loader.SharePendingUIInfo(this, _forceShow, _forcedLayer);

			return _loader.Load();
		}
	}
}
