/*
 * HUD layer with a home button and an audio toggle. Start syncs the toggle to the stored mute flag
 * and then subscribes. Pressing home unsubscribes, dispatches back-to-menu and clears the HUD
 * layer.
 */
namespace ValreRio.ValdaLor.UI.HUD
{
	using UnityEngine;
	using Altetia.UI;
	using Altetia.Interaction;
	using Altetia.UIControl.Button;
	
	using ValreRio.ValdaLor.Data;
	using ValreRio.ValdaLor.Data.Content;
	using ValreRio.ValdaLor.Utils;

	[UILayer("HUD")]
	[UIRequiredLibrary("LibraryCommonUIAssets")]
	public class DefaultUI : AbstractUI
	{
		
		[SerializeField]
		private KSimpleButton homeBtn;

		[SerializeField]
		private ToggleButton audioBtn = null;

		public override void Start()
		{
			base.Start();

			// Set before subscribing, so even if assigning IsOn raises OnToggled, it cannot reach
			// ToggleMute.
			audioBtn.IsOn = AppData.IS_MUTED;
			AddListeners();
		}

		// Listeners
		//
		private void AddListeners() { 
			homeBtn.OnPressed += OnHomeBtnPressed;
			audioBtn.OnToggled += OnAudioToggled;
		}

		private void RemoveListeners() {
			homeBtn.OnPressed -= OnHomeBtnPressed;
			audioBtn.OnToggled -= OnAudioToggled;
		}

		// Events
		//
		private void OnHomeBtnPressed(object send, InteractionEventArgs e) {
			RemoveListeners();
			AppData.DispatchBackToMenu();
			AppContent.UI_MANAGER.ClearLayer("HUD");
		}

		private void OnAudioToggled(bool state) {
			// The state argument is ignored, and ToggleMute flips the app-wide flag instead.
			AppData.ToggleMute();
		}
	}
}
