/*
 * Asks the user yes or no about a purchase. Each button only records the choice in a flag, removes
 * the listeners and clears the modal layer. PlayOutComplete then reads the flags. Yes opens the
 * parent-swipe check set up to start the purchase and to return to this modal on failure. No opens
 * a success modal that points to the download view.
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
using ValreRio.ValdaLor.Data.VO;

namespace ValreRio.ValdaLor.UI.Modal
{
	[UILayer(UIConstants.LAYER_MODAL)]
	public class IAPModal : AbstractModal
	{	
		[SerializeField]
		private KSimpleButton yesBtn;
		
		[SerializeField]
		private KSimpleButton noBtn;
		
		private bool showParentsSwipeModal;
		
		private bool noBtnPressed;
		
		#region Common		
		public override void Init ()
		{
			base.Init ();
			
			// Both flags start false, so a play-out with neither button pressed opens no follow-up
			// modal.
			this.showParentsSwipeModal = false;
			this.noBtnPressed = false;
		}
		
		protected override void AddListeners ()
		{
			base.AddListeners ();
			
			this.yesBtn.OnPressed += HandleOnYesBtnPressed;
			this.noBtn.OnPressed += HandleOnNoBtnPressed;
		}
		
		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			
			this.yesBtn.OnPressed -= HandleOnYesBtnPressed;
			this.noBtn.OnPressed -= HandleOnNoBtnPressed;
		}
		
		public override void PlayOutComplete ()
		{
			// Yes is checked first. The handlers remove the listeners on the first press, so only
			// one flag can become true.
			if (this.showParentsSwipeModal)
			{
				ParentSwipeControlDataVO vo = new ParentSwipeControlDataVO();
				vo.successModalStringID = null;
				// A failed or timed-out swipe reopens this modal, and a success shows nothing
				// extra, since the success ID is null.
				vo.failModalStringID = "IAPModal";
				vo.parentModalTxt = "IF YOU ARE A ^CF6E82FFFPARENT\nSWIPE SIDEWAYS^cFFFF WITH 2 FINGERS.";
				// Tells ParentsSwipeModal to unlock content and report the purchase flow complete
				// once the swipe succeeds.
				vo.initiateIAP = true;
				
				AppContent.UI_MANAGER.Show<ParentsSwipeModal>(UIFactory.Create<ParentsSwipeModal>("ParentsSwipeModal", vo));
			}
			else if (this.noBtnPressed)
			{				
				SuccessErrorControlDataVO vo = new SuccessErrorControlDataVO();
				vo.modalTxt = "DON'T WORRY!\nYOU CAN STILL TRY\nWITH A FREE COLORING PAGE\n^CF6E82FFFJUST PRINT AND COLOR!";
				vo.openGame = false;
				// With openGame false, SuccessModal opens DownloadView when it closes.
				vo.openDownloadView = true;
				
				AppContent.UI_MANAGER.Show<SuccessModal>(UIFactory.Create<SuccessModal>("SuccessModal", vo));
			}
		
			// The next modal is shown before base play-out completion runs.
			base.PlayOutComplete();
		}
		#endregion // Common
		
		#region Event Handlers		
		private void HandleOnYesBtnPressed (object sender, InteractionEventArgs e)
		{			
			// Marked as in progress as soon as yes is pressed, before the parent check has passed.
			AppData.IS_IAP_IN_PROGRESS = true;
			
			// Removing the listeners first stops a second press on either button from changing the
			// flags or clearing the layer again.
			RemoveListeners();
			
			Data.MusicLibrary.instance.PlaySFX(Data.MusicLibrary.instance.uiBtnPressed);
			
			this.showParentsSwipeModal = true;
			
			AppContent.UI_MANAGER.ClearLayer(UIConstants.LAYER_MODAL);
		}
		
		private void HandleOnNoBtnPressed (object sender, InteractionEventArgs e)
		{
			RemoveListeners();
			
			Data.MusicLibrary.instance.PlaySFX(Data.MusicLibrary.instance.uiBtnPressed);
			
			this.noBtnPressed = true;
			
			AppContent.UI_MANAGER.ClearLayer(UIConstants.LAYER_MODAL);
		}
		#endregion // Event Handlers
	}
}
