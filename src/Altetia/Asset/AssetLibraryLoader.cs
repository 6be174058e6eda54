using System;
using System.Collections.Generic;
using Altetia.Core;
using Altetia.Data.VO;
using Altetia.Enum;
using Altetia.Events;
using Altetia.Util;

namespace Altetia.Asset
{
	/// <summary>
	/// Loads the packages of its libraries and reports progress as a share of their bytes. Progress
	/// and completion are checked on each update tick, so OnComplete never fires inside Load, even
	/// when everything is loaded already.
	/// </summary>
	public class AssetLibraryLoader : KAbstractDisposable
	{
		private List<AssetLibrary> m_AssetLibraries = new List<AssetLibrary>();
		private bool m_IsLoaded;

		public event EventHandler<AssetProgressEventArgs> OnProgress;
		public event EventHandler<AssetLibraryLoaderEventArgs> OnComplete;

		public List<AssetLibrary> AssetLibraries { get { return m_AssetLibraries; } }

		public void AddVOs(List<AssetLibraryVO> _vos)
		{
			for (int i = 0; i < _vos.Count; i++)
			{
				m_AssetLibraries.Add(AssetManager.Instance.GetOrCreateAssetLibrary(_vos[i]));
			}
		}

		public void Load()
		{
			m_IsLoaded = true;
			foreach (AssetLibrary lib in m_AssetLibraries)
			{
				foreach (AssetPackage package in lib.AssetPackages)
				{
					package.Load();
				}
			}
			UpdateUtil.OnUpdate += HandleOnUpdate;
		}

		/// <summary>
		/// Lets go of the packages that Load asked for; only after a Load.
		/// </summary>
		public void Unload()
		{
			UpdateUtil.OnUpdate -= HandleOnUpdate;
			if (!m_IsLoaded)
			{
				return;
			}
			m_IsLoaded = false;
			foreach (AssetLibrary lib in m_AssetLibraries)
			{
				foreach (AssetPackage package in lib.AssetPackages)
				{
					package.Unload();
				}
			}
		}

		private void HandleOnUpdate(object _sender, UpdateEventArgs _args)
		{
			float loaded = 0f;
			float total = 0f;
			bool isDone = true;
			foreach (AssetLibrary lib in m_AssetLibraries)
			{
				foreach (AssetPackage package in lib.AssetPackages)
				{
					loaded += package.BytesLoaded;
					total += package.BytesTotal;
					isDone &= package.State == LoadableStateEnum.LOADED;
				}
			}

			// Packages that give no size count as nothing until all are done.
			EventUtil.NotifyEvent(OnProgress, this, new AssetProgressEventArgs(total > 0f ? loaded / total : (isDone ? 1f : 0f)));

			if (isDone)
			{
				UpdateUtil.OnUpdate -= HandleOnUpdate;
				EventUtil.NotifyEvent(OnComplete, this, new AssetLibraryLoaderEventArgs(this));
			}
		}

		protected override void DisposeManaged()
		{
			UpdateUtil.OnUpdate -= HandleOnUpdate;

			OnProgress = null;
			OnComplete = null;
			m_AssetLibraries = null;

			base.DisposeManaged();
		}
	}
}
