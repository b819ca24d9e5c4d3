/*
 * Shows a daily attendance reward board of either 7 or 28 day boxes, and reports the day's
 * attendance to the server when the player confirms it. Init starts ShowIcon, which waits on
 * InitStart. InitStart runs SetDaysInfo to pick the board size and the slice of reward rows, runs
 * SettingPrefab to bind the layout, then clones the box template and fills each clone with its
 * icon, amount and press handlers. ShowIcon then marks past, today's and future boxes, and
 * AddedRewardInit fills the last-reward, remaining-days and bonus labels. Box indices are
 * zero-based and also index currentAttendEventDataList, so SetDaysInfo must run before any data
 * lookup. MessageConfirm, also registered as the UI closer, sends the update unless the board was
 * reopened, then MessageClose destroys the clones and hides the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Server.MsgStruct;
using UnityEngine;
using Client;

public class AttendEvent : GHSingleton<AttendEvent, AttendEventAttribute> {
    /// <summary>
    /// References to one cloned box's parts, filled in InitStart; itemName is only looked up on the
    /// 7-day board and stays null on the 28-day one.
    /// </summary>
    [System.Serializable]
    public class RewardItemBox {
        public TextMesh day;
        public UILabel value;
        public UITexture itemIcon;
        public UITexture checkedIcon;
        public UISprite backGround;

        public UILabel itemName;
    }

    /// <summary>
    /// Number of day boxes; SetDaysInfo overwrites it with the matching row's lastDay, and the
    /// value 7 selects the Days7 layout while any other value selects Days28.
    /// </summary>
    public int initBoxMaxCount = 28;

    /// <summary>
    /// Set to this gameObject in InitStart; ShowIcon and the unload callback stop early once Unity
    /// reports it as null because the object was destroyed.
    /// </summary>
    GameObject go;
    /// <summary>
    /// Cloned box objects owned by this window; DestroyItemBoxObj destroys them and empties the
    /// list.
    /// </summary>
    List<GameObject> rewardBoxObjList = new List<GameObject>();

    GlobalData.AttendEventData[] attendEventDatas;
    /// <summary>
    /// Slice of attendEventDatas for the current table, where index 0 is day 1 and index i backs
    /// box i.
    /// </summary>
    List<GlobalData.AttendEventData> currentAttendEventDataList;
    RewardItemBox[] rewardItemBoxs;

    Transform[] rewardBoxs;
   
    UILabel lastrewardremaindaytext;
    UILabel lastrewarditemnametext;
    UITexture lastrewarditemicon;
    UILabel bunusrewarditemcount;

    TextMesh infomessageText;

    GameObject m_Days7;
    GameObject m_Days28;

    /// <summary>
    /// Set once by SettingPrefab, so the label lookups and layout activation happen only on the
    /// first show, even if the board is shown again.
    /// </summary>
    bool initPrefab = false;
    /// <summary>
    /// Grid spacing between cloned boxes; SetDaysInfo overwrites offsetX for both layouts and
    /// offsetY only for the 28-day one.
    /// </summary>
    public float offsetX = 6.0f;
    public float offsetY = 6.0f;

    /// <summary>
    /// Zero-based index of today's box, set in ShowIcon where i equals continueAttendDay - 1;
    /// AddedRewardInit uses it for the remaining days, day number and bonus.
    /// </summary>
    int nTodayNumber;

    string folderName = string.Empty;
    /// <summary>
    /// True after ReShowAttendEvent; MessageConfirm then skips the server update.
    /// </summary>
    bool isReShow = false;

    /// <summary>
    /// Returns the row for a zero-based day index within the current slice; the list indexer throws
    /// for an index at or past its count, so callers need the slice to hold a row for every box.
    /// </summary>
    GlobalData.AttendEventData GetAttendEventData(int _day) {
        if (currentAttendEventDataList[_day] != null) {
            return currentAttendEventDataList[_day];
        }

        return null;
    }
    
    /// <summary>
    /// Clears the singleton instance and resets the box references before destroying the clones;
    /// the Destroy(obj) call inside DestroyItemBoxObj resolves to Unity's Object.Destroy, not to
    /// this parameterless method.
    /// </summary>
    void Destroy()
    {
        instance = null;
		InitRewardItemBoxs();
		DestroyItemBoxObj();
    }

    void OnEnable()
    {
        // The window starts at 0.001 scale; ShowIcon calls GHGlobal.UIScaleTween only after the
        // boxes are built.
        this.gameObject.transform.localScale = Vector3.one * 0.001f;

        // Registers a closer keyed by the instance id whose close function is MessageConfirm, so
        // closing through the closer stack also confirms attendance; OnDisable removes it by the
        // same id.
        GHGlobal.UICloser newUiCloser = new GHGlobal.UICloser(this.gameObject.GetInstanceID());
        newUiCloser.closeFn = this.MessageConfirm;
        newUiCloser.tr = this.transform;

        GHGlobal.PushUiCloserStack(newUiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
    }

    /// <summary>
    /// Destroys the clones and hides the window; when the current tutorial step index is 3700, it
    /// also marks that step's condition complete.
    /// </summary>
    public void MessageClose()
    {
		InitRewardItemBoxs();
		DestroyItemBoxObj();

        GHGlobal.instance.ingWaitAttendEventUI = false;

        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 3700) {
            TutorialProcess.instance.CompleteCondition = true;
        }
		this.gameObject.SetActive(false);
        GHGlobal.instance.Set_isLiveAttendWindow(false);
    }
    
    void DestroyItemBoxObj() {
        // There is nothing to destroy on the first show or right after a previous close.
        if (rewardBoxObjList.Count <= 0) {
            return;
        }

        int i;
        int rewardBoxObjListCount = rewardBoxObjList.Count;
        for (i = 0;i < rewardBoxObjListCount; i++) {
            if (rewardBoxObjList[i] != null) {
                Destroy(rewardBoxObjList[i]);
            }
        }
        rewardBoxObjList.Clear ();
    }
    
    
    /// <summary>
    /// Replaces every slot with an empty RewardItemBox, dropping references to the old boxes'
    /// components; rewardItemBoxs must already be allocated, which InitStart does before calling
    /// it.
    /// </summary>
    void InitRewardItemBoxs() {
        int i;
        int count = rewardItemBoxs.Length;
        for (i = 0; i < count; i++) {
            rewardItemBoxs[i] = new RewardItemBox();
        }
    }

    void SettingPrefab() {
        if (initPrefab == false) {
            // Both layout roots are found here and only the one matching initBoxMaxCount is
            // activated below; folderName from SetDaysInfo chooses which layout's labels are
            // bound.
            m_Days28 = transform.FindChild("Days28").gameObject;
            m_Days7 = transform.FindChild("Days7").gameObject;

            lastrewardremaindaytext = transform.FindChild(string.Format("{0}/LastReward/LastRewardRemainDayText", folderName)).GetComponent<UILabel>();
            lastrewarditemnametext = transform.FindChild(string.Format("{0}/LastReward/LastRewardItemNameText", folderName)).GetComponent<UILabel>();
            lastrewarditemicon = transform.FindChild(string.Format("{0}/LastReward/LastRewardItemIcon", folderName)).GetComponent<UITexture>();
            bunusrewarditemcount = transform.FindChild(string.Format("{0}/BonusReward/BonusRewardCount", folderName)).GetComponent<UILabel>();
            infomessageText = transform.FindChild(string.Format("{0}/InfoMessage/InfoMessageText", folderName)).GetComponent<TextMesh>();

            initPrefab = true;
            

            if (initBoxMaxCount == 7) {
                m_Days7.SetActive(true);
            }
            else {
                m_Days28.SetActive(true);
            }
            
        }
    }

    /// <summary>
    /// Entry point that registers for unload handling, flags the window as live and starts the
    /// asynchronous build; continueAttendDay is the one-based current day.
    /// </summary>
    public void Init(int continueAttendDay) {
        StagePropertie.RegisteUnload(this);
        GHGlobal.instance.Set_isLiveAttendWindow(true);
        StartCoroutine(ShowIcon(continueAttendDay));
    }

    // 보상이 이미 결정되어 있는 단계이므로 코루틴으로 구현
    IEnumerator ShowIcon(int continueAttendDay) {
		// Removes boxes left from an earlier show before new ones are cloned.
		DestroyItemBoxObj();

        yield return StartCoroutine(InitStart());

        // InitStart sets go, so null here means the object was destroyed while it was loading.
        if (go == null) {
            yield break;
        }

        // Waits one frame before the second check and the scale tween.
        yield return null;

        if (go == null) {
            yield break;
        }

        GHGlobal.UIScaleTween(gameObject);

        // A day past the board's size skips marking the boxes and skips AddedRewardInit, for
        // example day 8 on a 7-day board.
        if (continueAttendDay > initBoxMaxCount) {
            if (GHGlobal.ShowDebugLog) {
                string strT = string.Format("continueAttendDay = {0} > initBoxMaxCount = {1}", continueAttendDay, initBoxMaxCount);
                Debug.LogWarning(strT);
            }

            yield break;
        }

        Color gotItemColor = new Color(255f, 255f, 255f, 255f);
        Color dontGotItemColor = new Color(255f, 255f, 255f, 0f);

        // With continueAttendDay 3, boxes 0 and 1 are past (checked, tr20 day color), box 2 is
        // today (yellow, checked, nTodayNumber = 2), and boxes 3 and up are future (transparent
        // background, no check).
        for (int i = 0; i < rewardItemBoxs.Length; i++) {
            if (i < continueAttendDay - 1) {
                rewardItemBoxs[i].day.GetComponent<MaterialConfig>().ChangeFontColor(UIColor.tr20);

                rewardItemBoxs[i].backGround.color = gotItemColor;
                rewardItemBoxs[i].checkedIcon.enabled = true;
                rewardItemBoxs[i].checkedIcon.shader = StagePropertie.AlphaTest;
            }
            else if (i > continueAttendDay - 1) {
                rewardItemBoxs[i].day.GetComponent<MaterialConfig>().ChangeFontColor(Color.white);

                rewardItemBoxs[i].backGround.color = dontGotItemColor;
                rewardItemBoxs[i].checkedIcon.enabled = false;
            }
            else {
                rewardItemBoxs[i].day.GetComponent<MaterialConfig>().ChangeFontColor(Color.yellow);

                rewardItemBoxs[i].backGround.color = gotItemColor;
                rewardItemBoxs[i].checkedIcon.enabled = true;
                rewardItemBoxs[i].checkedIcon.shader = StagePropertie.AlphaTest;

                nTodayNumber = i;
            }

            // Each box is activated only after its state has been set.
            rewardBoxs[i].gameObject.SetActive(true);
        }

        StartCoroutine(AddedRewardInit());
    }

    /// <summary>
    /// The first non-null row whose attendeventtable matches the user's nTableLoginDay gives the
    /// slice start, and the row of that table whose day equals nContinueLoginDayCount + 1 sets
    /// initBoxMaxCount from its lastDay. If no row matches, initBoxMaxCount keeps its earlier value
    /// and the slice starts at 0.
    /// </summary>
    void SetDaysInfo() {
		bool anyCheck = false;
		int anyAttendeventtable = 0;

        attendEventDatas = GlobalData.instance.attendEventDatas;

        for (int i = 0; i < attendEventDatas.Length; i++) {
            if (attendEventDatas[i] == null) {
                continue;
            }

            if (anyCheck == false && attendEventDatas[i].attendeventtable == GHGlobal.instance.userInfo.nTableLoginDay) {
                anyCheck = true;
                anyAttendeventtable = i;
            }

            if (attendEventDatas[i].attendeventtable == GHGlobal.instance.userInfo.nTableLoginDay && attendEventDatas[i].day == GHGlobal.instance.userInfo.nContinueLoginDayCount + 1) {
                initBoxMaxCount = attendEventDatas[i].lastDay;
            }
        }

        // Spacing for each layout; the 7-day layout keeps the current offsetY.
        if (initBoxMaxCount == 7) {
            folderName = "Days7";
            offsetX = 114.0f;
        }
        else {
            folderName = "Days28";
            offsetX = 87.0f;
            offsetY = 108.0f;
        }

        currentAttendEventDataList = new List<GlobalData.AttendEventData>(initBoxMaxCount);

        // Copies initBoxMaxCount consecutive array entries from the table's first row, so a first
        // match at 14 with 7 days copies entries 14 to 20. A skipped null makes the slice shorter
        // and shifts later days down by one.
        int startIndex = anyAttendeventtable;
        int endIndex = startIndex + initBoxMaxCount;
        for (int i = startIndex; i < endIndex; i++) {
            if (attendEventDatas[i] == null)
                continue;

            currentAttendEventDataList.Add(attendEventDatas[i]);
        }
    }

    /// <summary>
    /// Registers a one-time unload callback, resolves layout and data, and clones the ItemBox
    /// template once per day into a grid. It then binds each clone's parts and loads its icon,
    /// yielding while asset bundles load, so ShowIcon waits for it to finish.
    /// </summary>
    IEnumerator InitStart() {
        go = gameObject;

        // On stage unload this stops the coroutines and closes the window, unless the object is
        // already gone.
        StagePropertie.OnUnLoadExcuteOnlyOnce.Add(() =>
        {
            if (go == null)
                return;

            StopAllCoroutines();
            MessageClose();
        });

        SetDaysInfo();
        SettingPrefab();

        rewardBoxs = new Transform[initBoxMaxCount];
        rewardItemBoxs = new RewardItemBox[initBoxMaxCount];

        // The template's own position is the first cell, and clones take its parent and scale.
        Transform rewardBoxTransform = transform.FindChild(string.Format("{0}/ItemBox", folderName));
        Vector3 startPosition = rewardBoxTransform.localPosition;

        for (int i = 0; i < rewardBoxs.Length; i++) {
            GameObject rewardBoxObjectGo = (GameObject)TG.Instantiate(rewardBoxTransform.gameObject);
            rewardBoxObjectGo.name = string.Format("item{0}", (i + 1));
            rewardBoxObjectGo.transform.parent = rewardBoxTransform.parent;
            rewardBoxs[i] = rewardBoxObjectGo.transform;

            // Boxes are laid out seven per row: with offsets 87 and 108, index 7 returns to the
            // template's x and moves 108 lower, and index 8 sits 87 to its right.
            if (i != 0) {
                if (i % 7 == 0) {
                    startPosition.y -= offsetY;
                    startPosition.x = rewardBoxTransform.localPosition.x;
                } else {
                    startPosition.x += offsetX;
                }

                // The 7-day layout shifts the third box 2 units right, and because startPosition
                // carries over, every later box moves too.
                if (i == 2 && initBoxMaxCount == 7) {
                    startPosition.x += 2.0f;
                }
            }

            rewardBoxObjectGo.transform.localScale = rewardBoxTransform.localScale;
            rewardBoxObjectGo.transform.localPosition = startPosition;
            rewardBoxObjList.Add(rewardBoxObjectGo);

            // Only on the 7-day board does the last box (i = 6) get the effect prefab, which is
            // loaded from its bundle, instantiated under the box and moved to the box's layer.
            if (initBoxMaxCount == 7 && initBoxMaxCount == i + 1) {
                string checkBundleName = "LuckyItemEffect";
                yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(checkBundleName));
                UnityEngine.Object _obj = BundleManager.Load(checkBundleName);

                GameObject EffectPrefab = (GameObject)TG.Instantiate(_obj);
                Transform effectTranform = EffectPrefab.transform;
                effectTranform.parent = rewardBoxObjectGo.transform;
                effectTranform.localPosition = new Vector3(.0f, 35.0f, -3.0f);
                effectTranform.localScale = new Vector3(30.0f, 45.0f, 1.0f);

                NGUITools.SetLayer(EffectPrefab, rewardBoxObjectGo.layer);
            }
        }

        // The template is hidden after cloning so that only the clones show.
        rewardBoxTransform.gameObject.SetActive (false);
        InitRewardItemBoxs();
        for (int i = 0; i < rewardItemBoxs.Length; i++) {
            RewardItemBox tempRewardItemBox = rewardItemBoxs[i];
            Transform rewardBox = rewardBoxs[i];

            tempRewardItemBox.day = rewardBox.FindChild ("Day").GetComponent<TextMesh> ();
            Vector3 tempV = tempRewardItemBox.day.transform.localPosition;

            // 28-day boxes move the day label to y 41; only 7-day boxes bind itemName, which
            // GetTodayItemName fills.
            if (initBoxMaxCount == 28) {
                tempV.y = 41.0f;
                tempRewardItemBox.day.transform.localPosition = tempV;
            }
            else {
                tempRewardItemBox.itemName = rewardBox.FindChild("itemName").GetComponent<UILabel>();
            }

            tempRewardItemBox.value = rewardBox.FindChild ("Value").GetComponent<UILabel> ();
            tempRewardItemBox.checkedIcon = rewardBox.FindChild ("Checked").GetComponent<UITexture> ();
            tempRewardItemBox.backGround = rewardBox.FindChild("BackGround").GetComponent<UISprite>();
            
            // The clone's existing ItemIcon texture is replaced by a newly added UITexture before
            // its icon is loaded.
            UITexture _temp = rewardBox.FindChild ("ItemIcon").GetComponent<UITexture> ();

            if (_temp != null) {
                Destroy (_temp);
            }

            tempRewardItemBox.itemIcon = rewardBox.FindChild ("ItemIcon").gameObject.AddComponent<UITexture>();

            int daytextn = i + 1;
            tempRewardItemBox.day.text = daytextn.ToString ();
            
            // Each icon load yields, so the boxes fill one after another.
            yield return StartCoroutine(GetItemIcon(tempRewardItemBox.itemIcon, i));
            tempRewardItemBox.itemIcon.shader = StagePropertie.AlphaTest;
            tempRewardItemBox.value.text = GetItemValue(i);

            if (tempRewardItemBox.itemName != null) {
                tempRewardItemBox.itemName.text = GetTodayItemName(i);
            }

            // Press calls MessageShowItemInfo{i} by name and release calls MessageHideItemInfo;
            // the named handlers go up to index 27, matching a 28-day board.
            GHButtonMessage showGHButtonMessage = rewardBox.gameObject.AddComponent<GHButtonMessage>();
            showGHButtonMessage.target = gameObject;
            showGHButtonMessage.functionName = string.Format("MessageShowItemInfo{0}", i);
            showGHButtonMessage.trigger = UIButtonMessage.Trigger.OnPress;

            GHButtonMessage hideGHButtonMessage = rewardBox.gameObject.AddComponent<GHButtonMessage>();
            hideGHButtonMessage.target = gameObject;
            hideGHButtonMessage.functionName = string.Format("MessageHideItemInfo");
            hideGHButtonMessage.trigger = UIButtonMessage.Trigger.OnRelease;
        }
    }

    /// <summary>
    /// Fills the side panel with the last day's icon and name, the days left until it, today's day
    /// number and today's bonus crystal amount.
    /// </summary>
    IEnumerator AddedRewardInit() {
        int lastdayNumber = initBoxMaxCount - 1;
        // 아이템 아이콘 초기화
        yield return StartCoroutine(GetItemIcon(lastrewarditemicon, lastdayNumber));

        yield return null;

        if (lastrewarditemicon != null) {
            lastrewarditemicon.shader = StagePropertie.AlphaTest;
        }

        GlobalData.AttendEventData tempAttendEventData = GetAttendEventData(initBoxMaxCount - 1);
        if (tempAttendEventData != null) {
            string itemNameText = string.Empty;

            // Same mapping as GetTodayItemName, except that unknown types give an empty name
            // without logging.
            switch (tempAttendEventData.GiftType) {
            case REWARD_TYPE.eREWARD_ITEM:
            case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
            case REWARD_TYPE.eREWARD_RUNE:
                itemNameText = GetLoc.Get(GlobalData.instance.itemAttributesMap[tempAttendEventData.giftvalue].Name);
                break;
            case REWARD_TYPE.eREWARD_GOLD:
                itemNameText = GetLoc.Get("골드");
                break;
            case REWARD_TYPE.eREWARD_CRYSTAL:
                itemNameText = GetLoc.Get("크리스탈");
                break;
            case REWARD_TYPE.eREWARD_MEDAL:
                itemNameText = GetLoc.Get("메달");
                break;
            default:
                itemNameText = string.Empty;
                break;
            }

            lastrewarditemnametext.text = itemNameText;
        }

        // With 28 days and today's index 9, 27 - 9 = 18 days remain, and the info message shows
        // day 10.
        int remainDayNumber = lastdayNumber - nTodayNumber;
        string tempIndexString = remainDayNumber.ToString();
        string message = GetLoc.Get("attend_02");
        // attend_02 and attend_04 are localized format strings whose {0} receives the number.
        lastrewardremaindaytext.text = TG.GetLabelString(string.Format(message, tempIndexString));

        int currentDayNumber = nTodayNumber + 1;
        tempIndexString = currentDayNumber.ToString();
        message = GetLoc.Get("attend_04");
        infomessageText.text = string.Format(message, tempIndexString);

        // The bonus count comes from today's row, not from the last day's row.
        tempIndexString = GetAttendEventData(nTodayNumber).bonuscrystalamount.ToString();
        bunusrewarditemcount.text = tempIndexString;
    }

    string GetItemValue(int continuAttendDayIndex) {
        // The n0 format adds group separators with no decimals, so 12000 shows as 12,000 where the
        // current culture uses commas.
        return string.Format("{0:n0}", GetAttendEventData(continuAttendDayIndex).giftamount);
    }

    string GetTodayItemName(int continuAttendDayIndex) {
        GlobalData.AttendEventData attendEventData = GetAttendEventData(continuAttendDayIndex);
        string itemName = string.Empty;

        // Item-like rewards (item, guardian ticket, rune) take their name from itemAttributesMap
        // by giftvalue, currency types use fixed localization keys, and other types log an error
        // and return an empty name.
        switch (attendEventData.GiftType) {
        case REWARD_TYPE.eREWARD_ITEM:
        case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
        case REWARD_TYPE.eREWARD_RUNE:
            itemName = GetLoc.Get(GlobalData.instance.itemAttributesMap [attendEventData.giftvalue].Name);
            break;
        case REWARD_TYPE.eREWARD_GOLD:
            itemName = GetLoc.Get("골드");
            break;
        case REWARD_TYPE.eREWARD_CRYSTAL:
            itemName = GetLoc.Get("크리스탈");
            break;
        case REWARD_TYPE.eREWARD_MEDAL:
            itemName = GetLoc.Get("메달");
            break;
        default:
            Debug.LogError(string.Format("invaild Type : {0}", attendEventData.GiftType));
            itemName = string.Empty;
            break;
        }

        return itemName;
    }

    /// <summary>
    /// Picks an icon name for the reward type, waits for its bundle, sets the texture, and gives
    /// the UITexture an unlit transparent material if it has none. It also covers crystal-pay and
    /// mileage, which the name methods do not.
    /// </summary>
    IEnumerator GetItemIcon(UITexture uiTexture, int continuAttendDayIndex) {
        GlobalData.AttendEventData attendEventData = GetAttendEventData(continuAttendDayIndex);
        string iconName = string.Empty;

        switch (attendEventData.GiftType) {
        case REWARD_TYPE.eREWARD_ITEM:
        case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
        case REWARD_TYPE.eREWARD_RUNE:
            // Logs a missing giftvalue when debug logging is on; the lookup below still runs
            // either way.
            if (!GlobalData.instance.itemAttributesMap.ContainsKey(attendEventData.giftvalue) && GHGlobal.ShowDebugLog) {
                Debug.LogError(attendEventData.giftvalue);
            }

            iconName = GlobalData.instance.itemAttributesMap[attendEventData.giftvalue].IconIndex;
            break;
        case REWARD_TYPE.eREWARD_GOLD:
            iconName = "IconGold";
            break;
        case REWARD_TYPE.eREWARD_CRYSTAL:
        case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
            iconName = "iconCrystalBig";
            break;
        case REWARD_TYPE.eREWARD_MEDAL:
            iconName = "iconMedal";
            break;
        case REWARD_TYPE.eREWARD_MILEAGE:
            iconName = "iconMileageBig";
            break;
        // An unknown type leaves iconName empty and still goes on to the bundle load.
        default:
            Debug.LogError(string.Format("invaild Type : {0}", attendEventData.GiftType));
            break;
        }

        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(iconName));
        uiTexture.mainTexture = TG.GetIcon(iconName);
        if (uiTexture.material == null) {
            uiTexture.material = new Material(StagePropertie.UnlitTransparentColored);
        }
    }

    /// <summary>
    /// For a first show, this stamps the recent login time with the current real time and sends the
    /// attendance update with OnUpdateAttendEvent as the callback. The window then closes at once
    /// without waiting for the reply.
    /// </summary>
    void MessageConfirm() {
        if (!isReShow) {
            UserInfo userInfo = GHGlobal.instance.userInfo;

            DateTime now = GHGlobal.GetCurrentRealDateTime();
            userInfo.timeRecentLoginDateTime = now;

            ServerMessage.instance.UpdateAttendEvent(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_ATTEND_EVENT, this.OnUpdateAttendEvent);
        }

        MessageClose();
    }

    /// <summary>
    /// Reopens the board for the current count; isReShow stays true for this instance from then on,
    /// so later confirms also skip the update.
    /// </summary>
    public void ReShowAttendEvent() {
        isReShow = true;
        Init(GHGlobal.instance.userInfo.nContinueLoginDayCount);
    }

    /// <summary>
    /// The stored temp login time is first moved to the previous-login key, then the temp key gets
    /// the locally stamped time. Only after that does the reply overwrite the continue-login count
    /// and recent login time, and reading the temp key first is what keeps the old value.
    /// </summary>
    void OnUpdateAttendEvent(byte[] receiveByte) {
        DateTime prevTime;

        if (TG.TryLoadLocalData(BMEvent_Icon.KeyTempLoginTime, out prevTime)) {
            TG.SaveLocalData(BMEvent_Icon.KeyPreviousLoginTime, prevTime);
        }
        TG.SaveLocalData(BMEvent_Icon.KeyTempLoginTime, GHGlobal.instance.userInfo.timeRecentLoginDateTime);

        SMESSAGE_RESULT_UPDATE_ATTEND_EVENT tempP = new SMESSAGE_RESULT_UPDATE_ATTEND_EVENT(receiveByte);

        GHGlobal.instance.userInfo.nContinueLoginDayCount = tempP.nContinueLoginDay;
        GHGlobal.instance.userInfo.timeRecentLoginDateTime = TG.GetDateTimeFromSystemTime(tempP.timeLastUpdateTime);

        NewAlarmManager.instance.Quest.SaveDelegateCall();

        // Runs only after a 7-day board and while the count is within LuciaLuckyBoxCount; the
        // follow-up coroutine runs on GHGlobal, so it keeps going after this window is
        // deactivated.
        if (GHGlobal.instance.userInfo.nContinueLoginDayCount <= BMEvent_Icon.LuciaLuckyBoxCount && initBoxMaxCount == 7)
            GHGlobal.instance.StartCoroutine(ShowLuciaBmIUI());
    }

    /// <summary>
    /// Removes all event icons, waits for InitBMEvent, then opens the direct popup if
    /// CanOpenLuciaBM allows it.
    /// </summary>
    IEnumerator ShowLuciaBmIUI()
    {
        if (BMEvent.instance == null)
            Debug.LogError("BMEvent.instance == null");

        BMEvent.instance.isEndCreateBMObject = false;
        BMEvent_Icon.DestoryAllBmIcon();
        yield return GHGlobal.instance.StartCoroutine(BMEvent.instance.InitBMEvent());
        if (BMEvent_Icon.CanOpenLuciaBM(true))
            GHGlobal.instance.StartCoroutine(BMEvent.ShowDirectPopup(BMEvent.LuciaBMAtendTableID));
    }

    /// <summary>
    /// One named handler per box index, matching the function names set in InitStart.
    /// </summary>
    void MessageShowItemInfo0() {
        ShowItemInfo(0);
    }

    void MessageShowItemInfo1() {
        ShowItemInfo(1);
    }

    void MessageShowItemInfo2() {
        ShowItemInfo(2);
    }

    void MessageShowItemInfo3() {
        ShowItemInfo(3);
    }

    void MessageShowItemInfo4() {
        ShowItemInfo(4);
    }

    void MessageShowItemInfo5() {
        ShowItemInfo(5);
    }

    void MessageShowItemInfo6() {
        ShowItemInfo(6);
    }

    void MessageShowItemInfo7() {
        ShowItemInfo(7);
    }

    void MessageShowItemInfo8() {
        ShowItemInfo(8);
    }

    void MessageShowItemInfo9() {
        ShowItemInfo(9);
    }

    void MessageShowItemInfo10() {
        ShowItemInfo(10);
    }

    void MessageShowItemInfo11() {
        ShowItemInfo(11);
    }

    void MessageShowItemInfo12() {
        ShowItemInfo(12);
    }

    void MessageShowItemInfo13() {
        ShowItemInfo(13);
    }

    void MessageShowItemInfo14() {
        ShowItemInfo(14);
    }

    void MessageShowItemInfo15() {
        ShowItemInfo(15);
    }

    void MessageShowItemInfo16() {
        ShowItemInfo(16);
    }

    void MessageShowItemInfo17() {
        ShowItemInfo(17);
    }

    void MessageShowItemInfo18() {
        ShowItemInfo(18);
    }

    void MessageShowItemInfo19() {
        ShowItemInfo(19);
    }

    void MessageShowItemInfo20() {
        ShowItemInfo(20);
    }

    void MessageShowItemInfo21() {
        ShowItemInfo(21);
    }

    void MessageShowItemInfo22() {
        ShowItemInfo(22);
    }

    void MessageShowItemInfo23() {
        ShowItemInfo(23);
    }

    void MessageShowItemInfo24() {
        ShowItemInfo(24);
    }

    void MessageShowItemInfo25() {
        ShowItemInfo(25);
    }

    void MessageShowItemInfo26() {
        ShowItemInfo(26);
    }

    void MessageShowItemInfo27() {
        ShowItemInfo(27);
    }

    /// <summary>
    /// Places the tooltip by grid math with its own fixed 87/108 spacing rather than the fields,
    /// keeping this window's z. For index 9, i becomes 3 and row 1, giving x = 261 - 440 = -179 and
    /// y = -108 + 230 = 122. A seventh column adds 54 to the offset, so index 6 gives x = 609 - 494
    /// = 115.
    /// </summary>
    void ShowItemInfo(int _itemIndex) {
        GlobalData.AttendEventData attendEventData = GetAttendEventData(_itemIndex);
        MiniItemInfo.instance.ShowItemInfo(attendEventData);

        Vector3 vector3 = transform.localPosition;

        float offsetX = 87.0f;
        float offsetY = 108.0f;

        int i = _itemIndex + 1;
        int row = 0;
        while (i > 7) {
            i -= 7;
            row++;
        }

        int hardOffset = 440;
        if (i == 7) {
            hardOffset += 54;
        }

        vector3.x = i * offsetX - hardOffset;
        vector3.y = (row) * -offsetY + 230.0f;
        MiniItemInfo.instance.transform.localPosition = vector3;
    }

    /// <summary>
    /// Called on release for every box.
    /// </summary>
    void MessageHideItemInfo() {
        MiniItemInfo.instance.HideItemInfo();
    }
}
