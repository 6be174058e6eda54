/*
 * Asks whether the user owns the book, and either answer records that the purchase popup has been
 * seen and saves settings. Yes clears the modal layer and, on play-out completion, opens the
 * parent-swipe check. That check leads to the code-entry modal on success and back to this modal
 * on failure, without starting a purchase. No opens IAPModal straight away.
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
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_IAP_UI)]
	public class OwnBookModal : AbstractModal
	{
		[SerializeField]
		private KSimpleButton yesBtn;
		
		[SerializeField]
		private KSimpleButton noBtn;	
				
		private bool showParentsSwipeModal;
		
		#region Common		
		public override void Init ()
		{
			base.Init ();
			
			// Without this reset, play-out opens no parent-swipe modal.
			this.showParentsSwipeModal = false;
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
			if (this.showParentsSwipeModal)
			{
				ParentSwipeControlDataVO vo = new ParentSwipeControlDataVO();
				vo.successModalStringID = "EnterCodeModal";
				vo.failModalStringID = "OwnBookModal";
				vo.parentModalTxt = "IF YOU ARE A ^CF6E82FFFPARENT\nSWIPE SIDEWAYS^cFFFF WITH 2 FINGERS.";
				// False because owning the book leads to code entry rather than to a purchase.
				vo.initiateIAP = false;
				
				AppContent.UI_MANAGER.Show<ParentsSwipeModal>(UIFactory.Create<ParentsSwipeModal>("ParentsSwipeModal", vo));
			}
			
			base.PlayOutComplete();
		}
		#endregion // Common
		
		#region Event Handlers		
		private void HandleOnYesBtnPressed (object sender, InteractionEventArgs e)
		{
			// The listeners are removed first so that repeated presses do not save again or open a
			// second follow-up modal.
			RemoveListeners();
			
			Data.MusicLibrary.instance.PlaySFX(Data.MusicLibrary.instance.uiBtnPressed);
			
			SaveUserData();
			
			this.showParentsSwipeModal = true;
			
			AppContent.UI_MANAGER.ClearLayer(UIConstants.LAYER_MODAL);
		}
		
		private void HandleOnNoBtnPressed (object sender, InteractionEventArgs e)
		{
			RemoveListeners();
			
			Data.MusicLibrary.instance.PlaySFX(Data.MusicLibrary.instance.uiBtnPressed);
			
			SaveUserData();
			
			// This modal's layer is not cleared here, so IAPModal is shown straight from the
			// handler rather than from PlayOutComplete.
			AppContent.UI_MANAGER.Show<IAPModal>(UIFactory.Create<IAPModal>("IAPModal"));
		}
		
		/// <summary>
		/// Runs on both answers, so the popup counts as seen whichever button is pressed.
		/// </summary>
		private void SaveUserData()
		{
			AppData.HAS_SEEN_IAP_POPUP = true;
			UserSettings.Save();	
		}
		#endregion // Event Handlers
	}
}
