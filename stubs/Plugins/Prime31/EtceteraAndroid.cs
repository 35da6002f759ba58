// Stand-in for Prime31's Etcetera plug-in (EtceteraAndroid: native Android alerts). The alert is recorded; whoever plays the user (host, test) answers it with ClickAlertButton / CancelAlert.
public static class EtceteraAndroid
{
	// The alert on screen (null title when none).
	public static string alertTitle;
	public static string alertMessage;
	public static string alertPositiveButton;
	public static string alertNegativeButton;

	public static bool alertShowing
	{
		get { return alertTitle != null; }
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		alertTitle = title;
		alertMessage = message;
		alertPositiveButton = positiveButton;
		alertNegativeButton = negativeButton;
	}

	// Host / test: press the positive or the negative button of the alert on screen.
	public static void ClickAlertButton(bool positive)
	{
		if (!alertShowing) return;
		string button = positive ? alertPositiveButton : alertNegativeButton;
		alertTitle = null;
		EtceteraAndroidManager.raiseAlertButtonClicked(button);
	}

	// Host / test: dismiss the alert on screen (back key).
	public static void CancelAlert()
	{
		if (!alertShowing) return;
		alertTitle = null;
		EtceteraAndroidManager.raiseAlertCancelled();
	}
}
