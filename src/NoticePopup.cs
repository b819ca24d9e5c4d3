/*
 * Shows the server notices for one placement as a run of popups, one at a time. Init caches the
 * popup's child widgets and the shared list UI, bounds the scrolling text viewport to the popup,
 * keeps the global notices whose place matches, and starts ShowPopupCo on GHGlobal.instance. That
 * coroutine sorts the notices by listOrder and prefetches their banners. It then skips each notice
 * that is outside its date window or hidden for today, and shows the rest either as a full-image
 * popup or as a titled layout with text, a small image and a countdown. It waits on each one until
 * MessageClosePopup clears isPopUpOn, and when the list runs out it deactivates this object and
 * clears the global live-notice flags.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Client;

/// <summary>
/// Supplies the UI parent path and prefab name that the NoticePopup singleton below is declared
/// with.
/// </summary>
public class NoticePopupAttribute : GHSingletonAttribute
{
	public override string OrigianlPath {
		get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
	}
	public override string PrefabName {
		get { return "NoticePopup"; }
	}
}

public class NoticePopup : GHSingleton<NoticePopup, NoticePopupAttribute>
{
	UITexture popupImage;
	/// <summary>
	/// Cursor into popupNoticeInfos for the next notice to consider; both skipped and shown notices
	/// advance it.
	/// </summary>
	int closeImageCount;
	/// <summary>
	/// True while a notice is on screen; the waits in ShowPopupCo and ShowLastEventTime loop on it,
	/// and MessageClosePopup clears it.
	/// </summary>
	bool isPopUpOn;
	int uid;
	string openURL;
	/// <summary>
	/// Set per notice when its webURL has at least 5 characters; MessageOpenURL does nothing while
	/// it is false.
	/// </summary>
	bool isOpenURLEvent;
	List<NoticeInfo> popupNoticeInfos;

	//Included Text
	bool isDontShow;
	UICheckbox showCheckbox;
	UICheckbox includeShowCheckbox;

	DateTime startDate;
	DateTime endDate;
	string title;
	UITexture popupImagesmall;

	GameObject popupIncludeText;
	UILabel includeTextEx;
	TextMesh includeTitleText;
	TextMesh bottomRemaintime;
	GameObject bgblack;
	GameObject btnClose;
	GameObject showText;
	GameObject bottomBg;
	UIDraggableCamera uIDraggableCamera;
	UIViewport uIViewport;
	Transform cameraInitPosTr;
	Transform topLeft;
	Transform bottomRight;
	UIAnchor m_ItemBoxUIAnchor;
	Transform _MenuMainItemListUI;

	/// <summary>
	/// Sorts ascending by listOrder; List.Sort is not stable, so notices with equal listOrder may
	/// come out in any order.
	/// </summary>
	public class ListOrder_Comparer : IComparer<NoticeInfo> 
	{
		public int Compare(NoticeInfo param1, NoticeInfo param2) 
		{

			if (param1.listOrder == param2.listOrder) {
				return 0;
			} else if (param1.listOrder < param2.listOrder) {
				return -1;
			} else {
				return 1;
			}
		}
	}



	/// <summary>
	/// Clears the static instance and releases both textures this popup may have loaded.
	/// </summary>
	protected void OnDestroy()
	{
		instance = null;

		GHGlobal.Release(popupImage);
		GHGlobal.Release(popupImagesmall);
	}

	/// <summary>
	/// Hides the popup and returns at once while the recommended-user UI is active; otherwise the
	/// coroutine starts only if at least one notice matches the place.
	/// </summary>
	public void Init(Server.NoticePlaceType noticePlaceType)
	{
		if(GHGlobal.ShowDebugLog) Debug.LogWarning(TG.FnName(noticePlaceType));

		if(GHGlobal.instance.IsActiveRecommendedUserUI)
		{
			if(GHGlobal.ShowDebugLog) print("GHGlobal.instance.IsActiveRecommendedUserUI return");
			gameObject.SetActive(false);
			return;
		}

		closeImageCount = 0;
		isPopUpOn = false;
		popupNoticeInfos = new List<NoticeInfo>();
		popupNoticeInfos.Clear();
		popupImage = transform.FindChild("PopupImage").GetComponent<UITexture>();
		showCheckbox = transform.FindChild("ShowCheckbox").GetComponent<UICheckbox>();


		includeShowCheckbox 	= transform.FindChild("PopupIncludeText/bottom/ShowCheckbox").GetComponent<UICheckbox>();
		popupIncludeText 		= transform.FindChild("PopupIncludeText").gameObject;
		popupImagesmall 		= transform.FindChild("PopupIncludeText/PopupImageSmall").GetComponent<UITexture>();
		includeTitleText 		= transform.FindChild("PopupIncludeText/IncludeTitleText").GetComponent<TextMesh>();
		bottomRemaintime 		= transform.FindChild("PopupIncludeText/bottom/_remaintime").GetComponent<TextMesh>();
		btnClose 				= transform.FindChild("BtnClose").gameObject;
		bgblack 				= transform.FindChild("SpritebgBlack").gameObject;
		showText 				= transform.FindChild("ShowText").gameObject;
		bottomBg 				= transform.FindChild("BottomBg").gameObject;

		_MenuMainItemListUI 				= transform.root.Find("ListUI");
		includeTextEx 					= _MenuMainItemListUI.Find("AnchorCenter/Panel/PopupNoticeList/NoticeText").GetComponent<UILabel>();
		// The shared notice label stays hidden until a titled notice is shown by
		// LoadDownLoadImage's small-image branch.
		includeTextEx.gameObject.SetActive(false);
		uIDraggableCamera 					= _MenuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchor 					= _MenuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		uIViewport 				= _MenuMainItemListUI.Find("Camera").GetComponent<UIViewport>();

		topLeft 				= transform.FindChild("PopupIncludeText/BackgroundImages/Bg3/TopLeft").transform;
		bottomRight 			= transform.FindChild("PopupIncludeText/BackgroundImages/Bg3/BottomRight").transform;
		cameraInitPosTr 		= transform.FindChild("PopupIncludeText/BackgroundImages/Bg3/CameraInitPos").transform;

		// The list camera renders only inside the TopLeft/BottomRight rectangle under Bg3, and
		// both it and the anchor use the nearest parent camera named "Camera".
		uIViewport.topLeft		= topLeft;
		uIViewport.bottomRight 	= bottomRight;
		uIViewport.sourceCamera	= TG.FindParent("Camera", transform).GetComponent<Camera>();

		m_ItemBoxUIAnchor.uiCamera	= TG.FindParent("Camera", transform).GetComponent<Camera>();

		// The drag scale (0, 1) limits scrolling to the Y axis, and the camera starts at
		// CameraInitPos so the text opens at its top.
		uIDraggableCamera.Press(true);
		uIDraggableCamera.transform.position = cameraInitPosTr.position;
		uIDraggableCamera.scale = new Vector2(0.0f, 1.0f);

		for(int i = 0; i < GHGlobal.instance.noticeInfos.Count; ++i)
		{
			if(GHGlobal.instance.noticeInfos[i].place == (int)noticePlaceType)
				popupNoticeInfos.Add(GHGlobal.instance.noticeInfos[i]);
		}

		if(popupNoticeInfos.Count == 0)
		{
			if(GHGlobal.ShowDebugLog) Debug.Log("popupNoticeInfos.Count == 0");
			return;
		}

		// Started on GHGlobal.instance rather than this object; at its end the coroutine
		// deactivates this object itself.
		GHGlobal.instance.StartCoroutine(ShowPopupCo());
	}

	IEnumerator ShowPopupCo()
	{
		// In the menu, waits until the attendance-event UI is inactive so the two popups don't
		// overlap.
		if(StagePropertie.GameMode == GHGlobal.GameMode.Menu && AttendEvent.IsInitInstance)
		{
			while(AttendEvent.instance.gameObject.activeInHierarchy)
			{
				yield return null;
			}
		}

		ListOrder_Comparer lc = new ListOrder_Comparer();
		popupNoticeInfos.Sort(lc);

        // Starts all banner downloads up front with no target widget; LoadDownLoadImage later
        // assigns each texture to its widget.
        for (int i = 0; i < popupNoticeInfos.Count; ++i )
        {
            GHGlobal.instance.StartCoroutine(GHGlobal.DownLoadTextureCo(popupNoticeInfos[i].bannerURL, null));
        }

        int isDontShowOndDay = 0;
		while (popupNoticeInfos.Count > closeImageCount)
		{
			// Reactivated on every pass because MessageClosePopup deactivates it when a notice
			// closes.
			if (_MenuMainItemListUI)
				_MenuMainItemListUI.gameObject.SetActive(true);
			isDontShow = false;
			showCheckbox.isChecked = false;
			includeShowCheckbox.isChecked = false;
			uid = (int)popupNoticeInfos[closeImageCount].uid;
			openURL = popupNoticeInfos[closeImageCount].webURL;
			isOpenURLEvent = popupNoticeInfos[closeImageCount].webURL.Length < 5 ? false : true;

			startDate = popupNoticeInfos[closeImageCount].startDate;
			endDate = popupNoticeInfos[closeImageCount].endDate;
			title = popupNoticeInfos[closeImageCount].title;

			System.DateTime serverNow = GHGlobal.GetCurrentRealDateTime();

			// The flag key joins the uid and today's day of year, e.g. uid 12 on day 45 gives
			// "NoticePopup1245", so a hide choice lasts only for that local date.
			isDontShowOndDay = PlayerPrefs.GetInt("NoticePopup" + uid + DateTime.Today.DayOfYear, 0);
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log(string.Format("uid = {0}, {1} / {2}, isDontShowOndDay = {3}, showCheckbox.startsChecked={4}", uid, closeImageCount, popupNoticeInfos.Count, isDontShowOndDay, showCheckbox.startsChecked));
			}
			if (startDate > serverNow)
			{
				if (GHGlobal.ShowDebugLog) Debug.Log("날짜 덜됐음");
			}
			
			if (serverNow > endDate)
			{
				if (GHGlobal.ShowDebugLog) Debug.Log("날짜 지났음");
			}

			// A skipped notice advances the cursor without yielding, so several can be passed
			// within one frame.
			if(isDontShowOndDay == 1 || startDate > serverNow || serverNow > endDate)
			{
				closeImageCount += 1;
				continue;
			}

            StagePropertie.RegisteUnload(this, false);
			GHGlobal.instance.Set_isLiveNoticePopup(true);



			isPopUpOn = true;
			// An empty title selects the full-image popup with its own close button, background
			// and checkbox; any other title uses the included-text layout.
			if (string.IsNullOrEmpty(title))
			{
				OpenNCloseOriginPopup(true);

				GHGlobal.instance.StartCoroutine(LoadDownLoadImage(popupNoticeInfos[closeImageCount].bannerURL));
			}
			else
			{
				OpenNCloseOriginPopup(false);
				includeTitleText.text = popupNoticeInfos[closeImageCount].title;
				string tempString = (popupNoticeInfos[closeImageCount].Text);
				if(includeTextEx)
				{
					includeTextEx.text = tempString;		
				}

				// ingCoroutine is true once a countdown has ticked, so any running countdown is
				// stopped by name and its text cleared before one starts for this notice's
				// endDate.
				if(ingCoroutine){
					bottomRemaintime.text = string.Empty;
					StopCoroutine("ShowLastEventTime");
				}
				StartCoroutine("ShowLastEventTime", endDate);

				GHGlobal.instance.StartCoroutine(LoadDownLoadImage(popupNoticeInfos[closeImageCount].bannerURL , true));
			}

			closeImageCount += 1;		


			while (isPopUpOn)
			{
				// The two writes leave alpha at 1, but the label counts each of them as a change
				// on every frame.
				if(includeTextEx)//Fix blink text
				{
					includeTextEx.alpha = 0.5f;
					includeTextEx.alpha = 1.0f;
				}
				yield return null;
			}

			// Hides the text layout before the next notice so it can't show behind a full-image
			// popup.
			popupIncludeText.SetActive(false);
			if(includeTextEx)
			{
				includeTextEx.gameObject.SetActive(false);
			}
		}

		// Reached only after every notice is shown or skipped; clears the global waiting and live
		// flags.
		GHGlobal.instance.ingWaitNoticeUI = false;
		gameObject.SetActive(false);

		GHGlobal.instance.Set_isLiveNoticePopup(false);
	}

	void OpenNCloseOriginPopup(bool _open)
	{
		StartCoroutine(DisableOriginPopup(_open));
	}
	/// <summary>
	/// Applies the visibility one frame later; true shows the full-image popup's close button, dark
	/// background, text, bottom bar and checkbox, false hides them.
	/// </summary>
	IEnumerator DisableOriginPopup(bool _open)
	{
		yield return null;
		btnClose.SetActive(_open);
		bgblack.SetActive(_open);
		showText.SetActive(_open);
		bottomBg.SetActive(_open);
		showCheckbox.gameObject.SetActive(_open);
	}

	/// <summary>
	/// Opens the current notice's webURL in a web view titled with a localized string.
	/// </summary>
	void MessageOpenURL()
	{		
		if(isOpenURLEvent == false)
		{
			return;
		}

		GHGlobal.OpenWebView(openURL, GetLoc.Get("_이벤트"));
	}
	/// <summary>
	/// Shows either the large image alone or the included-text layout, starts loading into the
	/// matching texture, then yields each frame until that texture is assigned.
	/// </summary>
	IEnumerator LoadDownLoadImage(string iamgeURL, bool _small = false)
	{
		
		if(_small == false)
		{
			popupImage.gameObject.SetActive(true);
			popupIncludeText.SetActive(false);
			GHGlobal.DownLoadTexture(iamgeURL, popupImage);
			while (popupImage.mainTexture == null)
			{
				yield return null;
			}
		}
		else
		{
			popupImage.gameObject.SetActive(false);
			popupIncludeText.SetActive(true);
			if(includeTextEx)
			{
				includeTextEx.gameObject.SetActive(true);
			}
			GHGlobal.DownLoadTexture(iamgeURL, popupImagesmall);
			// The small image is drawn with the stage's alpha-test shader.
			popupImagesmall.shader = StagePropertie.AlphaTest;
			while (popupImagesmall.mainTexture == null)
			{
				yield return null;
			}
		}

	}


	/// <summary>
	/// Only records the checkbox state; it is written to PlayerPrefs when the popup closes.
	/// </summary>
	void MessageDontShowOndDay(bool isChecked)
	{
		isDontShow = isChecked;
	}

	/// <summary>
	/// Saves today's hide flag if it was checked, hides the list UI and clears isPopUpOn, which
	/// ends the wait in ShowPopupCo and stops the countdown loop.
	/// </summary>
	public void MessageClosePopup()
	{
		if (GHGlobal.ShowDebugLog) Debug.Log("MessageClosePopup" + closeImageCount);

		if (isDontShow)
		{
			if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("다시보지 않음 :: uid={0}, isDontShow = {1}", uid, isDontShow));
			if (GHGlobal.ShowDebugLog) Debug.Log("NoticePopup" + uid + DateTime.Today.DayOfYear);
			PlayerPrefs.SetInt("NoticePopup" + uid + DateTime.Today.DayOfYear, 1);
		}
		

		if(includeTextEx)
		{
			includeTextEx.gameObject.SetActive(true);
		}
		if(_MenuMainItemListUI)
		{
			_MenuMainItemListUI.gameObject.SetActive(false);
		}

		isPopUpOn = false;
	}

	/// <summary>
	/// Set by ShowLastEventTime after its first one-second tick and read by ShowPopupCo.
	/// </summary>
	bool ingCoroutine;
	/// <summary>
	/// Refreshes the remaining-time text once per second while a notice is open; the text stays
	/// empty until the first tick.
	/// </summary>
	IEnumerator ShowLastEventTime(DateTime _endtime)
	{
		float oneTime = 1.0f;
		System.DateTime dtNow = GHGlobal.GetCurrentRealDateTime();
		System.TimeSpan span = _endtime - dtNow;
		
		bottomRemaintime.text	= string.Empty;

		
		while(isPopUpOn)
		{
			yield return new WaitForSeconds(oneTime);
			
			if(!ingCoroutine){
				ingCoroutine = true;
			}
			
			dtNow 	= GHGlobal.GetCurrentRealDateTime();
			span 	= _endtime - dtNow;
			
			// Once the end time passes, the target rolls to the next midnight, e.g. now 14:25:30
			// gives tomorrow 14:25:30, minus 14 h, 25 m and 30 s, which is tomorrow 00:00:00.
			if(span.TotalMilliseconds <= 0){
				_endtime = dtNow.AddDays(1);
				_endtime = _endtime.AddHours(-_endtime.Hour);
				_endtime = _endtime.AddMinutes(-_endtime.Minute);			
				_endtime = _endtime.AddSeconds(-_endtime.Second);
			}

			if(bottomRemaintime != null){
				// Under one day it shows "hh:mm:ss", e.g. "05:07:09"; otherwise it shows days and
				// hours with localized units, e.g. 2 days 3 hours as "2" + day unit + " 3" + hour
				// unit + remaining.
				if(span.Days <= 0){
					bottomRemaintime.text = string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
				}else{
					bottomRemaintime.text = string.Format("{0}{1} {2}{3} {4}", span.Days, GetLoc.Get("일"), span.Hours, GetLoc.Get("시간"), GetLoc.Get("_남음"));
				}
			}
			
		}//end while
	}//end ShowLastEventTime
}//end NoticePopup
