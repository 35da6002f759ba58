// Stand-in for Prime31's GoogleIABManager (the billing plug-in's events). DeliverPurchaseForTest is for tests only: it is the one way a purchase succeeds.
using System;
using System.Collections.Generic;

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	// For tests only: the store delivers this purchase (it is then owned until consumed) and raises purchaseSucceededEvent.
	public static void DeliverPurchaseForTest(GooglePurchase purchase)
	{
		GoogleIAB.own(purchase);
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}

	internal static void raiseBillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}

	internal static void raisePurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(error);
	}
}
