/*
 * Shows a level-up popup listing what the most recently levelled character can now train, plus
 * arena cost and friend-limit gains, after first diverting to an account-link prompt or a one-time
 * tutorial when the level calls for it. Init is a coroutine: it checks the prompt and tutorial
 * conditions, resolves scene objects through SettingPrefabs and the MenuMainItemListUI lookups,
 * and ends by calling CreateItemBox. CreateItemBox clones a hidden template row into itemBoxs,
 * stacks the rows 100 units apart and sizes the scroll bar from the row count. Enabling the object
 * pushes a closer entry keyed by its instance ID, and disabling it destroys the rows and removes
 * that entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelUpAlarm : GHSingleton<LevelUpAlarm, LevelUpAlarmAttribute>
{
    private TextMesh titleText;
    private Transform menuMainItemListUI;
    /// <summary>
    /// Template row; Init hides it and every row in the list is a clone of it.
    /// </summary>
    private GameObject m_ItemBox;

    private UIAnchor m_ItemBoxUIAnchor;

    private Transform itemListParent;

    /// <summary>
    /// Holds every cloned row, including any that was never laid out, so DestroyBox can remove them
    /// all; it is emptied on each disable.
    /// </summary>
    private List<GameObject> itemBoxs = new List<GameObject>();

    UIViewport uIViewport;
    Transform cameraInitPos;
    Transform itemAreaTopLeft;
    Transform itemAreaBottomRight;
    UIDraggableCamera uIDraggableCamera;
    UIScrollBar InvenScrollBar;

    void OnEnable()
    {
        // The closer is keyed by this object's instance ID and OnDisable removes the entry with
        // the same ID, so enable and disable must stay paired.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = MessageClose;
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        // Rows are destroyed on every hide, so a later Init starts from an empty list instead of
        // stacking new rows under the old ones.
        DestroyBox();
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    private void SettingPrefabs()
    {
        // Resolves the title, scroll bar and item-area markers, and must run before CreateItemBox,
        // which reads cameraInitPos, the area corners and InvenScrollBar. The area markers are
        // searched from the root object, the others from this object.
        titleText = transform.FindChild("TitleText").GetComponent<TextMesh>();

        cameraInitPos = transform.root.FindChild("Camera/LevelUpAlarmItemArea/CameraInitPos");
        itemAreaTopLeft = transform.root.FindChild("Camera/LevelUpAlarmItemArea/TopLeft");
        itemAreaBottomRight = transform.root.FindChild("Camera/LevelUpAlarmItemArea/BottomRight");

        InvenScrollBar = transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();
    }

    public IEnumerator Init()
    {
        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log("LevelUpAlarm Init");
        }

        // The popup describes the character that last levelled up, which may differ from
        // GHGlobal.SelectPlayerType, the type used later for the arena and friend rows.
        Server.ClassType currentType = GHGlobal.instance.userInfo.recentLevelUpCharacterType;
        int currentLevel = GHGlobal.classAttributeMap[currentType].Level;

		// Each flag is stored per user UID and defaults to 0, meaning that tutorial has not run.
		// The boss raid key starts with a lower-case letter, and its reads and writes must keep
		// the same spelling or the flag resets.
		int isStudyedArena = PlayerPrefs.GetInt(String.Format("IsStudyedArena{0}", GHGlobal.UserUID), 0);
		int isStudyedInfiniteWar = PlayerPrefs.GetInt(String.Format("IsStudyedInfiniteWar{0}", GHGlobal.UserUID), 0);
		int isStudyedBossRaid = PlayerPrefs.GetInt(string.Format("isStudyedBossRaid{0}", GHGlobal.UserUID), 0);

		bool isGuest = HSPCore.GetInstance().GetLoginType() == HSPCore.HSPLoginType.GUEST;

        if (GHGlobal.ShowDebugLog)
        {
            Debug.Log(string.Format("LevelUpAlarm Init// isStudyedArena = {0}, isStudyedInfiniteWar = {1}, isStudyedBossRaid = {2}, isGuest = {3}",
                                        isStudyedArena, isStudyedInfiniteWar, isStudyedBossRaid, isGuest));
        }
        // 계정연동 유도

        if (GHGlobal.instance.userInfo.MaxLevel == 4 ||
            GHGlobal.instance.userInfo.MaxLevel == 9 ||
            GHGlobal.instance.userInfo.MaxLevel == 14)
        {
            // Only guest logins at MaxLevel 4, 9 or 14 get the prompt, and the coroutine ends
            // there, so no rows are built for that level-up.
            if (isGuest)
            {
                /// 계정 연동 권유 메세지 
                ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm]
                    .ShowConfirmUI(ConnectAccountCB, GetLoc.Get("계정연동유도_타이틀"), GetLoc.Get("계정연동유도_내용"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
                yield break;
            }
        }
        
        // 신규유저 훈련
        if (currentLevel == 5 || currentLevel == 6)
        {
            // 무한대전
            if (GHGlobal.instance.userInfo.MaxLevel == 5 || GHGlobal.instance.userInfo.MaxLevel == 6)
            {
                // Both the character level and the account MaxLevel must be 5 or 6, and this user
                // must not have run the tutorial yet; for example, a character reaching 6 while
                // MaxLevel is 8 skips it.
                if (isStudyedInfiniteWar == 0)
                {
                    if (GHGlobal.ShowDebugLog)
                    {
                        Debug.Log("MessageStartInfiniteTuto");
                    }
                    // Each tutorial branch sets its own progress step value before the bundle is
                    // made ready and the tutorial object is created.
                    TutorialProcess.SetTutorialProgressStep(10000);
                    yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("TutorialProcess"));
                    // The popup hides itself before the tutorial object is created, and the flag
                    // is saved right away so each user is offered this tutorial once.
                    gameObject.SetActive(false);
                    TG.DontDestroyOnLoad(GHStage.InstantiateSingletonObject("TutorialProcess"));
                    PlayerPrefs.SetInt(String.Format("IsStudyedInfiniteWar{0}", GHGlobal.UserUID), 1);
                    PlayerPrefs.Save();
                    // Ending here means no level-up rows are shown for this level-up.
                    yield break;
                }
            }
        }

        // 신규유저 훈련
        if (currentLevel == 10 || currentLevel == 11)
        {
            if (GHGlobal.instance.userInfo.MaxLevel == 10 || GHGlobal.instance.userInfo.MaxLevel == 11)
            {
                // 아레나 훈련
                if (isStudyedArena == 0)
                {
                    if (GHGlobal.ShowDebugLog)
                    {
                        Debug.Log("MessageStartArena");
                    }
                    TutorialProcess.SetTutorialProgressStep(20000);
                    yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("TutorialProcess"));
                    gameObject.SetActive(false);
                    TG.DontDestroyOnLoad(GHStage.InstantiateSingletonObject("TutorialProcess"));
                    PlayerPrefs.SetInt(String.Format("IsStudyedArena{0}", GHGlobal.UserUID), 1);
                    PlayerPrefs.Save();
                    yield break;
                }
            }
        }

        // 신규유저 훈련
        if (currentLevel == 15 || currentLevel == 16)
        {
            // 레이드
            if (GHGlobal.instance.userInfo.MaxLevel == 15 || GHGlobal.instance.userInfo.MaxLevel == 16)
            {
                if (isStudyedBossRaid == 0)
                {
                    print("MessageStartBossRaid");
                    TutorialProcess.SetTutorialProgressStep(30000);
                    yield return GHGlobal.instance.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("TutorialProcess"));
                    gameObject.SetActive(false);
                    TG.DontDestroyOnLoad(GHStage.InstantiateSingletonObject("TutorialProcess"));
                    PlayerPrefs.SetInt(String.Format("isStudyedBossRaid{0}", GHGlobal.UserUID), 1);
                    PlayerPrefs.Save();

                    // Unlike the other two tutorials, this branch waits until
                    // TutorialProcess.instance is gone and then falls through to build the
                    // level-up list.
                    while (TutorialProcess.instance)
                    {
                        yield return null;
                    }
                }
            }
        }

        // From here on the list UI is built; the template row under MenuMainItemListUI is hidden
        // so that only its clones show.
        SettingPrefabs();
        menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
        m_ItemBox = menuMainItemListUI.transform.FindChild("AnchorCenter/Panel/LevelUpAlarmItem").gameObject;

        m_ItemBoxUIAnchor = menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();

        uIViewport = menuMainItemListUI.FindChild("Camera").GetComponent<UIViewport>();
        itemListParent = menuMainItemListUI.transform.FindChild("AnchorCenter/Panel/LevelUpAlarmItemList");
        m_ItemBox.SetActive(false);

        uIDraggableCamera = menuMainItemListUI.FindChild("Camera").GetComponent<UIDraggableCamera>();
        // The localized title is used as a format string, with the level as argument {0}.
        titleText.text = string.Format(GetLoc.Get("레벨이 되었습니다."), currentLevel);

        // The viewport is clipped to the item-area corners found in SettingPrefabs. The same
        // parent camera lookup feeds both the viewport and the anchor, so rows are placed against
        // the camera they render with.
        uIViewport.topLeft = itemAreaTopLeft;
        uIViewport.bottomRight = itemAreaBottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

        // Registration happens before the rows exist, and CreateItemBox may close the popup at
        // once if nothing qualifies.
        StagePropertie.RegisteUnload(this);
        CreateItemBox();
    }

    /// <summary>
    /// Callback of the account-link prompt: a Yes answer opens the option screen through
    /// OptionGV.instance.Init, and any other answer just lets the dialog close.
    /// </summary>
    void ConnectAccountCB(ConfirmUI.QueryType quaryType)
    {
        if (quaryType == ConfirmUI.QueryType.Yes)
        {
            OptionGV.instance.Init();
        }
    }

    /// <summary>
    /// Waits one frame, then shows a confirm-only dialog whose confirm callback closes the option
    /// screen.
    /// </summary>
    IEnumerator ShowAccountMappingRecommendationMessage()
    {
        yield return null;
        ConfirmUI.ShowOnlyConfirm(OptionGV.instance.OptionGVClose, GetLoc.Get("계정연동권유_타이틀"), GetLoc.Get("계정연동권유IOS_내용"));
    }

    void CreateItemBox()
    {
        Server.ClassType classType = GHGlobal.instance.userInfo.recentLevelUpCharacterType;
        int currentLevel = GHGlobal.classAttributeMap[classType].Level;
        // Rows are built in this order: skills learnable at the new level, then the arena cost
        // gain, then the friend-limit gain. tCount counts the rows that are laid out and picks
        // each row's height slot.
        int tCount = 0;

        foreach (KeyValuePair<int, GlobalData.PlayerSkillAttribute[]> pair in GlobalData.instance.playerDataMap[classType].playerSkillAttributeMap)
        {
            for (int i = 0; i < pair.Value.Length; i++)
            {
                // A skill qualifies when its StudyLv equals the character's level and its
                // StudyStep is non-zero.
                if (pair.Value[i].StudyLv == currentLevel && pair.Value[i].StudyStep != 0)
                {
                    GameObject newItemBox = (GameObject)TG.Instantiate(m_ItemBox);
                    itemBoxs.Add(newItemBox);
                    LevelUpAlarmItem newItem = newItemBox.GetComponent<LevelUpAlarmItem>();
                    // A StudyLv of 100 only logs the name. That clone stays in itemBoxs for
                    // cleanup but is never initialized, positioned or counted.
                    if (pair.Value[i].StudyLv == 100)
                    {
                        if (GHGlobal.ShowDebugLog)
                        {
                            Debug.Log(pair.Value[i].Name);
                        }
                    }
                    else
                    {
                        newItem.Init(pair.Value[i]);
                        newItemBox.transform.parent = itemListParent;

                        // Rows stack downward 100 units apart, so the first sits at y 0 and the
                        // third at y -200.
                        newItemBox.transform.localPosition = new Vector3(0f, -100 * tCount, 0f);

                        newItemBox.transform.localScale = Vector3.one;
                        tCount++;
                    }
                }
            }
        }

        // Arena and friend rows appear only when the account MaxLevel equals the level of the
        // selected player type.
        if (GHGlobal.instance.userInfo.MaxLevel == GHGlobal.classAttributeMap[GHGlobal.SelectPlayerType].Level)
        {
            // The gain is the league cost at the new top level minus the cost one level below. For
            // example, costs of 12 and 10 give a row showing 2, and an equal or lower cost adds no
            // row.
            int arenaCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost
                - GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel - 1].LeagueCost;

            if (arenaCost > 0)
            {
                GameObject newItemBox = (GameObject)TG.Instantiate(m_ItemBox);
                itemBoxs.Add(newItemBox);

                LevelUpAlarmItem newItem = newItemBox.GetComponent<LevelUpAlarmItem>();
                newItem.Init(LevelUpAlarmItem.LevelUpAlarmKind.arenaCost, arenaCost);
                newItemBox.transform.parent = itemListParent;
                newItemBox.transform.localPosition = new Vector3(0f, -100 * tCount, 0f);
                newItemBox.transform.localScale = Vector3.one;

                tCount++;
            }

            if (GHGlobal.instance.userInfo.MaxLevel % 2 == 0) //친구수 올릴수 있는 레벨
            {
                int currentFrienCount = GHGlobal.instance.userInfo.maxHaveFriendCount;
                // At an even MaxLevel the friend limit is 10 plus half the level, for example 14
                // at level 8. LevelUpAlarmItem.Init writes that value into maxHaveFriendCount, so
                // the row shows only the first time the limit reaches it.
                int incresedFriedCount = 10 + GHGlobal.instance.userInfo.MaxLevel / 2;
                if (currentFrienCount != incresedFriedCount)
                {
                    GameObject newItemBox = (GameObject)TG.Instantiate(m_ItemBox);
                    itemBoxs.Add(newItemBox);

                    LevelUpAlarmItem newItem = newItemBox.GetComponent<LevelUpAlarmItem>();
                    newItem.Init(LevelUpAlarmItem.LevelUpAlarmKind.friendcount);
                    newItemBox.transform.parent = itemListParent;
                    newItemBox.transform.localPosition = new Vector3(0f, -100 * tCount, 0f);
                    newItemBox.transform.localScale = Vector3.one;
                    tCount++;
                }
            }
        }

        // The drag camera goes back to its start point before the scroll range is computed from
        // the total list height of 100 per row.
        uIDraggableCamera.transform.position = cameraInitPos.position;
        float height = 100 * tCount;
        ScrollPosition sp = InvenScrollBar.GetComponent<ScrollPosition>();
        sp.SetScrollbarSize(height, InvenScrollBar, itemAreaTopLeft, itemAreaBottomRight);
        sp.InitHeight(itemListParent.position.y, height, uIViewport);

        // Three rows fit without scrolling. With three or fewer, the scroll bar is hidden and each
        // row's UIDragCamera is disabled so the list cannot be dragged.
        if (tCount > 3)
        {
            InvenScrollBar.alpha = 1;
        }
        else
        {
            InvenScrollBar.alpha = 0;
            foreach (GameObject temp in itemBoxs)
            {
                temp.GetComponentInChildren<UIDragCamera>().enabled = false;
            }
        }
        // With no rows the popup closes at once, and the hide runs OnDisable, which destroys any
        // uncounted clones and removes the closer entry.
        if (tCount == 0)
        {
            MessageClose();
        }
    }

    /// <summary>
    /// Switches the menu to the change-character screen and closes the popup.
    /// </summary>
    private void MessageToSkill()
    {
        MenuBtnUI.SetButton(MenuMainCastle.UIType.ChangeCharacter);
        MessageClose();
    }

    private void DestroyBox()
    {
        foreach (GameObject gameObject in itemBoxs)
        {
            // The check skips entries already destroyed elsewhere, which Unity reports as null.
            if (gameObject)
                Destroy(gameObject);
        }

        itemBoxs.Clear();
    }

    private void MessageClose()
    {
        // Hiding triggers OnDisable, so closing also clears the rows and the closer entry.
        gameObject.SetActive(false);
    }
}
