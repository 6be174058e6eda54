/*
 * Drives the main menu: once its intro animation ends it starts the background music, wires its
 * buttons and may show a purchase prompt. Play leads to the game HUD with AR on, or to the
 * instructions view if the tutorial is unseen. The print and parents buttons first show a swipe
 * gate modal kept in parentsModal. A successful swipe opens the download or parent screen, while
 * dismissing the gate re-arms the menu. Button listeners are removed whenever a modal or
 * transition takes over and re-added when control returns, and disposal detaches every modal
 * handler either flow may have left attached.
 */
#region

using System;
using Holoville.HOTween;
using Altetia.Events;
using Altetia.Interaction;
using Altetia.UI;
using Altetia.UIControl.Button;
using Altetia.Util;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.UI.Modal;
using ValreRio.ValdaLor.Utils;
using UnityEngine;

#endregion

namespace ValreRio.ValdaLor.UI.Views
{
	[UILayer("VIEW")]
	[UIRequiredLibrary("LibraryBackroundUIAssets")]
	[UIRequiredLibrary("LibraryCommonUIAssets")]
	[UIRequiredLibrary("LibraryMainMenuUIAssets")]
	[UIRequiredLibrary("LibraryIAPUIAssets")]
	public class MainView : AbstractUI
	{
		[SerializeField]
		private KSimpleButton playBtn;
		[SerializeField]
		private KSimpleButton moreBooksBtn;
		[SerializeField]
		private KSimpleButton printBookBtn;
		[SerializeField]
		private KSimpleButton parentsBtn;
		[SerializeField]
		private ToggleButton audioBtn;

		/// <summary>
		/// Loader of the swipe gate while one is pending, otherwise null; the print and parents
		/// flows share it, so each flow's null check also blocks the other.
		/// </summary>
		private UILoader<ParentsSwipeModal> parentsModal;
		/// <summary>
		/// Loader of the purchase prompt opened by ShowIAPModal, cleared once that prompt finishes
		/// playing out.
		/// </summary>
		private UILoader<OwnBookModal> ownBookModal;

		public override void Init()
		{
			base.Init();

			TrackingManager.Instance.TrackEvent("UI_MAINMENU_LOADED");

			// The toggle mirrors the stored mute flag; later presses flip the flag through
			// ToggleMute rather than using the toggle's reported state.
			audioBtn.IsOn = AppData.IS_MUTED;

			IAPManager.RequestIAPProductData();
		}

		public override void PlayInComplete()
		{
			base.PlayInComplete();

			MusicLibrary.instance.Play(MusicLibrary.instance.music_BG);

			// Listeners are attached only after the intro finishes, so presses during the play-in
			// animation do nothing.
			AddListeners();

			// ShowIAPModal may remove the listeners just added, leaving the menu inert until the
			// purchase flow reports completion.
			if (!AppData.HAS_SEEN_IAP_POPUP)
			{
				ShowIAPModal();
			}
		}

		private void AddListeners()
		{
			playBtn.OnPressed += OnPlayPressed;
			moreBooksBtn.OnPressed += OnParentsPressed;
			parentsBtn.OnPressed += OnParentsPressed;
			printBookBtn.OnPressed += OnPrintBookPressed;

			audioBtn.OnToggled += OnAudioToggled;
			audioBtn.EnableToggle();
		}

		private void RemoveListeners()
		{
			playBtn.OnPressed -= OnPlayPressed;
			moreBooksBtn.OnPressed -= OnParentsPressed;
			parentsBtn.OnPressed -= OnParentsPressed;
			printBookBtn.OnPressed -= OnPrintBookPressed;

			audioBtn.OnToggled -= OnAudioToggled;
			audioBtn.DisableToggle();

			// The purchase-flow subscription is dropped here too, so any path that tears down
			// listeners also stops waiting for that flow.
			AppData.OnIAPFlowComplete -= HandleOnIAPFlowComplete;
		}

		private void OnPlayPressed(object send, InteractionEventArgs e)
		{
			// Listeners go first so repeated taps cannot create the next view twice.
			RemoveListeners();

			TrackingManager.Instance.TrackEvent("UI_MAINMENU_PLAY");

			AppContent.UI_MANAGER.ClearLayer("VIEW");

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			// Returning players go straight to the game screen with the AR target library switched
			// on; first-time players get the instructions view instead.
			if (AppData.HAS_SEEN_TUTORIAL)
			{
				AppContent.UI_MANAGER.Show(UIFactory.Create<HUD.GameUI>("GameUI"), false);
				
				AR.ImageTargetLibrary.ToggleAR(true);
			}

			else
			{
				AppContent.UI_MANAGER.Show(UIFactory.Create<InstructionView>("InstructionsView"), false);
			}
		}

		private void OnPrintBookPressed(object send, InteractionEventArgs e)
		{
			// A gate already pending from either button means this press is ignored.
			if (parentsModal != null)
			{
				return;
			}

			RemoveListeners();

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			TrackingManager.Instance.TrackEvent("UI_MAINMENU_DOWNLOAD");

			parentsModal = AppContent.UI_MANAGER.Show<ParentsSwipeModal>(UIFactory.Create<ParentsSwipeModal>("ParentsSwipeModal"));
			parentsModal.OnComplete += HandlePrintBookPressedOnParentModalComplete;
		}

		private void HandlePrintBookPressedOnParentModalComplete(object sender, UILoaderEventArgs<ParentsSwipeModal> e)
		{
			// OnComplete fires once the modal has loaded, so its instance events can only be
			// reached from here; the loader handler is removed so it runs once.
			parentsModal.OnComplete -= HandlePrintBookPressedOnParentModalComplete;

			parentsModal.UIInstance.OnPlayOutComplete += HandlePrintBookPressedOnParentsModalPlayOutComplete;
			parentsModal.UIInstance.OnParentSwipeModalSwipeSuccess += HandlePrintBookPressedOnParentSwipeModalSwipeSuccess;
		}

		private void HandlePrintBookPressedOnParentSwipeModalSwipeSuccess(object sender, UIEventArgs e)
		{
			// Both instance handlers are detached through the field before it is cleared; clearing
			// first would make these lines dereference null.
			parentsModal.UIInstance.OnPlayOutComplete -= HandlePrintBookPressedOnParentsModalPlayOutComplete;
			parentsModal.UIInstance.OnParentSwipeModalSwipeSuccess -= HandlePrintBookPressedOnParentSwipeModalSwipeSuccess;

			parentsModal = null;

			// Listeners stay removed on this path while the download view is shown.
			AppContent.UI_MANAGER.Show(UIFactory.Create<DownloadView>("DownloadView"), false);
		}

		private void HandlePrintBookPressedOnParentsModalPlayOutComplete(object sender, UIEventArgs e)
		{
			parentsModal.UIInstance.OnPlayOutComplete -= HandlePrintBookPressedOnParentsModalPlayOutComplete;
			parentsModal.UIInstance.OnParentSwipeModalSwipeSuccess -= HandlePrintBookPressedOnParentSwipeModalSwipeSuccess;

			parentsModal = null;

			// Dismissing the gate without a successful swipe returns control to the menu.
			AddListeners();
		}

		private void OnParentsPressed(object send, InteractionEventArgs e)
		{
			if (parentsModal != null)
			{
				return;
			}

			RemoveListeners();

			TrackingManager.Instance.TrackEvent("UI_MAINMENU_PARENTS");

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			parentsModal = AppContent.UI_MANAGER.Show<ParentsSwipeModal>(UIFactory.Create<ParentsSwipeModal>("ParentsSwipeModal"));
			parentsModal.OnComplete += HandleOnParentModalComplete;
		}

		/// <summary>
		/// Same two-stage subscription as the print flow, but success leads to the parent view.
		/// </summary>
		private void HandleOnParentModalComplete(object sender, UILoaderEventArgs<ParentsSwipeModal> e)
		{
			parentsModal.OnComplete -= HandleOnParentModalComplete;

			parentsModal.UIInstance.OnPlayOutComplete += HandleOnParentsModalPlayOutComplete;
			parentsModal.UIInstance.OnParentSwipeModalSwipeSuccess += HandleOnParentSwipeModalSwipeSuccess;
		}

		private void HandleOnParentSwipeModalSwipeSuccess(object sender, UIEventArgs e)
		{
			parentsModal.UIInstance.OnPlayOutComplete -= HandleOnParentsModalPlayOutComplete;
			parentsModal.UIInstance.OnParentSwipeModalSwipeSuccess -= HandleOnParentSwipeModalSwipeSuccess;

			parentsModal = null;

			AppContent.UI_MANAGER.Show(UIFactory.Create<ParentView>("ParentView"), false);
		}

		private void HandleOnParentsModalPlayOutComplete(object sender, UIEventArgs e)
		{
			parentsModal.UIInstance.OnPlayOutComplete -= HandleOnParentsModalPlayOutComplete;
			parentsModal.UIInstance.OnParentSwipeModalSwipeSuccess -= HandleOnParentSwipeModalSwipeSuccess;

			parentsModal = null;

			AddListeners();
		}

		/// <summary>
		/// The reported state is not used; each toggle flips the stored mute flag.
		/// </summary>
		private void OnAudioToggled(bool state)
		{
			AppData.ToggleMute();
		}

		private void ShowIAPModal()
		{
			// Nothing is shown once content is unlocked; otherwise menu input stays off until
			// OnIAPFlowComplete fires, independent of the prompt's own play-out.
			if (!AppData.IS_IAP_CONTENT_UNLOCKED)
			{
				RemoveListeners();

				AppData.OnIAPFlowComplete += HandleOnIAPFlowComplete;

				ownBookModal = AppContent.UI_MANAGER.Show<OwnBookModal>(UIFactory.Create<OwnBookModal>("OwnBookModal"));
				ownBookModal.OnComplete += HandleOnOwnBookModalComplete;
			}
		}

		private void HandleOnOwnBookModalComplete(object sender, UILoaderEventArgs<OwnBookModal> e)
		{
			ownBookModal.OnComplete -= HandleOnOwnBookModalComplete;

			ownBookModal.UIInstance.OnPlayOutComplete += HandleOnOwnBookModalPlayOutComplete;
		}

		private void HandleOnOwnBookModalPlayOutComplete(object sender, UIEventArgs e)
		{
			ownBookModal.UIInstance.OnPlayOutComplete -= HandleOnOwnBookModalPlayOutComplete;

			// Only the field is cleared here; restoring input is left to HandleOnIAPFlowComplete.
			ownBookModal = null;
		}

		private void HandleOnIAPFlowComplete()
		{
			// Unsubscribed first so a later flow completion cannot run this handler again.
			AppData.OnIAPFlowComplete -= HandleOnIAPFlowComplete;

			if (AppData.IS_IAP_CONTENT_UNLOCKED)
			{
				// In this class the play button is only enabled here, and input is restored
				// whether or not the content got unlocked.
				playBtn.IsEnabled = true;
			}

			AddListeners();
		}

		protected override void DisposeManaged()
		{
			base.DisposeManaged();

			RemoveListeners();

			// Which flow attached the instance handlers is not tracked, so the handlers of both
			// flows are removed.
			if (parentsModal != null)
			{
				parentsModal.UIInstance.OnPlayOutComplete -= HandlePrintBookPressedOnParentsModalPlayOutComplete;
				parentsModal.UIInstance.OnParentSwipeModalSwipeSuccess -= HandlePrintBookPressedOnParentSwipeModalSwipeSuccess;
				parentsModal.UIInstance.OnPlayOutComplete -= HandleOnParentsModalPlayOutComplete;
				parentsModal.UIInstance.OnParentSwipeModalSwipeSuccess -= HandleOnParentSwipeModalSwipeSuccess;
				parentsModal = null;
			}

			// The button components are destroyed, then the fields are nulled so nothing keeps
			// referencing them.
			UnityEngine.Object.Destroy(playBtn);
			UnityEngine.Object.Destroy(moreBooksBtn);
			UnityEngine.Object.Destroy(printBookBtn);
			UnityEngine.Object.Destroy(audioBtn);

			playBtn = null;
			moreBooksBtn = null;
			printBookBtn = null;
			audioBtn = null;

			// The question may still be playing out, so its handler is detached before the field is
			// cleared.
			if (ownBookModal != null && ownBookModal.UIInstance != null)
			{
				ownBookModal.UIInstance.OnPlayOutComplete -= HandleOnOwnBookModalPlayOutComplete;
			}

			parentsModal = null;
			ownBookModal = null;
		}
	}
}
