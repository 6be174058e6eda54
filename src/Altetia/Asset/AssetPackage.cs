using System;
using System.Collections.Generic;

using Altetia.Data.VO;
using Altetia.Data.Constants;
using Altetia.Enum;
using Altetia.Util;
using Altetia.Core;
using Altetia.Events;

using UnityEngine;

namespace Altetia.Asset
{
	public class AssetPackage : KAbstractDisposable
	{
		// Static Stuff
		public static float EXPIRY_TIME = 2.0f;
		private const int LOG_CHANNEL = KLoggingGroups.GROUP_ASSET_MANAGER;
		
		// Package Variables
		public float BytesLoaded;
		public float BytesTotal;
		public bool AreContentsMerged;
		public LoadableStateEnum State;
		public AssetVOMergeEnum MergeRule;
		
		// Private package variables
		private AssetPackageVO m_DataVO;
		private AssetBundle m_AssetBundle;
		private WWW m_WWW;
		private string m_HostURL;
		private string m_URL;
		private int m_LiveRequests;
		private bool m_IsExpiring;
		private float m_ExpireTimeStamp; // Used in calculating the last live rquest timestamp
		private float m_StartLoadTimeStamp;
		
		// Asset dependent variables
		public event EventHandler<AssetPackageEventArgs> OnLoaded;
		public event EventHandler<AssetPackageEventArgs> OnUnloaded;
		private Dictionary<string, UnityEngine.Object> m_AssetObjs;
		private Dictionary<string, Component> m_AssetComponents;
		private AssetLibraryVO m_AssetLibraryVO; // for logging porpoises

		
		// Public variables
		public AssetPackageVO DataVO
		{
			get { return m_DataVO; }
		}
		
		// Call ID for Wait
		private uint m_WaitID;

		// Constructor
		public AssetPackage(AssetPackageVO _dataVO, AssetLibraryVO _assetLibraryVO)
			: base()
		{
			this.State = LoadableStateEnum.UNLOADED;
			
			this.m_AssetObjs = new Dictionary<string, UnityEngine.Object>();
			this.m_AssetComponents = new Dictionary<string, Component>();
			this.m_DataVO = _dataVO;
			this.m_AssetLibraryVO = _assetLibraryVO;
			this.BytesTotal = this.m_DataVO.BytesTotal;
			
			// The bundle path is platform folder, then key_sizeKey_platform.unity3d. For example,
			// key "ui", size key "hd" and platform "ios" give "ios/ui_hd_ios.unity3d".
			this.m_URL = m_HostURL 		// Host
						+AssetManager.BUNDLE_PLATFORM + "/" 															// Platform
						+this.m_AssetLibraryVO.Key + "_" + this.m_DataVO.SizeKey + "_" + AssetManager.BUNDLE_PLATFORM 	// Library Name
						+".unity3d";
		}
		
		public void Load()
		{
			// Every call counts as a request, even when the package is already loading or loaded.
			// Only the UNLOADED state starts a new load. Counting here also cancels any pending
			// expiry.
			this.IncrementLiveRequests();
			
			// Only if this package's state is unloaded... do we proceed in loading this packaeg
			if (this.State == LoadableStateEnum.UNLOADED)
			{
				Debug.Log("LOADING "+this.m_AssetLibraryVO.Key + " - " + this.m_DataVO.SizeKey);
				this.m_StartLoadTimeStamp = Time.realtimeSinceStartup;
				this.State = LoadableStateEnum.LOADING;
				this.BytesLoaded = 0;
				
				if (!this.m_DataVO.IsInternal)
				{
					Debug.Log("URL IS "+this.m_URL);
					// A cached bundle is reused only when its stored version matches
					// AssetBundleVersion.
					this.m_WWW = WWW.LoadFromCacheOrDownload(m_URL, m_DataVO.AssetBundleVersion);
					UpdateUtil.OnUpdate += HandleWWWOnUpdate;
				}
				else
				{
					// Cancel any earlier completion first so that only one is ever pending.
					UpdateUtil.CancelCall(m_WaitID);
					// Internal packages finish a frame later, so OnLoaded fires after Load
					// returns, as it does on the download path.
					this.m_WaitID = UpdateUtil.CallLaterFrames(1, this.HandleLoadComplete);
				}
			}
		}
		
		public void Unload()
		{
			this.DecrementLiveRequests(); // This will prep for unload if the package does not have any live requests
		}
		
		#region WWW Event Handlers
		private void HandleWWWOnUpdate(object _sender, UpdateEventArgs _args)
		{
			// Progress runs from 0 to 1 and is scaled to bytes. For example, 0.25 * 4000 = 1000.
			this.BytesLoaded = this.m_WWW.progress * this.BytesTotal;
			
			if (this.m_WWW.error != null)
			{
				Log.ETrace("Package Load had the following error when loading from "+this.m_URL+" with AssetBundleVersion "+this.m_DataVO.AssetBundleVersion+": "+this.m_WWW.error, LOG_CHANNEL);
				Log.VTrace("Time Taken: "+(Time.realtimeSinceStartup - this.m_StartLoadTimeStamp), LOG_CHANNEL);
				this.CleanWWW();
				// Back to UNLOADED, so a later Load starts the download again.
				this.State = LoadableStateEnum.UNLOADED;
				this.DecrementLiveRequests();
			}
			else if (this.m_WWW.isDone)
			{
				this.m_AssetBundle = this.m_WWW.assetBundle;
				this.CleanWWW();
				
				// The package is LOADED even if every requester unloaded during the download, so a
				// Load before it expires finds it loaded. Then the decrement keeps the count at 0 and
				// starts expiry, because the bundle is now set.
				this.HandleLoadComplete();
				if (this.m_LiveRequests == 0) // We have to expire this package
					this.DecrementLiveRequests();
			}
		}
		#endregion


		private void HandleLoadComplete()
		{
			this.BytesLoaded = this.BytesTotal;
			this.State = LoadableStateEnum.LOADED;
			Log.VTrace("Time To Load Package "+this.m_AssetLibraryVO.Key + " - " + this.m_DataVO.SizeKey +": "+(Time.realtimeSinceStartup - this.m_StartLoadTimeStamp), LOG_CHANNEL);
			
			EventUtil.NotifyEvent(this.OnLoaded, this, new AssetPackageEventArgs(this));
		}
		
		private void CleanWWW()
		{
			// This is reached from both the finish path and ActualUnload, so it must cope with
			// m_WWW already being null.
			UpdateUtil.OnUpdate -= this.HandleWWWOnUpdate;
			
			if (this.m_WWW != null)
			{
				this.m_WWW.Dispose();
				this.m_WWW = null;
			}
		}
		
		private void IncrementLiveRequests()
		{
			this.m_LiveRequests++;
			
			Log.VTrace("Live Requests for Package: "+this.m_AssetLibraryVO.Key + " - " + this.m_DataVO.SizeKey+" have been incremented to "+this.m_LiveRequests, LOG_CHANNEL);
			
			if (this.m_IsExpiring)
			{
				this.m_IsExpiring = false;
			}
		}
		
		private void DecrementLiveRequests()
		{
			this.m_LiveRequests--;
			
			// Surplus Unload calls cannot push the count below zero, so the next Load starts again
			// from 1.
			if (this.m_LiveRequests < 0)
				this.m_LiveRequests = 0;
			
			Log.VTrace("Live Requests for Package: "+this.m_AssetLibraryVO.Key + " - " + this.m_DataVO.SizeKey+" have been decremented to "+this.m_LiveRequests, LOG_CHANNEL);
			
			// The m_IsExpiring check, and the removal before the add, stop the expiry handler from
			// being subscribed twice, even when a Load and Unload come before its next update.
			if (!this.m_IsExpiring && this.m_LiveRequests == 0) // No more requests.. proceed to unloading
			{
				// An external package with no bundle yet, still downloading or failed, is not
				// expired. An internal package always can be.
				if (this.m_AssetBundle != null || this.m_DataVO.IsInternal) // Only if the package has some loaded assets do we expire the package... otherwise, go none.
				{
					// realtimeSinceStartup ignores timeScale, so pausing the game does not stall
					// expiry.
					this.m_ExpireTimeStamp = Time.realtimeSinceStartup;
					this.m_IsExpiring = true;
					UpdateUtil.OnUpdate -= this.HandleCheckExpiryOnUpdate;
					UpdateUtil.OnUpdate += this.HandleCheckExpiryOnUpdate;
				}
				
			}
		}
		
		#region Expiry Functions
		/// <summary>
		/// Load only clears the flag. This handler removes itself on the next update. If the last
		/// Unload happens at t=10.0 with EXPIRY_TIME 2.0, the unload runs on the first update at or
		/// after t=12.0.
		/// </summary>
		private void HandleCheckExpiryOnUpdate(object _sender, UpdateEventArgs _args)
		{
			// If somewhere down the forloop somebody calls the Load() meaning that we should override it.
			if (!this.m_IsExpiring)
			{
				UpdateUtil.OnUpdate -= this.HandleCheckExpiryOnUpdate;
				return;
			}
			
			// Calculate the amount of time elapsed
			float elapsedTime = Time.realtimeSinceStartup - this.m_ExpireTimeStamp;
			
			// If the elapsed time is greater than the buffer time...
			if (elapsedTime >= EXPIRY_TIME) 
			{
				// Stop expiring this package
				UpdateUtil.OnUpdate -= this.HandleCheckExpiryOnUpdate;
				
				// Actually unload this package
				this.ActualUnload();
			}
		}
		
		/// <summary>
		/// The order matters. Stop the download, cancel the pending completion so OnLoaded cannot
		/// fire after unload, destroy the managed instances, then release the bundle.
		/// </summary>
		private void ActualUnload() // After Expire time... the asset bundle is unloaded properly
		{
			Log.VTrace("Actually Unloading Library: "+this.m_AssetLibraryVO.Key + " - " + this.m_DataVO.SizeKey, LOG_CHANNEL);
			
			// Kill Any Still Loading WWWs
			this.CleanWWW();
			
			// Kill Any existing Call Laters/Tweening that has been asynchronously called
			UpdateUtil.CancelCall(m_WaitID);
			
			// Clean Managed Assets
			foreach (KeyValuePair<string, Component> comp in this.m_AssetComponents)
			{
				GameObject.Destroy(comp.Value.gameObject);
			}
			this.m_AssetComponents.Clear();
			this.m_AssetObjs.Clear();
					
			// If it's not internal, we need to get rid of the asset bundle in memory
			if (!this.m_DataVO.IsInternal && this.m_AssetBundle != null)
			{
				// false keeps objects already loaded from the bundle alive. UnloadUnusedAssets
				// below frees the ones nothing references.
				this.m_AssetBundle.Unload(false);
				this.m_AssetBundle = null;
			}
			
			this.State = LoadableStateEnum.UNLOADED;
			this.BytesLoaded = 0; // Clear the bytes loaded
			
			EventUtil.NotifyEvent(this.OnUnloaded, this, new AssetPackageEventArgs(this));
			Resources.UnloadUnusedAssets(); // Necessary to unload anything that was loaded into memory through this asset bundle
		}
		#endregion
		
		#region Retrieve assets Relevant Functions
		// Calling this method will dish out the AssetVO asked for if the package has been loaded. Get a new copy.. It is recommended that dont abuse this.
		public T GetNewAsset<T>(AssetVO _assetVO) where T: UnityEngine.Object
		{			
			// Internal assets skip the State check and come straight from Resources. The cast
			// throws if the asset is not a T.
			UnityEngine.Object retAsset;
			
			// All internal assets will be loaded from the file structure
			if (this.m_DataVO.IsInternal)
			{
				retAsset = this.GetInternalAsset(_assetVO);
				return (T)retAsset;
			}
			
			// If the package is not loaded... we cannot pass a valid request
			if (this.State != LoadableStateEnum.LOADED)
			{
				Log.ETrace("Trying to load asset with key "+_assetVO.Key+" but the package "+this.m_AssetLibraryVO.Key + " - " + this.m_DataVO.SizeKey+" is not yet loaded!", LOG_CHANNEL);
				return null; // return null for loads that don't work.
			}
			
			retAsset = this.GetExternalAsset(_assetVO);
			return (T)retAsset;
		}
		
		// Calling this method will dish out the one and only managed asset that will be destroyed when the package is unloaded
		public T GetManagedAsset<T>(AssetVO _assetVO) where T: UnityEngine.Object
		{
			// Return the already loaded asset from the dictionary
			if (this.m_AssetObjs.ContainsKey(_assetVO.Key))
				return (T)this.m_AssetObjs[_assetVO.Key];
			
			// A failed lookup stores null under the key, so later calls return null without
			// retrying.
			Log.VTrace("Creating new managed asset for: "+_assetVO.Key, LOG_CHANNEL);
			
			// Get the New asset from the assetbundle
			UnityEngine.Object asset = this.GetNewAsset<UnityEngine.Object>(_assetVO);
			
			// Add to the dic
			this.m_AssetObjs.Add(_assetVO.Key, asset);
			
			return (T)asset;
		}
		
		public T GetNewAssetComponent<T>(AssetVO _assetVO) where T: Component
		{
			UnityEngine.Object asset = this.GetNewAsset<UnityEngine.Object>(_assetVO);

			// Create new object
			GameObject newGO = (GameObject)UnityEngine.Object.Instantiate(asset);
			
			// Return components
			return newGO.GetComponent<T>();
		}
		
		public T GetManagedAssetComponent<T>(AssetVO _assetVO) where T: Component
		{
			// Return already loaded managed asset component
			if (this.m_AssetComponents.ContainsKey(_assetVO.Key))
				return (T)this.m_AssetComponents[_assetVO.Key];
			
			Log.VTrace("Creating new managed asset component for: "+_assetVO.Key, LOG_CHANNEL);

			// Get the raw managed asset
			UnityEngine.Object asset = this.GetManagedAsset<UnityEngine.Object>(_assetVO);

			// Create new object
			GameObject newGO = (GameObject)UnityEngine.Object.Instantiate(asset);
			
			// Make it uncollectable by the assetbundler
			UnityEngine.Object.DontDestroyOnLoad(newGO);
			
			// Parent it to the manager
			newGO.transform.parent = AssetManager.Instance.ManagedAssetsHolder;

			// Cache it to components
			T comp = newGO.GetComponent<T>();
			// Cached so that ActualUnload can destroy this GameObject. Repeat calls return the
			// same component.
			this.m_AssetComponents.Add(_assetVO.Key, comp);
			
			// Return components
			return comp;

		}
		
		// For getting assets, this takes precedence. This just grabs the asset out of the path
		private UnityEngine.Object GetInternalAsset(AssetVO _assetVO)
		{
			// Path to load
			string fullPath = PathConstants.APP_INTERNAL_LIBRARY_PATH+"/"+this.m_AssetLibraryVO.Key+"/"+this.m_DataVO.SizeKey+"/"+_assetVO.Path;
			
			// Resources.Load takes a path relative to a Resources folder, without file extension.
			UnityEngine.Object retAsset = Resources.Load(fullPath);
			
			if (retAsset != null)
			{
				return retAsset;
			}

			Log.ETrace("Asset with key "+_assetVO.Key+" cannot be found at path "+fullPath, LOG_CHANNEL);
			return null;
		}
		
		// For getting asets, this only activates only the asset bundle loaded is not from an internal path.
		private UnityEngine.Object GetExternalAsset(AssetVO _assetVO)
		{
			// Path to load
			string fullPath = _assetVO.Path;
			
			UnityEngine.Object retAsset = this.m_AssetBundle.Load(fullPath);
			
			if (retAsset != null)
			{
				return retAsset;
			}

			Log.ETrace("Asset with key "+_assetVO.Key+" cannot be found at path "+fullPath, LOG_CHANNEL);
			return null;
		}
		#endregion
		
		#region Disposal Methods
		// Null it all!
		// Not really needed since this will be null'ed via packages in the asset library
		protected override void DisposeManaged ()
		{
			// Unsubscribe first so a pending expiry cannot run ActualUnload again on a disposed
			// package.
			UpdateUtil.OnUpdate -= this.HandleCheckExpiryOnUpdate;
			this.ActualUnload();
			UpdateUtil.CancelCall(m_WaitID);
			
			this.m_DataVO = null;
			this.m_AssetBundle = null;
			this.m_WWW = null;
			this.m_AssetObjs = null;
			this.m_AssetComponents = null;
			this.m_AssetLibraryVO = null;
			
			
			this.OnLoaded = null;
			this.OnUnloaded = null;
			
			
			base.DisposeManaged ();
		}
		#endregion
	}
}
