/*
 * Katsuma variant of the gesture game with tap and swipe handling switched off. It tags itself
 * with the free experience ID before the base Awake. When capture completes it runs the base
 * handling, starts the Katsuma music, adds listeners and raises the AR help show and dismiss
 * events back to back. The remaining overrides forward to the base, AddListeners only after a
 * destroyed check.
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
	public class KatsumaFreeGuestureGame : GuestureGame
	{	
		public KatsumaFreeGuestureGame() : base() {}
		
		public override void Awake () 
		{
			// Set before base.Awake so the ID is already in place when the base Awake runs.
			m_strARExperienceID = GameScaffold.KATSUMA_FREE_EXPERIENCE_ID; 
			
			base.Awake();
		}
		
		protected override void HandleOnCaptureComplete ()
		{
			// A capture callback arriving after destruction starts no music and adds no listeners.
			if(isDestroyed) return;

			//PASS ON CALLBACK
			base.HandleOnCaptureComplete ();
			
			MusicLibrary.instance.Play(MusicLibrary.instance.music_Katsuma);
			
			AddListeners();

			AppData.DispatchOnShowingARHelp();
			AppData.DispatchOnDismissARHelp();
		}
		
		/// <summary>
		/// These empty overrides replace the base tap and swipe handling, so those gestures do
		/// nothing here.
		/// </summary>
		protected override void HandleOnTapGesture (TapGesture g)
		{

		}
		
		protected override void HandleSwipeDownGesture (SwipeGesture g)
		{
			
		}
		
		protected override void HandleSwipeLeftGesture (SwipeGesture g)
		{
			
		}
		
		protected override void HandleSwipeRightGesture (SwipeGesture g)
		{
			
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
		
		protected override void AddListeners ()
		{
			if(isDestroyed) return;

			base.AddListeners ();
		}
		
		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
		}
		
		//---------------------- DESTROY -----------------------//
		
		public override void Destroy ()
		{
			base.Destroy ();	
		}
	}
}
