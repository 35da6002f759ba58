// Stand-in for Prime31's EtceteraAndroidManager (the Etcetera plug-in's alert events), raised when EtceteraAndroid's alert is answered.
using System;

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;

	internal static void raiseAlertButtonClicked(string button)
	{
		if (alertButtonClickedEvent != null) alertButtonClickedEvent(button);
	}

	internal static void raiseAlertCancelled()
	{
		if (alertCancelledEvent != null) alertCancelledEvent();
	}
}
