/*
 * Handles the parents' screen, reached from the main menu after the swipe gate. Each of the six
 * book icons and the more-books button records a tracking event, plays the button sound and opens
 * a fixed web address in a web view through EtceteraAndroid's showWebView. The restore button
 * restarts purchase restoration unless a purchase is in progress, the audio toggle flips the
 * stored mute flag, and close returns to the main menu. Listeners are attached as soon as Init
 * runs and are removed on close and on disposal.
 */
#region

using System;
using Altetia.Interaction;
using Altetia.UI;
using Altetia.UIControl.Button;
using Altetia.Util;
using ValreRio.ValdaLor.Utils;
using UnityEngine;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;

#endregion

namespace ValreRio.ValdaLor.UI.Views
{
	[UILayer("VIEW")]
	[UIRequiredLibrary("LibraryBackroundUIAssets")]
	[UIRequiredLibrary("LibraryCommonUIAssets")]
	[UIRequiredLibrary("LibraryMainMenuUIAssets")]
	public class ParentView : AbstractUI
	{
		/// <summary>
		/// Address opened by the more-books button.
		/// </summary>
		private const string strMoreBookUrl = "https://books.example/";

		/// <summary>
		/// Store pages per icon, one pair per platform; the icon handlers open the Android entry of
		/// each pair.
		/// </summary>
		private const string strUrlIcon1_iOS = "https://apps.example/ios/book1";
		private const string strUrlIcon1_Android = "https://apps.example/android/book1";

		private const string strUrlIcon2_iOS = "https://apps.example/ios/book2";
		private const string strUrlIcon2_Android = "https://apps.example/android/book2";

		private const string strUrlIcon3_iOS = "https://apps.example/ios/book3";
		private const string strUrlIcon3_Android = "https://apps.example/android/book3";

		private const string strUrlIcon4_iOS = "https://apps.example/ios/book4";
		private const string strUrlIcon4_Android = "https://apps.example/android/book4";

		private const string strUrlIcon5_iOS = "https://apps.example/ios/book5";
		private const string strUrlIcon5_Android = "https://apps.example/android/book5";

		private const string strUrlIcon6_iOS = "https://apps.example/ios/book6";
		private const string strUrlIcon6_Android = "https://apps.example/android/book6";	

		[SerializeField]
		private KSimpleButton closeBtn;
		[SerializeField]
		private KSimpleButton moreBooksBtn;
		[SerializeField]
		private KSimpleButton restoreIAPBtn;
		[SerializeField]
		private KSimpleButton icon1Btn;
		[SerializeField]
		private KSimpleButton icon2Btn;
		[SerializeField]
		private KSimpleButton icon3Btn;
		[SerializeField]
		private KSimpleButton icon4Btn;
		[SerializeField]
		private KSimpleButton icon5Btn;
		[SerializeField]
		private KSimpleButton icon6Btn;
		[SerializeField]
		private ToggleButton audioBtn;

		public override void Init()
		{
			// Tracking is recorded before base.Init runs, while the main menu tracks after it.
			TrackingManager.Instance.TrackEvent("UI_PARENTS_LOADED");
			
			base.Init();

			Debug.Log("ParentView::Init()");
			// The toggle starts from the stored mute flag, the same way the main menu sets its own
			// toggle.
			audioBtn.IsOn = AppData.IS_MUTED;

			// Unlike the main menu, input is live at once rather than after the play-in animation.
			AddListeners();
		}

		/// <summary>
		/// Every handler attached here has a matching removal in RemoveListeners; adding a button
		/// means updating both.
		/// </summary>
		private void AddListeners()
		{
			closeBtn.OnPressed += OnClosePressed;
			moreBooksBtn.OnPressed += OnMoreBooksPressed;
			restoreIAPBtn.OnPressed += OnRestoreIAPPressed;
			icon1Btn.OnPressed += OnIcon1Pressed;
			icon2Btn.OnPressed += OnIcon2Pressed;
			icon3Btn.OnPressed += OnIcon3Pressed;
			icon4Btn.OnPressed += OnIcon4Pressed;
			icon5Btn.OnPressed += OnIcon5Pressed;
			icon6Btn.OnPressed += OnIcon6Pressed;
			audioBtn.OnToggled += OnAudioToggled;
		}

		private void RemoveListeners()
		{
			closeBtn.OnPressed -= OnClosePressed;
			moreBooksBtn.OnPressed -= OnMoreBooksPressed;
			restoreIAPBtn.OnPressed -= OnRestoreIAPPressed;
			icon1Btn.OnPressed -= OnIcon1Pressed;
			icon2Btn.OnPressed -= OnIcon2Pressed;
			icon3Btn.OnPressed -= OnIcon3Pressed;
			icon4Btn.OnPressed -= OnIcon4Pressed;
			icon5Btn.OnPressed -= OnIcon5Pressed;
			icon6Btn.OnPressed -= OnIcon6Pressed;
			audioBtn.OnToggled -= OnAudioToggled;
		}

		private void OnClosePressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_PARENTS_BACK");
			
			Debug.Log("Close Pressed....");
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			// Listeners come off before the main menu is created, so a second tap during the
			// switch does nothing.
			RemoveListeners();
			AppContent.UI_MANAGER.Show(UIFactory.Create<MainView>("MainView"), false);
		}

		private void OnMoreBooksPressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_PARENTS_MOREBOOKS");
			
			Debug.Log("More Books Pressed....");
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			// Opens the address inside an Android web view.
			EtceteraAndroid.showWebView(strMoreBookUrl);
		}

		/// <summary>
		/// Each icon handler follows the same steps: its own tracking event name, the button sound,
		/// then the Android store page for that icon.
		/// </summary>
		private void OnIcon1Pressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_PARENTS_BOOK_TCT");
			
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			EtceteraAndroid.showWebView(strUrlIcon1_Android);
		}

		private void OnIcon2Pressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_PARENTS_BOOK_TTLP");
			
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			EtceteraAndroid.showWebView(strUrlIcon2_Android);
		}

		private void OnIcon3Pressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_PARENTS_FF_LRRH");
			
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			EtceteraAndroid.showWebView(strUrlIcon3_Android);
		}

		private void OnIcon4Pressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_PARENTS_FF_JANTB");
			
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			EtceteraAndroid.showWebView(strUrlIcon4_Android);
		}

		private void OnIcon5Pressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_PARENTS_FF_GATTB");
			
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			EtceteraAndroid.showWebView(strUrlIcon5_Android);
		}

		private void OnIcon6Pressed(object send, InteractionEventArgs e)
		{
			TrackingManager.Instance.TrackEvent("UI_PARENTS_FF_TTLP");
			
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);
			EtceteraAndroid.showWebView(strUrlIcon6_Android);
		}

		private void OnRestoreIAPPressed(object send, InteractionEventArgs e)
		{
			// Returning early while a purchase runs skips tracking and sound as well, so taps
			// during a purchase leave no trace.
			if (AppData.IS_IAP_IN_PROGRESS)
				return;

			Debug.Log("Redeeem IAP pressed ...");
			TrackingManager.Instance.TrackEvent("RESTORE_PURCHASE");
			
			MusicLibrary.instance.PlaySFX(MusicLibrary.instance.uiBtnPressed);

			// Results are handled inside IAPManager; this view subscribes to no outcome.
			IAPManager.RestorePurchases();
		}

		private void OnAudioToggled(bool state)
		{
			// The reported state is not used; every toggle flips the stored flag.
			AppData.ToggleMute();
		}

		protected override void DisposeManaged()
		{
			base.DisposeManaged();

			// Listeners come off before the components are destroyed, since RemoveListeners reads
			// every button field.
			RemoveListeners();

			UnityEngine.Object.Destroy(closeBtn);
			UnityEngine.Object.Destroy(moreBooksBtn);
			UnityEngine.Object.Destroy(restoreIAPBtn);
			UnityEngine.Object.Destroy(audioBtn);
			UnityEngine.Object.Destroy(icon1Btn);
			UnityEngine.Object.Destroy(icon2Btn);
			UnityEngine.Object.Destroy(icon3Btn);
			UnityEngine.Object.Destroy(icon4Btn);
			UnityEngine.Object.Destroy(icon5Btn);
			UnityEngine.Object.Destroy(icon6Btn);

			// Fields are nulled so nothing keeps the destroyed components referenced.
			closeBtn = null;
			moreBooksBtn = null;
			restoreIAPBtn = null;
			audioBtn = null;
			icon1Btn = null;
			icon2Btn = null;
			icon3Btn = null;
			icon4Btn = null;
			icon5Btn = null;
			icon6Btn = null;
		}
	}
}
