/*
 * Drives the quest-book screen for one story quest group. OpenUI looks up its widgets and builds
 * one StoryQuestItemBox row per quest in StoryQuestManager.DataList for that group, then focuses
 * the first quest whose reward is not yet taken. A row click goes through QuestItemClick,
 * RefreshFocus and RefreshQuestInfo, which fill the right-hand detail panel and scroll a draggable
 * camera owned by the separate MenuMainItemListUI object. The detail button either jumps to a
 * shortcut screen or asks the server for the reward, and ReciveReward then plays the row's stamp
 * animation, marks the quest rewarded and refocuses. The shared Animating flag blocks row clicks
 * and Clear while a reward is being handled, and Clear destroys the cloned group tile and rows and
 * restores the camera's original bounds root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryQuestBook : BasicMainUI<StoryQuestBook, StoryQuestBookAttribute>
{
    private UILabel GroupProgress;
    private UILabel GroupLastRewardName;
    private UISprite GroupLastRewardIcon;

    private UILabel QuestName;
    private UILabel QuestContents;
    private UILabel QuestProgress;
    private UILabel QuestRewardName;
    private UITexture QuestContentsImage;
    private Transform QuestRewardIconParent;
    private Transform DragAreaTopLeft;
    private Transform DragAreaBotRight;
    private Transform DragAreaCameraPos;

    private GameObject QuestBtn;
    private UILabel QuestBtnLabel;
    private SendMessageCntParent QuestBtnEvent;
    private GameObject QuestBtnEffect;
    private GameObject LeftTile;

    private UIAnchor ItemUIAnchor;
    private UIDraggableCamera DragbleCamera;
    private UIViewport DragbleCameraViewport;
    private GameObject StoryQuestItem;
    private Transform  StoryQuestItemList;
    private GameObject ItemListTopDot;
    private GameObject ItemListBotDot;

    /// <summary>
    /// Holds the rows built for the current group in index order, so list position matches each
    /// row's GroupNumber and the index passed to RefreshFocus.
    /// </summary>
    private List<StoryQuestItemBox> QuestInfoItemBoxList = new List<StoryQuestItemBox>();

    private GameObject CopyLeftTile;
    /// <summary>
    /// The camera's rootForBounds from before the book took it over; it is saved once per open and
    /// written back by Clear.
    /// </summary>
    private Transform OriginRootForBound;
    private QUEST_STORY_GROUP CurrQuestGroup;
    private StoryQuestManager.DetailQuestInfo SelectQuestInfo = null;
    private SimpleItemBox_General RightRewardInfoIconBox = null;

	/// <summary>
	/// Set during reward handling; QuestItemClick, both button handlers and Clear check it and do
	/// nothing (Clear returns false) while it is true.
	/// </summary>
	private bool Animating = false;
    private bool isFindComponentAndCasing = false;
    /// <summary>
    /// Realtime timestamp before which button clicks are ignored; both button handlers move it 0.2
    /// seconds past the current click.
    /// </summary>
    private float nextEnableClickTime = 0f;

    /// <summary>
    /// Own-prefab widgets are looked up only on the first call, but the item-list objects and the
    /// group tile clone are resolved on every call, because they live under other UI roots and
    /// Clear destroys the clone.
    /// </summary>
    private void FindComponentAndCasing()
    {
        if (!isFindComponentAndCasing)
        {
            DragAreaTopLeft = transform.Find("Book/Left/DragArea/TopLeft");
            DragAreaBotRight = transform.Find("Book/Left/DragArea/BottomRight");
            DragAreaCameraPos = transform.Find("Book/Left/DragArea/CameraInitPos");

            QuestName = transform.Find("Book/Right/QuestName/lblQuestName").GetComponent<UILabel>();
            QuestContents = transform.Find("Book/Right/QuestContents/lblQuestText").GetComponent<UILabel>();
            QuestProgress = transform.Find("Book/Right/QuestProgress/lblProgressText").GetComponent<UILabel>();
            QuestRewardName = transform.Find("Book/Right/QuestReward/lblRewardText").GetComponent<UILabel>();
            QuestContentsImage = transform.Find("Book/Right/QuestContents/ContentsImage").GetComponent<UITexture>();
            QuestRewardIconParent = transform.Find("Book/Right/QuestReward/IconParent");
            QuestBtn = transform.Find("Book/Right/QuestBtn").gameObject;
            QuestBtnLabel = transform.Find("Book/Right/QuestBtn/lblText").GetComponent<UILabel>();
            QuestBtnEvent = transform.Find("Book/Right/QuestBtn/BG").GetComponent<SendMessageCntParent>();
            QuestBtnEffect = transform.Find("Book/Right/QuestBtn/effect").gameObject;

            LeftTile = transform.Find("Book/Left/LeftTile").gameObject;
            LeftTile.SetActive(false);

            isFindComponentAndCasing = true;
        }

        
        // MenuMainItemListUI must exist in the scene when the book opens; its row template, row
        // container, end dots, anchor and camera are borrowed rather than owned.
        Transform MidAnchor = GameObject.Find("MenuMainItemListUI").transform;
        StoryQuestItem = MidAnchor.Find("AnchorCenter/Panel/StoryQuestItem").gameObject;
        StoryQuestItemList = MidAnchor.Find("AnchorCenter/Panel/StoryQuestItemList");
        ItemListTopDot = MidAnchor.Find("AnchorCenter/Panel/StoryQuestItemList/TopDot").gameObject;
        ItemListBotDot = MidAnchor.Find("AnchorCenter/Panel/StoryQuestItemList/BotDot").gameObject;
        
        ItemUIAnchor = MidAnchor.Find("AnchorCenter").GetComponent<UIAnchor>();
        DragbleCamera = MidAnchor.Find("Camera").GetComponent<UIDraggableCamera>();
        DragbleCameraViewport = MidAnchor.Find("Camera").GetComponent<UIViewport>();

        // 왼쪽의 키맵
        if (CopyLeftTile == null)
            CopyLeftTile = (GameObject)GameObject.Instantiate(LeftTile);

        // The clone of the hidden LeftTile is moved under another UI's MiddleAnchor, keeping the
        // original's world position and a unit scale, so it is drawn by that panel.
        Transform parentTransTX = GameObject.Find("MenuContentsUI2/Camera/Panel/MiddleAnchor").transform;
        CopyLeftTile.SetActive(true);
        CopyLeftTile.transform.SetParent(parentTransTX);
        CopyLeftTile.transform.position = LeftTile.transform.position;
        CopyLeftTile.transform.localScale = Vector3.one;
        // The layer is copied from the new parent so the clone renders with the rest of that
        // panel.
        NGUITools.SetLayer(CopyLeftTile, parentTransTX.gameObject.layer);

        // These three labels point into the current clone and are refetched on every call, since
        // Clear destroys the clone and nulls them.
        GroupLastRewardName = CopyLeftTile.transform.Find("lblReward").GetComponent<UILabel>();
        GroupProgress = CopyLeftTile.transform.Find("lblProgress").GetComponent<UILabel>();
        GroupLastRewardIcon = CopyLeftTile.transform.Find("RewardIcon").GetComponent<UISprite>();
    }

	/// <summary>
	/// 그룹타입을 넘겨주며 UI를 호출해주세요.
	/// </summary>
	/// <param name="_groupType"></param>
    public void OpenUI(QUEST_STORY_GROUP _groupType)
    {
        // The widget lookups must run right after UIOpen, because everything below reads fields
        // they fill.
        UIOpen(OPTION.UICloser, MenuBtnTopUI.instance.MessageHome);
        FindComponentAndCasing();
        
        // 스크롤 영역 설정
        if (OriginRootForBound == null)
            OriginRootForBound = DragbleCamera.rootForBounds;

        // rootForBounds is saved only while OriginRootForBound is null, so reopening without Clear
        // keeps the first saved root; the row container then becomes the scroll bounds.
        CurrQuestGroup = _groupType;
        DragbleCamera.rootForBounds = StoryQuestItemList;
        DragbleCamera.transform.localPosition = DragAreaCameraPos.localPosition;
        ItemUIAnchor.uiCamera = TG.FindParentCamera("Camera", transform);
        DragbleCameraViewport.sourceCamera = TG.FindParentCamera("Camera", transform);
        DragbleCameraViewport.topLeft = DragAreaTopLeft;
        DragbleCameraViewport.bottomRight = DragAreaBotRight;

        int max, progress;
        // progress and max fill the group progress label, and max - 1 indexes the group's last
        // quest, so max must be at least 1 and no larger than the group's list length.
        StoryQuestManager.instance.GroupQeustTotalAndClearCount(_groupType, out max, out progress);
        StoryQuestManager.DetailQuestInfo proceedingInfo = StoryQuestManager.instance.GroupQuestProceedingQuest(_groupType);
        StoryQuestManager.DetailQuestInfo lastRewardQuest = StoryQuestManager.instance.DataList[(int)_groupType][max-1];
        
        GroupProgress.text = string.Format(GetLoc.Get("_STORY_QUEST_PROGRESS"), progress, max);
        string RewardName = RewardManager.instance.RewardTypeIconSetting_GetItemName(lastRewardQuest.Info.RewardType, 0, lastRewardQuest.Info.RewardID, lastRewardQuest.Info.RewardAdditionalInfo, null, null, Server.ClassType.PC_Public);
        GroupLastRewardName.text = string.Format(GetLoc.Get("_STORY_QUEST_LAST_REWARD"), RewardName);
        GroupLastRewardIcon.spriteName = string.Format("EpicBook_LastReward{0}", (int)_groupType);

        // The in-progress quest returned above must be non-null, because its ID is read here to
        // mark the matching row.
        RefreshQuestInfoItemList(_groupType, proceedingInfo.Info.ID, lastRewardQuest.Info.ID);

        // 최초 호출에 대한 처리
        RefreshFocus(-1, true);
    }

    /// <summary>
    /// Rebuilds every row from scratch: old rows are destroyed, then each quest gets a clone of the
    /// shared template placed 90 units below the previous one.
    /// </summary>
    private void RefreshQuestInfoItemList(QUEST_STORY_GROUP _groupType, int _currentQuestID, int _lastQuestID)
    {
        DestoryItemBox();
        List<StoryQuestManager.DetailQuestInfo> CurrentGropu = StoryQuestManager.instance.DataList[(int)_groupType];
        for (int i = 0; i < CurrentGropu.Count; ++i)
        {
            GameObject item = (GameObject)GameObject.Instantiate(StoryQuestItem);
            item.SetActive(true);
            item.transform.SetParent(StoryQuestItemList);
            item.transform.localScale = Vector3.one;
            // Rows run down from y = 80: index 0 sits at 80, index 1 at -10, index 3 at -190.
            item.transform.localPosition = new Vector3(-220, i * -90 + 80, 0);

            // Rows are matched by quest ID; the in-progress flag is dropped below if that quest is
            // already cleared, and the last-quest flag hides the row's down arrow.
            bool proceeding = _currentQuestID == CurrentGropu[i].Info.ID;
            bool isLast = _lastQuestID == CurrentGropu[i].Info.ID;

            // 진행중인 퀘스트가 클리어 상태면 진행중으로 표시하지 않는다
            if (proceeding && CurrentGropu[i].IsQuestClear())
                proceeding = false;

            StoryQuestItemBox ItemBox = item.GetComponent<StoryQuestItemBox>();
            ItemBox.Init(proceeding, isLast, i, CurrentGropu[i]);
            QuestInfoItemBoxList.Add(ItemBox);
        }

        ItemListTopDot.SetActive(true);
        ItemListBotDot.SetActive(true);
        // The bottom dot sits 50 units below the last row: with 5 quests the last row is at -280
        // and the dot at 5 * -90 + 120 = -330.
        ItemListBotDot.transform.localPosition = new Vector3(-220, CurrentGropu.Count * -90 + 120, 0);
    }

    /// <summary>
    /// Moves the row highlight from the previously shown quest to this one and fills the detail
    /// panel: name, text, progress, reward icon, action button and optional image.
    /// </summary>
    private void RefreshQuestInfo(StoryQuestManager.DetailQuestInfo _questInfo)
    {
        // 선택된것 끄기
        if (SelectQuestInfo != null)
        {
            // The previous row is found by quest ID rather than by reference, so it is still found
            // after the rows have been rebuilt.
            StoryQuestItemBox temp = QuestInfoItemBoxList.Find(p => p.QuestInfo.Info.ID == SelectQuestInfo.Info.ID);
            if (temp != null)
            {
                temp.Select(false);
            }
        }


        // 선택 된것 켜기
        StoryQuestItemBox current = QuestInfoItemBoxList.Find(p => p.QuestInfo.Info.ID == _questInfo.Info.ID);
        if (current != null)
        {
            current.Select(true);
        }

        // SelectQuestInfo is the quest both button handlers and GetRewardAnimation act on.
        SelectQuestInfo = _questInfo;
        QuestName.text = GetLoc.Get(_questInfo.Info.Name);
        QuestContents.text = GetLoc.Get(_questInfo.Info.Contents);
        // Shows the target text followed by achieved and required counts, for example "Target
        // (3/5)" when AchieveCount is 3 and Value2 is 5.
        QuestProgress.text = string.Format("{0} ({1}/{2})", GetLoc.Get(_questInfo.Info.QuestTargetContents), _questInfo.AchieveCount, _questInfo.Info.Value2);

        Boxinterface.BoxBasicInfo info = new Boxinterface.BoxBasicInfo(0);
        info.ItemCID = _questInfo.Info.RewardID;
        info.nType = _questInfo.Info.RewardType;
        info.nCount = _questInfo.Info.RewardAdditionalInfo;
        info.UseSelfPanel = true;

        // The detail reward icon is created once and reinitialised on later calls instead of being
        // recreated.
        if (RightRewardInfoIconBox != null)
            RightRewardInfoIconBox.Init(info);
        else
            RightRewardInfoIconBox = BoxFctoryManager.instance.CreateSimpleItemBox_General(info, QuestRewardIconParent);

        // The reward name is read from the icon box after it has been set up, so it follows the
        // box's own naming of the reward.
        QuestRewardName.text = RightRewardInfoIconBox.m_ItemName;

        // 아직 클리어전이라면
        if (!_questInfo.IsQuestClear())
        {
            QuestBtn.SetActive(true);
            QuestBtnLabel.text = GetLoc.Get("_바로_가기");
            // The strings match the names of the private handlers MessageGoQuest and
            // MessageGetReward below, which have no other caller here, so renaming either method
            // means updating these strings.
            QuestBtnEvent.functionName = "MessageGoQuest";
            QuestBtnEffect.SetActive(false);
        }
        // 클리어했지만 보상을 받지 않았다면
        else if(!_questInfo.isReward)
        {
            QuestBtn.SetActive(true);
            QuestBtnLabel.text = GetLoc.Get("_보상_받기");
            QuestBtnEvent.functionName = "MessageGetReward";
            // The effect shows only in the claim-reward state; the go-to state turns it off.
            QuestBtnEffect.SetActive(true);
        }
        // 클리어했고 보상까지 받았다면
        else
        {
            QuestBtn.SetActive(false);
        }

        // 추가적인 이미지 찍어주기
        if(string.IsNullOrEmpty(_questInfo.Info.ContentsImage))
        {
            QuestContentsImage.gameObject.SetActive(false);
        }
        else
        {
            QuestContentsImage.gameObject.SetActive(true);
            // The load coroutine runs on BundleManager, so StopAllCoroutines on this object in
            // Clear or ReciveReward does not stop it.
            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(QuestContentsImage, _questInfo.Info.ContentsImage, UITexture.UnlitTransparentColored, false));
        }
    }

    /// <summary>
    /// Row clicks are ignored during reward handling; otherwise the clicked row's list index is
    /// focused with a scroll animation.
    /// </summary>
    public void QuestItemClick(StoryQuestItemBox _clickQuestItem)
    {
        if (Animating)
            return;

        RefreshFocus(_clickQuestItem.GroupNumber, true);
    }

    // 바로가기 버튼 선택
    private void MessageGoQuest()
    {
        // Debounce example: a click at 10.0 s sets the window to 10.2 s, so a second click at 10.1
        // s is dropped. The window is moved before the Animating check, so blocked clicks also
        // restart it.
        if (nextEnableClickTime > Time.realtimeSinceStartup)
            return;

        nextEnableClickTime = Time.realtimeSinceStartup + 0.2f;

        if (Animating)
            return;

        // Action types not listed below keep NONE, and NONE is still passed to the shortcut call.
        ShortcutsUtile.ShortcutsTpye type = ShortcutsUtile.ShortcutsTpye.NONE;

        switch ((QUEST_STORY_ACTION)SelectQuestInfo.Info.ActionType)
        {
            case QUEST_STORY_ACTION.SELECT_STAGE_CLEAR:
            case QUEST_STORY_ACTION.FIND_BOSS:
            case QUEST_STORY_ACTION.GET_GUARDIAN:
            case QUEST_STORY_ACTION.GUARDIAN_MAXLEVEL:
            case QUEST_STORY_ACTION.ALLHUNTER_LEVEL:
                type = ShortcutsUtile.ShortcutsTpye.STAGE;
                break;
            case QUEST_STORY_ACTION.CHANGE_HUNTER:
                type = ShortcutsUtile.ShortcutsTpye.SELECT_HUNTER;
                break;
            case QUEST_STORY_ACTION.GUARDIAN_AWAKE:
            case QUEST_STORY_ACTION.EQUIP_RUNE:
            case QUEST_STORY_ACTION.GUARDIAN_COM_SUCCESS:
            case QUEST_STORY_ACTION.GUARDIAN_COMPOSE:
            case QUEST_STORY_ACTION.ENCHANT_RUNE:
                type = ShortcutsUtile.ShortcutsTpye.GUARDIAN_INVENTORY;
                break;
            case QUEST_STORY_ACTION.ITEM_UPGRADE:
            case QUEST_STORY_ACTION.EQUIP_GEM:
            case QUEST_STORY_ACTION.ITEM_ENCHANT_COUNT:
                type = ShortcutsUtile.ShortcutsTpye.ITEM_INVENTORY;
                break;
            case QUEST_STORY_ACTION.OPTIONCHANGE_GEM:
            case QUEST_STORY_ACTION.COMPOSE_GEM:
                type = ShortcutsUtile.ShortcutsTpye.GEM_INVENTORY;
                break;
            case QUEST_STORY_ACTION.GUARDIAN_EVO_SUCCESS:
                type = ShortcutsUtile.ShortcutsTpye.GUARDIAN_EVOLUTION;
                break;
            case QUEST_STORY_ACTION.EQUIP_GACHA:
                type = ShortcutsUtile.ShortcutsTpye.LUCKYBOX_ITEM;
                break;
            case QUEST_STORY_ACTION.ENTER_IW:
                type = ShortcutsUtile.ShortcutsTpye.INFINITY;
                break;
            case QUEST_STORY_ACTION.ENTER_MA:
                type = ShortcutsUtile.ShortcutsTpye.ARENA;
                break;
            case QUEST_STORY_ACTION.ENTER_BOSSRAID:
                type = ShortcutsUtile.ShortcutsTpye.BOSSRAID;
                break;
            case QUEST_STORY_ACTION.CLEAR_DAY_DUNGEON:
                type = ShortcutsUtile.ShortcutsTpye.DAY_DUNGEON;
                break;
            case QUEST_STORY_ACTION.CLEAR_WINDOW_DUNGEON:
                type = ShortcutsUtile.ShortcutsTpye.WINDOW_DUNGEON;
                break;
            case QUEST_STORY_ACTION.CLEAR_DAY_QUEST:
                type = ShortcutsUtile.ShortcutsTpye.DAY_QUEST;
                break;
            case QUEST_STORY_ACTION.START_CRUSADE:
                type = ShortcutsUtile.ShortcutsTpye.CRUSADE;
                break;
            case QUEST_STORY_ACTION.GUARDIAN_SUMMON:
                type = ShortcutsUtile.ShortcutsTpye.LUCKYBOX_GUARDIAN;
                break;
            case QUEST_STORY_ACTION.GUILD_JOIN:
                type = ShortcutsUtile.ShortcutsTpye.GUILD;
                break;
            case QUEST_STORY_ACTION.ENTER_GUILD_BOSS:
                type = ShortcutsUtile.ShortcutsTpye.GUILD_BOSS;
                break;
            case QUEST_STORY_ACTION.SOULSTONE_SUMMON_GUARDIAN:
                type = ShortcutsUtile.ShortcutsTpye.GUARDIAN_SUMMON;
                break;
        }

        // Closes the open UI and goes to the screen chosen for the selected quest's action type.
        ShortcutsUtile.AllUICloseAndShortcuts(type);
    }

    // 보상받기 버튼 선택
    private void MessageGetReward()
    {
        if (nextEnableClickTime > Time.realtimeSinceStartup)
            return;

        nextEnableClickTime = Time.realtimeSinceStartup + 0.2f;

        if (Animating)
            return;

        // Animating stays true until the reward animation finishes, or until the group-select
        // popup is cancelled; the hunter choice, which has no cancel callback, sets it again only
        // on confirm. While it is true, item clicks and Clear are blocked.
        Animating = true;
        
        if (SelectQuestInfo.Info.RewardType == (int)REWARD_TYPE.HUNTER)
        {
            GHSingleton<HunterChoiceUI, HunterChoiceUIAttribute>.instance.UIOpen(GetLoc.Get("_SelectHunter_"), GetLoc.Get("_AcceptHunterSelect_"), GetLoc.Get("취소"), GetLoc.Get("수령"), 
                (Server.ClassType _classType) =>
            {
                Animating = true;
                // The class chosen in the popup is sent instead of the user's start character
                // class; ReciveReward handles the reply.
                StoryQuestManager.instance.RequestQuestReward(SelectQuestInfo, _classType, -1, -1, ReciveReward);
            });
            Animating = false;
        }
        else if (SelectQuestInfo.Info.RewardType == (int)REWARD_TYPE.CUSTOMREWARD_LIST)
        {
            // The custom reward list must hold at least one entry, because its first element
            // decides whether a choice popup is needed.
            List<REWARD_PREVIEW_OBJECT> reward = GroupItemDataManager.instance.GetRewardList(SelectQuestInfo.Info.RewardID);

            if (reward[0].sGroupItemType == 1)
            {
                // The group tile clone is hidden while the selection popup is open and shown again
                // on both confirm and cancel.
                CopyLeftTile.SetActive(false);
                GHSingleton<GroupSelectItemUI, GroupSelectItemUIAttribute>.instance.Init(reward, (Boxinterface.BoxBasicInfo selectBoxInfo) =>
                {
                    // The chosen box's type and item ID are passed as the picked reward, while the
                    // class is the user's start character class.
                    StoryQuestManager.instance.RequestQuestReward(SelectQuestInfo, GHGlobal.instance.userInfo.startCharacterClassType, selectBoxInfo.nType, selectBoxInfo.ItemCID, ReciveReward);
                    CopyLeftTile.SetActive(true);
                }, () =>
                {
                    Animating = false;
                    CopyLeftTile.SetActive(true);
                });
            }
            else
            {
                // Rewards that need no choice pass -1 for both the picked type and the picked item
                // ID.
                StoryQuestManager.instance.RequestQuestReward(SelectQuestInfo, GHGlobal.instance.userInfo.startCharacterClassType, -1, -1, ReciveReward);
            }
        }
        else
        {
            StoryQuestManager.instance.RequestQuestReward(SelectQuestInfo, GHGlobal.instance.userInfo.startCharacterClassType, -1, -1, ReciveReward);
        }
    }

    /// <summary>
    /// Server reply for a reward request: the granted items are registered, the quest's new-alarm
    /// entry is removed, and the row animation starts.
    /// </summary>
    public void ReciveReward(byte[] bytes)
	{
		Server.MsgStruct.SMESSAGE_RESULT_QUESTSTORY_REWARD msg = new Server.MsgStruct.SMESSAGE_RESULT_QUESTSTORY_REWARD(bytes);


        RewardManager.instance.AddReceiveItem(msg.infoRewards);
        NewAlarmManager.instance.StoryQuest.Remove(msg.nQuestID, true);

        // Stops any camera scroll or earlier reward animation on this object, so the new animation
        // does not overlap them.
        StopAllCoroutines();
        StartCoroutine("GetRewardAnimation", msg.infoRewards);
	}

    /// <summary>
    /// Runs after a successful claim: it plays the row's stamp animation, advances the focus, shows
    /// the reward popup and finally clears Animating so clicks and Clear work again.
    /// </summary>
    public IEnumerator GetRewardAnimation(List<REWARD_OBJECT_SERVER> _rewardList)
    {
        StoryQuestItemBox itemBox = QuestInfoItemBoxList.Find(p => p.QuestInfo.Info.ID == SelectQuestInfo.Info.ID);

        if (itemBox == null)
            LogUtile.LogError(string.Format("QuestInfoItemBoxList 에 존재하지 않는 퀘스트ID : {0}",SelectQuestInfo.Info.ID));

        // Waits for the row's own stamp animation before updating data and focus.
        yield return StartCoroutine(itemBox.GetRewardAnimation());
        // The quest is marked rewarded locally before refocusing, so RefreshFocus(-1) moves to the
        // next quest that is still unrewarded.
        itemBox.QuestInfo.isReward = true;
        RefreshFocus(-1, true);

        // A custom reward list that returned more than one item shows the full list; any other
        // result shows only its first item, so _rewardList must not be empty.
        if (itemBox.QuestInfo.Info.RewardType == (int)REWARD_TYPE.CUSTOMREWARD_LIST && _rewardList.Count > 1)
        {
            GHSingleton<EffectRewardInfoUI, EffectRewardInfoUIAttribute>.instance.ShowUI(itemBox.QuestInfo.Info.RewardID, _rewardList);
        }
        else
        {
            GHSingleton<EffectRewardInfoUI, EffectRewardInfoUIAttribute>.instance.ShowUI(_rewardList[0], 1);
        }

        Animating = false;
    }

    // _index 가 -1 이면 진행 중 퀘스트를 보여준다.
    public void RefreshFocus(int _index, bool _ismMoveAnimation)
    {
        // RefreshFocus works on the current group set by OpenUI; an explicit _index must lie
        // between 0 and Count - 1.
        List<StoryQuestManager.DetailQuestInfo> QuestDataList = StoryQuestManager.instance.DataList[(int)CurrQuestGroup];

        // 진행 중인 퀘스트가 없으면 마지막 퀘스트
        if (_index == -1)
        {
            // Example: with isReward values true, true, false, false the focus goes to index 2; if
            // every quest is rewarded it stays on the last one.
            _index = QuestDataList.Count - 1;

            // 진행 중인 퀘스트가 있다면 맨 처음으로 가도록
            for (int i = 0; i < QuestDataList.Count; ++i)
            {
                if(!QuestDataList[i].isReward)
                {
                    _index = i;
                    break;
                }
            }
        }
        
        // The detail panel is filled before the camera moves, and _maxIndex is the last valid row
        // index.
        RefreshQuestInfo(QuestDataList[_index]);
        QuestItemBoxFocus(_index, QuestDataList.Count-1, _ismMoveAnimation);
    }

    /// <summary>
    /// Picks the camera position for a focused row: index 0 or 1 uses the initial position, the
    /// last three rows share one end position, and any other row puts the row before it at the top.
    /// </summary>
    private void QuestItemBoxFocus(int _index, int _maxIndex, bool _ismMoveAnimation)
    {
        Vector3 result = Vector3.zero;
        if (_index < 2)
            result = DragAreaCameraPos.localPosition;
        else if (_index >= _maxIndex-2)
            result = new Vector3(DragbleCamera.transform.localPosition.x, (_maxIndex -3) * -90 + -38.569f, DragbleCamera.transform.localPosition.z);
        else
        {
            // Example: index 4 becomes 3, so y = 3 * -90 - 44.8 = -314.8.
            _index--;
            result = new Vector3(DragbleCamera.transform.localPosition.x, _index * -90 + -44.8f, DragbleCamera.transform.localPosition.z);
        }

        if (!_ismMoveAnimation)
        {
            DragbleCamera.transform.localPosition = result;
            return;
        }

        // The coroutine is started by name so that this StopCoroutine call, which also uses the
        // name, can cancel a scroll still running before the new one starts.
        StopCoroutine("DragbleCameraMoveAnimation");
        StartCoroutine("DragbleCameraMoveAnimation", result);
    }

    /// <summary>
    /// Eases the camera toward the target: each frame lerps from the current position with a factor
    /// that grows by deltaTime, so it moves fast at first and slows down, then snaps after about
    /// one second.
    /// </summary>
    private IEnumerator DragbleCameraMoveAnimation(Vector3 _targetTransform)
    {
        float tick = 0f;

        while (tick <= 1f)
        {
            tick += Time.deltaTime;
            DragbleCamera.transform.localPosition = Vector3.Lerp(DragbleCamera.transform.localPosition, _targetTransform, tick);
            yield return null;
        }

        DragbleCamera.transform.localPosition = _targetTransform;
    }

    public void RefreshNewAlram()
    {

    }

    protected void DestoryItemBox()
    {
        // Rows already destroyed elsewhere compare equal to null in Unity and are skipped; the
        // list is emptied either way so it can be refilled.
        for(int i=0; i<QuestInfoItemBoxList.Count; ++i)
        {
            if (QuestInfoItemBoxList[i] != null)
                Destroy(QuestInfoItemBoxList[i].gameObject);
        }

        QuestInfoItemBoxList.Clear();
    }

    /// <summary>
    /// Returning false refuses to close while a reward is being handled; otherwise it tears down
    /// everything the book created or borrowed and returns true.
    /// </summary>
    protected override bool Clear()
    {
        if (Animating)
            return false;
        
        StopAllCoroutines();

        // The detail reward icon, the group tile clone and every row are destroyed here, because
        // they are separate objects, not children of this UI.
        if(RightRewardInfoIconBox != null)
            Destroy(RightRewardInfoIconBox.gameObject);

        if(CopyLeftTile != null)
            Destroy(CopyLeftTile);

        DestoryItemBox();
        // Gives the shared camera back its original bounds root; nulling the saved root afterwards
        // lets the next OpenUI save it again.
        DragbleCamera.rootForBounds = OriginRootForBound;

        CopyLeftTile = null;
        GroupProgress = null;
        SelectQuestInfo = null;
        OriginRootForBound = null;

        GroupLastRewardName = null;
        GroupLastRewardIcon = null;
        // The dots belong to the borrowed item-list UI, so they are hidden here instead of being
        // destroyed.
        ItemListTopDot.SetActive(false);
        ItemListBotDot.SetActive(false);

        return true;
    }
}

/// <summary>
/// Gives the singleton loader the parent path constant, the prefab name "StoryQuestMenu" and a zero
/// local position; StoryQuestBook itself uses StoryQuestBookAttribute.
/// </summary>
public class StoryQuestMenuAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return GHSingletonAttribute.ContentsUI1_MiddleAnchor; } }

    public override string PrefabName { get { return "StoryQuestMenu"; } }

    public override MessageVector3 LocalPosition { get { return new Vector3(0, 0, 0); } }
}
