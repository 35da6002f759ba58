// Stand-in for Prime31's Google Play in-app billing plug-in (GoogleIAB): a store where nothing is ever paid. A purchase is cancelled; only a test's own GoogleIABManager.DeliverPurchaseForTest makes one succeed. No keys.
using System.Collections.Generic;

public static class GoogleIAB
{
	// Purchases delivered (by a test) and not consumed yet: what queryInventory reports as owned.
	private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		PluginCallbacks.Later(GoogleIABManager.raiseBillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
		PluginCallbacks.Later(delegate { GoogleIABManager.raiseQueryInventorySucceeded(purchases, new List<GoogleSkuInfo>()); });
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		PluginCallbacks.Later(delegate { GoogleIABManager.raisePurchaseFailed("User cancelled: the billing stand-in takes no payment (" + sku + ")"); });
	}

	public static void consumeProduct(string sku)
	{
		owned.RemoveAll(p => p.productId == sku);
	}

	internal static void own(GooglePurchase purchase)
	{
		owned.Add(purchase);
	}

	// Used by the backend stand-in's receipt check.
	internal static bool delivered(string orderId, string productId, string originalJson, string signature)
	{
		return owned.Exists(p => p.orderId == orderId && p.productId == productId && p.originalJson == originalJson && p.signature == signature);
	}
}
