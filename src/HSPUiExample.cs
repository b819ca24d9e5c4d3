/*
 * Shows a screen for opening UI views and a web view through HSPUiLauncher, and a terms view
 * through HSPUtil, and writes each outcome into a text panel. The component disables itself in
 * Awake and runs only after something enables it. Escape or the back button enables the HSPExample
 * component on the same object and disables this one. OnGUI redraws everything on each GUI event,
 * while the fields keep the scroll offset, chosen view and last message between frames.
 */
using UnityEngine;

public class HSPUiExample : MonoBehaviour {
    /// <summary>
    /// Starts dormant so that only the main example screen handles input at startup.
    /// </summary>
    void Awake() {
        enabled = false;
    }
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
    }
    
	private Vector2 scrollPosition = Vector2.zero;
    private string textString = string.Empty;
	private int selectedUiView = 0;
	private string[] uiViews = new string[] { "CS Center", "FAQ", "Notice", "TOAST Event" };
	private string showAdPush = "Y";
    
	void OnGUI() {
        
        HSPGUI.PresetGUI();
        GUILayout.Space(10);
        
		GUILayout.BeginHorizontal();
		
		GUILayout.BeginVertical();
		
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved)
			{
				// A touch drag moves the list by the finger's vertical travel in each frame, so a
				// 30 px move adds 30 to the scroll offset.
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
			}
		}

		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
        if (HSPGUI.Button("Back to main"))
        {
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
        GUILayout.Space(10);

        GUILayout.BeginVertical("Box");
		// The returned index follows the order of uiViews, from 0 to 3, and the switch below maps
		// it to a host.
		selectedUiView = HSPGUI.SelectionGrid(selectedUiView, uiViews, 1, GUILayout.Width(Screen.width / 2));

		if (HSPGUI.Button("Launch UI view"))
		{
			string host = null;
			switch (selectedUiView)
			{
			case 1: host = "supports.faq"; break;
			case 2: host = "supports.notice"; break;
			case 3: host = "supports.toast.event"; break;
			// Index 0 falls through to here, so CS Center is both the first entry and the
			// fallback.
			default: host = "supports.cscenter"; break;
			}
			HSPUiUri uri = HSPUgalleLix.GetUiUri(host);
			bool result = HSPUiLauncher.GetInstance().Launch(uri);
			if (result)
			{
				textString = string.Format ("UI view [{0}] is launched.", host);
			}
			else
			{
				textString = string.Format ("Failed to launch UI view [{0}].", host);
			}
		}
        GUILayout.EndVertical();
        
        GUILayout.BeginVertical("Box");
		string paramUrl = "http://www.naver.com";
		HSPGUI.LabelAndTextField("URL", ref paramUrl);
		if (HSPGUI.Button("Launch web view"))
		{
			if (!string.IsNullOrEmpty(paramUrl))
			{
				HSPUiUri uri = HSPUgalleLix.GetUiUri("webview");
				// The parameters are set only when a URI object came back.
				if (uri != null)
				{
					uri.SetParameter("_title", "HSP web view");
					uri.SetParameter("weburl", paramUrl);
				}
				bool result = HSPUiLauncher.GetInstance().Launch(uri);
				if (result)
				{
					textString = string.Format ("Web view is launched.\n URL : {0}", paramUrl);
				}
				else
				{
					textString = "Failed to launch web view.";
				}
			}
			else
			{
				textString = "Failed to launch web view.";
			}
		}
		GUILayout.EndVertical();
		
        GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("showAdPush?(Y/N)", ref showAdPush);
		if (HSPGUI.Button("Launch alert view\n ShowTermsView"))
		{
			// Y or y turns the ad-push option on, and any other text passes false. The callback
			// may run later, and when it does it overwrites the message panel.
			HSPUtil.ShowTermsView(
				showAdPush.ToUpper() == "Y" ? true : false,
				(System.Boolean isAgree) => {
				textString = HSPExampleUtil.GetDisplayCallbackResult("Is agree?", isAgree);
			});
		}
		GUILayout.EndVertical();
		
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical();

		// The right column is a text area half the screen wide and the full screen high, showing
		// the latest message.
		Rect rect = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
		GUI.TextArea(rect, textString);
		GUILayout.EndVertical();
        
		GUILayout.EndHorizontal();
		
        HSPGUI.RestoreGUI();
	}
}
