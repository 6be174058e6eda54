/*
 * Asks the user for an unlock code. The continue button and the Enter key take the same path: the
 * input is compared, in lowercase, with a stored code. A match sets the IAP unlocked flag and
 * saves user settings, then the modal layer is cleared. PlayOutComplete then shows SuccessModal or
 * ErrorModal. That choice depends only on the unlocked flag, so a user who is already unlocked
 * sees success for any entry.
 */
using UnityEngine;
using Altetia.UI;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.VO;
using Altetia.Events;
using Altetia.Interaction;
using Altetia.UIControl.Text;
using Altetia.UIControl.Button;

namespace ValreRio.ValdaLor.UI.Modal
{
	[UILayer("MODAL")]
	[UIRequiredLibrary("LibraryIAPUIAssets")]
	public class EnterCodeModal : AbstractModal
	{
		//continue button
		[SerializeField] private KSimpleButton continueBtn;
		
		//code input
		[SerializeField] private KTextInput codeInput;
		
		/// <summary>
		/// Compared against lowercased input, so only an all-lowercase value here can ever match.
		/// </summary>
		private static string SECRET_CODE = "3dcolor";
		
		public override void Init ()
		{
			base.Init ();
			
			this.codeInput.ShowOSInputFieldOnSoftKeyboard = false;
			this.codeInput.ForceLowerCase = false;
			// Input is shown in upper case, but the comparison lowercases it, so case never
			// affects the result. For example, typing "ABC" is compared as "abc".
			this.codeInput.ForceUpperCase = true;
			this.codeInput.InputText = string.Empty;
			this.codeInput.PromptTextField.text = "ENTER CODE";
		}
		
		public override void PlayInComplete ()
		{
			base.PlayInComplete ();
		}
		
		public override void PlayOutComplete ()
		{
			base.PlayOutComplete ();
			
			if (AppData.IS_IAP_CONTENT_UNLOCKED) {
				SuccessErrorControlDataVO _svo = new SuccessErrorControlDataVO(); 
				_svo.modalTxt = "^CF6E82FFFYOU DID IT!\n^cFFFFLET’S GET STARTED.";
				_svo.openGame = false;
				_svo.openDownloadView = false;
				
				AppContent.UI_MANAGER.Show<SuccessModal> (UIFactory.Create<SuccessModal> ("SuccessModal", _svo));
			} else {
				AppContent.UI_MANAGER.Show<ErrorModal> (UIFactory.Create<ErrorModal> ("ErrorModal", "OwnBookModal"));
			}
		}
		
		protected override void AddListeners ()
		{
			base.AddListeners ();
			
			this.continueBtn.OnPressed += this.HandleOnContinueBtnPressed;
			this.codeInput.OnEnterPressed += this.HandleCodeInputOnEnterPressed;
			this.codeInput.OnFocusGained += this.HandleOnFocusGained;
		}
		
		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			
			this.continueBtn.OnPressed -= this.HandleOnContinueBtnPressed;
			this.codeInput.OnEnterPressed -= this.HandleCodeInputOnEnterPressed;
			this.codeInput.OnFocusGained -= this.HandleOnFocusGained;
		}
		
		private void HandleOnFocusGained(object sender, InteractionEventArgs e)
		{
		}
		
		private void HandleCodeInputOnEnterPressed(object _sender, TextInputEventArgs _args)
		{
			// Enter is routed to the continue handler with null sender and arguments; that handler
			// does not use either.
			HandleOnContinueBtnPressed(null, null);
		}
		
		private void HandleOnContinueBtnPressed(object sender, InteractionEventArgs e)
		{
			// Listeners are dropped first so a second press or Enter cannot run the check again.
			// The later PlayOut call to RemoveListeners is then a no-op.
			RemoveListeners();
			
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			
			if(string.Compare(SECRET_CODE, this.codeInput.InputText.ToLower()) == 0) {
				AppData.IS_IAP_CONTENT_UNLOCKED = true;
				UserSettings.Save();
			}
			
			// The result modal is not opened here. It follows from PlayOutComplete, which checks
			// the unlocked flag set above.
			AppContent.UI_MANAGER.ClearLayer("MODAL");
		}
		
		protected override void DisposeManaged ()
		{
			base.DisposeManaged ();
		}
	}
}
