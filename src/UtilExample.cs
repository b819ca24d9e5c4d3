/*
 * Drives a test screen for assorted utility calls: logging through HSPBip, device language,
 * country and carrier queries through HSPUtil, push and ad-push settings through HSPMessage, and
 * Android permission checks. Direct queries write their value into textString at once. The push,
 * agreement and permission-request calls report later, through callbacks that overwrite
 * textString. The Y/N fields become booleans in two ways: push notification treats only an exact
 * "N" as off, while ToBoolean accepts "y" or "Y" as true. The screen starts disabled and hands
 * control back to HSPExample on Escape or the back button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/************************************************************************
 * UtilExample                                                          *
 *   The code to call Util API                                          *
 ***********************************************************************/
public class UtilExample : MonoBehaviour, HSPMessage.HSPSetPushNotificationCB {
    private Vector2 scrollPosition = Vector2.zero;
    private string textString = String.Empty;
    /// <summary>
    /// Y/N switches read only when their buttons are pressed; see ToBoolean and the
    /// push-notification block for how each one is parsed.
    /// </summary>
    private string pushNoti = "Y";
    private string logMessage = "test msg";
    private string agreedAd = "Y";
    private string agreedNight = "Y";
    private string useResultUI = "Y";
    /// <summary>
    /// Default permission names used by both the check and the request buttons; both can be edited
    /// in their fields.
    /// </summary>
    private string permissionName1 = "android.permission.READ_SMS";
    private string permissionName2 = "android.permission.READ_PHONE_STATE";

    void Awake() {
        enabled = false;
    }

    void Update() {
       if ( Input.GetKeyDown(KeyCode.Escape) ) {
	       GetComponent<HSPExample>().enabled = true;
	       enabled = false;
       }
    }

    void OnGUI() {
	    HSPGUI.PresetGUI();
	    GUILayout.Space(10);
	    GUILayout.BeginHorizontal();
	    GUILayout.BeginVertical();

	    if (Input.touchCount > 0){
		
		Touch touch = Input.GetTouch(0);
		    
		if(touch.phase == TouchPhase.Moved){	
		    scrollPosition.y+= Input.GetTouch(0).deltaPosition.y;
		}
	    }
		
	    scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
	    if (HSPGUI.Button("Back to main")) {
		GetComponent<HSPExample>().enabled = true;
		enabled = false;
	    }

	    GUILayout.Space(10);
	    GUILayout.BeginVertical("Box");
	    // Sends a fixed game log entry named "login" with a single "level" value of "3"; no text
	    // field is used here.
	    if (HSPGUI.Button("Report Indicator")) {
		Dictionary<string, string> data = new Dictionary<string, string>();
		data.Add("level", "3");
		HSPBip.ReportGameLogData("login", data);
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    HSPGUI.LabelAndTextField("Message", ref logMessage);
	    if (HSPGUI.Button("Report Log")) {
		HSPBip.ReportLog("DEBUG", logMessage);
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    if (HSPGUI.Button("System Language Code")) {
		textString = HSPExampleUtil.GetDisplayCallbackResult("System Language code", HSPUtil.GetSystemLanguageCode());
	    }
	    GUILayout.EndVertical();
	    
	    GUILayout.BeginVertical("Box");
	    if (HSPGUI.Button("Country Code")) {
		textString = HSPExampleUtil.GetDisplayCallbackResult("Country code", HSPUtil.GetCountryCode());
	    }
	    GUILayout.EndVertical();
	    
	    GUILayout.BeginVertical("Box");
	    if (HSPGUI.Button("Carrier Info")) {
		textString = HSPExampleUtil.GetDisplayCallbackResult("Carrier name", HSPUtil.GetCarrierName());
		textString += HSPExampleUtil.GetDisplayCallbackResult("Carrier code", HSPUtil.GetCarrierCode());
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    HSPGUI.LabelAndTextField("Push notification on/off(Y/N)", ref pushNoti);
	    if (HSPGUI.Button("Set push\n notification")) {
		// Any value other than an exact "N" turns push on, so "n" or an empty field enables it.
		bool isOn = true;
		if (pushNoti == "N") {
		    isOn = false;
		}
		HSPMessage.SetPushNotification(isOn, this);
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    HSPGUI.LabelAndTextField("AgreedAd?(Y/N)", ref agreedAd);
	    HSPGUI.LabelAndTextField("AgreedNight?(Y/N)", ref agreedNight);
	    HSPGUI.LabelAndTextField("UseResultUI?(Y/N)", ref useResultUI);
	    if (HSPGUI.Button("SetAdPushAgreement")) {
		// ToBoolean maps each field, so "y" and "Y" give true and every other value, including
		// empty text, gives false.
		HSPMessage.SetAdPushAgreement(
					      ToBoolean(agreedAd),
					      ToBoolean(agreedNight),
					      ToBoolean(useResultUI),
					      GetAdPushAgreementAction()
					      );
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    if (HSPGUI.Button("GetAdPushAgreement")) {
		HSPMessage.GetAdPushAgreement(GetAdPushAgreementAction());
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    HSPGUI.LabelAndTextField("permission", ref permissionName1);
	    HSPGUI.LabelAndTextField("permission", ref permissionName2);
	    if (HSPGUI.Button("CheckPermissions")) {
		List<string> permissions = new List<string>();
		permissions.Add(permissionName1);
		permissions.Add(permissionName2);
		// CheckPermissions returns its value at once, and that value is shown through ToString.
		textString = HSPUtil.CheckPermissions(permissions).ToString();
	    }
	    if (HSPGUI.Button("RequestPermissions")) {
		List<string> permissions = new List<string>();
		permissions.Add(permissionName1);
		permissions.Add(permissionName2);
		// The request reports later; the anonymous delegate captures this component and replaces
		// textString with the result.
		HSPUtil.RequestPermissions(permissions, delegate(HSPResult result) {
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		    });
	    }
	    GUILayout.EndVertical();

	    GUILayout.EndScrollView();
	    GUILayout.EndVertical();
	    GUILayout.BeginVertical();
	    Rect rFrame = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
	    GUI.TextArea(rFrame, textString);
	    GUILayout.EndVertical();
	    GUILayout.EndHorizontal();
	    HSPGUI.RestoreGUI();
    }

    /// <summary>
    /// Case-insensitive Y test: ToUpper turns "y" into "Y", which returns true, while "N", "yes" or
    /// "" return false.
    /// </summary>
    private bool ToBoolean(string str) {
	if (str.ToUpper() == "Y") {
	    return true;
	}
	return false;
    }

    /// <summary>
    /// Builds a new callback on each call, used by both SetAdPushAgreement and GetAdPushAgreement.
    /// It shows the result status and, on success, the two agreement flags it receives.
    /// </summary>
    private Action<bool, bool, HSPResult> GetAdPushAgreementAction() {
	return (isAgreedAd, isAgreedNight, result) => {
	    textString = HSPExampleUtil.GetDisplayHSPResult(result);
	    if (result.IsSuccess()) {
		textString += HSPExampleUtil.GetDisplayCallbackResult("agreedAd", isAgreedAd);
		textString += HSPExampleUtil.GetDisplayCallbackResult("agreedNight", isAgreedNight);
	    }
	};
    }

    /// <summary>
    /// Callback for the push-notification switch; it shows only the result status.
    /// </summary>
    public void OnPushNotificationSet(HSPResult result) {
	textString = HSPExampleUtil.GetDisplayHSPResult(result);
    }
}
