/*
 * Drives one event-offer icon in the menu. Start, or OnEnable after SetisReInitIcon(true), runs
 * InitUI, which waits for BMEvent to finish building and loading, then decides from a code-table
 * switch, the summed buy count and the popup type whether the icon shows. ShowIcon then picks a
 * label mode: a Lucia countdown, a hidden icon, or a bought/able count. A click goes through
 * MessageShowBMPopup, which waits for product info before ShowPopupUI either opens a purchase
 * popup or asks the server to record a receipt. The receipt callback updates the shared
 * BMEvent.serverDataInfo and may restart the countdown. Static helpers decide whether the Lucia
 * offer may open, and all icons share state through BMEvent's static lists and singletons.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class BMEvent_Icon : MonoBehaviour {
	public static readonly int LuciaLuckyBoxCount = 3;

	/// <summary>
	/// Base names for per-user PlayerPrefs keys; KeyTempLoginTime and KeyPreviousLoginTime append
	/// GHGlobal.UserUID so each account gets its own entry.
	/// </summary>
	public static readonly string keyTempLoginTime = "keyTempLoginTime";
	public static readonly string keyPreviousLoginTime = "PreviousLoginTime";
	public const string LastLuciaBmTryPurcaseIndex = "LastLuciaBmPurchaseIndex";
	public const string LastBmPurchaseTableID = "LastBmPurcaseTableID";
	/// <summary>
	/// Holds a clicked item (click index, reward type, cid) and persists a list of them per user as
	/// Base64 in PlayerPrefs.
	/// </summary>
	public class ClickIndexItemInfo {
		/// <summary>
		/// Set to -1 by the constructor and not written by Save, so every loaded item starts at -1.
		/// </summary>
		public int getableIndex;
		public int clickIndex;

		public int nType;
		public int cid;

		public ClickIndexItemInfo(int _index, int _nType, int _cid) {
			Debug.Log(string.Format("아이템 생성, {0}, {1}", (REWARD_TYPE)_nType, _cid));
			this.getableIndex = -1;
			this.clickIndex = _index;
			this.nType = _nType;
			this.cid = _cid;
		}

		/// <summary>
		/// Appending UserUID keeps lists of different accounts from overwriting one another.
		/// </summary>
		private static string Key {
			get {
				return "ClickIndexItemInfo" + GHGlobal.UserUID;
			}
		}

		/// <summary>
		/// Format is a 2-byte count, then three 4-byte ints per item in clickIndex, nType, cid
		/// order; for example two items take 2 + 2*12 = 26 bytes before Base64. The count is
		/// written as a short, so it only holds up to 32767 items.
		/// </summary>
		public static void Save(List<ClickIndexItemInfo> items) {
			List<byte> list = new List<byte>();

			list.AddArray(BitConverter.GetBytes((short)items.Count));
			foreach(ClickIndexItemInfo info in items) {
				list.AddArray(BitConverter.GetBytes(info.clickIndex));
				list.AddArray(BitConverter.GetBytes(info.nType));
				list.AddArray(BitConverter.GetBytes(info.cid));
			}
			PlayerPrefs.SetString(Key, Convert.ToBase64String(list.ToArray()));
			// Writes the prefs at once instead of leaving them until the application quits.
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Reads fields back in exactly the order Save wrote them; a missing or empty key yields an
		/// empty list.
		/// </summary>
		public static List<ClickIndexItemInfo> Load() {
			string str = PlayerPrefs.GetString(Key);
			byte[] bytes = null;
			if (!string.IsNullOrEmpty(str))
				bytes = Convert.FromBase64String(str);

			if (bytes == null || bytes.Length == 0)
				return new List<ClickIndexItemInfo>();

			int offset = 0;
			// The stored count becomes the list's initial capacity, and the loop runs Capacity
			// times, which for a list built this way equals that count; a stored count of 0 gives
			// an empty list.
			List<ClickIndexItemInfo> items = new List<ClickIndexItemInfo>((int)TG.ByteToshort(bytes, ref offset));
			for (int i = 0; i < items.Capacity; ++i) {
				int clickIndex = TG.ByteToint(bytes, ref offset);
				int type = TG.ByteToint(bytes, ref offset);
				int cid = TG.ByteToint(bytes, ref offset);
				items.Add(new ClickIndexItemInfo(clickIndex, type, cid));
			}
			return items;
		}
	}

	/// <summary>
	/// Created on first access and then cached in a static field, so it stays bound to the UserUID
	/// in effect at that first access.
	/// </summary>
	public static GHGlobal.IntDateTimeData BuyItemTime {
		get {
			if(buyItemTime == null) {
				buyItemTime = new GHGlobal.IntDateTimeData(string.Format("LuciaBuyTime{0}", GHGlobal.UserUID));
			}
			return buyItemTime; 
		}
	}

	/// <summary>
	/// True when any stored buy time falls on the given calendar date; the time of day is ignored.
	/// </summary>
	static bool ContaningDay(int year, int month, int day) {
		foreach(var item in BuyItemTime.items) {
			DateTime time = item.Value;
			if(time.Day == day && time.Month == month && time.Year == year)
				return true;
		}
		return false;
	}

	/// <summary>
	/// No buy today gives true. A buy today and yesterday gives false. A buy today only gives true
	/// only while the stored previous login is under 4 hours old, e.g. login stored 09:00, now
	/// 12:00: 13:00 &gt; 12:00, so true.
	/// </summary>
	public static bool CanBuyLuciaBM() {
		DateTime now = GHGlobal.GetCurrentRealDateTime();

		if(ContaningDay(now.Year, now.Month, now.Day)) {
			DateTime prev = now.AddDays(-1d);
			if(ContaningDay(prev.Year, prev.Month, prev.Day))
				return false;
			DateTime recentLoginTime;
			if(TG.TryLoadLocalData(BMEvent_Icon.KeyPreviousLoginTime, out recentLoginTime) && ((recentLoginTime.AddHours(4d) > now)))
				return true;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks in order: the buy-day rule, nTableLoginDay must be 0, the recent login within 4 hours
	/// (skipped when the argument is false), then, only when server data exists, the Lucia buy
	/// count against the login-day count and the table's AbleCount. Without server data both count
	/// checks are skipped.
	/// </summary>
	public static bool CanOpenLuciaBM(bool checkRecentLoginDateTime = true) {
		if(!CanBuyLuciaBM()) {
			return false;
		}

		Client.UserInfo userInfo = GHGlobal.instance.userInfo;

		if(userInfo.nTableLoginDay != 0) {
			if(GHGlobal.ShowDebugLog)
				print(string.Format("Lucia userInfo.nTableLoginDay != 0::{0}", userInfo.nTableLoginDay));
			return false;
		}

		if(checkRecentLoginDateTime && userInfo.timeRecentLoginDateTime.AddHours(4d) < GHGlobal.GetCurrentRealDateTime()) {
			if(GHGlobal.ShowDebugLog)
				print(string.Format("Lucia userInfo.timeRecentLoginDateTime.AddHours(4) < GHGlobal.GetCurrentRealDateTime()"));
			return false;
		}

		if(BMEvent.serverDataInfo == null)
			print(string.Format("Lucia {0}, serverDataInfo != null", 1.2));
		if(BMEvent.serverDataInfo != null) {
			int luciaBmBuyCount = 0;

			if(BMEvent.serverDataInfo.BM_Myinfos != null) {
				BM_INFO_CLIENT luciaBmInfo = BMEvent.serverDataInfo.BM_Myinfos.Find(x => x.nAttendTable == BMEvent.LuciaBMAtendTableID);
				if(luciaBmInfo != null) {
					luciaBmBuyCount = luciaBmInfo.nBuyCount;
				}
			}

			print(string.Format("Lucia {0}, {1}, {2}", 1.3, luciaBmBuyCount, userInfo.nContinueLoginDayCount));

			// With nContinueLoginDayCount 3, a buy count of 3 closes the offer; a login-day count
			// of 0 turns this check off.
			if(userInfo.nContinueLoginDayCount != 0 && luciaBmBuyCount >= userInfo.nContinueLoginDayCount) {
				print(string.Format("Lucia CantOpen Lucia UI BmBuyCount >= GHGlobal.instance.userInfo.nContinueLoginDayCount :: {0}, {1}", luciaBmBuyCount, userInfo.nContinueLoginDayCount));
				return false;
			}
			
			// Starts at int.MaxValue so that, without a GlobalData entry for the Lucia table,
			// there is no cap.
			int maxBuyCount = int.MaxValue;
			GlobalData.bmEventInfo bmInfo = GlobalData.instance.GetBmEventInfo(BMEvent.LuciaBMAtendTableID);
			if(bmInfo != null) {
				maxBuyCount = bmInfo.AbleCount;
			}
			if(luciaBmBuyCount >= maxBuyCount) {
				Debug.Log(string.Format("Lucia luciaBmBuyCount{0}, maxBuyCount{1}", luciaBmBuyCount, maxBuyCount));
				return false;
			}
		}
		if(GHGlobal.ShowDebugLog)
			print(string.Format("Lucia open"));
		return true;
	}

	public static string KeyTempLoginTime {
		get {
			return keyTempLoginTime + GHGlobal.UserUID;
		}
	}

	public static string KeyPreviousLoginTime {
		get {
			return keyPreviousLoginTime + GHGlobal.UserUID;
		}
	}

	/// <summary>
	/// Set once ShowIcon has counted this icon with MainMenuHideIAP, so PlusIconCount runs only
	/// once per icon; OnEnable also needs it before rotating.
	/// </summary>
	bool isEndSetting = false;
	private bool isReInitIcon = false;
	public BMEvent.BMEventInfomation bmInfomation;
	/// <summary>
	/// isShowFirstBuyBm lets ShowGetItemRemainTimeAfterFirstBuyBM reuse nextReceiveTimeStatic on a
	/// restart instead of setting a fresh 20-hour deadline.
	/// </summary>
	bool isShowFirstBuyBmTime = false;
	bool isShowFirstBuyBm = false;
	DateTime nextReceiveTimeStatic = new DateTime();
	[ReadOnly] public bool ingBMEvent = false;

	static GHGlobal.IntDateTimeData buyItemTime;

	Transform iconTransform;
	Collider iconBoxCollider;
	UISprite iconUISprite;
	Transform textTransform;
	TextMesh textTextMesh;
	GHLocalize textLocalize;

	/// <summary>
	/// Set by ShowGetItemRemainTime once the 20-hour wait has passed; ShowPopupUI reads it to
	/// choose between sending a receive request and showing a wait message.
	/// </summary>
	bool isOkGetItem = false;

	private void Start() {
		StartCoroutine(InitUI());
	}

	/// <summary>
	/// The flag is cleared in OnEnable before InitUI restarts, so one call causes only one
	/// re-initialisation.
	/// </summary>
	public void SetisReInitIcon(bool _isboolen)
	{
		this.isReInitIcon = _isboolen;
	}

	void OnEnable()
	{
		if (this.isReInitIcon)
		{
			this.isReInitIcon = false;
			StartCoroutine(InitUI());
		}

		// Rotation needs iconUISprite, which SettingPrefab sets, so it waits until ShowIcon has
		// finished setup.
		if (this.bmInfomation != null && isEndSetting && this.bmInfomation.popupType == BMEvent.BMPopupType.RotationPopup)
		{
			RotationBM();
		}
	}

	/// <summary>
	/// Replaces bmInfomation with the list entry whose bm_Number matches the current rotation
	/// index; if several match the last wins, and if none match the current info stays. Then the
	/// sprite follows.
	/// </summary>
	void RotationBM()
	{
		//현재 아이콘은 이벤트를 받은 아이콘이고, 현재 활성된 아이콘의 번호를 가져온다.
		int _iconNum = this.bmInfomation.bm_Number;
		int _currentNum = BMEvent.GetCurrentRotationIndex();
		BMEvent.BMEventInfomation _bmEvent = new BMEvent.BMEventInfomation();

		for(int i = 0 ; i < BMEvent.bmEventInformationList.Count ; i++)
		{
			if (BMEvent.bmEventInformationList[i].bm_Number == _currentNum)
			{
				_bmEvent = BMEvent.bmEventInformationList[i];
				this.bmInfomation = _bmEvent;
			}
		}

		this.iconUISprite.spriteName = this.bmInfomation.itemTable.iconName;
	}

	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the list can be walked safely before it is
	/// cleared.
	/// </summary>
	public static void DestoryAllBmIcon() {
		for(int i = 0 ; i < BMEvent.bmEventIconList.Count ; i++) {
			if(BMEvent.bmEventIconList[i] != null && BMEvent.bmEventIconList[i].gameObject != null) {
				Destroy(BMEvent.bmEventIconList[i].gameObject);
			}
		}
		BMEvent.bmEventIconList.Clear();
	}

	/// <summary>
	/// When the last icon goes, the creation flag on BMEvent and the menu icon count are reset so a
	/// new batch of icons can be built and counted.
	/// </summary>
	private void OnDestroy() {
		isShowFirstBuyBm = false;
		if(BMEvent.bmEventIconList.Contains(this)) {
			BMEvent.bmEventIconList.Remove(this);
		}
		if(BMEvent.bmEventIconList.Count <= 0) {
			BMEvent.bmEventIconList.Clear();
			if(BMEvent.instance) {
				BMEvent.instance.isEndCreateBMObject = false;
			}

			if (MainMenuHideIAP.instance)
			{
				MainMenuHideIAP.instance.ClearIconCount();
			}
		}
	}

	/// <summary>
	/// The prefab must have children named BMEventIcon and BMEventText; if either is missing, the
	/// .transform call fails.
	/// </summary>
	void SettingPrefab() {
		iconTransform = this.transform.FindChild("BMEventIcon").transform;
		iconBoxCollider = iconTransform.GetComponent<BoxCollider>();
		iconUISprite = iconTransform.GetComponent<UISprite>();
		textTransform = this.transform.FindChild("BMEventText").transform;
		textTextMesh = textTransform.GetComponent<TextMesh>();
		textLocalize = textTransform.GetComponent<GHLocalize>();
	}

	/// <summary>
	/// The sprite is disabled first so nothing shows while the coroutine waits.
	/// </summary>
	public IEnumerator InitUI() {
		SettingPrefab();

		if(iconUISprite != null) {
			iconUISprite.enabled = false;
		}

		int nTableValue = 0;
		nTableValue = 0;
		// Waits a frame at a time for three conditions in order: BMEvent exists, its objects are
		// created, and its load is done.
		while(BMEvent.instance == null) {
			yield return null;
		}
		while(BMEvent.instance.isEndCreateBMObject == false) {
			yield return null;
		}
		while(BMEvent.isEndBMLoad == false) {
			yield return null;
		}

		base.gameObject.SetActive(true);
		// Passed by ref so BMEvent can fill server buy counts into this icon's info before the
		// checks below.
		BMEvent.instance.GetInfomationFromServerAndSetBuyCount(ref bmInfomation);

		bool isShowIcon = false;
		bool isShowBM = false;
		isShowBM = GHGlobal.GetCodeTableOnOff("EventBM_URL", this.bmInfomation.codetableName, nTableValue);

		bool isAbleCount = false;
		// An ableCount of 0 means no limit. Otherwise, e.g. ableCount 3 with map values 1 and 1,
		// the sum 2 < 3 allows buying; a sum of 3 does not.
		if(bmInfomation.ableCount == 0) {
			isAbleCount = true;
		} else {
			int sumBuyCount = 0;
			if(this.bmInfomation.tableClientBuyCountClientMap != null)
			{
				foreach (KeyValuePair<int, int> item in this.bmInfomation.tableClientBuyCountClientMap)
				{
					sumBuyCount += item.Value;
				}
			}

			if(sumBuyCount < bmInfomation.ableCount)
				isAbleCount = true;
		}


		// The icon shows only when the code-table switch is on, buys remain, and the popup is not
		// a SpotPopup.
		if (isShowBM)
		{
			if (isAbleCount)
			{
				if (this.bmInfomation.popupType != BMEvent.BMPopupType.SpotPopup)
				{
					isShowIcon = true;
				}
			}
		}

		this.bmInfomation.isActive = isShowIcon;

		if(!isShowIcon) {
			iconBoxCollider.enabled = false;
			iconUISprite.enabled = false;

			// A hidden icon gives up its slot: other icons move by -140 through BMEvent, with this
			// icon passed along.
			if(this.bmInfomation.nAttendTableClient.Count > 0) {
				BMEvent.instance.AllPositionMove(-140, this);
			}
			yield break;
		}

		ShowIcon();
	}

	public void ShowIcon()
	{
		iconBoxCollider.enabled = true;
		iconUISprite.enabled = true;

		if(!gameObject.activeInHierarchy) {
			gameObject.SetActive(true);
		}

		// An empty icon name deactivates the object, but the rest of the method still runs.
		if (string.IsNullOrEmpty(bmInfomation.itemTable.iconName))
			gameObject.SetActive(false);
		else
			iconUISprite.spriteName = bmInfomation.itemTable.iconName;

		// With a non-empty used-table list, ingBMEvent becomes true if any of this icon's tables
		// is in it; if none is, it keeps its previous value.
		if (BMEvent.usedNAttendTableList.Count == 0)
		{
			ingBMEvent = false;
		}
		else
		{
			for (int i = 0; i < bmInfomation.nAttendTableClient.Count; i++)
			{
				if (BMEvent.usedNAttendTableList.Contains(bmInfomation.nAttendTableClient[i]))
				{
					ingBMEvent = true;
				}
			}
		}

		bool hideIcon = false;
		// The Lucia coroutine is started by name so the matching StopCoroutine by name can stop a
		// running copy first; an in-progress multi-receive offer is hidden; any other offer gets
		// the count label.
		if(bmInfomation.nAttendTableClient[0] == BMEvent.LuciaBMAtendTableID) {
			StopCoroutine("CoroutineShowGetItemRemainTimeLuciaBM");
			StartCoroutine("CoroutineShowGetItemRemainTimeLuciaBM");
		} else if (ingBMEvent && bmInfomation.getCount > 1)
		{
			hideIcon = true;
		}
		else
		{
			SetAbleBuyInformation();
		}

		iconUISprite.MakePixelPerfect();
		
		bmInfomation.isActive = true;

		// Hidden icons are never counted, and isEndSetting keeps a repeated ShowIcon from counting
		// twice.
		if(MainMenuHideIAP.instance != null && !hideIcon) {
			if(!isEndSetting) {
				isEndSetting = true;
				MainMenuHideIAP.instance.PlusIconCount();
			}
		}

		// Hiding here clears the label and moves the remaining icons by -140.
		if (hideIcon)
		{
			iconBoxCollider.enabled = false;
			iconUISprite.enabled = false;
			textTextMesh.text = string.Empty;
			BMEvent.instance.AllPositionMove(-140f);
		}
	}

	public void HideIcon()
	{
		bmInfomation.isActive = false;

		gameObject.SetActive(false);
	}

	/// <summary>
	/// An etcText of "0" or empty means no localized label.
	/// </summary>
	void SetAbleBuyInformation() {
		if(string.IsNullOrEmpty(bmInfomation.etcText) == false && bmInfomation.etcText != "0") {
			textLocalize.dontLocalize = false;
			textLocalize.key = bmInfomation.etcText;
			textTextMesh.text = GetLoc.Get(textLocalize.key);
			textTextMesh.transform.localPosition = new Vector3(2f, -30f, -35f);
		}
		
		// The count label applies only to non-Lucia tables that allow more than one buy while
		// canBuyIapCount is at most 1.
		if(bmInfomation.ableCount > 1 && bmInfomation.canBuyIapCount <= 1 && bmInfomation.nAttendTableClient[0] != BMEvent.LuciaBMAtendTableID) {
			//AbleCount 수치만큼 구매할 수 있는 태이블이면 동작함.	
			int _isUsed = 0;
			int buyIapCount = 0;

			//하나라도 사용했으면 그 정보를 가져온다.
			//아무것도 사용하지 않았다면 0이 된다.
			if(BMEvent.serverDataInfo != null) {
				// If several server entries match this icon's tables, the last match supplies
				// nIsUsed and nContinueCount.
				for (int i = 0; i < BMEvent.serverDataInfo.BM_Myinfos.Count; i++) {
					for (int j = 0; j < bmInfomation.nAttendTableClient.Count; j++) {
						if(BMEvent.serverDataInfo.BM_Myinfos[i].nAttendTable == bmInfomation.nAttendTableClient[j]) {
							BM_INFO_CLIENT bm_client = BMEvent.serverDataInfo.BM_Myinfos[i];
							_isUsed = bm_client.nIsUsed;
							buyIapCount = bm_client.nContinueCount;
						}
					}


				}
			}
			

			// A local entry in bmNumberNBuyCount overrides the server continue count.
			for(int i = 0; i < bmInfomation.nAttendTableClient.Count; i++) {
				if(BMEvent.bmNumberNBuyCount.ContainsKey(bmInfomation.nAttendTableClient[i])) {
					buyIapCount = BMEvent.bmNumberNBuyCount[bmInfomation.nAttendTableClient[i]];
				}
			}

			if (ingBMEvent) {
				// E.g. 2 bought of ableCount 5 shows "2 / 5"; an icon not in progress shows "5 /
				// 5".
				textTextMesh.text = string.Format("{0} / {1}", buyIapCount, bmInfomation.ableCount);
				// The label is blank when nothing has been used or bought yet.
				if(_isUsed == 0 && buyIapCount == 0) {
					textTextMesh.text = string.Empty;
				}
			} else {
				textTextMesh.text = string.Format("{0} / {1}", bmInfomation.ableCount, bmInfomation.ableCount);
			}
			
		}
	}

	/// <summary>
	/// If product info is still loading from another request, this click does nothing.
	/// </summary>
	public void MessageShowBMPopup() {
		if(CashBuyWindow.IsLoadCompleteProductInfo()) {
			ShowPopupUI();
		} else {
			if (!CashBuyWindow.ingCallbackReqProductInfo)
			{
				HSPPayment.LoadProductInfos(new CashBuyWindow.CallbackReqProductInfo());
				StopCoroutine("WaitProductList");
				StartCoroutine("WaitProductList");
			}
		}
	}

	/// <summary>
	/// Polls every frame until product info has loaded, then opens the popup.
	/// </summary>
	IEnumerator WaitProductList() {
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("Bm Event :: WaitProductList");
		}

		while(CashBuyWindow.IsLoadCompleteProductInfo() == false) {
			yield return null;
		}

		ShowPopupUI();
	}

	void ShowPopupUI() {
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("Bm Event :: Show UI");
		}

		// Opens the purchase popup unless an in-progress offer receives more than once; in that
		// case the click is a receive attempt.
		if (!ingBMEvent || bmInfomation.getCount < 2)
		{
			// An unknown language leaves the texture name as it was; an empty name then falls back
			// to English.
			string _nowLanguage = PlayerPrefs.GetString("Language", "English");

			switch (_nowLanguage)
			{
				case "Korean":
					bmInfomation.bMEventTextureName = bmInfomation.bMEventTextureNameKor;
					break;

				case "Japanese":
					bmInfomation.bMEventTextureName = bmInfomation.bMEventTextureNameJap;
					break;

				case "English":
					bmInfomation.bMEventTextureName = bmInfomation.bMEventTextureNameEng;
					break;

				case "ChineseS":
					bmInfomation.bMEventTextureName = bmInfomation.bMEventTextureNameChiS;
					break;

				case "ChineseT":
					bmInfomation.bMEventTextureName = bmInfomation.bMEventTextureNameChiT;
					break;

				case "Thai":
					bmInfomation.bMEventTextureName = bmInfomation.bMEventTextureNameThai;
					break;
			}

			if (string.IsNullOrEmpty(bmInfomation.bMEventTextureName))
			{
				bmInfomation.bMEventTextureName = bmInfomation.bMEventTextureNameEng;
			}

			string priceString = string.Empty;
			string itemName = string.Empty;

			// The product ID is set to the Google item ID before the name and price lookup, which
			// uses it.
			bmInfomation.itemTable.productID = bmInfomation.itemIDGoogle;
			string _priceStrCurrentConut = string.Empty;
			CashBuyWindow.GetCashItemInfo(bmInfomation.itemTable.productID, out itemName, out priceString,out _priceStrCurrentConut);

			Transform _parentTransform = MenuUI.instance.transform.FindChild("MenuConfirmUI/Camera/Panel/MiddleAnchor");
			// Lucia offers reuse an existing BMEventLucia under the anchor, or load it from the
			// bundle and instantiate it, then initialise it with the anchor as parent.
			if (bmInfomation.nAttendTableClient[0] == BMEvent.LuciaBMAtendTableID) {
				Transform luciaBmTransform = _parentTransform.FindChild("BMEventLucia");
				BMEvent_Popup script;
				if(luciaBmTransform) {
					GameObject go = luciaBmTransform.gameObject;
					script = go.GetComponent<BMEvent_Popup>();
					BMEvent_Popup.instance = script;
				} else {
					GameObject prefab = (GameObject)BundleManager.Load("BMEventLucia");
					GameObject go = (GameObject)TG.Instantiate(prefab);
					script = go.GetComponent<BMEvent_Popup>();
					script.bmInfomation = bmInfomation;
				}

				script.InitLuciaBM(bmInfomation.itemTable, bmInfomation.bMEventTextureName, bmInfomation.packageName, priceString, itemName, bmInfomation.itemTable.productID, _parentTransform);
			} else {
				BMEvent_Popup.instance = _parentTransform.FindChild("BMEvent").GetComponent<BMEvent_Popup>();
				BMEvent_Popup.instance.bmInfomation = bmInfomation;
				BMEvent_Popup.instance.Init(bmInfomation, priceString, itemName, true);
			}
		} else {
			// Sends the receive request only after the 20-hour wait has passed; otherwise it shows
			// the wait message.
			if(isOkGetItem) {
				SendtoServerBuyBMEventInfo();
			} else {
				string _remainHoursString = GetLoc.Get("CantGetBMEvent_TimeWait");
				string _okString = GetLoc.Get("수령_버튼");
				ConfirmUI.ShowOnlyConfirm(null, _okString, _remainHoursString);
			}
		}
	}

	/// <summary>
	/// A positive nIsUsed means a 20-hour wait from the last receive. E.g. last receive 08:00, now
	/// 10:30: the next receive is 04:00 the next day, shown as "17 : 30" and rewritten only when
	/// hours or minutes change, checked each second. Afterwards it shows continueCount / (nIsUsed +
	/// continueCount), e.g. 3 and 2 give "3 / 5".
	/// </summary>
	IEnumerator ShowGetItemRemainTime(BM_INFO_CLIENT _data) {
		yield return null;

		SYSTEMTIME _time = _data.timeLastReceiveTime;
		int _remainCount = _data.nIsUsed;
		int _continueCount = _data.nContinueCount;
		float onetime = 1f;

		DateTime dtNow = GHGlobal.GetCurrentRealDateTime();
		
		DateTime nextReceiveTime;
		TimeSpan span;

		if (_remainCount > 0)
		{
			// SYSTEMTIME fields become a DateTime; a zeroed or invalid date makes the DateTime
			// constructor throw.
			DateTime lastReceiveTime = new DateTime((int)_time.wYear, (int)_time.wMonth, (int)_time.wDay, (int)_time.wHour, (int)_time.wMinute, (int)_time.wSecond);

			nextReceiveTime = lastReceiveTime.AddHours(20d);

			span = nextReceiveTime - dtNow;

			if(span.TotalMilliseconds <= 0d)  {
				isOkGetItem = true;
			} else {
				isOkGetItem = false;
			}
			int lastHours = 0;
			int lastMinutes = 0;

			while(isOkGetItem == false) {
				// Stops if the label objects are gone, e.g. after the icon is destroyed.
				if(textTextMesh == null || textLocalize == null) {
					yield break;
				}

				dtNow = GHGlobal.GetCurrentRealDateTime();
				span = nextReceiveTime - dtNow;

				if(span.TotalMilliseconds <= 0d) {
					isOkGetItem = true;
					break;
				}

				if (lastHours != span.Hours || lastMinutes != span.Minutes) {
					textTextMesh.text = string.Format("{0:00} : {1:00}", span.Hours, span.Minutes);
					lastHours = span.Hours;
					lastMinutes = span.Minutes;
				}

				textLocalize.dontLocalize = true;
				yield return new WaitForSeconds(onetime);
			}
		}


		int maxCount = _remainCount + _continueCount;
		textTextMesh.text = string.Format("{0} / {1}", _continueCount, maxCount);

		textLocalize.dontLocalize = true;

		// With no uses left the event ends for this icon and the successive-purchase icon is
		// turned off.
		if (_remainCount <= 0)
		{
			ingBMEvent = false;
			
			if (BMEvent_BtnSuccesive.instance)
			{
				BMEvent_BtnSuccesive.instance.OffSuccesiveIcon();
			}
		}
	}

	private void SendtoServerBuyBMEventInfo()
	{
		// BM 이벤트 중복 수령 방지 구현 후 최초 서버에 보내는 부분
		Server.MsgStruct.SMESSAGE_REQUEST_UPDATE_BM_INFO _msg = new Server.MsgStruct.SMESSAGE_REQUEST_UPDATE_BM_INFO();
		// Only the first attend table of this offer is sent.
		_msg.nAttendTable = this.bmInfomation.nAttendTableClient[0];
		ServerMessage.instance.SendToServer(_msg, Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_BM_INFO, SendtoServerBuyBMEventInfoCB, true);
	}

	private void SendtoServerBuyBMEventInfoCB(byte[] _data)
	{
		Server.MsgStruct.SMESSAGE_RESULT_UPDATE_BM_INFO _msg = new Server.MsgStruct.SMESSAGE_RESULT_UPDATE_BM_INFO(_data);
		
		if(GHGlobal.ShowDebugLog) {
			DateTime _timeLast = new DateTime((int)_msg.timeLastReceiveTime.wYear, (int)_msg.timeLastReceiveTime.wMonth, (int)_msg.timeLastReceiveTime.wDay, (int)_msg.timeLastReceiveTime.wHour, (int)_msg.timeLastReceiveTime.wMinute, (int)_msg.timeLastReceiveTime.wSecond);
			DateTime _timeExpire = new DateTime((int)_msg.timeLastExpiredTime.wYear, (int)_msg.timeLastExpiredTime.wMonth, (int)_msg.timeLastExpiredTime.wDay, (int)_msg.timeLastExpiredTime.wHour, (int)_msg.timeLastExpiredTime.wMinute, (int)_msg.timeLastExpiredTime.wSecond);

			Debug.Log(_msg.nAttendTable);
			Debug.Log(_msg.nContinueCount);
			Debug.Log(_msg.nIsUsed);
			Debug.Log(_timeLast);
			Debug.Log(_timeExpire);
		}


		// The reply is copied into a BM_INFO_CLIENT so it can be written into the shared server
		// data and handed to the countdown.
		BM_INFO_CLIENT _data2 = new BM_INFO_CLIENT();
		_data2.nAttendTable = _msg.nAttendTable;
		_data2.nContinueCount = _msg.nContinueCount;
		_data2.nIsUsed = _msg.nIsUsed;
		_data2.timeLastExpiredTime = _msg.timeLastExpiredTime;
		_data2.timeLastReceiveTime = _msg.timeLastReceiveTime;

		string _popupStr = string.Empty;
		if(bmInfomation.getCount > 1) {
			_popupStr = string.Format(GetLoc.Get("eMAIL_TYPE_PACKAGE_BM_Preview"), GetLoc.Get("아이템"));
		} else {
			_popupStr = string.Format(GetLoc.Get("Purchase_Package"), GetLoc.Get(bmInfomation.packageName));
		}
		ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("수령"), _popupStr);

		// Updating the shared BMEvent.serverDataInfo lets other icons and later checks see the new
		// counts without another request.
		if(BMEvent.serverDataInfo != null) {
			for (int i = 0; i < BMEvent.serverDataInfo.BM_Myinfos.Count; i++) {
				if(BMEvent.serverDataInfo.BM_Myinfos[i].nAttendTable == _data2.nAttendTable) {
					BMEvent.serverDataInfo.BM_Myinfos[i].nContinueCount = _data2.nContinueCount;
					BMEvent.serverDataInfo.BM_Myinfos[i].nIsUsed = _data2.nIsUsed;
					BMEvent.serverDataInfo.BM_Myinfos[i].timeLastExpiredTime = _data2.timeLastExpiredTime;
					BMEvent.serverDataInfo.BM_Myinfos[i].timeLastReceiveTime = _data2.timeLastReceiveTime;
				}
			}
		}

		// If uses remain on a multi-receive offer, the first-buy countdown flags are cleared and
		// the 20-hour countdown restarts with the new receive time.
		if(bmInfomation.getCount > 1) {
			if(_data2.nIsUsed > 0) {
				isShowFirstBuyBmTime = false;
				isShowFirstBuyBm = false;
				StopCoroutine("ShowGetItemRemainTime");
				StartCoroutine("ShowGetItemRemainTime", _data2);
			}
		}
	}

	/// <summary>
	/// The first call sets a deadline 20 hours from now; while isShowFirstBuyBm stays true, later
	/// calls keep that deadline. The loop runs until isShowFirstBuyBmTime is cleared, as the
	/// receive callback does.
	/// </summary>
	public IEnumerator ShowGetItemRemainTimeAfterFirstBuyBM() {
		DateTime dtNow = GHGlobal.GetCurrentRealDateTime();
		if (!isShowFirstBuyBm)
			nextReceiveTimeStatic = dtNow.AddHours(20d);

		TimeSpan span = nextReceiveTimeStatic - dtNow;
		float onetime = 1f;

		textLocalize.dontLocalize = true;
		isShowFirstBuyBmTime = true;
		isShowFirstBuyBm = true;

		int lastHours = 0;
		int lastMinutes = 0;

		while(isShowFirstBuyBmTime == true) {
			dtNow = GHGlobal.GetCurrentRealDateTime();
			span = nextReceiveTimeStatic - dtNow;

			if(textTextMesh == null) {
				yield break;
			}
			if(lastHours != span.Hours || lastMinutes != span.Minutes) {
				textTextMesh.text = string.Format("{0:00} : {1:00}", span.Hours, span.Minutes);
				lastHours = span.Hours;
				lastMinutes = span.Minutes;
			}
			yield return new WaitForSeconds(onetime);
		}
	}

	/// <summary>
	/// Counts down to 4 hours after the recent login, the same window CanOpenLuciaBM uses, then
	/// clears the label; if that time has already passed, the label is cleared at once.
	/// </summary>
	IEnumerator CoroutineShowGetItemRemainTimeLuciaBM() {
		DateTime dtNow = GHGlobal.GetCurrentRealDateTime();
		DateTime endVisibleTime = GHGlobal.instance.userInfo.timeRecentLoginDateTime.AddHours(4d);
		TimeSpan span = endVisibleTime - dtNow;
		float onetime = 1f;

		textLocalize.dontLocalize = true;
		isShowFirstBuyBm = true;

		int lastHours = 0;
		int lastMinutes = 0;

		while(span.TotalMilliseconds > 0) {
			dtNow = GHGlobal.GetCurrentRealDateTime();
			span = endVisibleTime - dtNow;

			if(textTextMesh == null) {
				yield break;
			}
			if(lastHours != span.Hours || lastMinutes != span.Minutes) {
				textTextMesh.text = string.Format("{0:00} : {1:00}", span.Hours, span.Minutes);
				lastHours = span.Hours;
				lastMinutes = span.Minutes;
			}
			yield return new WaitForSeconds(onetime);
		}
		textTextMesh.text = string.Empty;
	}
}
