/*
 * Handles a single Android in-app purchase that unlocks content, through Prime31's GoogleIAB. The
 * static entry points do nothing once AppData.IS_IAP_CONTENT_UNLOCKED is set; otherwise they
 * forward to the instance stored in Awake. The expected order is InitIAP, which initialises
 * billing with the public key, then RequestIAPProductData, which caches owned purchases and SKUs,
 * then UnlockContent, which reuses or buys the first Android product. Each step subscribes to
 * GoogleIABManager events just before its call, and the matching handlers unsubscribe themselves
 * when they fire. Success sets the unlock flag, saves settings and shows a success modal; failure
 * shows an error modal.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

using Altetia.UI;
using Altetia.Events;
using ValreRio.ValdaLor.UI.Modal;

using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.VO;
using ValreRio.ValdaLor.Data.Content;

namespace ValreRio.ValdaLor.Utils {
	public class IAPManager : MonoBehaviour {

		/// <summary>
		/// Set in Awake. Every static method dereferences it, so none of them may run before this
		/// component has woken.
		/// </summary>
		private static IAPManager instance;
		[SerializeField]
		private string[] productIdentifiers;
		[SerializeField]
		private string[] androidProductIdentifiers;
		
		[SerializeField]
		private string androidPublicKey;

		/// <summary>
		/// Both lists stay null until an inventory query returns non-empty lists. UnlockContent
		/// decides between restoring and buying from them.
		/// </summary>
		private List<GoogleSkuInfo>		productSKUs;
		private List<GooglePurchase>	productsPuchased;

		private UILoader<ErrorModal>	errorModal;
		private string					errorMsg;
		private bool					androidBillingSupported = false;


		private void Awake() {
			DontDestroyOnLoad( this );
			instance = this;

			productSKUs = null;
			productsPuchased = null;
		}


		/*
		 * CALLBACKS
		 */

		public static void InitIAP() {
			if ( AppData.IS_IAP_CONTENT_UNLOCKED ) return;

			instance.InitIAP_Android();
		}

		public static void RequestIAPProductData() {
			if ( AppData.IS_IAP_CONTENT_UNLOCKED ) return;

			instance.RequestIAPProductData_Android();
		}

		public static void RestorePurchases() {
			if ( AppData.IS_IAP_CONTENT_UNLOCKED ) return;

			// Restoring only re-runs the inventory query, which refreshes productsPuchased. The
			// content is unlocked on the next UnlockContent call, which finds the owned product
			// there.
			instance.RequestIAPProductData_Android();
		}

		public static void UnlockContent() {
			if ( AppData.IS_IAP_CONTENT_UNLOCKED ) return;

			instance.UnlockContent_Android();
		}

		public static void FinishPendingTransactions() {
			if ( AppData.IS_IAP_CONTENT_UNLOCKED ) return;
		}

		private void ShowError( string msg ) {
			errorMsg = msg;
			AppData.IS_IAP_IN_PROGRESS = false;
			
			// The modal loads asynchronously, so the message is kept in errorMsg and applied once
			// loading completes.
			errorModal = AppContent.UI_MANAGER.Show<ErrorModal>(
				UIFactory.Create<ErrorModal>( "ErrorModal", null ), false, null
			);
			
			errorModal.OnComplete += HandleErrorModalOnComplete;
		}

		private void HandleErrorModalOnComplete( object sender, UILoaderEventArgs<ErrorModal> e ) {
			errorModal.OnComplete -= HandleErrorModalOnComplete;
			// The text can be set only here, after OnComplete, because UIInstance exists only once
			// the modal has loaded.
			errorModal.UIInstance.SetWndText = errorMsg;
			errorModal.UIInstance.OnPlayOutComplete += HandleErrorModalOnPlayOutComplete;
		}

		private void HandleErrorModalOnPlayOutComplete( object sender, UIEventArgs e ) {
			errorModal.UIInstance.OnPlayOutComplete -= HandleErrorModalOnPlayOutComplete;
			// Clearing both fields after play-out lets the next ShowError start with fresh state.
			errorModal = null;
			errorMsg = null;
		}

		private void ShowSuccess( string msg ) {
			SuccessErrorControlDataVO data = new SuccessErrorControlDataVO();
			data.modalTxt = "^CF6E82FFFYOU DID IT!\n^cFFFFLET’S GET STARTED.";
			data.openGame = false;
			data.openDownloadView = true;

			AppData.IS_IAP_IN_PROGRESS = false;
			
			AppContent.UI_MANAGER.Show<SuccessModal>(
				UIFactory.Create<SuccessModal>( "SuccessModal", data ), false, null
			);
		}



		/*
		 * ANDROID IAP
		 */


		/*
		 * INIT
		 */
		private void InitIAP_Android() {
			androidBillingSupported = false;

			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupported;

			GoogleIAB.init( androidPublicKey );
		}

		/*
		 * Obtaining product information: ID, name, price...
		 */
		private void RequestIAPProductData_Android() {
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;

			GoogleIAB.queryInventory( androidProductIdentifiers );
		}

		/*
		 * Unlock Content button pressed: make purchase here
		 */
		private void UnlockContent_Android() {
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;

			bool productFound = false;

			if ( productsPuchased != null ) {
				for ( int i = 0; i < productsPuchased.Count; i++ ) {
					// Only the first Android identifier is checked. An owned match goes straight
					// to purchaseSucceededEvent, which removes the three handlers just added
					// above.
					if ( androidProductIdentifiers[0] == productsPuchased[i].productId ) {
						productFound = true;
						purchaseSucceededEvent ( productsPuchased[i] );
					}
				}
			}

			// A new purchase starts only when nothing owned matched and the SKU list is known.
			// With both lists null, no purchase is made.
			if ( productSKUs != null && !productFound ) {
				for ( int i = 0; i < productSKUs.Count; i++ ) {
					if ( androidProductIdentifiers[0] == productSKUs[i].productId ) {
						GoogleIAB.purchaseProduct ( productSKUs[i].productId );
					}
				}
			}
		}



		void billingSupportedEvent() {
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupported;

			androidBillingSupported = true;
		}

		void billingNotSupported( string error )  {
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupported;

			androidBillingSupported = false;
		}

		void queryInventoryFailedEvent( string error ) {
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		}

		void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) {
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;

			Prime31.Utils.logObject( purchases );
			Prime31.Utils.logObject( skus );

			// Empty lists leave the earlier cached values in place, so a later empty result does
			// not erase a known product.
			if ( skus.Count > 0 ) productSKUs = skus;
			if ( purchases.Count > 0 ) productsPuchased = purchases;
		}

		void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature ) {
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		}

		void purchaseSucceededEvent( GooglePurchase purchase ) {
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;

			bool purchaseSet = false;

			// A product that is already owned counts as restored. For example, if
			// purchase.productId equals productsPuchased[0].productId, the content unlocks through
			// this branch.
			if ( productsPuchased != null ) {
				for ( int i = 0; i < productsPuchased.Count; i++ ) {
					if ( purchase.productId == productsPuchased[i].productId ) {
						purchaseSet = true;
						AppData.IS_IAP_CONTENT_UNLOCKED = true;
						UserSettings.Save();
						
						ShowSuccess ( "PURCHASES RESTORED!" );
					}
				}
			}

			// The SKU list is checked only when the purchase was not found among owned products.
			if ( !purchaseSet ) {
				for ( int i = 0; i < productSKUs.Count; i++ ) {
					if ( purchase.productId == productSKUs[i].productId ) {
						AppData.IS_IAP_CONTENT_UNLOCKED = true;
						UserSettings.Save();

						ShowSuccess ( "PURCHASE COMPLETE!" );
					}
				}
			}
		}

		void purchaseFailedEvent( string error ) {
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;

			ShowError( "^CF6E82FFFOOPS!\n^cFFFFSOMETHING WENT WRONG. 0X5" );
		}

	}
}
