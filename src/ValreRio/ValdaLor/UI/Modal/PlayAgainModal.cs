/*
 * Shows a play-again button with a multiplier text over the AR game. Opening it raises the
 * showing-help event and completes play-in at once. The button resets the game and closes the
 * modal. A re-capture event from AppData closes the modal without a reset. Play-out removes the
 * listeners and its completion raises the dismiss-help event. Because the handlers raise that
 * event too, listeners can receive it more than once per close.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using Altetia.UI;
using Altetia.Interaction;
using Altetia.Util;
using Altetia.UIControl.Button;

using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Data;

using ValreRio.ValdaLor.Utils;


namespace ValreRio.ValdaLor.UI.Modal
{
	[UILayer(UIConstants.LAYER_MODAL)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_CAMERA_UI)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_IAP_UI)]
	public class PlayAgainModal : AbstractModal
	{	
		[SerializeField]
		private tk2dTextMesh multiplier;
		
		[SerializeField]
		private KSimpleButton playAgainBtn;
		
		public string SetMultiplier { set { this.multiplier.text = value; } }


		public override void PlayIn ()
		{
			// Raised before the base play-in, so listeners know of the modal before any animation
			// starts.
			AppData.DispatchOnShowingARHelp();
			base.PlayIn ();
			
			// Calls PlayInComplete directly instead of waiting for an animation to signal the end
			// of play-in.
			this.PlayInComplete();
		}
		
		public override void PlayInComplete ()
		{
			base.PlayInComplete ();
		}
		
		public override void PlayOut ()
		{
			// Listeners are removed before the base play-out, so presses or re-captures during
			// play-out do nothing.
			this.RemoveListeners();
			base.PlayOut ();
		}
		
		public override void PlayOutComplete ()
		{
			base.PlayOutComplete ();
			
			AppData.DispatchOnDismissARHelp();
		}
		
		#region Common						

		protected override void AddListeners ()
		{
			base.AddListeners ();
			
			AppData.OnReCapture += HandleOnReCapture;
			this.playAgainBtn.OnPressed += HandlePlayAgainBtnOnPressed;
		}
		
		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			
			AppData.OnReCapture -= HandleOnReCapture;
			this.playAgainBtn.OnPressed -= HandlePlayAgainBtnOnPressed;
		}
		#endregion // Common

		#region Event Handlers		
		private void HandlePlayAgainBtnOnPressed (object sender, InteractionEventArgs e)
		{
			// Only the button is unsubscribed here; the re-capture handler stays attached until
			// play-out removes it.
			this.playAgainBtn.OnPressed -= HandlePlayAgainBtnOnPressed;
			
			Data.MusicLibrary.instance.PlaySFX(Data.MusicLibrary.instance.uiBtnPressed);
			// The game is reset before the dismiss event and before the modal starts clearing
			// itself.
			AppData.DispatchResetGame();
			
			AppData.DispatchOnDismissARHelp();
			
			this.ClearSelf();
		}

		/// <summary>
		/// Closes without resetting the game, unlike the button handler.
		/// </summary>
		private void HandleOnReCapture ()
		{
			AppData.DispatchOnDismissARHelp();
			
			this.RemoveListeners();
			this.ClearSelf();
		}

		protected override void DisposeManaged ()
		{
			Debug.LogError("PlayAgainModal::DisposeManaged()");
			base.DisposeManaged ();
			
			this.RemoveListeners();
		}
		#endregion // Event Handlers 
	}
}
