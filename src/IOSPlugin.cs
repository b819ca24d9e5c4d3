/*
 * A scene object that stores itself as the static instance on Awake and receives string reports.
 * It logs each report, and some reports are also added to logString. On a jailbreak report or an
 * unavailable-app report, it checks a GHGlobal permission flag. If the flag does not allow it, a
 * single-button error alert is shown, and clicking the button destroys this object. Several
 * handlers have empty bodies.
 */
using UnityEngine;

public class IOSPlugin : MonoBehaviour
{
    public string logString = string.Empty;

    public static IOSPlugin instance = null;

    private static void ShowLog(string test)
    {
    }

    private static void BeginLitmus()
    {
    }

    void Awake()
    {
        IOSPlugin.instance = this;
    }

    public void GetMessage(string message)
    {
        Debug.Log(message);
        // Messages are appended with no separator, so logString grows for the object's whole
        // lifetime.
        logString += message;
    }

    public void LitmusInitFail()
    {
        Debug.LogWarning("LitmusInitFail");
    }
    public void LitmusInitResult(string result)
    {
    }

    public void UseJailBreakClient(string result)
    {
        Debug.Log(string.Format("UseJailBreakClient : {0}", result));

        if (GHGlobal.instance.AllowJailBreakedPhone == false)
        {
            // Raises the shared popup counter before the alert; DestroyGameObject lowers it again
            // when the button is clicked.
            ServerMessage.IncreasePopupMessageCountQueue();
            // The click handler is registered before the alert is shown, so the click cannot
            // arrive without a listener.
            EtceteraUtil.AddAlertButtonClickedEvent(DestroyGameObject);
            EtceteraUtil.showAlertWithTitleMessageAndButtons("Error", "JailBreakedPhone", new string[] { GetLoc.Get("확인") });
        }
    }
    void DestroyGameObject(string clickedButton)
    {
        Debug.Log(clickedButton);

        ServerMessage.DecreasePopupMessageCountQueue();
        // Unregisters itself so a later alert's click does not run this handler a second time.
        EtceteraUtil.RemoveAlertButtonClickedEvent(DestroyGameObject);
        Destroy(gameObject);
    }

    public void FindUnavailableApp(string result)
    {
        Debug.Log(string.Format("FindUnavailableApp : {0}", result));

        if (GHGlobal.instance.AllowIllegalProgram == false)
        {
            ServerMessage.IncreasePopupMessageCountQueue();
            EtceteraUtil.AddAlertButtonClickedEvent(DestroyGameObject);
            EtceteraUtil.showAlertWithTitleMessageAndButtons("Error", "Find IllegalProgram ", new string[] { GetLoc.Get("확인") });
        }
    }
    public void CleanClient(string result)
    {
        Debug.Log(string.Format("CleanClient : {0}", result));
    }

    public void InitLitmus()
    {
    }
}
