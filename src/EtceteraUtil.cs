/*
 * Thin static wrappers over the EtceteraAndroid plugin for native alerts, web views, toasts,
 * email, review prompts and alert-callback wiring. Alerts are skipped while a scene is loading.
 * The three cancel events all route to AlertCancelEvent, which tells ServerMessage the alert was
 * cancelled.
 */
using UnityEngine;
using System;

public class EtceteraUtil : MonoBehaviour {

	public static void showAlertWithTitleMessageAndButtons( string title, string message, string[] buttons )
	{
        if (GHGlobal.ShowDebugLog)
        {
            TG.LogCallStack(2, string.Format("{0} : {1}, {2}, !!", "showAlertWithTitleMessageAndButtons", title, message));
        }
        
        // While SceneLoader reports a load in progress the alert is dropped, and the popup count
        // in ServerMessage's queue is decremented to account for the popup that was never shown.
        if ((bool)SceneLoader.instance && SceneLoader.instance.ingLoad)
        {
            ServerMessage.DecreasePopupMessageCountQueue();
            if (GHGlobal.ShowDebugLog)
            {
                UnityEngine.Debug.Log("SceneLoader.instance && SceneLoader.instance.ingLoad");
            }
            return;
        }
        
		// A '$' in the message stands for a line break, so "A$B" shows as two lines.
		message = message.Replace('$', '\n');
		// With no buttons, a single localized confirm button is used; with more than two, only the
		// first two are used.
		switch( buttons.Length )
		{
		case 0:
			EtceteraAndroid.showAlert( title, message, GetLoc.Get("확인"));
			break;
		case 1:
			EtceteraAndroid.showAlert( title, message, buttons[0]);
			break;
		case 2:
			EtceteraAndroid.showAlert( title, message, buttons[0], buttons[1]);
			break;
		default:
			Debug.LogWarning(string.Format("Button Count = {0}", buttons.Length));
			EtceteraAndroid.showAlert( title, message, buttons[0], buttons[1]);	
			break;
		}
	}

	public static void ShowWebView( string url )
	{
		EtceteraAndroid.showWebView(url);
	}

	public static void ShowToast( string message, bool useShortDuration )
	{
		EtceteraAndroid.showToast(message, useShortDuration);
	}

	public static void showEmailComposer( string toAddress, string subject, string text, bool isHTML )
	{
		EtceteraAndroid.showEmailComposer(toAddress, subject, text, isHTML);
	}

	public static void AskForReview( string title, string message, string iTunesAppId  )
	{
        EtceteraAndroid.askForReviewNow(title, message, false);
	}

	public static void AlertCancelEvent()
	{
        Debug.Log("AlertCancelEvent");
       
        if (ServerMessage.instance) 
        {
            ServerMessage.instance.CancleAlert();
        }
        ServerMessage.DisableUICamera(0.5f);
	}

	/// <summary>
	/// Each call adds AlertCancelEvent to the three cancel events again, so Add and Remove must be
	/// called in pairs to keep a single subscription.
	/// </summary>
	public static void AddAlertButtonClickedEvent( Action<string> action  )
	{
		EtceteraAndroidManager.alertButtonClickedEvent += action;
        EtceteraAndroidManager.alertCancelledEvent += AlertCancelEvent;
        EtceteraAndroidManager.promptCancelledEvent += AlertCancelEvent;
        EtceteraAndroidManager.twoFieldPromptCancelledEvent += AlertCancelEvent;
	}

	public static void RemoveAlertButtonClickedEvent( Action<string> action  )
	{
        EtceteraAndroidManager.alertButtonClickedEvent -= action;
        EtceteraAndroidManager.alertCancelledEvent -= AlertCancelEvent;
        EtceteraAndroidManager.promptCancelledEvent -= AlertCancelEvent;
        EtceteraAndroidManager.twoFieldPromptCancelledEvent -= AlertCancelEvent;
        ServerMessage.DisableUICamera(0.5f);
	}
}
