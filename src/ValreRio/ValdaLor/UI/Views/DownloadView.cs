/*
 * Shows the download screen. When the in-app content is unlocked, the three full-content buttons
 * are shown; otherwise a single purchase button is shown with lock, title and overlay art. A free
 * button is offered in both states. UpdateContentLock applies that state and rebinds the button
 * handlers. It runs when listeners are first added after play-in, when the purchase flow reports
 * completion, and from Update, which checks the unlock flag about once a second until the content
 * is unlocked. Pressing the purchase button detaches every listener and opens OwnBookModal; back
 * and audio return only when AppData raises OnIAPFlowComplete.
 */
using UnityEngine;
using Holoville.HOTween;
using Altetia.Events;
using Altetia.Interaction;
using Altetia.UI;
using Altetia.UIControl.Button;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.UI.Modal;
using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.UI.Views
{
	[UILayer("VIEW")]
	[UIRequiredLibrary("LibraryCommonUIAssets")]
	[UIRequiredLibrary("LibraryIAPUIAssets")]
	[UIRequiredLibrary("LibraryMainMenuUIAssets")]
	[UIRequiredLibrary("LibraryDownloadUIAssets")]
	[UIRequiredLibrary("LibraryBackroundUIAssets")]
	public class DownloadView : AbstractUI
	{
		/// <summary>
		/// Sample pages open from this address for everyone; only the full-page buttons use
		/// strFullARURL, and only while the content is unlocked.
		/// </summary>
		const string strSampleARURL = "http://downloads.example/sample/";
		const string strFullARURL = "http://downloads.example/pages/";
		#pragma warning disable 0414
		[SerializeField]
		private KSimpleButton						backBtn = null;
		[SerializeField]
		private KSimpleButton						downloadKatsumaBtn = null;
		[SerializeField]
		private KSimpleButton						downloadKatsumaFreeBtn = null;
		[SerializeField]
		private KSimpleButton						downloadBlingoBtn = null;
		[SerializeField]
		private KSimpleButton						downloadKartBtn = null;
		[SerializeField]
		private KSimpleButton						downloadBtn = null;
		[SerializeField]
		private tk2dSprite							lockSprit;
		[SerializeField]
		private tk2dSprite							titleSprit;
		[SerializeField]
		private tk2dSprite							overlaySprit;
		[SerializeField]
		private ToggleButton						audioBtn = null;
		private UILoader<OwnBookModal>				ownBookModal;
		#pragma warning restore 0414
		/// <summary>
		/// Unlock flag as read in Init; Update compares the live flag against this snapshot.
		/// </summary>
		private bool								currentIAPState;
		/// <summary>
		/// Mirrors the unlock state last applied by UpdateContentLock; once true, Update stops
		/// polling.
		/// </summary>
		private bool								purchasedUnlocked;
		/// <summary>
		/// Seconds accumulated since the last poll in Update; reset to zero each time it passes
		/// one.
		/// </summary>
		private float								elapsedTime;

		public override void Init ()
		{
			TrackingManager.Instance.TrackEvent("UI_DOWNLOADVIEW_LOADED");

			base.Init ();

			// The toggle only starts from the mute flag; OnAudioToggled ignores the toggle's state
			// and flips the flag, so the two stay in step only if they begin equal.
			audioBtn.IsOn = AppData.IS_MUTED;

			IAPManager.FinishPendingTransactions();
			// Snapshot taken after pending transactions are finished; purchasedUnlocked starts
			// false so Update keeps polling until UpdateContentLock first sets it.
			currentIAPState = AppData.IS_IAP_CONTENT_UNLOCKED;
			purchasedUnlocked = false;
		}

		public override void PlayInComplete ()
		{
			base.PlayInComplete ();

			// Buttons get handlers only after the play-in animation finishes, so presses during
			// the transition do nothing.
			AddListeners();
		}

		private void AddListeners ()
		{
			backBtn.OnPressed += OnBackPressed;
			audioBtn.OnToggled += OnAudioToggled;
			UpdateContentLock();
		}

		private void HandleOnDownloadBtnPressed (object sender, InteractionEventArgs e) {
			// Ignored while a purchase is already in progress, so a repeated press opens no second
			// modal.
			if ( AppData.IS_IAP_IN_PROGRESS )
			{
				return;
			}

			// Every listener, back and audio included, is detached while the modal is up;
			// HandleOnIAPFlowComplete is the only path that reattaches them.
			RemoveListeners();
			AppData.OnIAPFlowComplete += HandleOnIAPFlowComplete;
			ownBookModal = AppContent.UI_MANAGER.Show<OwnBookModal>(UIFactory.Create<OwnBookModal>("OwnBookModal"), false);
			ownBookModal.OnComplete += HandleOnOwnBookModalComplete;
		}

		private void HandleOnOwnBookModalComplete (object sender, UILoaderEventArgs<OwnBookModal> e)
		{
			// Once the loader finishes, the handler moves to the instance's play-out event, and
			// the reference is cleared only after the modal has animated out.
			ownBookModal.OnComplete -= HandleOnOwnBookModalComplete;
			ownBookModal.UIInstance.OnPlayOutComplete += HandleOnOwnBookModalPlayOutComplete;
		}

		private void HandleOnOwnBookModalPlayOutComplete (object sender, UIEventArgs e)
		{
			ownBookModal.UIInstance.OnPlayOutComplete -= HandleOnOwnBookModalPlayOutComplete;
			ownBookModal = null;
		}

		private void HandleOnIAPFlowComplete () {
			AppData.OnIAPFlowComplete -= HandleOnIAPFlowComplete;
			// Rebinds the download buttons for the possibly changed unlock state, then restores
			// back and audio, which HandleOnDownloadBtnPressed removed.
			UpdateContentLock();
			backBtn.OnPressed += OnBackPressed;
			audioBtn.OnToggled += OnAudioToggled;
		}

		void Update () {
			if (purchasedUnlocked) {
				return;
			}

			elapsedTime += Time.deltaTime;
			// Polls roughly once a second: at 60 fps, 61 frames accumulate before elapsedTime
			// passes 1 and resets.
			if (elapsedTime > 1) {
				elapsedTime = 0;
				// Any difference from the Init snapshot triggers UpdateContentLock; once that
				// leaves purchasedUnlocked true, the early return above ends polling.
				if (currentIAPState != AppData.IS_IAP_CONTENT_UNLOCKED) {
					UpdateContentLock();
				}
			}
		}

		private void UpdateContentLock()
		{
			// Unlocked shows the three full buttons; locked shows overlay, lock, title and the
			// purchase button instead.
			downloadKatsumaBtn.gameObject.SetActive(AppData.IS_IAP_CONTENT_UNLOCKED);
			downloadBlingoBtn.gameObject.SetActive(AppData.IS_IAP_CONTENT_UNLOCKED);
			downloadKartBtn.gameObject.SetActive(AppData.IS_IAP_CONTENT_UNLOCKED);
			overlaySprit.gameObject.SetActive(!AppData.IS_IAP_CONTENT_UNLOCKED);
			lockSprit.gameObject.SetActive(!AppData.IS_IAP_CONTENT_UNLOCKED);
			titleSprit.gameObject.SetActive(!AppData.IS_IAP_CONTENT_UNLOCKED);
			downloadBtn.gameObject.SetActive(!AppData.IS_IAP_CONTENT_UNLOCKED);
			purchasedUnlocked = AppData.IS_IAP_CONTENT_UNLOCKED;

			// Every handler is detached before the state-specific ones are attached, so repeated
			// calls from AddListeners, Update and HandleOnIAPFlowComplete never leave a button
			// subscribed twice; removing a handler that is not attached does nothing.
			downloadKatsumaBtn.OnPressed -= OnDownloadKatsumaPressed;
			downloadBlingoBtn.OnPressed -= OnDownloadBlingoPressed;
			downloadKartBtn.OnPressed -= OnDownloadKartPressed;
			downloadBtn.OnPressed -= HandleOnDownloadBtnPressed;
			downloadKatsumaFreeBtn.OnPressed -= OnDownloadKatsumaFreePressed;
			if (AppData.IS_IAP_CONTENT_UNLOCKED) {
				downloadKatsumaBtn.OnPressed += OnDownloadKatsumaPressed;
				downloadBlingoBtn.OnPressed += OnDownloadBlingoPressed;
				downloadKartBtn.OnPressed += OnDownloadKartPressed;
				downloadBtn.OnPressed -= HandleOnDownloadBtnPressed;
			} else {
				downloadKatsumaBtn.OnPressed -= OnDownloadKatsumaPressed;
				downloadBlingoBtn.OnPressed -= OnDownloadBlingoPressed;
				downloadKartBtn.OnPressed -= OnDownloadKartPressed;
				downloadBtn.OnPressed += HandleOnDownloadBtnPressed;
			}
			downloadKatsumaFreeBtn.OnPressed -= OnDownloadKatsumaFreePressed;
			// The free button is bound in both states.
			downloadKatsumaFreeBtn.OnPressed += OnDownloadKatsumaFreePressed;
		}

		private void RemoveListeners ()
		{
			// Used before leaving the view, before opening the modal and on dispose; detaching
			// handlers that are not attached has no effect.
			backBtn.OnPressed -= OnBackPressed;
			audioBtn.OnToggled -= OnAudioToggled;
			downloadKatsumaBtn.OnPressed -= OnDownloadKatsumaPressed;
			downloadBlingoBtn.OnPressed -= OnDownloadBlingoPressed;
			downloadKartBtn.OnPressed -= OnDownloadKartPressed;
			downloadKatsumaFreeBtn.OnPressed -= OnDownloadKatsumaFreePressed;
			downloadBtn.OnPressed -= HandleOnDownloadBtnPressed;
		}

		private void OnBackPressed (object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_DOWNLOADVIEW_BACK");

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			// Listeners go first so no further press reaches this view while MainView is shown.
			RemoveListeners();
			AppContent.UI_MANAGER.Show<MainView>(UIFactory.Create<MainView>("MainView"));
		}

		private void OnAudioToggled (bool state)
		{
			AppData.ToggleMute();
		}

		private  void OnDownloadKatsumaFreePressed(object send, InteractionEventArgs e)
		{
			// Tracked under the same event name as the full Katsuma button; only the address it
			// opens differs.
			TrackingManager.Instance.TrackEvent("UI_DOWNLOADVIEW_KATSUMA");

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			Debug.Log ("OnDownloadKatsumaFreePressed");

			EtceteraAndroid.showWebView(strSampleARURL);
		}

		private  void OnDownloadKatsumaPressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_DOWNLOADVIEW_KATSUMA");

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			Debug.Log ("OnDownloadKatsumaPressed");

			EtceteraAndroid.showWebView(strFullARURL);
		}

		private  void OnDownloadBlingoPressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_DOWNLOADVIEW_BLINGO");

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			Debug.Log ("OnDownloadBlingoPressed");

			EtceteraAndroid.showWebView(strFullARURL);
		}

		private  void OnDownloadKartPressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_DOWNLOADVIEW_KART");

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			Debug.Log ("OnDownloadKartPressed");

			EtceteraAndroid.showWebView(strFullARURL);
		}

		protected override void DisposeManaged ()
		{
			base.DisposeManaged();

			// Listeners are detached before their buttons are destroyed, then the fields are
			// nulled so this view holds no reference to destroyed components.
			RemoveListeners();

			Destroy(backBtn);
			Destroy(downloadKatsumaBtn);
			Destroy(downloadKatsumaFreeBtn);
			Destroy(downloadBlingoBtn);
			Destroy(downloadKartBtn);
			Destroy(downloadBtn);
			Destroy(audioBtn);
			Destroy(lockSprit);
			Destroy(titleSprit);
			Destroy(overlaySprit);

			backBtn = null;
			downloadKatsumaBtn = null;
			downloadKatsumaFreeBtn = null;
			downloadBlingoBtn = null;
			downloadKartBtn = null;
			audioBtn = null;
			downloadBtn = null;
			lockSprit = null;
			titleSprit = null;
			overlaySprit = null;

		}
	}
}
