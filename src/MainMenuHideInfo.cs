/*
 * A main-menu panel holds notice, attendance-event, question and Google Play Games buttons.
 * Enabling it pushes a closer onto a global UI-closer stack, and disabling it removes that closer.
 * The close callback deactivates the panel. Init finds the child buttons on first use only. It
 * hides the notice button per a code-table switch and shifts the buttons left when the notice is
 * hidden. If the player is not signed in when asking for achievements, a coroutine authenticates
 * and waits for sign-in before showing them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Main menu hide info.
/// </summary>
public class MainMenuHideInfoAttribute : GHSingletonAttribute
{
	public override string OrigianlPath{get{return GHSingletonAttribute.MenuContentsUIMiddleAnchor;}}
	public override string PrefabName{get{return "MainMenuHideInfo";}}
	public override MessageVector3 LocalPosition{get{return new Vector3(0.0001268387f,0.0f,-50.00645f);}}
	public override bool InitActiveState{get{return true;}}

	public MainMenuHideInfoAttribute() : base(){

	}
}


public class MainMenuHideInfo : GHSingleton<MainMenuHideInfo, MainMenuHideInfoAttribute>
{
	[System.Serializable]
	public class NoticeClass	
	{
		public string Language;
		public string TitleName;
		public string NoticeUrl;
	}

	GameObject m_Go;
	public int iconCount;
	Transform m_BtnNotice, m_BtnAttendEvent, m_BtnQuestion;

	bool isSettingPrefab =false;	//한번만 세팅하기 위해서
	float ableTime=0;//버튼 눌릴 수 있는 시간

	bool isShowQuestionWindow=false;

	//전체공지 URL정보
	
	public List<NoticeClass> noticeClassInfo = new List<NoticeClass>();

		
	void Awake()
	{
		m_Go = gameObject;
	}
	
	void OnEnable()
	{	//closeInfo
		// The closer is keyed by this object's instance ID, the same key OnDisable removes, so
		// each enable/disable pair adds and then removes one entry.
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	public void Init()
	{
		isShowQuestionWindow=false;
		// Setup runs only on the first Init; later calls just clear the question flag and
		// reactivate the panel.
		SettingPrefab();
		
		if(m_Go)
		{
			m_Go.SetActive(true);
		}
	}

	void SettingPrefab()
	{
		if(isSettingPrefab==false)
		{
			m_BtnNotice = transform.FindChild("BtnNotice");
			m_BtnAttendEvent = transform.FindChild("BtnAttendEvent");
			m_BtnQuestion = transform.FindChild("BtnQuestion");

			// This must run before the shift below, which moves googlePlayIconObject.
			SettingPrefabGooglePlayGameIcons();
			int isShow = 0;
			// Whether the notice button shows comes from the ClientConfig code table entry
			// NoticeActive.
			bool noticeShow = GHGlobal.GetCodeTableOnOff("ClientConfig", "NoticeActive", isShow);
			m_BtnNotice.gameObject.SetActive(noticeShow);
			
			// With the notice hidden, all four buttons, the hidden notice button included, move 70
			// units left in local x, so x=140 becomes 70; the isSettingPrefab guard keeps this
			// shift from repeating.
			if(noticeShow == false)
			{
				m_BtnNotice.transform.localPosition = new Vector3(m_BtnNotice.transform.localPosition.x - 70.0f, m_BtnNotice.transform.localPosition.y, m_BtnNotice.transform.localPosition.z);
				m_BtnAttendEvent.transform.localPosition = new Vector3(m_BtnAttendEvent.transform.localPosition.x - 70.0f, m_BtnAttendEvent.transform.localPosition.y, m_BtnAttendEvent.transform.localPosition.z);
				m_BtnQuestion.transform.localPosition = new Vector3(m_BtnQuestion.transform.localPosition.x - 70.0f, m_BtnQuestion.transform.localPosition.y, m_BtnQuestion.transform.localPosition.z);
				googlePlayIconObject.transform.localPosition = new Vector3(googlePlayIconObject.transform.localPosition.x - 70.0f, googlePlayIconObject.transform.localPosition.y, googlePlayIconObject.transform.localPosition.z);
			}
			isSettingPrefab=true;
		}
	}
	
	void MessageClose()
	{
		if (m_Go)
		{
			m_Go.SetActive(false);
		}
	}

	void MessageShowNotice()
	{
		// Notices open only in Menu mode, and every entry whose Language matches the current
		// language opens a web view, so duplicate languages open several.
		if(StagePropertie.GameMode != GHGlobal.GameMode.Menu) {
			return;
		}
		if(Localization.instance != null) {
			for(int i = 0; i < noticeClassInfo.Count; i++) {
				if(noticeClassInfo[i].Language == Localization.instance.currentLanguage) {
					GHGlobal.OpenWebView(noticeClassInfo[i].NoticeUrl,noticeClassInfo[i].TitleName);
				}
			}
		}
	}

	void MessageShowCurrentAttendEvent() {
		// After a reshow, presses are ignored for 0.5 s: a press at 10.0 s blocks until 10.5 s;
		// ableTime advances only when AttendEvent exists and no TutorialProcess is running.
		if(ableTime>Time.time)	return;	//버튼 눌리게 만든다;
		
		if(GHSingleton<AttendEvent,AttendEventAttribute>.instance != null) {
			if(TutorialProcess.instance == null) {
				GHSingleton<AttendEvent, AttendEventAttribute>.instance.ReShowAttendEvent();
				//caution 버튼 연타해서 계속 다시 보기되는거 방지
				ableTime =Time.time+0.5f;
			}
		}		
	}
	public bool GetisShowQuestionWindow()
	{
		return isShowQuestionWindow;
	}
	
	void MessageShowQuestion() {

		// The panel closes first, and GetisShowQuestionWindow then returns true until the next
		// Init clears it.
		MessageClose();
		isShowQuestionWindow=true;
		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.HelpInfoGuardian);
	}
	GameObject googlePlayIconObject;
	GameObject googleSubIconObject;
	void SettingPrefabGooglePlayGameIcons()
	{
		googlePlayIconObject = transform.FindChild("BtnGooglePlayGame").gameObject;
		googleSubIconObject = transform.FindChild("BtnGooglePlayGame/SubIcon").gameObject;

		googlePlayIconObject.SetActive(true);
	}

	void MessageShowGooglePlayGame()
	{
		if(googleSubIconObject == null)
		{
			return;
		}

		// Each press flips the sub icon between shown and hidden.
		googleSubIconObject.SetActive(!googleSubIconObject.activeInHierarchy);
	}

	void MessageShowPlayGameAchievement()
	{
		// The sub icon is hidden before either path, signed in or not.
		googleSubIconObject.SetActive(false);

		if(Prime31.PlayGameServices.isSignedIn() == false)
		{	
			// A press while a sign-in wait is running stops that wait and starts a fresh one, so
			// only one wait runs at a time.
			if(ingDelayShowPlayGameAchievement) StopCoroutine("DelayShowPlayGameAchievement");
			StartCoroutine("DelayShowPlayGameAchievement");

			return;
		}

		Prime31.PlayGameServices.showAchievements();
	}

	bool ingDelayShowPlayGameAchievement=false;
	IEnumerator DelayShowPlayGameAchievement()
	{
		ingDelayShowPlayGameAchievement = true;

		Prime31.PlayGameServices.authenticate();
		// This polls once per frame with no timeout, so the flag stays true until sign-in
		// succeeds.
		while(Prime31.PlayGameServices.isSignedIn() == false)
		{	
			yield return null;	
		}

		Prime31.PlayGameServices.showAchievements();
		ingDelayShowPlayGameAchievement = false;
	}

}
