/*
 * Blingo AR game that plays its music and shows a help modal once capture completes, and ignores
 * gestures while an animation plays or after it is destroyed. While the modal is up, listeners are
 * removed. The modal's load completion subscribes to its play-out, and play-out completion re-adds
 * the listeners, so gestures and instruction requests resume only after the modal has gone.
 * Destroy detaches from whichever stage of that chain is pending and clears the TUTORIAL layer.
 */
using UnityEngine;
using Altetia.Events;
using Altetia.UI;
using ValreRio.ValdaLor.Utils;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.UI.Modal;

namespace ValreRio.ValdaLor.Game {
[UIRequiredLibraryAttribute("LibraryCommonUIAssets")]
[UILayerAttribute("VIEW")]
public class BlingoGuestureGame : GuestureGame {
	
	public BlingoGuestureGame() { }
	
	#region Lifecycle

	public override void Awake () {
		// Set before base.Awake so the base loaded-phase event reports this experience.
		m_strARExperienceID = GameScaffold.BLINGO_EXPERIENCE_ID;
		base.Awake();

		AppData.OnShowInstructions += HandleOnShowInstructions;
	}

	protected override void HandleOnCaptureComplete() {
		if(isDestroyed) return;
		
		base.HandleOnCaptureComplete();

		MusicLibrary.instance.Play(MusicLibrary.instance.music_Blingo);

		HandleOnShowInstructions();
	}

	
	#endregion
	
	#region Gesture Handlers

	protected override void HandleOnTapGesture(TapGesture g) {
		if(isPlayingAnimation || isDestroyed) return;
		base.HandleOnTapGesture(g);
	}
	
	protected override void HandleSwipeDownGesture(SwipeGesture g) {
		if(isPlayingAnimation || isDestroyed) return;
		base.HandleSwipeDownGesture(g);
	}
	
	protected override void HandleSwipeLeftGesture(SwipeGesture g) {
		if(isPlayingAnimation || isDestroyed) return;
		base.HandleSwipeLeftGesture(g);
	}
	
	protected override void HandleSwipeRightGesture(SwipeGesture g) {
		if(isPlayingAnimation || isDestroyed) return;
		base.HandleSwipeRightGesture(g);
	}
	
	#endregion
	
	#region Functional

	public override void EnableGame() {
		base.EnableGame();
	}
	
	public override void DisableGame() {
		base.DisableGame();
	}
	
	private void HandleOnShowInstructions() {
		if(isDestroyed) return;
		
		// Removing listeners first also unsubscribes this handler and the base listeners for as
		// long as the modal is shown.
		RemoveListeners();

		helpARModal = AppContent.UI_MANAGER.Show(UIFactory.Create<GameHelpARModal>("BlingoHelpModal"));
		helpARModal.OnComplete += HandleHelpARModalOnComplete;
	}
	
	private void HandleHelpARModalOnComplete(object sender, UILoaderEventArgs<GameHelpARModal> e) {
		if(isDestroyed) return;
		
		// Each handler unsubscribes itself, so the chain runs once per modal.
		helpARModal.OnComplete -= HandleHelpARModalOnComplete;
		helpARModal.UIInstance.OnPlayOutComplete += HandleHelpARModalOnPlayOutComplete;
	}
	
	private void HandleHelpARModalOnPlayOutComplete(object sender, UIEventArgs e) {
		if(isDestroyed) return;
		
		helpARModal.UIInstance.OnPlayOutComplete -= HandleHelpARModalOnPlayOutComplete;
		helpARModal = null;
		AddListeners();
	}
	
	protected override void AddListeners() {
		// Keeps a destroyed game from subscribing again.
		if(isDestroyed) return;
		
		base.AddListeners();

		AppData.OnShowInstructions += HandleOnShowInstructions;
	}
	
	protected override void RemoveListeners() {
		base.RemoveListeners();

		AppData.OnShowInstructions -= HandleOnShowInstructions;
	}

	/// <summary>
	/// Unsubscribes before base.Destroy, which destroys the game object.
	/// </summary>
	public override void Destroy () {
		AppData.OnShowInstructions -= HandleOnShowInstructions;

		if(helpARModal != null) {
			helpARModal.OnComplete -= HandleHelpARModalOnComplete;
			// The instance is null while the modal is still loading.
			if(helpARModal.UIInstance != null)
				helpARModal.UIInstance.OnPlayOutComplete -= HandleHelpARModalOnPlayOutComplete;
			helpARModal = null;

			// Clears the TUTORIAL layer only when a modal was still tracked.
			AppContent.UI_MANAGER.ClearLayer("TUTORIAL");
		}

		base.Destroy();
	}
	#endregion
}
}
