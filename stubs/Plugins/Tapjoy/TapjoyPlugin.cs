// Stand-in for the Tapjoy SDK (TapjoyPlugin: ad / offer-wall service): connect always succeeds; the user's tap points are held here (start at 0) and are earned only when a test calls EarnTapPointsForTest.
using System;

public static class TapjoyPlugin
{
	public static event Action connectCallSucceeded;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action<int> tapPointsEarned;

	private static int tapPoints;

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		PluginCallbacks.Later(delegate { if (connectCallSucceeded != null) connectCallSucceeded(); });
	}

	public static void GetTapPoints()
	{
		int points = tapPoints;
		PluginCallbacks.Later(delegate { if (getTapPointsSucceeded != null) getTapPointsSucceeded(points); });
	}

	// Answers with the points left; spending more than held does nothing (Tapjoy's spend-failed case).
	public static void SpendTapPoints(int points)
	{
		if (points > tapPoints) return;
		tapPoints -= points;
		int left = tapPoints;
		PluginCallbacks.Later(delegate { if (spendTapPointsSucceeded != null) spendTapPointsSucceeded(left); });
	}

	// For tests only: the user completed an offer worth this many points.
	public static void EarnTapPointsForTest(int points)
	{
		tapPoints += points;
		if (tapPointsEarned != null) tapPointsEarned(points);
	}
}
