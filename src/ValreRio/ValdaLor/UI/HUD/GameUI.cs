/*
 * Drives the in-game HUD over the AR view: a rotate slider, recapture, menu, help and audio
 * buttons, an AR help prompt and a 3-2-1-Go countdown. Init hides the game controls, centres the
 * slider and subscribes to static AppData events and button events. Those events then switch the
 * controls on and off as the game is enabled or disabled, a capture countdown starts or stops, a
 * capture completes, or AR help is shown or dismissed. The recapture handler is attached when a
 * capture completes or AR help is dismissed, and it detaches itself when pressed. The menu button
 * tears down the listeners and tweens and returns to MainView, and backPressed halts any countdown
 * still in flight.
 */
using UnityEngine;

using System.Collections.Generic;

using Altetia.Events;
using Altetia.Interaction;
using Altetia.UI;
using Altetia.UIControl;
using Altetia.UIControl.Button;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

using ValreRio.ValdaLor;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Game;
using ValreRio.ValdaLor.AR;
using ValreRio.ValdaLor.UI.Views;
using ValreRio.ValdaLor.UI.Control.Slider;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.UI.HUD
{
	[UILayer("HUD")]
	[UIRequiredLibrary("LibraryCameraUIAssets")]
	[UIRequiredLibrary("LibraryCommonUIAssets")]
	public class GameUI : AbstractUI
	{
		//Player Rotate Slider
		[SerializeField] private Slider rotateSlider;
		
		//instructions prompt
		[SerializeField] private GameObject helpAr;
		
		//Game Intro Countdown 3-2-1-Go
		[SerializeField] private tk2dSprite countDownOne;
		[SerializeField] private tk2dSprite countDownTwo;
		[SerializeField] private tk2dSprite countDownThree;
		
		//controls
		[SerializeField] private KSimpleButton recaptureBtn;
		[SerializeField] private KSimpleButton menuBtn;
		[SerializeField] private KSimpleButton helpBtn;
		[SerializeField] private ToggleButton audioBtn;

		//SFX
		[SerializeField] private AudioClip sfxCoundown;
		[SerializeField] private AudioClip sfxCoundownGo;
		
		//flag used to stop the countdown once back is pressed
		private bool backPressed;

		public override void Init()
		{
			base.Awake ();

			backPressed = false;
			
			// The toggle's "on" state mirrors the muted flag, so the button starts out matching
			// the stored audio setting.
			audioBtn.IsOn = AppData.IS_MUTED;
			
			rotateSlider.gameObject.SetActive(false);
			this.recaptureBtn.gameObject.SetActive(false);
			this.helpBtn.gameObject.SetActive(false);
			this.countDownOne.gameObject.SetActive(false);
			this.countDownTwo.gameObject.SetActive(false);
			this.countDownThree.gameObject.SetActive(false);
			
			// 0.5 is the slider centre, which OnRotateChange maps to no offset from the model's
			// initial yaw.
			rotateSlider.SetPercentage(0.5f);
			
			AddListeners();
		}
		
		/// <summary>
		/// The recapture button is not subscribed here. Its handler is attached only in
		/// HandleOnCaptureComplete or HandleOnDismissARHelp.
		/// </summary>
		private void AddListeners()
		{
			Debug.Log("GameUI::AddListeners()");
			
			AppData.OnShowingARHelp += HandleOnShowARHelp;
			AppData.OnDismissARHelp += HandleOnDismissARHelp;
			
			this.menuBtn.OnPressed += this.HandleOnClosePressed;
			AppData.OnCaptureComplete += this.HandleOnCaptureComplete;
			
			audioBtn.OnToggled += this.OnAudioToggled;
			
			helpBtn.OnPressed += this.HandleHelpBtnOnPressed;
			
			this.rotateSlider.OnPercentageChange += this.OnRotateChange;
			
			AppData.OnGameEnabled += OnGameEnabled;
			AppData.OnGameDisabled += OnGameDisabled;
			AppData.OnCaptureStopCountdown += HandleOnCaptureStopCountdown;
			AppData.OnCaptureStartCountdown += HandleOnCaptureStartCountdown;
			
			audioBtn.EnableToggle();
		}
		
		/// <summary>
		/// Runs from both the close handler and DisposeManaged, so it can run twice. Removing a
		/// delegate that is no longer attached is a no-op in C#, so the second run has no effect.
		/// </summary>
		private void RemoveListeners()
		{
			Debug.Log("GameUI::RemoveListeners()");
			
			AppData.OnShowingARHelp -= HandleOnShowARHelp;
			AppData.OnDismissARHelp -= HandleOnDismissARHelp;
			
			AppData.OnCaptureStopCountdown -= HandleOnCaptureStopCountdown;
			AppData.OnCaptureStartCountdown -= HandleOnCaptureStartCountdown;
			
			this.menuBtn.OnPressed -= this.HandleOnClosePressed;
			this.recaptureBtn.OnPressed -= this.HandleOnRecapturePressed;
			this.helpBtn.OnPressed -= this.HandleHelpBtnOnPressed;
			
			AppData.OnCaptureComplete -= this.HandleOnCaptureComplete;

			audioBtn.OnToggled -= this.OnAudioToggled;
			this.rotateSlider.OnPercentageChange -= this.OnRotateChange;
			
			AppData.OnGameEnabled -= OnGameEnabled;
			AppData.OnGameDisabled -= OnGameDisabled;
			
			audioBtn.DisableToggle();
		}
		
		/// <summary>
		/// Shows controls only when an active game exists and is enabled and coloured. The slider
		/// stays hidden while that game has an AR help modal, and the help button stays hidden for
		/// the free experience id.
		/// </summary>
		private void OnGameEnabled ()
		{
			ClearCaptureHelp();
			
			if (GameScaffold.activeGame != null && GameScaffold.activeGame.enabled && GameScaffold.activeGame.coloured) {
			
				if(GameScaffold.activeGame.helpARModal == null)
					rotateSlider.gameObject.SetActive(true);
				else
					rotateSlider.gameObject.SetActive(false);
				
				recaptureBtn.gameObject.SetActive(true);
				
				if( GameScaffold.activeGame.ARExperienceID != GameScaffold.KATSUMA_FREE_EXPERIENCE_ID )
					helpBtn.gameObject.SetActive(true);
				else
					helpBtn.gameObject.SetActive(false);
			} 
		}
		
		private void OnGameDisabled ()
		{
			rotateSlider.gameObject.SetActive(false);
			this.helpBtn.gameObject.SetActive(false);
			recaptureBtn.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Detaches the menu, recapture, help and slider handlers so the HUD ignores those inputs
		/// while AR help is up. The audio toggle stays live, and only the slider is hidden.
		/// </summary>
		private void HandleOnShowARHelp()
		{
			ClearCaptureHelp();
			
			menuBtn.OnPressed -= HandleOnClosePressed;
			recaptureBtn.OnPressed -= HandleOnRecapturePressed;
			helpBtn.OnPressed -= HandleHelpBtnOnPressed;
			rotateSlider.OnPercentageChange -= this.OnRotateChange;
			
			rotateSlider.gameObject.SetActive(false);
		}
		
		private void HandleOnDismissARHelp()
		{
			ClearCaptureHelp();
			
			// Removing before adding leaves exactly one subscription per handler, even if dismiss
			// arrives without a matching show. Without the removal, a handler could run twice per
			// press.
			menuBtn.OnPressed -= HandleOnClosePressed;
			recaptureBtn.OnPressed -= HandleOnRecapturePressed;
			helpBtn.OnPressed -= HandleHelpBtnOnPressed;
			rotateSlider.OnPercentageChange -= this.OnRotateChange;
			
			menuBtn.OnPressed += HandleOnClosePressed;
			recaptureBtn.OnPressed += HandleOnRecapturePressed;
			helpBtn.OnPressed += HandleHelpBtnOnPressed;
			rotateSlider.OnPercentageChange += this.OnRotateChange;
			
			if(GameScaffold.activeGame != null) {
				// The slider returns only for a game that is enabled, coloured and whose own
				// GameObject is active. Every other case, including no game, hides it.
				if (GameScaffold.activeGame.enabled && GameScaffold.activeGame.coloured && GameScaffold.activeGame.gameObject.activeSelf) {
					rotateSlider.gameObject.SetActive(true);
				} else {
					rotateSlider.gameObject.SetActive(false);
				}
			} else {
				rotateSlider.gameObject.SetActive(false);
			}
		}
		
		private void HandleOnClosePressed(object send, InteractionEventArgs e)
		{
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			Debug.Log("Close Pressed....");
			
			// Set before anything else so that countdown callbacks firing during teardown bail
			// out.
			backPressed = true;
		
			RemoveListeners();
			
			// With no target, HOTween.Kill stops every running tween, not just this HUD's
			// countdown sprites.
			HOTween.Kill();
			
			AppData.DispatchBackToMenu();
			
			ImageTargetLibrary.ToggleAR(false);
			
			recaptureBtn.OnPressed -= this.HandleOnRecapturePressed;
			this.recaptureBtn.gameObject.SetActive(false);
			
			// The HUD layer is cleared before MainView is shown, so this object is disposed as
			// part of leaving the game.
			AppContent.UI_MANAGER.ClearLayer("HUD");
			AppContent.UI_MANAGER.Show<MainView>(UIFactory.Create<MainView>("MainView"));
		}
		
		private void ShowCaptureHelp()
		{
			helpAr.gameObject.SetActive(true);
		}
		
		private void ClearCaptureHelp()
		{
			helpAr.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Hides the help prompt and game controls so only the countdown digits are visible while
		/// it runs.
		/// </summary>
		private void HandleOnCaptureStartCountdown()
		{			
			Debug.Log("HandleOnCaptureStartCountdown");
			
			ClearCaptureHelp();
			
			rotateSlider.gameObject.SetActive(false);
			this.recaptureBtn.gameObject.SetActive(false);
			this.helpBtn.gameObject.SetActive(false);
			
			ShowCountdown();
		}
		
		private void HandleOnCaptureStopCountdown()
		{			
			Debug.Log("HandleOnCaptureStopCountdown");
			
			ShowCaptureHelp();
			
			rotateSlider.gameObject.SetActive(false);
			this.recaptureBtn.gameObject.SetActive(false);
			this.helpBtn.gameObject.SetActive(false);
			
			// Killing each digit's tween stops it before its OnComplete can chain into the next
			// digit. Scales are reset to 1 so a later ShowCountdown starts from full size.
			HOTween.Kill(this.countDownOne);
			HOTween.Kill(this.countDownTwo);
			HOTween.Kill(this.countDownThree);
			
			this.countDownOne.gameObject.SetActive(false);
			this.countDownTwo.gameObject.SetActive(false);
			this.countDownThree.gameObject.SetActive(false);
			
			this.countDownOne.scale = new Vector3(1,1,1);
			this.countDownTwo.scale = new Vector3(1,1,1);
			this.countDownThree.scale = new Vector3(1,1,1);
		}
		
		private void HandleHelpBtnOnPressed(object sender, InteractionEventArgs e)
		{			
			AppData.DispatchShowInstructions();
			
			// The help event is dispatched even with no active game, but tracking needs the game's
			// experience id.
			if( GameScaffold.activeGame != null ) {
				Dictionary<string, string> _options = new Dictionary<string, string>();
				_options.Add( "AR Experience", GameScaffold.activeGame.ARExperienceID );
                TrackingManager.Instance.TrackEvent("UI_GAME_HELP", _options);
			}
		}
		
		private void OnRotateChange(float percentage)
		{
			if( GameScaffold.activeGame != null ) {
				Vector3 animEuler = GameScaffold.activeGame.transform.localEulerAngles;
				// Maps the slider's 0..1 range to -180..+180 degrees around the initial yaw. For
				// example, 0.75 gives (0.25 × 360) = +90, and 0.5 gives the initial angle. The x
				// and z angles are kept.
				animEuler.y = ((percentage - 0.5f) * 360) + GameScaffold.activeGame.initalLocalEulerAngles.y;
				GameScaffold.activeGame.transform.localEulerAngles = animEuler;
				
				// A tracking event is sent on every percentage change, not only when a drag ends.
				Dictionary<string, string> _options = new Dictionary<string, string>();
                _options.Add("NewRotation", percentage.ToString());
				_options.Add( "AR Experience", GameScaffold.activeGame.ARExperienceID );
                TrackingManager.Instance.TrackEvent("UI_GAME_ROTATE", _options);
			}
		}
		
		/// <summary>
		/// First of three chained steps. Each step resets a digit to scale 1, shows it, plays the
		/// countdown sound and shrinks it to zero over 2.5 s. Its completion hides the digit,
		/// restores its scale and calls the next step, so the whole count takes 7.5 s before "Go".
		/// </summary>
		private void ShowCountdown()
		{
			Debug.Log("ShowCountdown backPressed: " + backPressed);
			
			if(backPressed == true)
				return;
			
			countDownThree.scale = new Vector3(1,1,1);
			countDownThree.gameObject.SetActive(true);
			
			MusicLibrary.instance.PlaySFX(sfxCoundown);
			
			HOTween.To(
				countDownThree, 
				2.5f, 
				new TweenParms().Prop("scale", Vector3.zero)
					.OnComplete(
						()=>{
							countDownThree.gameObject.SetActive(false);
							this.countDownThree.scale = new Vector3(1,1,1);
							ShowCountdownTwo();
						}
					)
				);
		}
		
		private void ShowCountdownTwo()
		{			
			Debug.Log("ShowCountdownTwo");
			if(backPressed == true)
				return;
			countDownTwo.scale = new Vector3(1,1,1);
			countDownTwo.gameObject.SetActive(true);
			
			MusicLibrary.instance.PlaySFX(sfxCoundown);
			
			HOTween.To(
				countDownTwo, 
				2.5f, 
				new TweenParms().Prop("scale", Vector3.zero)
					.OnComplete(
						()=>{
							countDownTwo.gameObject.SetActive(false);
							this.countDownTwo.scale = new Vector3(1,1,1);
							ShowCountdownOne();
						}
					)
				);
		}
		
		private void ShowCountdownOne()
		{			
			Debug.Log("ShowCountdownOne");
			if(backPressed == true)
				return;
				
			countDownOne.scale = new Vector3(1,1,1);
			countDownOne.gameObject.SetActive(true);
			
			MusicLibrary.instance.PlaySFX(sfxCoundown);
			
			HOTween.To(
				countDownOne, 
				2.5f, 
				new TweenParms().Prop("scale", Vector3.zero)
					.OnComplete(
						()=>{
							// Rechecked inside the callback because the menu may be pressed during
							// this last 2.5 s tween, after the step's own check has passed.
							if(backPressed == true)
								return;
							
							MusicLibrary.instance.PlaySFX(sfxCoundownGo);
							ClearCaptureHelp();
							
							// Clears any leftover tweens and returns all three digits to hidden
							// and full size, the same state HandleOnCaptureStopCountdown leaves.
							HOTween.Kill(this.countDownOne);
							HOTween.Kill(this.countDownTwo);
							HOTween.Kill(this.countDownThree);
								
							this.countDownOne.gameObject.SetActive(false);
							this.countDownTwo.gameObject.SetActive(false);
							this.countDownThree.gameObject.SetActive(false);
							
							this.countDownOne.scale = new Vector3(1,1,1);
							this.countDownTwo.scale = new Vector3(1,1,1);
							this.countDownThree.scale = new Vector3(1,1,1);
						}
					)
				);
		}
		
		private void HandleOnRecapturePressed(object send, InteractionEventArgs e)
		{
			if( GameScaffold.activeGame != null ) {
				Dictionary<string, string> _options = new Dictionary<string, string>();
				_options.Add( "AR Experience", GameScaffold.activeGame.ARExperienceID );
                TrackingManager.Instance.TrackEvent("UI_GAME_PHASE_RECAPTURE", _options);
			}
			
			rotateSlider.gameObject.SetActive(false);
			this.recaptureBtn.gameObject.SetActive(false);
			this.helpBtn.gameObject.SetActive(false);
			
			// The handler detaches itself so repeated presses cannot dispatch recapture again
			// until a completed capture reattaches it.
			recaptureBtn.OnPressed -= this.HandleOnRecapturePressed;
			
			AppData.DispatchReCapture();
			
			MusicLibrary.instance.StopCurrentLoopedSFX();
		}
		
		private void HandleOnCaptureComplete()
		{
			recaptureBtn.gameObject.SetActive(true);
			
			if( GameScaffold.activeGame != null ) {
				// The help button is hidden only for the free experience. With no active game it
				// is shown.
				if( GameScaffold.activeGame.ARExperienceID != GameScaffold.KATSUMA_FREE_EXPERIENCE_ID )
					this.helpBtn.gameObject.SetActive(true);
				else
					this.helpBtn.gameObject.SetActive(false);
			} else {
				this.helpBtn.gameObject.SetActive(true);
			}
			
			rotateSlider.SetPercentage(0.5f);
			// Called directly after SetPercentage so the model is turned back to its initial yaw
			// and a tracking event is sent.
			OnRotateChange(0.5f);
			
			// Removing before adding keeps one subscription, however many captures complete.
			recaptureBtn.OnPressed -= this.HandleOnRecapturePressed;
			recaptureBtn.OnPressed += this.HandleOnRecapturePressed;
		}
		
		private void OnAudioToggled(bool state)
		{			
			// Tracks only presses that turn the toggle on, which Init ties to the muted state.
			// Mute is toggled in every case.
			if( GameScaffold.activeGame != null && state == true ) {
                Dictionary<string, string> _options = new Dictionary<string, string>();
				_options.Add( "AR Experience", GameScaffold.activeGame.ARExperienceID );
                TrackingManager.Instance.TrackEvent("UI_GAME_MUTE", _options);
			}
			
			AppData.ToggleMute();
		}
		
		/// <summary>
		/// Listeners are removed before the serialized references are destroyed and nulled, so no
		/// AppData event reaches a handler that uses a nulled field.
		/// </summary>
		protected override void DisposeManaged()
		{
			base.DisposeManaged();
			
			RemoveListeners();
			
			GameObject.Destroy(rotateSlider);
			GameObject.Destroy(helpAr);
			GameObject.Destroy(countDownOne);
			GameObject.Destroy(countDownTwo);
			GameObject.Destroy(countDownThree);
			GameObject.Destroy(recaptureBtn);
			GameObject.Destroy(menuBtn);
			GameObject.Destroy(helpBtn);
			GameObject.Destroy(audioBtn);
			
			rotateSlider = null;
			helpAr = null;
			countDownOne = null;
			countDownTwo = null;
			countDownThree = null;
			recaptureBtn = null;
			menuBtn = null;
			helpBtn = null;
			sfxCoundown = null;
			sfxCoundownGo = null;
			audioBtn = null;
		}
	}
}
