// The game's settings. Store, analytics and offer-wall keys belong to the publisher's accounts and are not in
// this build: they stay empty, so the checks that need them stay in force. The game's servers are settings that
// point at this machine (loopback), each overridable by an environment variable.
public static class Keys
{
	// App Store id used in the rate-the-app link (Localization askForReview.link)
	public static string appId = string.Empty;
	// shown in the support mail ("NewVersion1.6" is the newest version the prefs name)
	public static string appVersion = "1.6";
	// part of the multiplayer group key (NetworkSolutionMatching.getGroupKey)
	public static int appMultiplayerVersion = 1;

	public static string googlePlayKey = string.Empty;
	public static string flurryKey = string.Empty;
	public static string tapJoyId = string.Empty;
	public static string tapJoyKey = string.Empty;
	// offer-wall link, filled by Server._checkOffers
	public static string tapJoyURL = string.Empty;

	// product ids the store lists for this game (none known to this build)
	public static string[] shopKeys = new string[0];

	public static string serverUpdateUrl = setting("CASTLEGAME_SERVER_UPDATE_URL", "http://127.0.0.1:8080/update");
	public static string serverSystemUrl = setting("CASTLEGAME_SERVER_SYSTEM_URL", "http://127.0.0.1:8080/system/");
	public static string serverOffersController = "offers";
	public static string serverBulletsController = "bullets";
	public static string serverSalesController = "sales";
	public static string serverDateController = "date";

	private static string setting(string variable, string defaultValue)
	{
		string value = System.Environment.GetEnvironmentVariable(variable);
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}

	// the key a product's price is kept under ("Shop.price." + key): the product id itself
	public static string getShopKey(string productId)
	{
		return productId;
	}

	// product id of a pack: type "bottle" (nuts) or "exp", value = amount in the pack
	public static string getShopItem(int value, string type)
	{
		return type + "." + value;
	}
}
