/*
 * Drives a test screen that looks up IDs in both directions through HSPSocial. One field takes an
 * IDP ID and asks for its member number; the other takes a member number and asks for its IDP ID.
 * OnGUI builds each request, and the two callbacks replace textString with the result and, on
 * success, one block per returned pair. Like the ranking screen, it starts disabled and returns
 * control to HSPExample on Escape or the back button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/************************************************************************
 * SocialExample                                                        *
 *   The code to call API                                               *
 ***********************************************************************/
public class SocialExample : MonoBehaviour,
				    HSPSocial.HSPQueryHSPMemberNosCB,
				    HSPSocial.HSPQueryIdpIdsCB {
    private Vector2 scrollPosition = Vector2.zero;
    private string textString = String.Empty;
    private string idpId = String.Empty;
    private string memberNo = String.Empty;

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

	    // A vertical drag on the first touch moves the scroll view by adding the touch delta to
	    // scrollPosition.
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
	    HSPGUI.LabelAndTextField("IDP ID", ref idpId);
	    if (HSPGUI.Button("Query\n member No")) {
		// The API takes a list, so a single-entry list is built here. An empty field leaves the
		// list empty, and then no request is sent.
		List<string> lstuid = new List<string>();
		if (!String.IsNullOrEmpty(idpId)) {
		    lstuid.Add(idpId);
		}
		if (lstuid.Count > 0) {
		    HSPSocial.QueryHSPMemberNos(lstuid, this);
		}
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    HSPGUI.LabelAndTextField("Member No", ref memberNo);
	    if (HSPGUI.Button("Query\n IDP ID")) {
		List<long> lstuid = new List<long>();
		if (!String.IsNullOrEmpty(memberNo)) {
		    // Convert.ToInt64 parses the field, and text that is not a whole number throws
		    // FormatException here.
		    lstuid.Add(Convert.ToInt64(memberNo));
		}
		if (lstuid.Count > 0) {
		    HSPSocial.QueryIdpIds(lstuid, this);
		}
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
    /// Each dictionary entry maps an IDP ID to a member number and becomes one two-line block in
    /// the text area.
    /// </summary>
    public void onHSPMemberNosReceive(
			       Dictionary<string, long> memberNoDic,
			       HSPResult result
			       ) {
	textString = HSPExampleUtil.GetDisplayHSPResult(result);
	if (result.IsSuccess()) {
	    foreach (KeyValuePair<string, long> keyValue in memberNoDic) {
		textString += HSPExampleUtil.GetDisplayCallbackResult("IDP ID", keyValue.Key);
		textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", keyValue.Value);
		textString += "\n";
	    }
	}
    }

    /// <summary>
    /// Reverse of the lookup above: the keys are member numbers and the values are IDP IDs, with
    /// one block per entry on success.
    /// </summary>
    public void onOauthIDsReceive(
			   Dictionary<long, string> IdpIdDic,
			   HSPResult result
			   ) {
	textString = HSPExampleUtil.GetDisplayHSPResult(result);
	if (result.IsSuccess()) {
	    foreach (KeyValuePair<long, string> keyValue in IdpIdDic) {
		textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", keyValue.Key);
		textString += HSPExampleUtil.GetDisplayCallbackResult("IDP ID", keyValue.Value);
		textString += "\n";
	    }
	}
    }
}
