/*
 * Loads a screen's asset libraries, then instantiates the screen and hands it to its layer. The
 * constructor collects library keys from UIRequiredLibraryAttribute on T, and the chaining methods
 * add keys and handlers. SharePendingUIInfo must supply the UIManager before loading completes,
 * since the completion handler uses it to choose the layer. After the screen goes to UILayer.Show,
 * OnComplete fires; the loader disposes itself when its screen is disposed, unloading its
 * libraries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Altetia.UI;
using Altetia.Asset;
using Altetia.Events;
using Altetia.Util;
using Altetia.Core;
using Altetia.Enum;

namespace Altetia.UI
{
	public class UILoader<T> : KAbstractDisposable where T : AbstractUI
	{		
		private List<string> m_RequiredLibraryNames;
		private AssetLibraryLoader m_LibraryLoader;
		
		private string m_AssetKey;
		private object m_Data;
		private T m_UIInstance;
		public T UIInstance 
		{ 
			get { return m_UIInstance; } 
		}
		
		private string m_ForcedLayer;
		
		private UIManager m_UIManager;
		private bool m_ShouldForceShow;
		
		public UILoader(string _assetKey, object _data = null)
		{
			m_AssetKey = _assetKey;
			m_Data = _data;
			
			m_RequiredLibraryNames = new List<string>();
			
			// With no attributes on T the array is empty and the list starts empty.
			UIRequiredLibraryAttribute[] reqs = (UIRequiredLibraryAttribute[])Attribute.GetCustomAttributes(typeof(T), typeof(UIRequiredLibraryAttribute));
			for (int i = 0, len = reqs.Length; i < len; ++i)
			{
				m_RequiredLibraryNames.Add(reqs[i].LibraryKey);
			}
		}
		
		public event EventHandler<AssetProgressEventArgs> OnProgress;
		public event EventHandler<UILoaderEventArgs<T>> OnComplete;
		
		public UILoader<T> AddRequiredAssetLibrary(string _key)
		{
			m_RequiredLibraryNames.Add(_key);
			return this;
		}
		
		public UILoader<T> AddProgressEventHandler(EventHandler<AssetProgressEventArgs> _onProgressChanged)
		{
			OnProgress += _onProgressChanged;
			return this;
		}
		
		public UILoader<T> AddCompleteEventHandler(EventHandler<UILoaderEventArgs<T>> _onComplete)
		{
			OnComplete += _onComplete;
			return this;
		}
		
		internal void SharePendingUIInfo(UIManager _uiManager, bool _shouldForceShow, string _forcedLayer)
		{
			m_UIManager = _uiManager;
			m_ShouldForceShow = _shouldForceShow;
			m_ForcedLayer = _forcedLayer;
		}

		internal UILoader<T> Load()
		{
			m_LibraryLoader = AssetManager.Instance.LoadLibraries(m_RequiredLibraryNames, AssetVOMergeEnum.ERROR);
			m_LibraryLoader.OnProgress += HandleLibraryLoaderOnProgress;
			m_LibraryLoader.OnComplete += HandleLibraryLoaderOnComplete;
			
			return this;
		}
		
		private void HandleLibraryLoaderOnProgress(object _sender, AssetProgressEventArgs _args)
		{
			EventUtil.NotifyEvent(OnProgress, this, _args);
		}
		
		private void HandleLibraryLoaderOnComplete(object _sender, AssetLibraryLoaderEventArgs _args)
		{
			// Detached so no further progress reaches this loader's subscribers.
			m_LibraryLoader.OnProgress -= HandleLibraryLoaderOnProgress;
			m_LibraryLoader.OnComplete -= HandleLibraryLoaderOnComplete;
			
			m_UIInstance = AssetManager.Instance.GetNewAssetComponent<T>(m_AssetKey);
			m_UIInstance.OnDisposing += HandleUIInstanceOnDisposing;
			
			// Kept inactive so Start, and with it the layer's swap, waits until ConstructActiveUI
			// enables it.
			m_UIInstance.gameObject.SetActive(false);

			m_UIInstance.InitData(m_Data);
			// Throws when the screen class lacks UILayerAttribute, before any layer is chosen.
			m_UIInstance.InitDefaultLayer();
			
			// A forced layer, when given, overrides the attribute's name.
			string activeLayer = m_ForcedLayer == null ? m_UIInstance.DefaultLayer : m_ForcedLayer;
			UILayer layer = m_UIManager.GetLayer(activeLayer);
			// Show may destroy this instance at once if its type is already active and forcing is
			// off; OnComplete still fires.
			layer.Show(m_UIInstance, m_ShouldForceShow);

			EventUtil.NotifyEvent(OnComplete, this, new UILoaderEventArgs<T>(this));
		}
		
		private void HandleUIInstanceOnDisposing(object _sender, UIEventArgs _args)
		{
			// The loader lives as long as its screen; disposing it unloads the libraries it
			// loaded.
			Dispose();
		}
		
		protected override void DisposeManaged()
		{
			Debug.Log("BEING DISPOSED " + m_AssetKey);

			OnComplete = null;
			OnProgress = null;

			if (m_LibraryLoader != null)
			{
				m_LibraryLoader.Unload();
				m_LibraryLoader.Dispose();
				m_LibraryLoader = null;
			}

			m_RequiredLibraryNames = null;
			
			m_Data = null;
			
			base.DisposeManaged();
		}
	}
}
