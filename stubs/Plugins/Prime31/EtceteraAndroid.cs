// Stand-in for the Prime31 Etcetera plug-in for Android (EtceteraAndroid, EtceteraAndroidManager): a native alert is "answered" at once with the
// button that DialogChoice names (the host's input stand-in sets it; default the first button), through alertButtonClickedEvent with that button's text.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	/// <summary>
	/// Index of the button the next alerts are answered with: 0 the first (positive) button, 1 the second.
	/// An index the alert does not have cancels it (alertCancelledEvent).
	/// </summary>
	public static int DialogChoice { get; set; }

	public static void showAlert(string title, string message, string positiveButton)
	{
		Answer(title, message, new string[] { positiveButton });
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Answer(title, message, new string[] { positiveButton, negativeButton });
	}

	private static void Answer(string title, string message, string[] buttons)
	{
		Debug.Log(string.Format("[native alert] {0}: {1} [{2}]", title, message, string.Join("] [", buttons)));
		int choice = DialogChoice;
		if (choice >= 0 && choice < buttons.Length)
			EtceteraAndroidManager.OnAlertButtonClicked(buttons[choice]);
		else
			EtceteraAndroidManager.OnAlertCancelled();
	}

	public static void showWebView(string url)
	{
		Debug.Log(string.Format("[native web view] {0}", url));
	}

	public static void showToast(string text, bool useShortDuration)
	{
		Debug.Log(string.Format("[native toast] {0}", text));
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Debug.Log(string.Format("[native e-mail] to {0}: {1}", toAddress, subject));
	}

	public static void askForReviewNow(string title, string message, bool isCustomStyle)
	{
	}

	public static void initTTS()
	{
	}

	public static void setAlertDialogTheme(int theme)
	{
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;
	public static event Action promptCancelledEvent;
	public static event Action twoFieldPromptCancelledEvent;

	internal static void OnAlertButtonClicked(string button)
	{
		Action<string> handler = alertButtonClickedEvent;
		if (handler != null)
			handler(button);
	}

	internal static void OnAlertCancelled()
	{
		Action handler = alertCancelledEvent;
		if (handler != null)
			handler();
	}
}
