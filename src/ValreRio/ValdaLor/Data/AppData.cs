/*
 * Acts as a static hub for the app. It holds a set of Action events, each with a Dispatch method
 * that invokes it only when something is subscribed, and global flags for mute, tutorial, in-app
 * purchase state and the purchase pop-up, which UserSettings loads and saves. Senders call a
 * Dispatch method and listeners subscribe to the matching event, so neither needs a reference to
 * the other. ToggleMute flips the mute flag, plays a toggle sound, reports the change, applies it
 * to audio and saves settings. UserSettings joins P1 to P3 into the value it passes to
 * LocalDataUtil.
 */
using UnityEngine;
using Altetia.UI;
using Altetia.UIControl.Button;
using System;
using Altetia.Util;
using Altetia.ARExtend;
using Altetia.Asset;
using Altetia.Display;
using Altetia.Audio;
using ValreRio.ValdaLor.Game;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.Data
{
	public class AppData 
	{		
		public static Action OnBackToMenu;
		public static Action OnNewGame;
		
		public static Action OnCaptureComplete;
		public static Action OnCaptureStartCountdown;
		public static Action OnCaptureStopCountdown;
		public static Action OnGameEnabled;
		public static Action OnGameDisabled;
		public static Action OnDestroyActiveGame;
		public static Action OnPlayInComplete;
		/// <summary>
		/// CamFeed subscribes to this after a capture so that a dispatch resets it for another
		/// capture.
		/// </summary>
		public static Action OnReCapture;
		
		public static Action OnPlayGame;
		
		public static Action OnStartGame;
		public static Action OnResetGame;
		public static Action OnRestartGame;
		public static Action OnJewelCollision;
		public static Action OnJumpLeftCollision;
		public static Action OnJumpRightCollision;
		public static Action OnKartEnable;
		public static Action OnKartDisable;
		
		public static Action OnShowInstructions;
		
		public static Action OnIAPFlowComplete;

		public static bool IS_MUTED = false;
		public static bool HAS_SEEN_TUTORIAL = false;
		public static bool IS_IAP_CONTENT_UNLOCKED = false;
		/// <summary>
		/// UserSettings never stores this flag and sets it to false on every load.
		/// </summary>
		public static bool IS_IAP_IN_PROGRESS = false;
		public static bool HAS_SEEN_IAP_POPUP = false;
				
		public static Action OnShowingARHelp;
		public static Action OnDismissARHelp;
		
		/// <summary>
		/// Each Dispatch method checks for null because invoking an Action with no subscribers
		/// throws; subscribers run in the order they were added, and one that throws stops the
		/// rest.
		/// </summary>
		public static void DispatchBackToMenu()
		{
			if( OnBackToMenu != null )
			{
				OnBackToMenu();
			}
		}
		
		public static void DispatchNewGame()
		{
			if( OnNewGame != null )
			{
				OnNewGame();
			}
		}
		
		public static void DispatchCaptureComplete()
		{
			if( OnCaptureComplete != null )
			{
				OnCaptureComplete();
			}
		}
		
		public static void DispatchCaptureStartCountdown()
		{
			if( OnCaptureStartCountdown != null )
			{
				OnCaptureStartCountdown();
			}
		}
		public static void DispatchCaptureStopCountdown()
		{
			if( OnCaptureStopCountdown != null )
			{
				OnCaptureStopCountdown();
			}
		}
		
		public static void DispatchGameEnabled()
		{
			if( OnGameEnabled != null )
			{
				OnGameEnabled();
			}
		}
		
		public static void DispatchGameDisabled()
		{
			if( OnGameDisabled != null )
			{
				OnGameDisabled();
			}
		}
		
		public static void DispatchDestroyActiveGame()
		{
			if( OnDestroyActiveGame != null )
			{
				OnDestroyActiveGame();
			}
		}
		
		public static void DispatchPlayInComplete()
		{
			if( OnPlayInComplete != null )
			{
				OnPlayInComplete();
			}
		}
		
		public static void DispatchReCapture()
		{
			if( OnReCapture != null )
			{
				OnReCapture();
			}
		}
		
		public static void DispatchPlayGame()
		{
			if( OnPlayGame != null )
			{
				OnPlayGame();
			}
		}
		
		public static void DispatchStartGame()
		{
			if( OnStartGame != null )
			{
				OnStartGame();
			}
		}
		
		public static void DispatchResetGame()
		{
			if( OnResetGame != null )
			{
				OnResetGame();
			}
		}
		
		public static void DispatchRestartGame()
		{
			if( OnRestartGame != null )
			{
				OnRestartGame();
			}
		}
		
		public static void DispatchJewelCollision()
		{
			if( OnJewelCollision != null )
			{
				OnJewelCollision();
			}
		}
		
		public static void DispatchJumpLeftCollision()
		{
			if( OnJumpLeftCollision != null )
			{
				OnJumpLeftCollision();
			}
		}
		
		public static void DispatchJumpRightCollision()
		{
			if( OnJumpRightCollision != null )
			{
				OnJumpRightCollision();
			}
		}
		
		public static void DispatchKartEnable()
		{
			if( OnKartEnable != null )
			{
				OnKartEnable();
			}
		}
		
		public static void DispatchKartDisable()
		{
			if( OnKartDisable != null )
			{
				OnKartDisable();
			}
		}
		
		public static void DispatchShowInstructions()
		{
			if( OnShowInstructions != null )
			{
				OnShowInstructions();
			}
		}
		
		public static void DispatchIAPFlowComplete()
		{
			if( OnIAPFlowComplete != null )
			{
				OnIAPFlowComplete();
			}
		}
		
		public static void DispatchOnShowingARHelp()
		{
			if( OnShowingARHelp != null )
			{
				OnShowingARHelp();
			}
		}
		
		public static void DispatchOnDismissARHelp()
		{
			if( OnDismissARHelp != null )
			{
				OnDismissARHelp();
			}
		}
		
		public static void ToggleMute()
		{
			if(IS_MUTED)
			{
				// The clip is chosen from the state before the flip: muted plays uiMusicToggleOff,
				// unmuted plays uiMusicToggleOn, and it plays before the new mute state is applied
				// below.
				AppContent.AUDIO_MANAGER.Play( MusicLibrary.instance.uiMusicToggleOff, 1, 0 );
			}
			else
			{
				AppContent.AUDIO_MANAGER.Play( MusicLibrary.instance.uiMusicToggleOn, 1, 0 );
			}
			
			IS_MUTED = !IS_MUTED;
			
			if(IS_MUTED)
			{
				TrackingManager.Instance.TrackEvent( "APP_TOGGLE_VOLUME_OFF" );
				// Looped effects are stopped explicitly because PlayLoopedSFX checks the mute flag
				// only when it starts a clip.
				MusicLibrary.instance.StopCurrentLoopedSFX();
			}
			else
			{
				TrackingManager.Instance.TrackEvent( "APP_TOGGLE_VOLUME_ON" );
			}

			// Same call that UserSettings.Load makes at start-up, here with the new flag.
			AppContent.AUDIO_MANAGER.SetGroupIsMuted( -1, IS_MUTED );
			
			// Saved at once so the mute choice survives a restart.
			UserSettings.Save();
		}
		
		/// <summary>
		/// Load and Save both use P1 + P2 + P3, so a file saved with one set of values is read with
		/// whatever values these hold at load time.
		/// </summary>
		public static string P1 = "KEY_P1";
		public static string P2 = "KEY_P2";
		public static string P3 = "KEY_P3";


	}
}
