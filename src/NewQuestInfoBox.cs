/*
 * Fills one quest row in a quest list from a server progress record and the quest's static data,
 * and handles claiming its reward. Init caches child widgets on first use, chooses between a
 * progress gauge and a claim button, and fills the reward icon and text. For event quests it also
 * starts a countdown coroutine that deletes the quest when it expires. Claiming goes through
 * MessageGetReward, and through a class picker for hero rewards, to the server. The reply callback
 * shows the rewards, applies consumed-item counts and marks the record claimed by setting its
 * value to -1. Closing the reward popup re-sorts and refreshes the quest tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewQuestInfoBox : MonoBehaviour
{
    private UITexture _QuestTypeImage;
    private UILabel _lblTitle;
    private UILabel _lblContens;
    private GameObject _GetBtn;

    private GameObject _GoalInfo;

    private GameObject _Reward;
    private UITexture _RewardImage;
    private UITexture _RewardBG;
    private UILabel _RewardCount;

    private UISprite _AchievementGage;

    private UILabel _lblAchievement;

    private UILabel _lblTime;

    private GameObject _Complete;
    
    /// <summary>
    /// Full gauge width. The 210 default only holds until SettingPrefabs replaces it with the gauge
    /// sprite's authored X scale, so Init scales every gauge relative to that width.
    /// </summary>
    private float _GageOrginX = 210f;

    /// <summary>
    /// Record shown by this box. Init, the countdown and the reward callbacks all read it, and a
    /// value of -1 in it means the reward has already been claimed.
    /// </summary>
    private NEW_QUEST_INFO_ITEM _QuestInfo;

    /// <summary>
    /// Guards SettingPrefabs so the FindChild lookups run once per instance, even though Init is
    /// called again whenever the box is reused.
    /// </summary>
    private bool IsSettingPrefabs = false;

    void OnDestroy()
    {
        // Only coroutines started on this component stop here. The texture loads are started on
        // BundleManager.instance and keep running.
        StopAllCoroutines();
    }

    void SettingPrefabs()
    {
        if (IsSettingPrefabs == false)
        {
            _lblTitle = transform.FindChild("UI/Center/Title").GetComponent<UILabel>();
            _lblContens = transform.FindChild("UI/Center/Contents").GetComponent<UILabel>();
            _lblTime = transform.FindChild("UI/Center/lblTime").GetComponent<UILabel>();
            _GetBtn = transform.FindChild("UI/Right/GetBtn").gameObject;

            _GoalInfo = transform.FindChild("UI/Right/GoalInfo").gameObject;

            _Reward = transform.FindChild("UI/Right/Reward").gameObject;
            _RewardCount = transform.FindChild("UI/Right/Reward/RewardCount").GetComponent<UILabel>();

            _AchievementGage = transform.FindChild("UI/Right/GoalInfo/AchievementGage").GetComponent<UISprite>();
            _lblAchievement = transform.FindChild("UI/Right/GoalInfo/lblAchievement").GetComponent<UILabel>();


            _Complete = transform.FindChild("UI/Complete").gameObject;

            _GageOrginX = _AchievementGage.transform.localScale.x;

            IsSettingPrefabs = true;
        }
    }

    /// <summary>
    /// Returns false when the quest id has no static data, after the box has already been
    /// activated. isScroll switches the UIDragCamera on or off, so the row drags the list's camera
    /// only when it is true.
    /// </summary>
    public bool Init(NEW_QUEST_INFO_ITEM questInfo, QUEST_TYPE questType, bool isScroll)
    {
        gameObject.SetActive(true);

        SettingPrefabs();
        

        UIDragCamera dragCam = GetComponent<UIDragCamera>();
        dragCam.enabled = isScroll;

        _QuestInfo = questInfo;

        // 퀘스트 타입별 이미지를 보여준다
        if (_QuestTypeImage == null)
        {
            // These three texture components are added at runtime rather than found, so the null
            // checks keep a reused box from stacking duplicate UITexture components on the same
            // objects.
            _QuestTypeImage = transform.FindChild("UI/Left/Image").gameObject.AddComponent<UITexture>();
        }

        // 보상 이미지를 보여준다
        if (_RewardImage == null)
        {
            _RewardImage = transform.FindChild("UI/Right/Reward/RewardImage").gameObject.AddComponent<UITexture>();
        }

        if (_RewardBG == null)
        {
            _RewardBG = transform.FindChild("UI/Right/Reward/RewardBG").gameObject.AddComponent<UITexture>();
        }

        NewQuest questData = QuestManager.instance.GetQuestInfo(questInfo.id);

        // 퀘스트 ID가 없음
        if (questData == null)
        {
            // On this path the title, contents, gauge and reward are all left as they were.
            return false;
        }

        SetQuestActionTypeImage(questInfo);

        QuestTypeUISetting(questType);

        _lblTitle.text = GetLoc.Get(questData.m_Name);

        _lblContens.text = SetContensText(questData);

        // For this action type, progress comes from the player's current held count of
        // targetValueId instead of the server value. This happens only while the quest is
        // unfinished and unclaimed, and the fetched count overwrites the record's value so the
        // checks below use it.
        if (_QuestInfo.value != -1 && _QuestInfo.value < _QuestInfo.targetValueCount && _QuestInfo.actionType == (long)Server.ActionType.에테르석사용수)
        {
            _QuestInfo.value = GlobalDataUtil.instance.GetObjectHaveCount(_QuestInfo.targetValueId);
        }

        _Complete.SetActive(false);

        // Three states follow. Finished but unclaimed shows the claim button. In progress shows
        // the gauge. A value of -1 (claimed) shows a full gauge with the Complete overlay and no
        // button.
        if (_QuestInfo.value >= _QuestInfo.targetValueCount && _QuestInfo.value != -1)
        {
            SetRightBtnActive(true);
        }
        else
        {
            int value = _QuestInfo.value;

            if (_QuestInfo.value == -1)
            {
                value = _QuestInfo.targetValueCount;
                _Complete.SetActive(true);
            }
            SetRightBtnActive(false);

            Vector3 gageVector = _AchievementGage.transform.localScale;

            // Gauge width is the progress fraction times the full width; for example, value 3 of
            // target 10 with a full width of 210 gives 0.3 × 210 = 63.
            gageVector.x = ((float)value / (float)_QuestInfo.targetValueCount) * _GageOrginX;

            _AchievementGage.transform.localScale = new Vector3(gageVector.x, gageVector.y, gageVector.z);

            _lblAchievement.text = string.Format("{0} / {1}", value, _QuestInfo.targetValueCount);
        }

        bool isDefaultReward = true;

        // 이미 지급된 체험영웅보상 도 일반 아이템 보상 형태로 변경되었으므로 예외 처리가 필요하다
        if (questData.m_RewardType == (short)REWARD_TYPE.eREWARD_TRYHERO)
        {
            // For this reward type, the first preview entry supplies the icon and the localized
            // name shown in the count label, drawn on the grade 1 item background. A missing or
            // empty preview list falls through to the default path.
            List<REWARD_PREVIEW_OBJECT> reward = QuestManager.instance.GetQuestReward((uint)questData.m_RewardID);

            if (reward != null && reward.Count > 0)
            {
                BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_RewardImage, reward[0].IconIndex, StagePropertie.AlphaTest, false));
                _RewardBG.mainTexture = GlobalData.NormalItemAttribute.LoadIconBgByGrade(1);

                _RewardCount.text = GetLoc.Get(reward[0].LocalizeKey);
                isDefaultReward = false;
            }
        }

        if (isDefaultReward)
        {
            // The reward manager fills the icon and background textures and returns the item name,
            // which becomes the label text.
            _RewardCount.text = RewardManager.instance.RewardTypeIconSetting_GetItemName(new REWARD_OBJECT(questData.m_RewardType, 0, questData.m_RewardID, questData.m_RewardAmount), _RewardImage, _RewardBG, Server.ClassType.PC_Public);

            // 퀘스트 보상이 재화성이 아니라면 수량을 표시한다
            if (questData.m_RewardType != (short)REWARD_TYPE.eREWARD_GOLD && questData.m_RewardType != (short)REWARD_TYPE.eREWARD_ETHER &&
                    questData.m_RewardAmount > 1)
            {
                // Gold and ether keep the name text. Other rewards with an amount above 1 replace
                // it with a count, so amount 5 shows "x 5" while amount 1 keeps the name.
                _RewardCount.text = string.Format("x {0}", questData.m_RewardAmount);
            }
        }        

        // Set after both branches so either reward path ends with the same background shader.
        _RewardBG.shader = StagePropertie.AlphaTest;

        return true;
    }

    /// <summary>
    /// Replaces the {ValueID} placeholder in the localized description with the target object's
    /// name, and {ValueCount} with the required count. For example, m_ValueCount 5 puts "5" where
    /// "{ValueCount}" stood. Text without placeholders is returned unchanged.
    /// </summary>
    string SetContensText(NewQuest quest)
    {
        string contents = GetLoc.Get(quest.m_Contents);

        if (contents.Contains("{ValueID}"))
        {
            string valueName = GlobalDataUtil.instance.GetObjectName(quest.m_ValueID);

            contents = contents.Replace("{ValueID}", valueName);
        }

        if (contents.Contains("{ValueCount}"))
        {
            int valueCount = quest.m_ValueCount;

            contents = contents.Replace("{ValueCount}", valueCount.ToString());
        }

        return contents;
    }

    void SetQuestActionTypeImage(NEW_QUEST_INFO_ITEM questInfo)
    {
        // Fallback icon for action types missing from actionTypeIconDataMap.
        string actionTypeImageName = "Icon_quest_Stage";

        if (GlobalData.instance.actionTypeIconDataMap.ContainsKey(questInfo.actionType))
        {
            actionTypeImageName = GlobalData.instance.actionTypeIconDataMap[questInfo.actionType];
        }

        // The load runs as a coroutine on BundleManager, so the icon can appear after Init has
        // returned.
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(_QuestTypeImage, actionTypeImageName, StagePropertie.AlphaTest, false));
    }

    /// <summary>
    /// true gives the claimable layout: claim button shown, progress info hidden, reward moved to
    /// (7, -15) and its count label hidden. false restores the progress layout with the reward at
    /// its origin.
    /// </summary>
    void SetRightBtnActive(bool active)
    {
        if (active)
        {
            _GetBtn.SetActive(true);
            _GoalInfo.SetActive(false);

            _Reward.transform.localPosition = new Vector3(7.0f, -15f, 0);

            _RewardCount.gameObject.SetActive(false);
        }
        else
        {
            _GetBtn.SetActive(false);
            _GoalInfo.SetActive(true);

            _Reward.transform.localPosition = Vector3.zero;
            _RewardCount.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Daily quests hide the timer. Event quests show it and restart the countdown. Any other type
    /// leaves the label's active state as it was.
    /// </summary>
    void QuestTypeUISetting(QUEST_TYPE questType)
    {
        switch (questType)
        {
            case QUEST_TYPE.DAILY_QUEST:
                _lblTime.gameObject.SetActive(false);
                break;
            case QUEST_TYPE.EVENT_QUEST:
                _lblTime.gameObject.SetActive(true);
                // Stopping by name first keeps a reused box from running two countdowns at once.
                // This works because the coroutine is also started by its string name.
                StopCoroutine("UpdateTimeTick");
                StartCoroutine("UpdateTimeTick");
                break;
        }
    }

    IEnumerator UpdateTimeTick()
    {
        if (_QuestInfo == null)
        {
            yield break;
        }

        // One wait object is reused on every pass, so the label refreshes once a minute.
        WaitForSeconds deley = new WaitForSeconds(60f);

        var _tempSpan = _QuestInfo.expired.time - GHGlobal.GetCurrentRealDateTime();

        while (_tempSpan.Ticks > 0)
        {
            _tempSpan = _QuestInfo.expired.time - GHGlobal.GetCurrentRealDateTime();

            // Under a day the label shows hours and minutes; otherwise it shows days and hours.
            // For example, 1 day 5 hours 30 minutes left uses the days form with 1 and 5, while 5
            // hours 30 minutes shows 5 and 30. Both end with the localized remaining suffix inside
            // color markup.
            if (_tempSpan.Days < 1)
            {
                _lblTime.text = string.Format("[A9FF22]{0}{1} {2}{3}[-] [B0B0B0]{4}[-]",
                                                    _tempSpan.Hours, GetLoc.Get("시간"),
                                                    _tempSpan.Minutes, GetLoc.Get("분"),
                                                    GetLoc.Get("_남음"));
            }
            else
            {
                _lblTime.text = string.Format("[A9FF22]{0}{1} {2}{3}[-] [B0B0B0]{4}[-]",
                                                    _tempSpan.Days, GetLoc.Get("일"),
                                                    _tempSpan.Hours, GetLoc.Get("시간"),
                                                    GetLoc.Get("_남음"));
            }

            yield return deley;
        }

        // 제한시간 끝났을 시 퀘스트 삭제
        QuestManager.instance.RemoveUserQuest(_QuestInfo);
        // This point is reached once the loop sees a non-positive span, which can be up to a
        // minute after expiry. The quest tab is refreshed only if the QuestUI singleton already
        // exists.
        NewAlarmManager.instance.Quest.Remove(_QuestInfo.id, true);

        if (GHSingleton<QuestUI, QuestUIAttribute>.IsInitInstance == true)
        {
            GHSingleton<QuestUI, QuestUIAttribute>.instance.CurrentTapRefresh();
        }

    }

    #region BtnFunc

    /// <summary>
    /// A hero reward needs a chosen class, so it opens the hunter chooser, whose selection
    /// continues in cbHunterSelect. Every other reward is requested at once with the player's
    /// starting class. Both routes end in cbGetNewQuestReward.
    /// </summary>
    void MessageGetReward()
    {
        NewQuest questData = QuestManager.instance.GetQuestInfo(_QuestInfo.id);

        // 보상 타입이 영웅이면 클래스 선택해서 보상을 받아야 한다
        if (questData != null && questData.m_RewardType == (short)REWARD_TYPE.eREWARD_HERO)
        {
            GHSingleton<HunterChoiceUI, HunterChoiceUIAttribute>.instance.UIOpen(GetLoc.Get("_SelectHunter_"), GetLoc.Get("_AcceptHunterSelect_"), GetLoc.Get("취소"), GetLoc.Get("수령"), cbHunterSelect);
        }
        else
        {
            ServerMessage.instance.ReceiveGetNewQuestReward(_QuestInfo.questType, _QuestInfo.id, (int)GHGlobal.instance.userInfo.startCharacterClassType, Definition.Protocol.CGNETMESSAGE_RESULT_NEW_QUEST_REWARD, cbGetNewQuestReward);
        }
    }

    void cbHunterSelect(Server.ClassType selectType)
    {
        ServerMessage.instance.ReceiveGetNewQuestReward(_QuestInfo.questType, _QuestInfo.id, (int)selectType, Definition.Protocol.CGNETMESSAGE_RESULT_NEW_QUEST_REWARD, cbGetNewQuestReward);
    }

    void cbGetNewQuestReward(byte[] data)
    {
        Server.MsgStruct.SMESSAGE_RESULT_NEW_QUEST_REWARD tempChatting = new Server.MsgStruct.SMESSAGE_RESULT_NEW_QUEST_REWARD(data);

        
        List<REWARD_OBJECT_SERVER> consumeItems = new List<REWARD_OBJECT_SERVER>();
        
        // Entries with a negative nAdditionalInfo are moved into consumeItems. The index steps
        // back after each removal so the entry that shifts into the freed slot is not skipped.
        for (int idx = 0; idx < tempChatting.infoRewards.Count; ++idx )
        {
            if( tempChatting.infoRewards[idx].nAdditionalInfo < 0 )
            {
                consumeItems.Add(tempChatting.infoRewards[idx]);
                tempChatting.infoRewards.Remove(tempChatting.infoRewards[idx]);
                        // 하나 빼줬으므로 인덱스도 감소
                        --idx;
            }
        }

        // Exactly one remaining reward uses the simple popup and is added to the received items
        // here; zero or several go to the list window. Either window calls RewardWindowClose when
        // it closes.
        if( tempChatting.infoRewards.Count == 1 )
        {
            GHSingleton<SimpleRewardEffectPopup, SimpleRewardEffectPopupAttribute>.instance.UIOpen(tempChatting.infoRewards[0], GetLoc.Get("_GetReward_"), RewardWindowClose);
            RewardManager.instance.AddReceiveItem(tempChatting.infoRewards[0]);
        }
        else
        {
            GHSingleton<RewardListInfoUI, RewardListInfoUIAttribute>.instance.UIOpen(tempChatting.infoRewards, true, true, RewardWindowClose);
        }

        foreach( var data_ in consumeItems)
        {
            // The absolute value is the amount consumed, so nAdditionalInfo -3 lowers the local
            // count of that cid by 3.
            GlobalDataUtil.instance.DecreasesObjectCount(data_.cid, System.Math.Abs(data_.nAdditionalInfo));
        }

        // Marks the record claimed, which Init then shows as the completed state.
        _QuestInfo.value = -1;

        NewAlarmManager.instance.Quest.SetCheck(_QuestInfo.id, true);
    }
    #endregion

    /// <summary>
    /// Runs when the reward window closes. It re-sorts the quests before refreshing, so the
    /// refreshed tab uses the new order.
    /// </summary>
    void RewardWindowClose()
    {
        QuestManager.instance.UserQuestSort();

        GHSingleton<QuestUI, QuestUIAttribute>.instance.CurrentTapRefresh();
    }
}
