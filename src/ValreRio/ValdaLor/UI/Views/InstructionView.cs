/*
 * Runs a three-step tutorial with HOTween animations and then enters the AR game. Each Next press
 * raises instructionsStep, and IncrementInstructionStep swaps the step text and starts that step's
 * animation chain. Next is detached on every press and reattached only at the end of the current
 * chain, so presses during an animation are ignored. Skip, or passing the last step, goes through
 * GoToGame; Back returns to MainView.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Altetia.Events;
using Altetia.Interaction;
using Altetia.UI;
using Altetia.UIControl.Button;
using ValreRio.ValdaLor.AR;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.UI.HUD;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.UI.Views
{
	[UILayer("VIEW")]
	[UIRequiredLibrary("LibraryCommonUIAssets")]
	[UIRequiredLibrary("LibraryInstructionsUIAssets")]
	[UIRequiredLibrary("LibraryBackroundUIAssets")]
	public class InstructionView : AbstractUI
	{
	#pragma warning disable 0414
		[SerializeField]
		private KSimpleButton						nextBtn = null;
		[SerializeField]
		private KSimpleButton						skipBtn = null;
		[SerializeField]
		private KSimpleButton						backBtn = null;
		[SerializeField]
		private ToggleButton						audioBtn = null;
		[SerializeField]
		private tk2dSprite							icon = null;
		[SerializeField]
		private tk2dSprite							arMarker = null;
		[SerializeField]
		private tk2dSprite							arMarkerColored = null;
		[SerializeField]
		private tk2dSprite							device = null;
		[SerializeField]
		private tk2dSprite							model = null;
		[SerializeField]
		private tk2dSlicedSprite					overlay = null;
		[SerializeField]
		private GameObject							stepOneTxt = null;
		[SerializeField]
		private GameObject							stepTwoTxt = null;
		[SerializeField]
		private GameObject							stepThreeTxt = null;
		/// <summary>
		/// 0 before the first Next press; IncrementInstructionStep raises it before choosing a
		/// case.
		/// </summary>
		private int									instructionsStep;
		/// <summary>
		/// Off-screen start point for the device slide-in, computed in Init.
		/// </summary>
		private Vector3								devicePos;
#pragma warning restore 0414

		public override void Init ()
		{
			base.Init();

			Debug.Log ("InstructionView::Init()");
			TrackingManager.Instance.TrackEvent("UI_INSTRUCTIONS_LOADED");

			audioBtn.IsOn = AppData.IS_MUTED;
			instructionsStep = 0;
			devicePos = device.transform.position;
			// X is the screen-extents width plus twice the half-width, so the sprite starts a full
			// width past the right edge; e.g. width 1024 with extents.x 100 gives 1224.
			devicePos.x = tk2dCamera.Instance.ScreenExtents.width + device.GetUntrimmedBounds().extents.x * 2;
		}

		public override void PlayInComplete ()
		{
			base.PlayInComplete();

			icon.gameObject.SetActive(true);
			// Icon grows from zero over 2.5 s after a 2 s delay, then pulses between full size and
			// 0.8 with effectively no end; Next is bound only then, about 4.5 s after play-in,
			// while skip, back and audio are bound at once below.
			HOTween.From(icon, 2.5f, new TweenParms()
				.Prop("scale", Vector3.zero)
				.Ease(EaseType.Linear)
				.Delay(2)
				.OnComplete(delegate
				{
					HOTween.To(icon, 2.5f, new TweenParms()
						.Prop("scale", new Vector3(0.8f, 0.8f, 0.8f))
						.Loops(int.MaxValue, LoopType.Yoyo)
						.Ease(EaseType.EaseInOutSine)
					);

					nextBtn.OnPressed += OnNextPressed;
				}
			));

			AddListeners();
		}

		private void AddListeners ()
		{
			skipBtn.OnPressed += OnSkipPressed;
			backBtn.OnPressed += OnBackPressed;
			audioBtn.OnToggled += OnAudioToggled;
		}

		private void RemoveListeners ()
		{
			// nextBtn may not be subscribed here, as during an animation; removing it anyway has
			// no effect in that case.
			nextBtn.OnPressed -= OnNextPressed;
			skipBtn.OnPressed -= OnSkipPressed;
			backBtn.OnPressed -= OnBackPressed;
			audioBtn.OnToggled -= OnAudioToggled;
		}

		private void OnNextPressed (object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_INSTRUCTIONS_NEXT");

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			IncrementInstructionStep();
		}

		private void OnSkipPressed (object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_INSTRUCTIONS_QUIT");

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			GoToGame();
		}

		private void OnBackPressed (object send, InteractionEventArgs e)
		{
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			RemoveListeners();
			AppContent.UI_MANAGER.Show<MainView>(UIFactory.Create<MainView>("MainView"));
		}

		private void GoToGame ()
		{
			RemoveListeners();
			// AR is enabled and the tutorial marked seen, with settings saved right after, before
			// the VIEW layer is cleared and GameUI shown.
			ImageTargetLibrary.ToggleAR(true);
			AppData.HAS_SEEN_TUTORIAL = true;
			UserSettings.Save();
			AppContent.UI_MANAGER.ClearLayer("VIEW");
			AppContent.UI_MANAGER.Show<GameUI>(UIFactory.Create<GameUI>("GameUI"));
		}

		private void IncrementInstructionStep ()
		{
			instructionsStep++;
			// Detaching Next here blocks further presses until the new step's animation chain
			// rebinds it.
			nextBtn.OnPressed -= OnNextPressed;

			switch (instructionsStep)
			{
				case 1:
					// Kills the icon's endless pulse before hiding it.
					HOTween.Kill(icon);
					icon.gameObject.SetActive(false);
					arMarkerColored.gameObject.SetActive(true);
					// Colored marker fades in from transparent over 5 s; only then is the plain
					// marker hidden.
					HOTween.From(arMarkerColored, 5, new TweenParms()
						.Prop("color", new Color(1,1,1,0))
						.OnComplete(delegate {
							arMarker.gameObject.SetActive(false);
						}
					));

					device.gameObject.SetActive(true);
					// Device slides from devicePos to its laid-out position over 3 s after a 1 s
					// delay, then scales to 1.2 after another 1 s delay and back, each over 1 s;
					// Next returns about 7 s after the press.
					HOTween.From(device.transform, 3, new TweenParms()
						.Prop("position", devicePos)
						.Ease(EaseType.EaseOutBack)
						.Delay(1)
						.OnComplete(delegate {
							HOTween.To(device, 1, new TweenParms()
								.Prop("scale", new Vector3(1.2f, 1.2f, 1.2f))
								.Ease(EaseType.EaseInQuad)
								.Delay(1)
								.OnComplete(delegate {
									HOTween.To(device, 1, new TweenParms()
										.Prop("scale", new Vector3(1f, 1f, 1f))
										.Ease(EaseType.EaseOutQuad)
										.OnComplete(delegate {
											nextBtn.OnPressed += OnNextPressed;
										})
									);
								})
							);
						}
					));

					stepOneTxt.SetActive(false);
					stepTwoTxt.SetActive(true);
				break;
				case 2:
					overlay.gameObject.SetActive(true);
					model.gameObject.SetActive(true);
					// Model pops in from zero over 1.5 s after a 2 s delay, then pulses like the
					// icon; Next returns after about 3.5 s.
					HOTween.From(model, 1.5f, new TweenParms()
						.Prop("scale", Vector3.zero)
						.Ease(EaseType.EaseOutSine)
						.Delay(2)
						.OnComplete(delegate
						{
							HOTween.To(model, 2.5f, new TweenParms()
								.Prop("scale", new Vector3(0.8f, 0.8f, 0.8f))
								.Loops(int.MaxValue, LoopType.Yoyo)
								.Ease(EaseType.EaseInOutSine)
							);

							nextBtn.OnPressed += OnNextPressed;
						}
					));

					stepTwoTxt.SetActive(false);
					stepThreeTxt.SetActive(true);
				break;
				case 3:
					// Stops the model's endless pulse before leaving.
					HOTween.Kill(model);
					GoToGame();
				break;
				// Any later step value also ends in GoToGame.
				default:
					GoToGame();
				break;
			}
		}

		private void OnAudioToggled (bool state)
		{
			AppData.ToggleMute();
		}

		protected override void DisposeManaged ()
		{
			base.DisposeManaged();

			// Stops all HOTween tweens, including the endless pulses, before their target sprites
			// are destroyed.
			HOTween.Kill();

			Destroy(nextBtn);
			Destroy(skipBtn);
			Destroy(backBtn);
			Destroy(audioBtn);
			Destroy(icon);
			Destroy(arMarker);
			Destroy(arMarkerColored);
			Destroy(device);
			Destroy(model);
			Destroy(overlay);
			Destroy(stepOneTxt);
			Destroy(stepTwoTxt);
			Destroy(stepThreeTxt);

			nextBtn = null;
			skipBtn = null;
			backBtn = null;
			audioBtn = null;
			icon = null;
			arMarker = null;
			arMarkerColored = null;
			device = null;
			model = null;
			overlay = null;
			stepOneTxt = null;
			stepTwoTxt = null;
			stepThreeTxt = null;
		}
	}

}
