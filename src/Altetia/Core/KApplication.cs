/*
 * Holds the app-wide startup sequence and lifecycle state. The constructor runs fixed internal
 * setup (logging level, size thresholds, screen-based asset size) and then the overridable Init
 * chain, whose last step asks AssetManager to prep caching. When that event arrives, the default
 * manifests and the libraries named by UIRequiredLibraryAttribute on the concrete type are loaded,
 * and the loader's completion calls OnAppInternalsInitialized. Focus, pause, quit and asset size
 * live in static fields that every reader shares, and the lifecycle methods forwarded by the
 * scaffold raise the matching static events.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Altetia.Asset;
using Altetia.Data.Constants;
using Altetia.Data.VO;
using Altetia.Enum;
using Altetia.UI;
using Altetia.Util;
using UnityEngine;

namespace Altetia.Core
{
    public class KApplication : KAbstractDisposable
    {
        /// <summary>
        /// These two values are the longer screen side, in pixels, at which 2X and then 4X assets
        /// begin; InitStatics sets them and InitPlatform reads them.
        /// </summary>
        private static int sz_threshold2XAssets;
        private static int sz_threshold4XAssets;

        private static bool sz_hasFocus;
        private static bool sz_isPaused;
        private static bool sz_isQuitting;

        private static AssetSizeEnum sz_AssetSize;

        private List<string>        m_RequiredLibraryNames;
        private AssetLibraryLoader  m_LibraryLoader;


        public static event EventHandler OnAppPaused;
        public static event EventHandler OnAppResumed;
        public static event EventHandler OnAppGainedFocus;
        public static event EventHandler OnAppLostFocus;
        public static event EventHandler OnAppQuitting;

        public static int THRESHOLD_2X_ASSETS
        {
            get { return sz_threshold2XAssets; }
        }

        public static int THRESHOLD_4X_ASSETS
        {
            get { return sz_threshold4XAssets; }
        }

        public static bool HAS_FOCUS
        {
            get { return sz_hasFocus; }
        }

        public static bool IS_PAUSED
        {
            get { return sz_isPaused; }
        }

        public static bool IS_QUITTING
        {
            get { return sz_isQuitting; }
        }

        public static AssetSizeEnum ASSET_SIZE
        {
            get { return sz_AssetSize; }
        }



        /// <summary>
        /// Init and the InitX steps are virtual and are called from here, so a subclass's overrides
        /// run before that subclass's own constructor body and can't rely on fields it sets.
        /// </summary>
        public KApplication()
        {
            InternalInit();
            Init();
        }

        private void InternalInit()
        {
            // This is lower down as possible to init, but before we hit the layers that leverage log
            // and output because we always want to get the right level of output.
            Log.SetVerbosity(Log.LoggingLevel.INFO);
            Log.VTrace("Internal Init", KLoggingGroups.GROUP_APP_STARTUP);

            // The order matters: InitStatics sets the thresholds that InitPlatform compares
            // against, and the asset-size fallback in Init reads the size that InitPlatform picks.
            // If an override of InitStatics skips the setters, both thresholds are 0 on a fresh
            // start and every screen lands in SIZE_4X.
            InitLogging();
            InitStatics();
            InitPlatform();
        }

        protected virtual void Init()
        {
            Log.VTrace("Init", KLoggingGroups.GROUP_APP_STARTUP);

            InitTweenEngine();
            InitAssetSizeFallback();
            InitAssetManager();
        }

        protected virtual void InitLogging()
        {
            Log.VTrace("Init Logging", KLoggingGroups.GROUP_APP_STARTUP);
        }

        protected virtual void InitStatics()
        {
            Log.VTrace("Init Statics", KLoggingGroups.GROUP_APP_STARTUP);

            SetThreshold2XAssets(768);
            SetThreshold4XAssets(1536);
        }

        protected virtual void InitPlatform()
        {
            Log.VTrace("Init Platform", KLoggingGroups.GROUP_APP_STARTUP);

            // The longer screen side decides the tier, so rotating the screen does not change it.
            // Example: 1024x768 gives 1024, which is not below 768 but is below 1536, so the tier
            // is 2X with multiplier 2; 640x480 gives 1X and 2048x1536 gives 4X.
            int size = Screen.width >= Screen.height ? Screen.width : Screen.height;

            if (size < THRESHOLD_2X_ASSETS)
            {
                AssetUtil.ASSET_MULTIPLIER  = 1.0f;
                sz_AssetSize                = AssetSizeEnum.SIZE_1X;
            }
            else if (size < THRESHOLD_4X_ASSETS)
            {
                AssetUtil.ASSET_MULTIPLIER  = 2.0f;
                sz_AssetSize                = AssetSizeEnum.SIZE_2X;
            }
            else
            {
                AssetUtil.ASSET_MULTIPLIER  = 4.0f;
                sz_AssetSize                = AssetSizeEnum.SIZE_4X;
            }

            Log.ITrace("Screen Dimensions are Width: " + Screen.width + " Height: " + Screen.height, KLoggingGroups.GROUP_APP_STARTUP);
            Log.ITrace("Current Platform is " + sz_AssetSize, KLoggingGroups.GROUP_APP_STARTUP);
        }

        protected virtual void InitTweenEngine()
        {
            Log.VTrace("Init Tween Engine", KLoggingGroups.GROUP_APP_STARTUP);

            Holoville.HOTween.HOTween.Init(true, false, false);
        }

        protected virtual void InitAssetSizeFallback()
        {
            Log.VTrace("Init Asset Size Fallback", KLoggingGroups.GROUP_APP_STARTUP);

            // Each array puts the size-specific key before "SizeCommon"; if sz_AssetSize matches
            // none of the three branches, SizeFallback is left unchanged.
            if (sz_AssetSize == AssetSizeEnum.SIZE_1X)
            {
                AssetManager.Instance.SizeFallback = new string[] { "Size1X", "SizeCommon" };
            }
            else if (sz_AssetSize == AssetSizeEnum.SIZE_2X)
            {
                AssetManager.Instance.SizeFallback = new string[] { "Size2X", "SizeCommon" };
            }
            else if (sz_AssetSize == AssetSizeEnum.SIZE_4X)
            {
                AssetManager.Instance.SizeFallback = new string[] { "Size4X", "SizeCommon" };
            }
        }

        protected void InitAssetManager()
        {
            Log.VTrace("Init Asset Manager", KLoggingGroups.GROUP_APP_STARTUP);
            
            AssetManager assetManager = AssetManager.Instance;

            // The handler is attached before PrepCaching is called, so an event raised during that
            // call is still heard.
            assetManager.OnCachingPrepped += HandleOnCachingPrepped;
            assetManager.PrepCaching();
        }

        private void HandleOnCachingPrepped(object _sender, System.EventArgs _e)
        {
            Log.VTrace("Caching is now prepped", KLoggingGroups.GROUP_APP_STARTUP);

            //at this point we know AssetManager is Ready for anything we throw at it, but nothing
            //has been loaded yet, because we need to execute other actions: (1) load our manifests (2) Our Internal lib mainly
            
            AssetManager.Instance.OnCachingPrepped -= HandleOnCachingPrepped;
            
            //load the default main manifest provided by the framework that points to other manifests
            ManifestsVO manifestsVO = AssetManager.Instance.LoadDefaultManifestsVO();
            
            //add the default AssetLibraries that may exist in a manifest in the project
            AssetManager.Instance.AddDefaultAssetLibraryVOs(manifestsVO);
            
            //now build our list of Libraries we need to load automatically (mainly the InternalLibrary)
            m_RequiredLibraryNames = new List<string>();
            // Attributes are read from GetType(), the runtime subclass, so a derived application
            // declares its required libraries by marking its own class. With no attributes, an
            // empty list is passed to LoadLibraries.
            UIRequiredLibraryAttribute[] libraryAttributes = (UIRequiredLibraryAttribute[]) Attribute.GetCustomAttributes(GetType(), typeof(UIRequiredLibraryAttribute));
            
            for (int i = 0; i < libraryAttributes.Length; i++)
            {
                m_RequiredLibraryNames.Add(libraryAttributes[i].LibraryKey);
            }
            
            m_LibraryLoader = AssetManager.Instance.LoadLibraries(m_RequiredLibraryNames, AssetVOMergeEnum.ERROR);
            m_LibraryLoader.OnComplete += HandleLibraryLoaderOnComplete;
        }

        private void HandleLibraryLoaderOnComplete(object _sender, Events.AssetLibraryLoaderEventArgs _args)
        {
            OnAppInternalsInitialized();
        }

        /// <summary>
        /// Overrides should call this base method, because it is what detaches the completion
        /// handler from the loader.
        /// </summary>
        protected virtual void OnAppInternalsInitialized()
        {
            m_LibraryLoader.OnComplete -= HandleLibraryLoaderOnComplete;
        }

        public void OnApplicationFocus(bool hasFocus)
        {
            // The static flag is set before the event is raised, so handlers that read HAS_FOCUS
            // see the new value; pause and quit below follow the same order.
            sz_hasFocus = hasFocus;

            Log.ITrace("App Focus Status Changed, Has Focus? " + sz_hasFocus, KLoggingGroups.GROUP_LIFE_CYCLE);

            if (hasFocus)
            {
                EventUtil.NotifyEvent(OnAppGainedFocus, this);
            }
            else
            {
                EventUtil.NotifyEvent(OnAppLostFocus, this);
            }
        }

        public void OnApplicationPause(bool isPaused)
        {
            sz_isPaused = isPaused;

            Log.ITrace("App Pause Status Changed, Is Paused? " + sz_isPaused, KLoggingGroups.GROUP_LIFE_CYCLE);

            if (isPaused)
            {
                EventUtil.NotifyEvent(OnAppPaused, this);
            }
            else
            {
                EventUtil.NotifyEvent(OnAppResumed, this);
            }
        }

        public void OnApplicationQuit()
        {
            Log.ITrace("App Is Now Quitting", KLoggingGroups.GROUP_LIFE_CYCLE);

            sz_isQuitting = true;
            EventUtil.NotifyEvent(OnAppQuitting, this);
        }

        /// <summary>
        /// The thresholds are static, so setting them from any instance changes the tiers used by
        /// every later InitPlatform call.
        /// </summary>
        protected void SetThreshold2XAssets(int threshold)
        {
            sz_threshold2XAssets = threshold;
        }

        protected void SetThreshold4XAssets(int threshold)
        {
            sz_threshold4XAssets = threshold;
        }

        protected override void DisposeManaged()
        {
            if (m_LibraryLoader != null)
            {
                m_LibraryLoader.Unload();
                m_LibraryLoader.Dispose();
                m_LibraryLoader = null;
            }

            m_RequiredLibraryNames  = null;

            // Clearing the static events drops every subscriber across the app, including ones
            // attached by other objects, and a new KApplication starts with none.
            OnAppPaused             = null;
            OnAppResumed            = null;
            OnAppGainedFocus        = null;
            OnAppLostFocus          = null;
            OnAppQuitting           = null;
        }

        protected override void DisposeUnmanaged()
        {
            
        }
    }
}
