/*
 * Runs the quest window, which has three tabs (daily, event shown as weekly, and main shown as
 * achievements). For the selected tab it rebuilds a vertical list of item boxes and lights a "new"
 * icon on each tab that has a finished quest. Init opens the UI, looks up scene objects in
 * SettingPrefabs, and then calls RefreshUI and RefreshNewAlram. RefreshUI stores the tab, restyles
 * the buttons and stops the daily timer before choosing a path: RefreshQuest for daily and event,
 * or RefreshAchievements followed by AchievementsCreateItemBox for main. Both paths call
 * CameraSetting and AllDestroyBox first, so the boxes in the two tracking lists come from the
 * latest rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Collections;

/// <summary>
/// Derives from BasicMainUI with itself and QuestUIAttribute as type arguments; UIOpen comes from
/// that base, and AllDestroyBox and Clear override base members.
/// </summary>
public class QuestUI : BasicMainUI<QuestUI, QuestUIAttribute>
{
    private UIDraggableCamera _uIDraggableCamera;
    private UIViewport _uIViewport;
    private UIAnchor _ItemBoxUIAnchor;

    private Camera _ListCamera;

    private Transform _CameraInitPosTr;
    private Transform _topLeft;
    private Transform _bottomRight; 
    private Transform _itemListParent;
    
    private GameObject _QuestItemBox;
    private GameObject _NewQuestItemBox;
    
    private UISprite _DailyTapBG;
    private MaterialConfig _DailyTapMatConf;
    
    private UISprite _WeeklyTapBG;
    private MaterialConfig _WeeklyTapMatConf;
    
    private UISprite _AchievementsTapBG;
    private MaterialConfig _AchievementsTapMatConf;
    
    private GameObject _newAlramDailyQuest;
    private GameObject _newAlramWeeklyQuest;
    private GameObject _newAlramAchievementsQuest;

    private TextMesh _TextRemainTime;
    
    /// <summary>
    /// Defaults to the daily tab, and RefreshUI overwrites it, so reopening the window through Init
    /// shows the last tab drawn rather than always the daily one.
    /// </summary>
    private QUEST_TYPE _CurrQuestType = QUEST_TYPE.DAILY_QUEST;

    /// <summary>
    /// Holds main-quest boxes built by AchievementsCreateItemBox, while the next list holds daily
    /// and event boxes from RefreshQuest; AllDestroyBox empties both.
    /// </summary>
    private List<QuestInfoUi> _QuestItemBoxs = new List<QuestInfoUi>();
    private List<NewQuestInfoBox> _NewQuestItemBoxs = new List<NewQuestInfoBox>();

    /// <summary>
    /// Guards only the tab-button lookups below; the list, camera and area lookups are resolved
    /// again on every call.
    /// </summary>
    private bool isSettingPrefabs = false;
    
    private void SettingPrefabs()
    {
        // GameObject.Find only returns active objects, so MenuMainItemListUI and MenuContentsUI
        // must be active when Init runs, or .transform throws on the null result.
        var menuMainItemRoot = GameObject.Find("MenuMainItemListUI").transform;
        {
            _NewQuestItemBox = menuMainItemRoot.Find("AnchorCenter/Panel/NewQuestItemBox").gameObject;
            _QuestItemBox = menuMainItemRoot.Find("AnchorCenter/Panel/QuestItemBox").gameObject;
            _itemListParent = menuMainItemRoot.Find("AnchorCenter/Panel/QuestItemBoxList").transform;
            _ItemBoxUIAnchor = menuMainItemRoot.FindChild("AnchorCenter").GetComponent<UIAnchor>();
            
            _uIDraggableCamera = menuMainItemRoot.Find("Camera").GetComponent<UIDraggableCamera>();
            _uIViewport = menuMainItemRoot.Find("Camera").GetComponent<UIViewport>();
            _ListCamera = menuMainItemRoot.Find("Camera").GetComponent<Camera>();

            // The two box templates stay hidden and are only used as sources for TG.Instantiate.
            _QuestItemBox.SetActive(false);
            _NewQuestItemBox.SetActive(false);
        }
        
        var menuContentsRoot = GameObject.Find("MenuContentsUI").transform;
        {
            _topLeft = menuContentsRoot.FindChild("Camera/QuestItemArea/TopLeft");
            _bottomRight = menuContentsRoot.FindChild("Camera/QuestItemArea/BottomRight").transform;
            _CameraInitPosTr = menuContentsRoot.FindChild("Camera/QuestItemArea/CameraInitPos").transform;
        }

        if (!isSettingPrefabs)
        {
            _DailyTapBG = transform.Find("BtnTabDaily/Background").GetComponent<UISprite>();
            _DailyTapMatConf = transform.Find("BtnTabDaily/Text").GetComponent<MaterialConfig>();

            _WeeklyTapBG = transform.Find("BtnTabWeekly/Background").GetComponent<UISprite>();
            _WeeklyTapMatConf = transform.Find("BtnTabWeekly/Text").GetComponent<MaterialConfig>();
            
            _AchievementsTapBG = transform.Find("BtnTabAchievements/Background").GetComponent<UISprite>();
            _AchievementsTapMatConf = transform.Find("BtnTabAchievements/Text").GetComponent<MaterialConfig>();
            
            _newAlramDailyQuest = transform.Find("BtnTabDaily/IconNew").gameObject;
            _newAlramWeeklyQuest = transform.Find("BtnTabWeekly/IconNew").gameObject;
            _newAlramAchievementsQuest = transform.Find("BtnTabAchievements/IconNew").gameObject;
            _TextRemainTime = transform.FindChild("RemainTime").GetComponent<TextMesh>();

            isSettingPrefabs = true;
        }
    }

    public void Init()
    {
        // RefreshUI and RefreshNewAlram return early unless this object is active in the
        // hierarchy, so both refreshes come after UIOpen.
        UIOpen(OPTION.UITween | OPTION.UICloser);
        
        SettingPrefabs();
        CurrentTapRefresh();
        RefreshNewAlram();
    }

    /// <summary>
    /// Shows the daily reset countdown and rewrites it once every 60 seconds until RefreshUI calls
    /// StopAllCoroutines; a span of 5 hours 7 minutes passes 5 and 7 as the two format arguments.
    /// </summary>
    IEnumerator DailyQuestRemainTimeCo()
    {
        _TextRemainTime.gameObject.SetActive(true);

        var delayTime = new WaitForSeconds(60.0f);
        while (true)
        {
            var resetTime = QuestManager.instance.GetDailyQuestResetTime();

            // When the manager has no reset time, the text shows zero hours and zero minutes
            // instead of staying stale.
            if (resetTime != null)
            {
                var spanTime = resetTime.GetComputeTimeSpan();
                _TextRemainTime.text = string.Format(GetLoc.Get("_DailyQuestResetTime_"), spanTime.Hours, spanTime.Minutes);
            }
            else
            {
                _TextRemainTime.text = string.Format(GetLoc.Get("_DailyQuestResetTime_"), 0, 0);
            }
            yield return delayTime;
        }

    }
    
    
    private void MessageShowDailyQuest()
    {
        RefreshUI(QUEST_TYPE.DAILY_QUEST);
    }

    /// <summary>
    /// The weekly handler maps to EVENT_QUEST and the achievements handler to MAIN_QUEST, the same
    /// pairing ActiveButtonState and ActivationNewAlram use.
    /// </summary>
    private void MessageShowWekklyQuest()
    {
        RefreshUI(QUEST_TYPE.EVENT_QUEST);
    }

    private void MessageShowAchievements()
    {
        RefreshUI(QUEST_TYPE.MAIN_QUEST);
    }

    public void CurrentTapRefresh()
    {
        RefreshUI(_CurrQuestType);
    }
    
    public void RefreshUI(QUEST_TYPE tapType)
    {
        // While the object is inactive, nothing changes, not even _CurrQuestType, so a tab chosen
        // while the window is hidden is not remembered; Unity also cannot start coroutines on an
        // inactive object.
        if (!gameObject.activeInHierarchy)
            return;

        _CurrQuestType = tapType;

        ActiveButtonState(tapType);

        // Refresh
        StopAllCoroutines();
        // Hiding the text here means that only the daily case shows the countdown, because its
        // coroutine turns the text back on.
        _TextRemainTime.gameObject.SetActive(false);
        
        // A QUEST_TYPE outside these three cases restyles the buttons but leaves the old list in
        // place.
        switch(tapType)
        {
            case QUEST_TYPE.DAILY_QUEST:
            {
                RefreshQuest(QUEST_TYPE.DAILY_QUEST);
                // Started by name, so the string must match the method name; StopAllCoroutines in
                // the next RefreshUI stops it.
                StartCoroutine("DailyQuestRemainTimeCo");
            }
                break;
            case QUEST_TYPE.EVENT_QUEST:
            {
                RefreshQuest(QUEST_TYPE.EVENT_QUEST);
            }
                break;
            case QUEST_TYPE.MAIN_QUEST:
            {
                RefreshAchievements(); 
            }
                break;
        }
    }

    /// <summary>
    /// When given one of the three tab types, exactly one tab gets the active sprite and text
    /// colour and the other two get the inactive ones.
    /// </summary>
    private void ActiveButtonState(QUEST_TYPE questUIType)
    {
        _DailyTapBG.spriteName = (questUIType == QUEST_TYPE.DAILY_QUEST)? "BtnTabAActive" : "BtnTabADeactive";
        _DailyTapMatConf.ChangeFontColor((questUIType == QUEST_TYPE.DAILY_QUEST) ? UIColor.ActiveTabText : UIColor.DeactiveTabText);
        
        _WeeklyTapBG.spriteName = (questUIType == QUEST_TYPE.EVENT_QUEST) ? "BtnTabAActive" : "BtnTabADeactive";
        _WeeklyTapMatConf.ChangeFontColor((questUIType == QUEST_TYPE.EVENT_QUEST)? UIColor.ActiveTabText : UIColor.DeactiveTabText);
        
        _AchievementsTapBG.spriteName = (questUIType == QUEST_TYPE.MAIN_QUEST)? "BtnTabAActive" : "BtnTabADeactive";
        _AchievementsTapMatConf.ChangeFontColor((questUIType == QUEST_TYPE.MAIN_QUEST) ? UIColor.ActiveTabText : UIColor.DeactiveTabText);
    }

    /// <summary>
    /// Clips the list viewport to the QuestItemArea corners and ties the viewport and anchor to the
    /// camera that TG.FindParent finds above this transform. A drag scale of (0, 1) allows only
    /// vertical scrolling, and moving the camera back to CameraInitPos makes each rebuilt list
    /// start at the top.
    /// </summary>
    private void CameraSetting()
    {
        _uIViewport.topLeft = _topLeft;
        _uIViewport.bottomRight = _bottomRight;
        _uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        _ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        _uIDraggableCamera.Press(true);
        _uIDraggableCamera.scale = new Vector2(0.0f, 1.0f);

        _uIDraggableCamera.transform.localPosition = _CameraInitPosTr.localPosition;
    }

    private void RefreshQuest(QUEST_TYPE type)
    {
        CameraSetting();

        AllDestroyBox();

        //--------------------------------------------------------------
        // 퀘스트 데이터 세팅.
        //--------------------------------------------------------------
        var questList = QuestManager.instance.GetUserQuestInfos();

        int dailyQuestCount = 0;

        // Uses the manager's count for this type, taken before expired entries and rejected boxes
        // are filtered out, so it can differ from the number of boxes shown.
        bool isScroll = QuestManager.instance.GetUserQuestTypeCount(type) > 4 ? true : false;

        for (int i = 0; i < questList.Count; ++i)
        {
            if ((int)type != questList[i].questType)
                continue;
            
            // A quest whose expiry time is at or before the current real time gets no box.
            if (questList[i].expired.time <= GHGlobal.GetCurrentRealDateTime()) continue; 

            GameObject itemBoxObject = (GameObject)TG.Instantiate(_NewQuestItemBox);
            var itemBox = itemBoxObject.GetComponent<NewQuestInfoBox>();

            // When Init rejects the quest, its new-alarm entry is removed and the clone is
            // destroyed. Placement uses dailyQuestCount rather than i, so skipped entries leave no
            // gaps: the third accepted box sits at y = -200.
            if (itemBox.Init(questList[i], type, isScroll))
            {
                itemBoxObject.transform.SetParent(_itemListParent);
                itemBoxObject.transform.localPosition = new Vector3(10.0f, dailyQuestCount * -100.0f, 0.0f);
                itemBoxObject.transform.localScale = Vector3.one;
                _NewQuestItemBoxs.Add(itemBox);
                dailyQuestCount++;
            }
            else
            {
                NewAlarmManager.instance.Quest.Remove(questList[i].id, true);
                Destroy(itemBoxObject);
            }
        }
    }

    private void RefreshAchievements()
    {
        CameraSetting();

        // This is the user's own list, used in place without a copy; it is only read here.
        List<int> _MainQuestIDs = GHGlobal.instance.userInfo.mainQuestIDs;
        List<int> _CompleteQuestIDs = new List<int>();
        List<int> _WipQuestIDs = new List<int>();

        Client.UserInfo.MainQuestInfo userMainQuest = GHGlobal.instance.userInfo.mainQuestInfo;

        for (int i = 0; i < _MainQuestIDs.Count; ++i)
        {
            Client.UserInfo.QuestData mainQuestData = userMainQuest.GetMainQuestData(_MainQuestIDs[i]);

            // IDs without quest data are skipped, and a log line is written only when debug
            // logging is on.
            if (mainQuestData == null)
            {
                if (GHGlobal.ShowDebugLog)
                {
                    Debug.Log(string.Format("invaild MainQuestID : {0}", _MainQuestIDs[i]));
                }

                continue;
            }

            if (IsQuestComplete(mainQuestData))
            {
                _CompleteQuestIDs.Add(_MainQuestIDs[i]);
            }
            else
            {
                _WipQuestIDs.Add(_MainQuestIDs[i]);
            }
        }

        Dictionary<int, GlobalData.QuestAttribute> questAttributeMap = GlobalData.instance.mainQuestAttributeMap; 

        // Completed quests are listed before unfinished ones, and each group is sorted by
        // ascending Order; an ID missing from questAttributeMap throws during the sort. With
        // completed orders 3 and 1, the list shows order 1, then order 3, then the unfinished
        // quests.
        _CompleteQuestIDs.Sort((x, y) => questAttributeMap[x].Order.CompareTo(questAttributeMap[y].Order));
        _WipQuestIDs.Sort((x, y) => questAttributeMap[x].Order.CompareTo(questAttributeMap[y].Order));
        
        AchievementsCreateItemBox(_CompleteQuestIDs.Count + _WipQuestIDs.Count, _CompleteQuestIDs, _WipQuestIDs);
    }

    /// <summary>
    /// The first _CompleteQuestIDs.Count slots take completed IDs and the rest take unfinished
    /// ones. With 2 completed and 3 unfinished, _nCount is 5: i = 0 and 1 take completed IDs, i = 2
    /// to 4 take unfinished indices 0 to 2, y runs from 0 to -400, and isScroll is true.
    /// </summary>
    private void AchievementsCreateItemBox(int _nCount, List<int> _CompleteQuestIDs, List<int> _WipQuestIDs)
    {
        // Only the achievements path switches the list camera on here; RefreshQuest leaves it as
        // it is.
        _ListCamera.gameObject.SetActive(true);
        AllDestroyBox();
        bool isScroll = _nCount > 4 ? true : false;

        int nCompleteCount = 0;
        int nWipCount = 0;

        for (int i = 0; i < _nCount; ++i)
        {
            GameObject itemBoxObject = (GameObject)TG.Instantiate(_QuestItemBox);
            var itemBox = itemBoxObject.GetComponent<QuestInfoUi>();
            if (_CompleteQuestIDs.Count > i)
            {
                // _CurrQuestType is MAIN_QUEST at this point, because RefreshUI stores the tab
                // before calling RefreshAchievements.
                itemBox.QuestInit(_CompleteQuestIDs[nCompleteCount++], _CurrQuestType, isScroll);
            }
            else
            {
                itemBox.QuestInit(_WipQuestIDs[nWipCount++], _CurrQuestType, isScroll);
            }
                itemBoxObject.transform.SetParent(_itemListParent);
                itemBoxObject.transform.localPosition = new Vector3(10.0f, -100 * i, 0.0f);
                itemBoxObject.transform.localScale = Vector3.one;
                _QuestItemBoxs.Add(itemBox);
        }
    }

    /// <summary>
    /// A quest counts as complete when ProgressValue equals LastValue. If a complete quest's
    /// sendValue differs from its progress, an error is logged and GHGlobal.SyncQeust is set, but
    /// the result is still true.
    /// </summary>
    private static bool IsQuestComplete(Client.UserInfo.QuestData mainQuestData) {
        var isComplete = (mainQuestData.ProgressValue == mainQuestData.LastValue);
        if (isComplete && mainQuestData.sendValue != mainQuestData.ProgressValue)
        {
            Debug.LogError("mainQuestData.sendValue != mainQuestData.ProgressValu :: " + mainQuestData.QeustID + ", " + mainQuestData.ProgressValue);
            mainQuestData.ProgressValue = mainQuestData.ProgressValue;
            GHGlobal.SyncQeust = true;
        }
       return isComplete;
    }

    /// <summary>
    /// All three icons are switched off first, so a tab whose quests are no longer finished loses
    /// its icon. A daily or event quest lights its tab when value reaches targetValueCount, and the
    /// main tab lights when the user has a complete main quest.
    /// </summary>
    public void RefreshNewAlram()
    {
        if (!gameObject.activeInHierarchy)
            return;
        
        IconNewAllOff();

        //--------------------------------------------------------------
        // 퀘스트 데이터 세팅.
        //--------------------------------------------------------------
        var questList = QuestManager.instance.GetUserQuestInfos();

        for (int i = 0; i < questList.Count; ++i)
        {
            if (questList[i].value >= questList[i].targetValueCount)
            {
                // The stored int is cast to QUEST_TYPE; values other than the three tab types
                // match no case in ActivationNewAlram and are ignored.
                ActivationNewAlram((QUEST_TYPE)questList[i].questType);
            }
        }

        if (GHGlobal.instance.userInfo.HaveCompleteMainQuest())
        {
            ActivationNewAlram(QUEST_TYPE.MAIN_QUEST);
        }
    }

    private void ActivationNewAlram(QUEST_TYPE type)
    {
        switch (type)
        {
            case QUEST_TYPE.MAIN_QUEST:         _newAlramAchievementsQuest.SetActive(true); break;
            case QUEST_TYPE.DAILY_QUEST:        _newAlramDailyQuest.SetActive(true); break;
            case QUEST_TYPE.EVENT_QUEST:        _newAlramWeeklyQuest.SetActive(true); break;
        }
    }

    private void IconNewAllOff()
    {
        _newAlramDailyQuest.SetActive(false);
        _newAlramWeeklyQuest.SetActive(false);
        _newAlramAchievementsQuest.SetActive(false);
    }

    /// <summary>
    /// Entries whose objects Unity has already destroyed compare equal to null and are skipped.
    /// Destroy takes effect at the end of the frame, while both lists are cleared at once, so the
    /// next rebuild starts from empty lists.
    /// </summary>
    public override void AllDestroyBox()
    {
        //--------------------------------------------------------------
        // 이전에 생성된 모든 퀘스트 아이템 Clear.
        //--------------------------------------------------------------
        foreach (var itemBox in _QuestItemBoxs)
        {
            if (itemBox == null)
            {
                continue;
            }

            Destroy(itemBox.gameObject);
        }

        for (int i = 0; i < _NewQuestItemBoxs.Count; ++i)
        {
            if (_NewQuestItemBoxs[i] == null)
            {
                continue;
            }

            Destroy(_NewQuestItemBoxs[i].gameObject);
        }

        _QuestItemBoxs.Clear();
        _NewQuestItemBoxs.Clear();
    }

    /// <summary>
    /// Hides the remaining-time text, which the daily tab shows, and returns true; what the result
    /// means is defined by the base class.
    /// </summary>
    protected override bool Clear()
    {
        _TextRemainTime.gameObject.SetActive(false);
        return true;
    }
}

/// <summary>
/// Supplies a fixed parent path, prefab name and local position for QuestionSkillPopup. The Vector3
/// becomes a MessageVector3 through a conversion that must exist for the getter to compile.
/// </summary>
public class QuestionSkillPopupAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
        }
    }

    public override string PrefabName
    {
        get
        {
            return "QuestionSkillPopup";
        }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0.5926311f, -0.5926311f, 0.0f);
        }
    }
    
}
