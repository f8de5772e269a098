// Stand-in for the Google Play billing plug-in (Prime31 GoogleIAB) as IABAccess calls it. There is no store on
// this machine: it answers unpaid. A purchase answers BILLING_UNAVAILABLE and the store owns nothing, unless a
// test sets TestPurchaseResponse (RESPONSE_OK: the purchase succeeds and is owned until consumed;
// RESPONSE_USER_CANCELED: it is cancelled). Answers come at once, through the events.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string orderId;
		public string purchaseToken;
		public string developerPayload;
	}

	public static class GoogleIAB
	{
		// Google Play billing response codes.
		public const int RESPONSE_OK = 0;
		public const int RESPONSE_USER_CANCELED = 1;
		public const int RESPONSE_BILLING_UNAVAILABLE = 3;

		/// <summary>Test hook: what the next purchases answer. Only a test sets it.</summary>
		public static int TestPurchaseResponse = RESPONSE_BILLING_UNAVAILABLE;

		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		private static List<GooglePurchase> s_Owned = new List<GooglePurchase>();
		private static int s_OrderCount = 0;

		public static void purchaseProduct(string sku, string developerPayload)
		{
			Console.WriteLine("Prime31.GoogleIAB.purchaseProduct: " + sku + " answer " + TestPurchaseResponse);
			if (TestPurchaseResponse != RESPONSE_OK)
			{
				if (purchaseFailedEvent != null)
					purchaseFailedEvent("purchase not made", TestPurchaseResponse);
				return;
			}

			s_OrderCount++;
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			purchase.orderId = "TEST." + s_OrderCount;
			purchase.purchaseToken = Guid.NewGuid().ToString("N");
			purchase.developerPayload = developerPayload;
			s_Owned.Add(purchase);
			if (purchaseSucceededEvent != null)
				purchaseSucceededEvent(purchase);
		}

		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> owned = s_Owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
			Console.WriteLine("Prime31.GoogleIAB.queryInventory: " + owned.Count + " owned");
			if (queryInventorySucceededEvent != null)
				queryInventorySucceededEvent(owned);
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = s_Owned.Find(p => p.productId == sku);
			Console.WriteLine("Prime31.GoogleIAB.consumeProduct: " + sku + (purchase == null ? " not owned" : ""));
			if (purchase == null)
			{
				if (consumePurchaseFailedEvent != null)
					consumePurchaseFailedEvent("not owned: " + sku);
				return;
			}

			s_Owned.Remove(purchase);
			if (consumePurchaseSucceededEvent != null)
				consumePurchaseSucceededEvent(purchase);
		}
	}
}
