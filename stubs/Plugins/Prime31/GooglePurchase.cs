// Stand-in for Prime31's GooglePurchase (a Google Play purchase record) and GoogleSkuInfo (a product's store listing).
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased
	}

	public string orderId;
	public string productId;
	public GooglePurchaseState purchaseState;
	public string developerPayload;
	public string originalJson;
	public string signature;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
	public string description;
}
