/*
 * Shows an error message with a single try-again button that clears the error layer. InitData
 * optionally takes the string ID of another modal. That modal is built through UIFactory and shown
 * once this one has finished playing out, so an error can hand the user back to the screen that
 * failed.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using Altetia.UI;
using Altetia.Interaction;
using Altetia.Util;
using Altetia.UIControl.Button;

using ValreRio.ValdaLor.Data.Content;

namespace ValreRio.ValdaLor.UI.Modal
{
	[UILayer(UIConstants.LAYER_ERROR)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_MAINMENU_UI)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_IAP_UI)]
	public class ErrorModal : AbstractModal
	{
		[SerializeField]
		private KSimpleButton tryAgainBtn;
		
		[SerializeField]
		private tk2dTextMesh textMesh;

		private string modalID;
		
		#region Common				
		public string SetWndText { set { this.textMesh.text = value; } }

		public override void InitData(object _data)
		{
			base.InitData(_data);
			
			// Reset first so an ID from an earlier InitData call never carries over; null data
			// means no follow-up modal is shown.
			this.modalID = null;
			if (_data != null)
			{
				// The data must be a string; any other type throws an InvalidCastException here.
				this.modalID = (string)_data;
			}
		}
		
		public override void PlayOutComplete()
		{
			// The base play-out finishes before the follow-up modal is created, so the two modals
			// are not both in their closing state at once.
			base.PlayOutComplete();
			
			if (this.modalID != null)
			{
				AppContent.UI_MANAGER.Show(Altetia.UI.UIFactory.Create(modalID));
			}
		}
		
		protected override void AddListeners ()
		{
			base.AddListeners ();
			
			tryAgainBtn.OnPressed += HandleOnTryAgainBtnPressed;
		}
		
		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			
			tryAgainBtn.OnPressed -= HandleOnTryAgainBtnPressed;
		}
		#endregion // Common
					
		#region Event Handlers		
		private void HandleOnTryAgainBtnPressed (object sender, InteractionEventArgs e)
		{
			Data.MusicLibrary.instance.PlaySFX(Data.MusicLibrary.instance.uiBtnPressed);
			// Clears the whole error layer rather than only this instance.
			AppContent.UI_MANAGER.ClearLayer(UIConstants.LAYER_ERROR);
		}
		#endregion // Event Handlers
	}
}
