using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Server;
using static Definition;

/// <summary>
/// 내가 만드는 페이지.
/// 크루세이드 결과 UI.
/// </summary>
/// <seealso cref="UnityEngine.MonoBehaviour" />
public class CrusaderMatchResultUI : MonoBehaviour
{
    /// <summary>
    /// The instance
    /// </summary>
    public static CrusaderMatchResultUI instance = null;
    /// <summary>
    /// The m_ crusader match result UI
    /// </summary>
    public GameObject m_CrusaderMatchResultUI;
    /// <summary>
    /// The match mode manager
    /// </summary>
    MatchModeManager matchModeManager;
    /// <summary>
    /// The match result mesh
    /// </summary>
    UITexture matchResultMesh;
    /// <summary>
    /// The stage UI root
    /// </summary>
    Transform stageUIRoot;
    /// <summary>
    /// The item my team list
    /// </summary>
    Transform itemMyTeamList;
    /// <summary>
    /// The item reward list
    /// </summary>
    Transform itemRewardList;
    /// <summary>
    /// The round num
    /// </summary>
    UILabel roundNum;
    /// <summary>
    /// The no reward text
    /// </summary>
    TextMesh noRewardText;
    /// <summary>
    /// The m_ item box
    /// </summary>
    GameObject m_ItemBox;
    /// <summary>
    /// The m_ guardian box
    /// </summary>
    GameObject m_GuardianBox;
    /// <summary>
    /// The m_ guardian item boxs
    /// </summary>
    List<GameObject> m_GuardianItemBoxs = new List<GameObject>();
    /// <summary>
    /// The m_ reward item boxs
    /// </summary>
    List<GameObject> m_RewardItemBoxs = new List<GameObject>();
    /// <summary>
    /// The item boxs
    /// </summary>
    static List<GameObject> itemBoxs;
    /// <summary>
    /// The is popup
    /// </summary>
    public bool isPopup = false;
    /// <summary>
    /// The send match result
    /// </summary>
    public bool sendMatchResult = false;
    /// <summary>
    /// The match result
    /// </summary>
    public bool matchResult = false;
    /// <summary>
    /// The get rewards
    /// </summary>
    List<REWARD_OBJECT> getRewards = new List<REWARD_OBJECT>();
    /// <summary>
    /// The is setting prefabs
    /// </summary>
    bool isSettingPrefabs = false;

    /// <summary>
    /// Called when [enable].
    /// </summary>
    void OnEnable()
    {
        // Registers MessageClose on the shared UI closer stack under this object's instance ID, so
        // a global close action can dismiss the result screen; OnDisable removes the same ID.
        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = MessageClose;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }

    /// <summary>
    /// Called when [disable].
    /// </summary>
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    /// <summary>
    /// Called when [destroy].
    /// </summary>
    void OnDestroy()
    {
        // Only the static itemBoxs list is destroyed here; m_GuardianItemBoxs and m_RewardItemBoxs
        // are never destroyed in this class.
        DestroyItemBox();

        // Clears the static instance only if it still points at this component, so a newer
        // instance registered through InitInstance is not wiped out.
        if (instance == this)
        {
            instance = null;
        }

        if (itemBoxs != null)
        {
            itemBoxs.Clear();
            itemBoxs = null;
        }
    }

    /// <summary>
    /// Destroys the item box.
    /// </summary>
    static void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            //내 파티원
            foreach (GameObject item in itemBoxs)
            {
                Destroy(item);
            }

            itemBoxs.Clear();
        }
    }

    /// <summary>
    /// Initializes the instance.
    /// </summary>
    public void InitInstance()
    {
        instance = this;
    }

    /// <summary>
    /// Settings the prefabs.
    /// </summary>
    void SettingPrefabs()
    {
        // Lookups run once per component, guarded by isSettingPrefabs, and need StageUIRoot and
        // the named children to exist; Find returning null would throw here.
        stageUIRoot = GameObject.Find("StageUIRoot").transform;

        // GuardianBox_General and SimpleItemBox_General are templates that get cloned for each
        // team and reward slot.
        m_GuardianBox = stageUIRoot.FindChild("Camera/NoneStaticPanel/ItemBoxAnchor/GuardianBox_General").gameObject;
        m_ItemBox = stageUIRoot.FindChild("Camera/NoneStaticPanel/ItemBoxAnchor/SimpleItemBox_General").gameObject;

        //result
        matchResultMesh = transform.FindChild("UI/SpriteMatchResultTitle").GetComponent<UITexture>();

        roundNum = transform.FindChild("UI/RoundNum").GetComponent<UILabel>();

        //Tip 쪽
        noRewardText = transform.FindChild("UI/Reward/Text_").GetComponent<TextMesh>();

        itemMyTeamList = transform.FindChild("UI/ItemMyTeamList").transform;
        itemRewardList = transform.FindChild("UI/Reward/ItemRewardList").transform;

        SceneStart();
    }

    /// <summary>
    /// Scenes the start.
    /// </summary>
    void SceneStart()
    {
        m_CrusaderMatchResultUI.SetActive(false);
    }

    /// <summary>
    /// Crusaders the match result open.
    /// </summary>
    /// <param name="result">if set to <c>true</c> [result].</param>
    /// <param name="_rewardObjects">The reward objects.</param>
    public void CrusaderMatchResultOpen(bool result, List<REWARD_OBJECT> _rewardObjects)
    {
        // isPopup blocks a second open until SetFirstInit resets it on close, so repeated result
        // events cannot stack duplicate boxes.
        if (isPopup)
        {
            return;
        }

        isPopup = true;

        if (ChattingUI.instance)
        {
            ChattingUI.instance.MessageChattingBoxOff();
        }

        //내 캐릭 정보...
        if (isSettingPrefabs == false)
        {
            // Prefab lookup must come before CreateBettleFormationBox and CreateClearRewardBox,
            // which parent clones under itemMyTeamList and itemRewardList.
            SettingPrefabs();
            isSettingPrefabs = true;
        }

        matchModeManager = MatchModeManager.instance;

        // Boxes are built before the coroutine runs, so they already exist when the panel is
        // activated after the slow motion.
        CreateBettleFormationBox(CrusaderModeManager.instance._GuardianBattleInfos);

        if (result)
        {
            //클리어 보상 박스 생성
            noRewardText.gameObject.SetActive(false);
            // Rewards are only granted and shown on a win; on a loss the coroutine shows the
            // no-reward text instead.
            CreateClearRewardBox(_rewardObjects);
        }

        // Runs on GHGlobal.instance rather than this component, presumably so the coroutine is not
        // tied to this object's active state.
        GHGlobal.instance.StartCoroutine(CrusaderMatchResultOpenCo(result));
    }

    /// <summary>
    /// Creates the bettle formation box.
    /// </summary>
    void CreateBettleFormationBox(List<CRUSADE_GUARDIAN> _battleGuardianInfos)
    {
        //내선택 배틀 진형..
        for (int i = 0; i < MatchModeManager.instance.myGuardians.Count; i++)
        {
            // At most five team boxes are shown, in one row 90 units apart; index i must also be
            // valid in _battleGuardianInfos.
            if (i >= 5) { break; }

            GameObject _originalGuardianItem;
            _originalGuardianItem = (GameObject)TG.Instantiate(m_GuardianBox);
            Boxinterface.BoxBasicInfo _basicInfo;
            _basicInfo = new Boxinterface.BoxBasicInfo();
            _basicInfo.ItemEID = _battleGuardianInfos[i].eid;
            _basicInfo.ItemCID = _battleGuardianInfos[i].cid;
            _basicInfo.nType = (int)REWARD_TYPE.eREWARD_GUARDIAN;
            _basicInfo.nCount = 0;
            _basicInfo.cbOnClickFn = null;
            _basicInfo.cbOnPressFn = null;
            _basicInfo.IsOnBecame = false;
            _basicInfo.IsScroll = false;

            GuardianBox_General _itemBoxGame = _originalGuardianItem.GetComponent<GuardianBox_General>();
            Client.GuardianInfo _guardianInfo = new Client.GuardianInfo(_battleGuardianInfos[i].eid, _battleGuardianInfos[i].cid, _battleGuardianInfos[i].nLev, _battleGuardianInfos[i].nSkillLev, _battleGuardianInfos[i].nAwakeLev);

            // HP as a percentage of max, e.g. 300 of 1200 gives 25; HpMax of 0 gives NaN or
            // infinity instead of throwing, because the division is done in float.
            float _myCurrentHp = ((float)MatchModeManager.instance.myGuardians[i].HitPoint / MatchModeManager.instance.myGuardians[i].HpMax) * 100.0f;

            // Writes the percentage back into the shared CrusaderModeManager guardian info, not
            // just the display.
            _battleGuardianInfos[i].hp = _myCurrentHp;
            //세팅..
            _itemBoxGame.init(_guardianInfo, MyGuardianList.SortType.None, true, _basicInfo, GuardianBox_General.BoxGroupType.eHPGroup, _battleGuardianInfos[i].hp);

            _originalGuardianItem.transform.parent = itemMyTeamList;
            _originalGuardianItem.transform.localPosition = new Vector3(90 * (i % 5), 0, 0);
            _originalGuardianItem.transform.localScale = new Vector3(1f, 1f, 1f);
            _originalGuardianItem.SetActive(true);

            m_GuardianItemBoxs.Add(_originalGuardianItem);
        }
    }

    /// <summary>
    /// Crusaders the match result open co.
    /// </summary>
    /// <param name="result">if set to <c>true</c> [result].</param>
    /// <returns></returns>
    IEnumerator CrusaderMatchResultOpenCo(bool result)
    {
        // Marks crusade as the cleared mode and clears the arena and guild war flags, so only one
        // mode's clear flag is set.
        GHGlobal.instance.isArenaMatchClear = false;
        GHGlobal.instance.isCrusaderMatchClear = true;
        GHGlobal.instance.isGuildWarMatchClear = false;

        GHStage.IsFight = false;

        if (result == false)
        {
            // On defeat the player's guardians are killed before the result screen shows.
            MatchModeManager.instance.DieMyGuardian();
        }

        matchResult = result;

        matchModeManager.StopTimer();

        if (GHGlobal.ShowDebugLog) Debug.Log("슬로우모션 시작");

        // Slow motion starts at 0.1 for 0.2 seconds of scaled wait, then rises by 0.04 per frame.
        GHGlobal.TimeScale = 0.1f;
        yield return new WaitForSeconds(0.2f);

        // Time.time counts from app start, so after the first second this loop never runs and time
        // snaps straight back to 1.
        while (Time.time < 1.0f)
        {
            GHGlobal.TimeScale += 0.04f;
            if (GHGlobal.ShowDebugLog) Debug.Log("GHGlobal.TimeScale=" + GHGlobal.TimeScale);
            yield return null;
        }
        // Forces the scale back to exactly 1, since the stepping can overshoot or be skipped.
        GHGlobal.TimeScale = 1.0f;

        if (Player.SelectPlayer != null)
        {
            Player.SelectPlayer.enabled = false;

            if (Player.SelectPlayer.moveControll != null)
            {
                Player.SelectPlayer.moveControll.enabled = false;
            }
        }

        if (result)
        {
            matchResultMesh.mainTexture = TG.GetIcon("textVictory");
            // Texture scale differs per title so each word keeps its aspect: 347x64 for victory,
            // 240x64 for defeat.
            matchResultMesh.transform.localScale = new Vector3(347, 64, 1);
            noRewardText.gameObject.SetActive(false);
        }
        else
        {
            matchResultMesh.mainTexture = TG.GetIcon("textDefeat");
            matchResultMesh.transform.localScale = new Vector3(240, 64, 1);
            noRewardText.gameObject.SetActive(true);
            noRewardText.text = GetLoc.Get("_NoReward");
        }

        // Shows round as "Round 7" with no zero padding, unlike the reward panel's lookup key.
        roundNum.text = string.Format("Round {0}", CrusaderModeManager.instance._nRound);

        HUDController.instance.Hide();

        // Registers this component with the stage unload list, with false as its second argument.
        StagePropertie.RegisteUnload(this, false);

        //컨펌 창 닫기
        ConfirmUI.AllConfirmClose();

        //UI 이미지 그대로 오픈..
        m_CrusaderMatchResultUI.SetActive(true);
        // The panel is activated first so the Animation on this object plays on visible UI.
        gameObject.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Messages the close.
    /// </summary>
    void MessageClose()
    {
        // Hides enemy guardian icons before leaving; skipped when no MatchModeManager exists.
        if (MatchModeManager.instance != null)
        {
            MatchModeManager.instance.OpenNCloseEnemyGuardianIcons(false);
        }

        //크루 세이드 끝나고 우리편 자동 포지션으로 변경..
        SetFirstInit();
        roundNum.text = string.Empty;
        noRewardText.text = string.Empty;

        gameObject.SetActive(false);

        // Closing always returns to the main menu scene, whatever the result was.
        SceneLoader.LoadScene(StageKind.MenuMain);
    }

    /// <summary>
    /// Sets the first initialize.
    /// </summary>
    void SetFirstInit()
    {
        if (GHStage.instance != null)
        {
            // Resets the first helper guardian's parent position to the origin; index 0 must exist
            // in helperGuardians or this throws.
            if ((GHStage.instance.helperGuardians[0] != null) && (GHStage.instance.helperGuardians[0].transform.parent != null))
            {
                GHStage.instance.helperGuardians[0].transform.parent.localPosition = new Vector3(0, 0, 0);
            }
        }

        // Resetting isPopup and sendMatchResult lets the next match open the result screen and
        // send its result again.
        isPopup = false;

        if (FightTime.instance != null)
        {
            FightTime.instance.SetFirstInit();
        }

        sendMatchResult = false;
    }

    /// <summary>
    /// Creates the clear reward box.
    /// </summary>
    void CreateClearRewardBox(List<REWARD_OBJECT> _rewardObjects)
    {
        // Clears the previous list, then takes the caller's list by reference, so later changes by
        // the caller show up here.
        getRewards.Clear();
        getRewards = _rewardObjects;

        for (int i = 0; i < getRewards.Count; ++i)
        {
            REWARD_OBJECT AddRewardItem = getRewards[i];
            // Each reward is added to RewardManager as it is displayed, keyed to the user's
            // starting class.
            RewardManager.instance.AddReceiveItem(AddRewardItem, GHGlobal.instance.userInfo.startCharacterClassType);

            GameObject _originalRewardItem;
            _originalRewardItem = (GameObject)TG.Instantiate(m_ItemBox);
            Boxinterface.BoxBasicInfo _basicInfo;
            _basicInfo = new Boxinterface.BoxBasicInfo();
            _basicInfo.ItemEID = getRewards[i].eid;
            _basicInfo.ItemCID = getRewards[i].cid;
            _basicInfo.nType = getRewards[i].nType;
            _basicInfo.nCount = getRewards[i].nAdditionalInfo;
            _basicInfo.cbOnClickFn = null;
            _basicInfo.cbOnPressFn = null;
            _basicInfo.IsOnBecame = false;
            _basicInfo.IsScroll = false;

            SimpleItemBox_General _itemBoxGame = _originalRewardItem.GetComponent<SimpleItemBox_General>();
            // Five boxes per row, 90 units across and 78 down; e.g. index 7 sits at (180, -78).
            int row = i / 5;
            _originalRewardItem.transform.parent = itemRewardList;
            _originalRewardItem.transform.localPosition = new Vector3(90 * (i % 5), -78 * row, 0);
            _originalRewardItem.transform.localScale = new Vector3(.8f, .8f, .8f);
            _originalRewardItem.SetActive(true);

            _itemBoxGame.Init(_basicInfo);

            m_RewardItemBoxs.Add(_originalRewardItem);

        }
    }
}
