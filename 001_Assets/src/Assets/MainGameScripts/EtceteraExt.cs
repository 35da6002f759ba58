using UnityEngine;
using System;

// The game's wrapper over the Etcetera plug-in: the activity indicator, the rate-the-app question (an Etcetera
// alert), pages and support mail (opened as URLs).
public static class EtceteraExt
{
	// the activity indicator is on screen
	public static bool indicatorShown;

	private static bool webViewShown;
	private static Action<int> reviewCallback;

	public static void ShowIndicator()
	{
		indicatorShown = true;
	}

	public static void HideIndicator()
	{
		indicatorShown = false;
	}

	// answers the callback with 1 (rate now), 2 (later: the question was dismissed) or 3 (never)
	public static void askForReview(Action<int> callback)
	{
		reviewCallback = callback;
		// Handlers are added for each question and removed in reviewAnswered, so each answer
		// reaches its callback once.
		EtceteraAndroidManager.alertButtonClickedEvent += reviewButtonClicked;
		EtceteraAndroidManager.alertCancelledEvent += reviewCancelled;
		EtceteraAndroid.showAlert(Localization.instance.Get("askForReview.title"),
		Localization.instance.Get("askForReview.text"),
		Localization.instance.Get("askForReview.yes"),
		Localization.instance.Get("askForReview.no"));
	}

	private static void reviewButtonClicked(string button)
	{
		// Only the button whose text equals the localized yes counts as rate now. Any other button
		// means never.
		reviewAnswered(button == Localization.instance.Get("askForReview.yes") ? 1 : 3);
	}

	private static void reviewCancelled()
	{
		reviewAnswered(2);
	}

	private static void reviewAnswered(int answer)
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= reviewButtonClicked;
		EtceteraAndroidManager.alertCancelledEvent -= reviewCancelled;
		// The callback is cleared before it is called, so an askForReview made from inside the
		// callback keeps its own callback.
		Action<int> callback = reviewCallback;
		reviewCallback = null;
		if (callback != null) callback(answer);
	}

	public static void inlineWebViewShow(int x, int y, int width, int height)
	{
		webViewShown = true;
	}

	public static void inlineWebViewSetUrl(string url)
	{
		// Opens the URL only between inlineWebViewShow and inlineWebViewClose. The position and
		// size passed to show are not used.
		if (webViewShown) Application.OpenURL(url);
	}

	public static void inlineWebViewClose()
	{
		webViewShown = false;
	}

	public static void showMailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		// Subject and body are percent-escaped. The address is used as given.
		Application.OpenURL("mailto:" + toAddress + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(text));
	}
}
