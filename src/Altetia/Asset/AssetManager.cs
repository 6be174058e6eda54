using System;
using System.Collections.Generic;

using UnityEngine;

using Altetia.Core;
using Altetia.Data;
using Altetia.Data.Constants;
using Altetia.Data.VO;
using Altetia.Enum;
using Altetia.Events;
using Altetia.Util;

namespace Altetia.Asset
{
	/// <summary>
	/// Lazily created singleton holding the registered library VOs, one AssetLibrary per key, and a
	/// global key-to-Asset lookup filled as packages load and emptied as they unload.
	/// </summary>
	public class AssetManager : KAbstractDisposable
	{
		#region Static Vars
		// singleton
		private static AssetManager sz_instance;
		// bundling platform
		private static string sz_bundlePlatform;
		#endregion

		#region Member Vars
		// store Assets in a big lookup
		private Dictionary<string, Asset> m_GlobalAssetsLookup;
		// look up AssetLibraryVOs by key
		private Dictionary<string, AssetLibraryVO> m_GlobalAssetLibraryVOLookup;
		// keep a list of AssetLibraries
		private Dictionary<string, AssetLibrary> m_GlobalAssetLibraryLookup;
		// size fallback list
		private string[] m_SizeFallback;
		// managed asset holder
		private Transform m_ManagedAssetsHolder;
		#endregion

		#region Constructor
		private AssetManager() : base()
		{
			// initing this, as there is no default value
			m_GlobalAssetsLookup = new Dictionary<string, Asset>();
			m_GlobalAssetLibraryVOLookup = new Dictionary<string, AssetLibraryVO>();
			m_GlobalAssetLibraryLookup = new Dictionary<string, AssetLibrary>();

			// make a holder for assets
			GameObject assetHolder = new GameObject();
			assetHolder.name = "[Managed Assets Holder]";
			m_ManagedAssetsHolder = assetHolder.transform;
			// throw it somewhere sufficiently obscure
			m_ManagedAssetsHolder.position = new Vector3(-1000000.0f, -1000000.0f, -1000000.0f);
			// don't destroy it when a new scene comes along
			GameObject.DontDestroyOnLoad(assetHolder);

			DetermineBundlePlatform();
		}
		#endregion

		#region Public Methods

		public event EventHandler OnCachingPrepped;

		/// <summary>
		/// Created lazily on first access; this also makes the holder object and sets
		/// BUNDLE_PLATFORM, which stays null until then.
		/// </summary>
		public static AssetManager Instance
		{
			get
			{
				if(sz_instance == null)
				{
					sz_instance = new AssetManager();
				}

				return sz_instance;
			}
		}


		public static string BUNDLE_PLATFORM
		{
			get
			{
				return sz_bundlePlatform;
			}
		}
		#endregion

		#region Getters/Setters
		public Transform ManagedAssetsHolder
		{
			get
			{
				return m_ManagedAssetsHolder;
			}
		}

		public string[] SizeFallback
		{
			get
			{
				return m_SizeFallback;
			}
			set
			{
				// Set-once: a second assignment throws, but assigning null leaves it open to being
				// set again.
				if(m_SizeFallback != null)
				{
					throw new Exception("The Size Fallback list can only be set once!");
				}

				m_SizeFallback = value;
			}
		}
		#endregion

		#region Private Methods
		// determine which bundle platform to serve
		private void DetermineBundlePlatform()
		{
			// Editors get the Android bundles; any platform not listed leaves the bundle platform
			// null.
			switch(Application.platform)
			{
				case RuntimePlatform.Android:
					sz_bundlePlatform = "Android";
					break;
				
				case RuntimePlatform.BB10Player:
					sz_bundlePlatform = "Blackberry";
					break;
				
				case RuntimePlatform.IPhonePlayer:
					sz_bundlePlatform = "iOS";
					break;
				
				case RuntimePlatform.OSXPlayer:
				case RuntimePlatform.WindowsPlayer:
				case RuntimePlatform.OSXWebPlayer:
				case RuntimePlatform.OSXDashboardPlayer:
				case RuntimePlatform.WindowsWebPlayer:
				case RuntimePlatform.LinuxPlayer:
				case RuntimePlatform.MetroPlayerX86:
				case RuntimePlatform.MetroPlayerX64:
				case RuntimePlatform.MetroPlayerARM:
				case RuntimePlatform.WP8Player:
					sz_bundlePlatform = "Desktop";
					break;

				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
					sz_bundlePlatform = "Android";
					break;
			}
		}
		#endregion

		#region Libraries Methods
		/// <summary>
		/// Registers a library VO by key; a later VO with the same key replaces the earlier one
		/// rather than throwing.
		/// </summary>
		public void AddAssetLibraryVO(AssetLibraryVO _vo)
		{
			// delete the existing entry if there is one. You get one shot at this.
			if(m_GlobalAssetLibraryVOLookup.ContainsKey(_vo.Key))
			{
				m_GlobalAssetLibraryVOLookup.Remove(_vo.Key);
			}
			m_GlobalAssetLibraryVOLookup.Add(_vo.Key, _vo);
		}

		public void PrepCaching()
		{
			// check for cache ready state
			UpdateUtil.OnUpdate += HandleOnPrepCachingProgress;
		} 

		private void HandleOnPrepCachingProgress(object _sender, UpdateEventArgs _args)
		{
			if(Caching.ready)
			{
				UpdateUtil.OnUpdate -= HandleOnPrepCachingProgress;
				
				// notify
				EventUtil.NotifyEvent(OnCachingPrepped, this);
			}
		}

		public void WipeCache()
		{
			// Clears Unity's cache of downloaded bundles.
			Caching.CleanCache();
		}

		// return a AssetLibrary based on an AssetLibraryVO. If there is one with the matching key, return that
		// otherwise, make one. Only ever one per key, please.
		internal AssetLibrary GetOrCreateAssetLibrary(AssetLibraryVO _vo)
		{
			// set up this Library
			AssetLibrary lib;
			// One AssetLibrary per key; a second VO with a registered key gets the existing
			// library, built from the first VO.
			if(!m_GlobalAssetLibraryLookup.ContainsKey(_vo.Key))
			{
				// not there, make one
				lib = new AssetLibrary(_vo);
				m_GlobalAssetLibraryLookup.Add(_vo.Key, lib);
			}
			else
			{
				// there already? Why not reuse it
				lib = m_GlobalAssetLibraryLookup[_vo.Key];
			}

			return lib;
		}
		#endregion

		#region Manifests and Libraries
		// this is the inital load for the ManifestsVO. It reads from Resources, and throws an exception if the file does not exist
		public ManifestsVO LoadDefaultManifestsVO()
		{
			TextAsset textAsset = Resources.Load<TextAsset>(PathConstants.DEFAULT_MANIFESTS_PATH);
			
			if(textAsset != null)
			{			
				ManifestsVO vo = new ManifestsVO();
				vo.Serialization.DeserializeFromJSONString(textAsset.text);
			
				return vo;
			}
			// Only reached when the text asset is missing from Resources; a malformed file fails
			// inside the deserializer instead.
			throw new Exception("Couldn't load " + PathConstants.DEFAULT_MANIFESTS_PATH + " from Resources. Did you run the Altetia > Assets > Update Asset Manifest and Libraries?");
		}

		// load up the *default* config, as this takes care of the lookup for which platform to serve
		public void AddDefaultAssetLibraryVOs(ManifestsVO _vo)
		{
			foreach(KeyValuePair<string, string> kvpair in _vo.ManifestResourceLocations)
			{
				// Throws on the first missing catalogue; catalogues read before it stay
				// registered.
				TextAsset textAsset = Resources.Load<TextAsset>(kvpair.Value);

				if(textAsset != null)
				{
					AssetLibraryVO libVo = new AssetLibraryVO();
					libVo.Serialization.DeserializeFromJSONString(textAsset.text);

					AddAssetLibraryVO(libVo);
				}
				else
				{
					throw new Exception("Couldn't load " + kvpair.Value + " from Resources. Did you run the Altetia > Assets > Update Asset Manifest and Libraries?");
				}
			}
		}
		#endregion

		// get the Asset
		private Asset GetAsset(string _key)
		{
			if(!m_GlobalAssetsLookup.ContainsKey(_key))
			{
				Log.ETrace("Asset with key " + _key + " does not exist in the global lookup!");
				return null;
			}

			return m_GlobalAssetsLookup[_key];
		}
		
		// return a new instance of the Asset. Needs to know the Asset's type
		public T GetNewAsset<T>(string _key) where T : UnityEngine.Object
		{
			Asset asset = GetAsset(_key);

			// GetAsset returns null for an unknown key, so every getter here throws
			// NullReferenceException on a key that is not loaded.
			return asset.Package.GetNewAsset<T>(asset.DataVO);
		}

		// grab a component from an Asset
		public T GetNewAssetComponent<T>(string _key) where T : Component
		{
			Asset asset = GetAsset(_key);

			return asset.Package.GetNewAssetComponent<T>(asset.DataVO);
		}

		// get a managed instance
		public T GetManagedAsset<T>(string _key) where T : UnityEngine.Object
		{
			// Get Asset
			Asset asset = GetAsset(_key);

			// instantiate it
			return asset.Package.GetManagedAsset<T>(asset.DataVO);
		}

		// get a managed instance
		public T GetManagedAssetComponent<T>(string _key) where T : Component
		{
			// Get Asset
			Asset asset = GetAsset(_key);
			
			// instantiate it
			return asset.Package.GetManagedAssetComponent<T>(asset.DataVO);
		}

		#region Library Loading
		// load an AssetLibrary from a registered Library Key
		public AssetLibraryLoader LoadLibrary(string _assetLibraryKey, AssetVOMergeEnum _mergeRule = AssetVOMergeEnum.ERROR)
		{
			// Wraps the single key so it follows the same lookup and throw rules as the list
			// overload.
			List<string> keys = new List<string>();
			keys.Add(_assetLibraryKey);
			return LoadLibraries(keys, _mergeRule);
		}

		// load an AssetLibrary from an AssetLibraryVO
		public AssetLibraryLoader LoadLibrary(AssetLibraryVO _assetLibraryVO, AssetVOMergeEnum _mergeRule = AssetVOMergeEnum.ERROR)
		{
			List<AssetLibraryVO> vos = new List<AssetLibraryVO>();
			vos.Add(_assetLibraryVO);
			return LoadLibraries(vos, _mergeRule);
		}

		// load AssetLibraries from registered Library Keys. If a key hasn't been registered with AssetManager.AddAssetLibraryVO, there will be an exception
		public AssetLibraryLoader LoadLibraries(List<string> _assetLibraryKeys, AssetVOMergeEnum _mergeRule = AssetVOMergeEnum.ERROR)
		{
			List<AssetLibraryVO> vos = new List<AssetLibraryVO>();

			int i;
			int max;
			AssetLibraryVO libVO;
			string key;

			max = _assetLibraryKeys.Count;
			for(i = 0; i < max; i++)
			{
				key = _assetLibraryKeys[i];
				
				// Keys are all checked before anything loads; one unregistered key throws and no
				// library in the list is loaded.
				if(!m_GlobalAssetLibraryVOLookup.ContainsKey(key))
				{
					throw new Exception("Tried to get AssetLibraryVO with key " + key + 
					                    " but it doesn't exist. Did you add it with AssetManager.Instance.AddAssetLibraryVO?");
				}
				
				libVO = m_GlobalAssetLibraryVOLookup[key];
				vos.Add(libVO);
			}

			return LoadLibraries(vos, _mergeRule);
		}

		// load a bunch of AssetLibraries and return a Loader for progress
		public AssetLibraryLoader LoadLibraries(List<AssetLibraryVO> _assetLibraryVOs, AssetVOMergeEnum _mergeRule = AssetVOMergeEnum.ERROR)
		{
			// make a loader
			AssetLibraryLoader loader = new AssetLibraryLoader();
			loader.AddVOs(_assetLibraryVOs);
			loader.OnComplete += HandleOnLibraryLoaderComplete;

			// get the libraries
			List<AssetLibrary> libs = loader.AssetLibraries;
			int max = libs.Count;
			int i;
			AssetLibrary lib;
			List<AssetPackage> packages;
			int numPackages;
			int j;
			AssetPackage package;
			for(i = 0; i < max; i++)
			{
				// lib
				lib = libs[i];

				// attach a listener to merge the new Assets with the lookup when the lib is done
				packages = lib.AssetPackages;
				numPackages = packages.Count;
				for(j = 0; j < numPackages; j++)
				{
					// package merge config
					package = packages[j];
					package.MergeRule = _mergeRule;

					package.OnLoaded += HandleOnPackageLoaded;
				}
			}
			// Handlers are attached before Load starts, so a package that reports loaded during
			// this call is still merged.
			loader.Load();

			return loader;
		}


		// make the Assets available to manager when the package is loaded
		private void HandleOnPackageLoaded(object _sender, AssetPackageEventArgs _args)
		{
			AssetPackage package = _args.Package;
			// this shouldn't ever get called again. Unregister for safety
			package.OnLoaded -= HandleOnPackageLoaded;
			package.OnUnloaded += HandleOnPackageUnloaded;

			// don't load more than once
			if(!package.AreContentsMerged)
			{
				// add everything to the AssetManager lookup
				MergeAssetVOsIntoGlobalLookup(package);
				// mark as done to prevent a subsequent load from registering this step twice
				package.AreContentsMerged = true;
			}
		}

		private void HandleOnPackageUnloaded(object _sender, AssetPackageEventArgs _args)
		{
			AssetPackage package = _args.Package;
			package.OnUnloaded -= HandleOnPackageUnloaded;

			// Only a package whose contents were merged removes its keys, so unloading a package
			// that never merged leaves other packages' entries alone.
			if(package.AreContentsMerged)
			{
				RemoveAssetVOsFromGlobalLookup(package.DataVO.Manifest);
				package.AreContentsMerged = false;
			}
		}

		private void HandleOnLibraryLoaderComplete(object _sender, AssetLibraryLoaderEventArgs _args)
		{
			// Unhooks itself so a finished loader keeps no reference back to this manager.
			_args.Loader.OnComplete -= HandleOnLibraryLoaderComplete;
		}

		// registers the AssetVOs in an AssetPackage globally so they can be accessed via AssetManager
		private void MergeAssetVOsIntoGlobalLookup(AssetPackage _package)
		{
			List<AssetVO> assets = _package.DataVO.Manifest;
			AssetVOMergeEnum mergeRule = _package.MergeRule;

			int i = 0;
			int max = assets.Count;
			for(i = 0; i < max; i++)
			{
				AssetVO vo = assets[i];

				bool doAdd = true;
				string voKey = vo.Key;
				// already there? Apply the merge rule
				if(m_GlobalAssetsLookup.ContainsKey(voKey))
				{
					switch(mergeRule)
					{
						case AssetVOMergeEnum.IGNORE:
							doAdd = false;
							break;

						case AssetVOMergeEnum.OVERWRITE:
							// watch out! Thar be leaks!
							Asset theOldAsset = m_GlobalAssetsLookup[voKey];
							m_GlobalAssetsLookup.Remove(voKey);
							theOldAsset.Dispose();
							break;

						// Any rule other than IGNORE or OVERWRITE falls to ERROR and throws
						// mid-loop; entries already added from this manifest stay in the lookup
						// and the package is not marked as merged.
						default:
						case AssetVOMergeEnum.ERROR:
							doAdd = false; 
							throw new Exception("Trying to add Asset with Key " + voKey + " but it already exists!");
					}
				}

				if(doAdd)
				{
					Asset newAsset = new Asset();
					newAsset.DataVO = vo;
					newAsset.Package = _package;

					// Under OVERWRITE the old Asset is removed from the lookup and disposed before
					// the new one is added below, so Add never meets a duplicate key.
					m_GlobalAssetsLookup.Add(voKey, newAsset);
				}
			}
		}

		// remove assets from the lookup when the package is unloaded
		private void RemoveAssetVOsFromGlobalLookup(List<AssetVO> _assets)
		{
			int i = 0;
			int max = _assets.Count;
			for(i = 0; i < max; i++)
			{
				AssetVO vo = _assets[i];
				Asset asset;
				// Only the entries this package added leave the lookup: a key it skipped under IGNORE,
				// or that a later OVERWRITE took, belongs to another package (or to none, once that
				// one is unloaded) and stays as it is.
				if(m_GlobalAssetsLookup.TryGetValue(vo.Key, out asset) && asset.DataVO == vo)
				{
					m_GlobalAssetsLookup.Remove(vo.Key);
				}
				vo.Dispose();
			}
		}
		#endregion

		protected override void DisposeManaged()
		{
			// Unhooks the polling in case disposal happens before the cache became ready.
			UpdateUtil.OnUpdate -= HandleOnPrepCachingProgress;

			OnCachingPrepped = null;

			base.DisposeManaged();
		}

		protected override void DisposeUnmanaged()
		{
			base.DisposeUnmanaged();
		}
	}
}
