// Stand-in for the Prime31 Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): billing is supported but
// nothing is ever purchased: the inventory query finds nothing, a purchase fails, and there is nothing to consume.
using System;
using System.Collections.Generic;

public static class GoogleIAB
{
	/// <summary>Google Play's response code for a purchase the user did not complete (BILLING_RESPONSE_RESULT_USER_CANCELED).</summary>
	private const int NotPurchasedResponse = 1;

	public static void init(string publicKey)
	{
		GoogleIABManager.Raise(GoogleIABManager.billingSupportedEvent);
	}

	public static void queryInventory(string[] skus)
	{
		Action<List<GooglePurchase>, List<GoogleSkuInfo>> handler = GoogleIABManager.queryInventorySucceededEvent;
		if (handler != null)
			handler(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		Action<string, int> handler = GoogleIABManager.purchaseFailedEvent;
		if (handler != null)
			handler("Not purchased: " + sku, NotPurchasedResponse);
	}

	public static void consumeProduct(string sku)
	{
		Action<string> handler = GoogleIABManager.consumePurchaseFailedEvent;
		if (handler != null)
			handler("Item not owned: " + sku);
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus)
			consumeProduct(sku);
	}
}

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string, int> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;

	internal static void Raise(Action handler)
	{
		if (handler != null)
			handler();
	}
}

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded,
	}

	public string productId { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
	public GooglePurchaseState purchaseState { get; set; }
}

public class GoogleSkuInfo
{
	public string title { get; set; }
	public string price { get; set; }
	public string productId { get; set; }
	public string priceCurrencyCode { get; set; }
}
