/*
 * Katsuma gesture game that gates input behind an instructions modal. After capture completes it
 * starts the Katsuma music and shows the help modal, and the OnShowInstructions event can show it
 * again later. Showing the modal removes listeners first; once the modal has loaded, its play-out
 * completion clears the reference and adds the listeners back. Gestures reach the base only when
 * no animation is playing and the game is not destroyed.
 */
using UnityEngine;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.UI.Modal;
using ValreRio.ValdaLor.Utils;
using Altetia.UI;
using Altetia.Events;
using Holoville.HOTween;

namespace ValreRio.ValdaLor.Game
{
	[UIRequiredLibrary("LibraryCommonUIAssets")]
	[UILayer("VIEW")]
	public class KatsumaGuestureGame : GuestureGame
	{	
		public KatsumaGuestureGame() : base() {}

		public override void Awake ()
		{
			// Set before base.Awake so the ID is already in place when the base Awake runs.
			m_strARExperienceID = GameScaffold.KATSUMA_EXPERIENCE_ID; 
			
			base.Awake();

			AppData.OnShowInstructions += HandleOnShowInstructions;
		}
		
		protected override void HandleOnCaptureComplete ()
		{
			if(isDestroyed) return;

			//PASS ON CALLBACK
			base.HandleOnCaptureComplete ();
			
			MusicLibrary.instance.Play(MusicLibrary.instance.music_Katsuma);

			// The show handler removes the listeners, so gestures wait until this first modal
			// plays out.
			HandleOnShowInstructions();
		}

		protected override void HandleOnTapGesture (TapGesture g)
		{
			// Gestures arriving mid-animation are dropped, not queued.
			if(isPlayingAnimation || isDestroyed)
			{
				return;
			}

			base.HandleOnTapGesture(g);
		}

		protected override void HandleSwipeDownGesture (SwipeGesture g)
		{
			if(isPlayingAnimation || isDestroyed) 
			{
				return;
			}

			base.HandleSwipeDownGesture(g);
		}

		protected override void HandleSwipeLeftGesture (SwipeGesture g)
		{
			if(isPlayingAnimation || isDestroyed)
			{
				return;
			}

			base.HandleSwipeLeftGesture(g);
		}

		protected override void HandleSwipeRightGesture (SwipeGesture g)
		{
			if(isPlayingAnimation || isDestroyed)
			{
				return;
			}

			base.HandleSwipeRightGesture(g);
		}
		
		//---------------------- BASE LAYER -----------------------//
		
		public override void EnableGame ()
		{	
			base.EnableGame ();
		}
		
		public override void DisableGame ()
		{
			base.DisableGame ();
		}
		
		//---------------------- LISTENERS -----------------------//
		
		private void HandleOnShowInstructions()
		{
			if(isDestroyed) return;

			RemoveListeners();

			helpARModal = AppContent.UI_MANAGER.Show<GameHelpARModal>(UIFactory.Create<GameHelpARModal>("KatsumaHelpModal", null), false, null);
			// Listeners come back only after two steps: this OnComplete, then the created
			// instance's play-out completion.
			helpARModal.OnComplete += HandleHelpARModalOnComplete;
		}
		
		private void HandleHelpARModalOnComplete(object sender, UILoaderEventArgs<GameHelpARModal> e)
		{
			if(isDestroyed) return;

			helpARModal.OnComplete -= HandleHelpARModalOnComplete;
			helpARModal.UIInstance.OnPlayOutComplete += HandleHelpARModalOnPlayOutComplete;
		}
		
		private void HandleHelpARModalOnPlayOutComplete(object sender, UIEventArgs e)
		{
			if(isDestroyed) return;

			helpARModal.UIInstance.OnPlayOutComplete -= HandleHelpARModalOnPlayOutComplete;
			// With the field cleared, Destroy finds no modal left to detach or clear.
			helpARModal = null;

			AddListeners();
		}

		protected override void AddListeners ()
		{
			if(isDestroyed) return;

			base.AddListeners ();

			AppData.OnShowInstructions += HandleOnShowInstructions;
		}
		
		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();

			AppData.OnShowInstructions -= HandleOnShowInstructions;
		}
		
		//---------------------- DESTROY -----------------------//
		
		public override void Destroy ()
		{
			// Removed here as well as in RemoveListeners, since Awake subscribes it outside
			// AddListeners.
			AppData.OnShowInstructions -= HandleOnShowInstructions;

			if(helpARModal != null)
			{
				helpARModal.OnComplete -= HandleHelpARModalOnComplete;
				// The instance is null while the modal is still loading.
				if(helpARModal.UIInstance != null)
					helpARModal.UIInstance.OnPlayOutComplete -= HandleHelpARModalOnPlayOutComplete;
				helpARModal = null;
				
				// Reached only while a modal is still tracked, that is, before it has played out.
				AppContent.UI_MANAGER.ClearLayer("TUTORIAL");
			}

			base.Destroy ();	
		}
	}
}
