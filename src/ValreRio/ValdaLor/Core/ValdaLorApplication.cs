/*
 * Configures the application on top of the KApplication base. It sets the logging level and asset
 * thresholds, then the build number and 2D toolkit platform before the base initialisation runs.
 * Once the base reports its internals ready, it sets up the UI camera, the UI manager with its
 * layers, and the locale, audio and interaction managers, all stored in AppContent statics, and
 * then loads user settings. The preloader runs one frame later: it starts tracking, sends a
 * start-up event with device details, initialises in-app purchases and shows the splash view.
 * Order matters: the UI and interaction managers read the camera set by InitCameras, and
 * UserSettings.Load uses the audio manager.
 */
using UnityEngine;
using System.Collections.Generic;
using Altetia.Core;
using ValreRio.ValdaLor.Data;
using Altetia.Display;
using Altetia.LocalData.Data;
using Altetia.Util;
using Altetia.UI;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Data.Constants;
using Altetia.Audio;
using Altetia.Interaction;
using ValreRio.ValdaLor.AR;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.Core
{
	[UIRequiredLibrary( "LibraryUI" )]
	
	public class ValdaLorApplication : KApplication {
		
		#region Public Methods
		/** 
	     * 
	     * KApplication override methods
	     *
	     * */
		
		protected override void InitLogging()
		{
			Log.SetVerbosity(Log.LoggingLevel.VERBOSE);
		}

		/** 
	     * 
	     * KApplication override methods
	     *
	     * */
		
		protected override void InitStatics()
		{
			SetThreshold2XAssets( 1440 );
			SetThreshold4XAssets( 8192 );
		}
		
		/** 
	     * 
	     * KApplication override methods
	     *
	     * */
		protected override void Init()
		{
			this.InitBuildNumber();
			// Runs before base.Init, so the toolkit platform is already chosen when the base
			// initialisation proceeds.
			this.InitTK2D();
			
			base.Init();
		}
		
		protected override void OnAppInternalsInitialized()
		{
			this.InitCameras();
			this.InitUIManager();
			this.InitLocaleManager();
			this.InitAudioManager();
			this.InitInteractionManager();
			UserSettings.Load();			
			// Deferred by one frame with CallLaterFrames rather than run inside this callback.
			UpdateUtil.CallLaterFrames(1, this.InitPreloader);
		}

		private void InitBuildNumber()
		{
			AppContent.BUILD_NUMBER = Altetia.Plugins.BuildNumber.BuildNumberPlugin.GetBuildNumber();
		}
		
		private void InitTK2D()
		{
			// Maps the asset size to the toolkit platform name; any other value leaves
			// CurrentPlatform unchanged.
			switch(ASSET_SIZE)
			{
				case Altetia.Enum.AssetSizeEnum.SIZE_1X:
					tk2dSystem.CurrentPlatform = "1x";
					break;
				case Altetia.Enum.AssetSizeEnum.SIZE_2X:
					tk2dSystem.CurrentPlatform = "2x";
					break;
				case Altetia.Enum.AssetSizeEnum.SIZE_4X:
					tk2dSystem.CurrentPlatform = "4x";
					break;
			}
		}
		
		private void InitCameras()
		{
			
			// Stores the camera in AppContent in the same statement, so later init steps read it
			// from there.
			tk2dCamera cam2d = AppContent.CAMERA_2D_UI =
				GameObject.FindWithTag("Camera2DUI").GetComponent<tk2dCamera>();
			
			// If the tagged object has no tk2dCamera, only an error is logged, and later steps
			// that read AppContent.CAMERA_2D_UI get null.
			if(cam2d != null)
			{
				Object.DontDestroyOnLoad(cam2d);
				CameraAnchorManager.Instance.CreateAnchors(cam2d.camera);
			}
			else
			{
				Log.ETrace("tk2dCamera with tag Camera2DUI was not found.", LoggingConstants.GROUP_APP_STARTUP);
			}
			
		}
		
		private void InitUIManager()
		{
			Log.VTrace("Init UI Manager", LoggingConstants.GROUP_APP_STARTUP);
			// Binds the UI manager named "MAIN" to the UI camera, then adds eight named layers,
			// each with its depth taken from UIConstants.
			UIManager uiManager = AppContent.UI_MANAGER = UIManager.Create( "MAIN", AppContent.CAMERA_2D_UI.camera );
			
			uiManager.AddLayer( "VIEW",
								UIConstants.DEPTH_VIEW,
								null);
			
			uiManager.AddLayer( "MODAL",
								UIConstants.DEPTH_MODAL,
								null);
			
			uiManager.AddLayer( "UPPER_MODAL",
							    UIConstants.DEPTH_UPPER_MODAL,
							    null);
			
			uiManager.AddLayer( "HUD",
							    UIConstants.DEPTH_HUD,
							    null);
			
			uiManager.AddLayer( "UPPER_HUD",
							    UIConstants.DEPTH_UPPER_HUD,
							    null);
			
			uiManager.AddLayer( "PROMPT",
							    UIConstants.DEPTH_PROMPT,
							    null);
			
			uiManager.AddLayer( "TUTORIAL",
							    UIConstants.DEPTH_TUTORIAL,
							    null);
			
			uiManager.AddLayer( "ERROR",
							    UIConstants.DEPTH_ERROR,
							    null);
		}
		
		private void InitLocaleManager()
		{
			Log.VTrace("Init Locale Manager", LoggingConstants.GROUP_APP_STARTUP);
			AppContent.LOCALE_MANAGER = new Altetia.Locale.LocaleManager();
		}
		
		private void InitAudioManager()
		{
			Log.VTrace("Init Audio Manager", LoggingConstants.GROUP_APP_STARTUP);
			AppContent.AUDIO_MANAGER = AudioManager.Create();
		}
		
		private void InitInteractionManager()
		{
			Log.VTrace("Init Interaction Manager", LoggingConstants.GROUP_APP_STARTUP);
			InteractionManager interactionManager = AppContent.INTERACTION_MANAGER = InteractionManager.Instance;
			// UI input is ray-cast in 2D from the UI camera and limited to the "UIInput" layer
			// mask.
			interactionManager.AddCamera(	AppContent.CAMERA_2D_UI.camera,
											InteractionManager.CameraRayCastType.TYPE_2D,
											LayerMaskUtil.Create( "UIInput" ) );
		}
		
		private void InitPreloader()
		{	
            TrackingManager.Instance.Init();
            Dictionary<string, string> timeEventDefaultParameters = new Dictionary<string, string>();
            timeEventDefaultParameters.Add( "ScreenWidth", Screen.width.ToString() );
            timeEventDefaultParameters.Add( "ScreenHeight", Screen.height.ToString() );
            // Carries the platform string chosen in InitTK2D, such as "2x".
            timeEventDefaultParameters.Add( "AssetPack", tk2dSystem.CurrentPlatform );
            timeEventDefaultParameters.Add( "DeviceModel", SystemInfo.deviceModel );
            timeEventDefaultParameters.Add( "DeviceName", SystemInfo.deviceName );
            timeEventDefaultParameters.Add( "DeviceSystemMemory", SystemInfo.systemMemorySize.ToString() );
            timeEventDefaultParameters.Add( "DeviceGraphicsMemory", SystemInfo.graphicsMemorySize.ToString() );
            TrackingManager.Instance.TrackEvent( "APP_START_UP", timeEventDefaultParameters );
            
			ValreRio.ValdaLor.Utils.IAPManager.InitIAP();
			// Builds the Android splash view from "SplashViewAndroid" and shows it through the UI
			// manager.
			AppContent.UI_MANAGER.Show<ValreRio.ValdaLor.UI.Views.AndroidSplashView>(
				Altetia.UI.UIFactory.Create<ValreRio.ValdaLor.UI.Views.AndroidSplashView>("SplashViewAndroid"),false);
		}

		#endregion
		
		#region DISPOSE
        /// <summary>
        /// Both dispose overrides only forward to the base class.
        /// </summary>
        protected override void DisposeManaged()
		{
			base.DisposeManaged();
		}
		
		protected override void DisposeUnmanaged()
		{
			base.DisposeUnmanaged();
		}
		#endregion
	}
}
