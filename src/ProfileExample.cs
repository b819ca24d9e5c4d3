/*
 * Shows a profile screen that loads public profiles for up to two member numbers and then walks
 * their detailed profiles one at a time. It also loads the player's own profile and reports a
 * nickname, gender and today's words for it. Each request passes this component as its callback,
 * and the callbacks write their results into textString for the right-hand panel. Two pieces of
 * state link the requests: profileList, set by the profile load, feeds the detailed-profile chain,
 * and _myProfile, set by LoadMyProfile, must exist before any report button sends anything. Each
 * of these objects is disposed when it is replaced.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfileExample : MonoBehaviour, 
	HSPProfile.HSPLoadProfilesCB, HSPProfile.HSPLoadDetailedProfileCB, HSPMyProfile.HSPLoadMyProfileCB,
	HSPMyProfile.HSPReportNicknameCB, HSPMyProfile.HSPReportTodayWordsCB, HSPMyProfile.HSPReportGenderCB{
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
	private string imgUrl = string.Empty;
	private string profileMemberNo1 = string.Empty;
	private string profileMemberNo2 = string.Empty;
	private string nickname = string.Empty;
	private string gender = string.Empty;
	private string todayWord = string.Empty;
	private Texture2D currentTexture = null;
	private List<HSPProfile> profileList = null;
	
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
				// Touch dragging scrolls at half speed here, so a 40 px finger move shifts the
				// list by 20.
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y * 0.5f;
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
		HSPGUI.LabelAndTextField("Member No[1]", ref profileMemberNo1);
		HSPGUI.LabelAndTextField("Member No[2]", ref profileMemberNo2);
		if (HSPGUI.Button("Load profile"))
		{
			// Empty fields are skipped, so one or two numbers are sent. Convert.ToInt64 throws on
			// text that is not a whole number, and then no request is made.
			List<long> memberNo = new List<long>();
			if (!string.IsNullOrEmpty(profileMemberNo1))
			{
				memberNo.Add(System.Convert.ToInt64(profileMemberNo1));
			}
			if (!string.IsNullOrEmpty(profileMemberNo2))
			{
				memberNo.Add(System.Convert.ToInt64(profileMemberNo2));
			}
			
			// With both fields empty nothing is requested, and the panel keeps its previous text.
			if (memberNo. Count > 0)
			{
				HSPProfile.LoadProfiles(memberNo, this);
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Load detail profile"))
		{
			if (profileList != null)
			{
				// Resetting the counter makes the first callback replace the panel text and starts
				// the chain at index 0. OnDetailedProfileLoad then requests each following entry
				// itself.
				detailProfileCount = 0;
				profileList[0].LoadDetailedProfile(this);
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Load MyProfile"))
		{
			HSPMyProfile.LoadMyProfile(this);
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Nickname", ref nickname);
		if (HSPGUI.Button("Report nickname"))
		{
			// _myProfile is set only by OnMyProfileLoad, so every report needs an earlier Load
			// MyProfile.
			if (_myProfile != null)
			{
				if (string.IsNullOrEmpty(nickname))
				{
					textString = "Nickname is empty.";
				}
				else
				{
					_myProfile.ReportNickname(nickname, this);
				}
			}
			else
			{
				textString = "LoadMyProfile must be called.";
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Gender(M/F)", ref gender);
		if (HSPGUI.Button("Report gender"))
		{
			if (_myProfile != null)
			{
				// The input is compared without regard to case. M or m gives male, F or f gives
				// female, and anything else, including an empty field, reports unknown.
				HSPDetailedProfile.HSPGender hspGender = HSPDetailedProfile.HSPGender.HSP_GENDER_UNKNOWN;
				if (gender.ToUpper() == "M")
				{
					hspGender = HSPDetailedProfile.HSPGender.HSP_GENDER_MALE;
				}
				else if (gender.ToUpper() == "F")
				{
					hspGender = HSPDetailedProfile.HSPGender.HSP_GENDER_FEMALE;
				}
				
				_myProfile.ReportGender(hspGender, this);
			}
			else
			{
				textString = "LoadMyProfile must be called.";
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Today word", ref todayWord);
		if (HSPGUI.Button("Report today\n word"))
		{
			if (_myProfile != null)
			{
				if (string.IsNullOrEmpty(todayWord))
				{
					textString = "Today words is empty.";
				}
				else
				{
					_myProfile.ReportTodayWords(todayWord, this);
				}
			}
			else
			{
				textString = "LoadMyProfile must be called.";
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical();
		Rect rect = GUILayoutUtility.GetRect(Screen.width/2, Screen.height);
		GUI.TextArea(rect, textString);
		if (currentTexture != null)
		{
			// The player's own image, once it has loaded, is drawn at its native size at a fixed
			// spot near the bottom, outside the layout flow.
			GUI.DrawTexture(new Rect(Screen.width/2 + 50, Screen.height - 100, currentTexture.width, currentTexture.height),
			                currentTexture);
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		
		HSPGUI.RestoreGUI();
	}
	
	/// <summary>
	/// On success, the new list replaces profileList and each profile's number, nickname, login
	/// time and both image URLs are appended to the panel.
	/// </summary>
	public void OnProfilesLoad(List<HSPProfile> profiles, HSPResult result) {
		textString = HSPExampleUtil.GetDisplayHSPResult (result);
		if (result.IsSuccess ()) {
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Total count", profiles.Count);
			// The list is kept for the detailed profile chain; the entries of the previous list
			// are disposed when it is replaced.
			if (profileList != null)
			{
				foreach (HSPProfile old in profileList) {
					old.Dispose ();
				}
			}
			profileList = profiles;
			
			foreach (HSPProfile off in profiles) {
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Member No", off.GetMemberNo ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Nickname", off.GetNickname ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Last logged in time", off.GetLastLoginDate ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Photo URL", off.GetProfileImageURL (false));
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Thumbnail URL", off.GetProfileImageURL (true));
				textString += "\n";
				
			}
		}
	}
	
	/// <summary>
	/// This is the index in profileList of the detailed profile being loaded, and 0 means the chain
	/// has just started.
	/// </summary>
	private int detailProfileCount = 0;
	public void OnDetailedProfileLoad(HSPDetailedProfile detailedProfile, HSPResult result) {
		// The first result replaces the panel text and later results are appended after a line
		// break, so one button press shows every profile in turn.
		if (detailProfileCount == 0)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult (result);
		}
		else
		{
			textString = textString + "\n" + HSPExampleUtil.GetDisplayHSPResult (result);
		}
		
		if (result.IsSuccess ()) {
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Age", detailedProfile.GetAge ());
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Gender", detailedProfile.GetGender ());
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Today word", detailedProfile.GetTodayWords ());
			
			detailedProfile.Dispose ();
			
			detailProfileCount ++;
			// The next request is sent only after a success, so a failed load ends the chain. With
			// two profiles the chain loads index 0, then index 1, and stops when the counter
			// reaches 2.
			if (detailProfileCount < profileList.Count)
			{
				profileList[detailProfileCount].LoadDetailedProfile(this);
			}
		}
	}
	
	/// <summary>
	/// This is the handle to the player's own profile, and all report calls go through it.
	/// </summary>
	private HSPMyProfile _myProfile = null;
	public void OnMyProfileLoad(HSPMyProfile myProfile, HSPResult result) {
		textString = HSPExampleUtil.GetDisplayHSPResult (result);
		if (result.IsSuccess ()) {
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Member No", myProfile.GetMemberNo ());
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Nickname", myProfile.GetNickname ());
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Photo URL", myProfile.GetProfileImageURL (false));
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Thumbnail URL", myProfile.GetProfileImageURL (true));
			
			// Load my profile image
			myProfile.LoadMyProfileImage(delegate(HSPResult loadResult, Texture2D imageData) {
				if (loadResult.IsSuccess()) {
					currentTexture = imageData;
				}
			});
		}
		
		// The handle is replaced on every callback, whether the load succeeded or not, and the old
		// handle is disposed first.
		if (_myProfile != null)
		{
			_myProfile.Dispose ();
		}
		_myProfile = myProfile;
	}
	
	/// <summary>
	/// This is the only report method in the class, so nickname, gender and today-words reports all
	/// end here and show only the result status.
	/// </summary>
	public void OnReport(HSPResult result) {
		textString = HSPExampleUtil.GetDisplayHSPResult (result);
	}
}
