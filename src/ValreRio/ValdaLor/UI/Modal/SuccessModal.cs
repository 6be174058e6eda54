/*
 * Shows a confirmation message with a continue button that clears the error layer. Its data is a
 * SuccessErrorControlDataVO, which is copied and whose text is displayed. When play-out completes,
 * it always reports the purchase flow as complete. It then opens the instructions view or the
 * download view, depending on the flags.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using Altetia.UI;
using Altetia.Interaction;
using Altetia.Util;
using Altetia.UIControl.Button;

using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.UI.Views;
using ValreRio.ValdaLor.Data.VO;

namespace ValreRio.ValdaLor.UI.Modal
{
	[UILayer(UIConstants.LAYER_ERROR)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_MAINMENU_UI)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_IAP_UI)]
	public class SuccessModal : AbstractModal
	{
		[SerializeField]
		private KSimpleButton continueBtn;
		
		[SerializeField]
		private tk2dTextMesh textMesh;
		
		private SuccessErrorControlDataVO vo;
		
		#region Common				
		public string SetWndText { set { this.textMesh.text = value; } }

		public override void InitData(object _data)
		{
			base.InitData(_data);
			
			// Cleared first, so null data shows the authored text and opens no view afterwards.
			this.vo = null;
			if (_data != null)
			{
				// A new VO is built from the passed one, so later changes by the caller to its own
				// object do not affect this modal. Non-VO data throws an InvalidCastException.
				this.vo = new SuccessErrorControlDataVO((SuccessErrorControlDataVO)_data);
				this.SetWndText = this.vo.modalTxt;
			}
		}
		
		public override void PlayOutComplete ()
		{
			base.PlayOutComplete ();
			
			// Raised whether or not data was given, before any follow-up view opens.
			AppData.DispatchIAPFlowComplete();
			
			if (this.vo != null)
			{
				// openGame takes priority. With both flags true, only the instructions view opens.
				if (this.vo.openGame)
				{
					AppContent.UI_MANAGER.Show<InstructionView>(UIFactory.Create<InstructionView>("InstructionsView"));
				}
				else if (this.vo.openDownloadView)
				{
					AppContent.UI_MANAGER.Show<DownloadView>(UIFactory.Create<DownloadView>("DownloadView"));
				}
			}
		}
		
		protected override void AddListeners ()
		{
			base.AddListeners ();
			
			this.continueBtn.OnPressed += HandleOnContinueBtnPressed;
		}
		
		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			
			this.continueBtn.OnPressed -= HandleOnContinueBtnPressed;
		}
		#endregion // Common
		
		#region Event Handlers		
		private void HandleOnContinueBtnPressed (object sender, InteractionEventArgs e)
		{
			Data.MusicLibrary.instance.PlaySFX(Data.MusicLibrary.instance.uiBtnPressed);
			
			// Clears every modal on the error layer, including this one.
			AppContent.UI_MANAGER.ClearLayer(UIConstants.LAYER_ERROR);
		}
		
		protected override void DisposeManaged ()
		{
			base.DisposeManaged ();
		}
		#endregion // Event Handlers
	}
}
