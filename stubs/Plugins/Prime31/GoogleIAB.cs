// Stand-in for Prime31's Google Play billing plug-in: no store; answers unpaid on a later frame.
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		private static bool s_Paid;

		// For tests only: from now on the store answers as if every requested product were paid for.
		public static void AnswerPaidForTests()
		{
			s_Paid = true;
		}

		public static void init(string publicKey)
		{
			GoogleIABManager.Later(GoogleIABManager.RaiseBillingSupported);
		}

		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> purchases = new List<GooglePurchase>();
			List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				products.Add(new GoogleSkuInfo { productId = sku });
				if (s_Paid) purchases.Add(new GooglePurchase { productId = sku });
			}
			GoogleIABManager.Later(() => GoogleIABManager.RaiseInventory(purchases, products));
		}

		public static void purchaseProduct(string sku)
		{
			bool paid = s_Paid;
			GoogleIABManager.Later(() => GoogleIABManager.RaisePurchase(sku, paid));
		}
	}

	public class GooglePurchase
	{
		public string productId;
	}

	public class GoogleSkuInfo
	{
		public string productId;
	}
}
