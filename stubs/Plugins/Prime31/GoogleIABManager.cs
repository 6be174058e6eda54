// Stand-in for Prime31's billing events; a hidden object raises the store's answers on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GoogleIABManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;

		private static readonly Queue<Action> s_Answers = new Queue<Action>();
		private static GoogleIABManager s_Instance;

		internal static void Later(Action answer)
		{
			if (s_Instance == null)
			{
				GameObject go = new GameObject("GoogleIABManager");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<GoogleIABManager>();
			}
			s_Answers.Enqueue(answer);
		}

		// Answers queued while these run wait for the next frame.
		private void Update()
		{
			for (int n = s_Answers.Count; n > 0; n--) s_Answers.Dequeue()();
		}

		internal static void RaiseBillingSupported()
		{
			if (billingSupportedEvent != null) billingSupportedEvent();
		}

		internal static void RaiseInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
		{
			if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, products);
		}

		internal static void RaisePurchase(string sku, bool paid)
		{
			if (!paid)
			{
				if (purchaseFailedEvent != null) purchaseFailedEvent("The purchase of " + sku + " was not paid.");
				return;
			}
			// The purchase data holds only productId and the signature is always empty, where
			// Prime31 passes Google Play's signed purchase JSON and its signature.
			if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent("{\"productId\":\"" + sku + "\"}", "");
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(new GooglePurchase { productId = sku });
		}
	}
}
