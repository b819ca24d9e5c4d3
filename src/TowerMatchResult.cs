/*
 * Shows the result window for a tower floor. Init finds the child widgets and box prefabs, stores
 * the server result message and starts a coroutine that fills the window. The coroutine waits for
 * any text alert to finish, switches the clear or defeat visuals and buttons by nClearType, writes
 * the floor titles and play time, and then builds the reward icons. Rewards are registered with
 * RewardManager, entries of the same currency are merged, and up to three icon boxes are cloned
 * into the reward slots and tracked in itemBoxList. Each exit destroys those boxes and loads the
 * menu scene, guarded by a shared one-second click delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Boxinterface;
using Server;
using static Server.MsgStruct;

/// <summary>
/// 타워 매치 결과 창
/// </summary>
public class TowerMatchResult : MonoBehaviour
{
	/// <summary>
	/// Set by InitInstance and cleared in OnDestroy; Init does not set it.
	/// </summary>
	public static TowerMatchResult instance;
	private GameObject m_ClearImage = null; //<-성공하면 나오는 이미지.
	private GameObject m_DefeatImage = null; //<-실패하면 나오는 이미지.

	private UILabel m_PlayTime = null; //!< 진행시간.

	private UILabel m_lblClear = null; //!< 클리어 타이틀
	private UILabel m_lblDefeat = null; //!< 클리어 실판 타이틀

	//!< 보상 관련
	private GameObject[] m_ItemObject = new GameObject[3];
	/// <summary>
	/// Holds the same Reward1..3 transforms as m_ItemObject; boxes are parented here, while
	/// m_ItemObject toggles whether a slot is visible.
	/// </summary>
	private UnityEngine.Transform[] m_ItemIcon = new UnityEngine.Transform[3];

	//!< 버튼 관련
	private GameObject m_BtnReplay = null; //<-실패했을 경우 리플레이 하는 버튼.
	private GameObject m_BtnNextFloor = null; //<-성공했을 경우 다음층으로 넘어가는 버튼.
	private GameObject m_UIObj = null; //UI 보여주는거 처리하느라

	/// <summary>
	/// Server result set by Init and read by the coroutine and the reward code; nClearType 0 is a
	/// clear, and 1 or 2 is a failure.
	/// </summary>
	SMESSAGE_RESULT_UNDER_PRISON_CLEAR currentResultInfo;

	private GameObject _SimpleItemBox_General = null;
	private GameObject _ItemBox_General = null;
	private GameObject _GuardianBox_General = null;
	private GameObject _RuneBox_General = null;
	private GameObject _GemBox_General = null;
	/// <summary>
	/// Reward boxes cloned by ShotRewardItemIcon, kept so DestroyItemBoxs can remove them before
	/// the scene changes.
	/// </summary>
	private BetterList<GameObject> itemBoxList = new BetterList<GameObject>();
	/// <summary>
	/// Realtime timestamp before which the leave actions ignore clicks; MessageHome and
	/// BacktoUnderPrisonInfoMenu share it, so one accepted click blocks both for a second.
	/// </summary>
	private float nextEnableTime = 0f;//!< 반복클릭 막기

	/// <summary>
	/// 유니티 스택 초기화 Missing Instance처리.
	/// </summary>
	public void InitInstance()
	{
		instance = this;
	}

	// 창을 닫습니다.
	internal void CloseUI()
	{
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		// 창이 열리는 효과
		GHGlobal.UIScaleTween(this.gameObject);
		// Registers MessageHome as this window's close action, keyed by instance ID so OnDisable
		// removes the same entry.
		GHGlobal.PushUiCloserStack(new GHGlobal.UICloser(gameObject.GetInstanceID()) { closeFn = MessageHome, tr = this.transform });
	}

	private void OnDisable()
	{
		// 창을 닫을 때
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void OnDestroy()
	{
		instance = null;
	}

	private void SettingPrefabs()
	{
		// Keeps the whole UI hidden until ShowUICo has filled it.
		m_UIObj = transform.Find("UI").gameObject;
		m_ClearImage = transform.Find("UI/ClearImage").gameObject;
		m_DefeatImage = transform.Find("UI/DefeatImage").gameObject;
		m_UIObj.SetActive(false);
		// 진행 시간
		m_PlayTime = transform.Find("UI/RecordInfo/lblTime").GetComponent<UILabel>();

		m_ItemObject[0] = transform.Find("UI/RewardInfo/Reward1").gameObject;
		m_ItemObject[1] = transform.Find("UI/RewardInfo/Reward2").gameObject;
		m_ItemObject[2] = transform.Find("UI/RewardInfo/Reward3").gameObject;
		m_ItemIcon[0] = transform.Find("UI/RewardInfo/Reward1");
		m_ItemIcon[1] = transform.Find("UI/RewardInfo/Reward2");
		m_ItemIcon[2] = transform.Find("UI/RewardInfo/Reward3");
		m_lblClear = transform.Find("UI/RewardInfo/lblClear").GetComponent<UILabel>();
		m_lblDefeat = transform.Find("UI/RewardInfo/lblDefeat").GetComponent<UILabel>();
		m_BtnReplay = transform.Find("UI/Buttons/Buttons/Replay").gameObject;
		m_BtnNextFloor = transform.Find("UI/Buttons/Buttons/NextFloor").gameObject;

		// Box prefabs for each reward kind, cloned later by ShotRewardItemIcon;
		// BoxFctoryManager.instance must already exist.
		_SimpleItemBox_General = BoxFctoryManager.instance.GetSimpleItemBox_General();
		_ItemBox_General = BoxFctoryManager.instance.GetItemBox_General();
		_GuardianBox_General = BoxFctoryManager.instance.GetGuardianBox_General();
		_RuneBox_General = BoxFctoryManager.instance.GetRuneBox_General();
		_GemBox_General = BoxFctoryManager.instance.GetGemBox_General();
	}

	public void Init(SMESSAGE_RESULT_UNDER_PRISON_CLEAR _resultData)
	{
		// Order matters: widgets must be found before the coroutine uses them, and the object must
		// be active before StartCoroutine, which Unity cannot run on an inactive object.
		SettingPrefabs();
		currentResultInfo = _resultData;
		gameObject.SetActive(true);
		StartCoroutine(ShowUICo());
	}
	IEnumerator ShowUICo()
	{
		// Checks once per frame until the alert reports itself disabled; with no alert instance,
		// the wait is skipped.
		if (TextAlert.instance)
			while(!TextAlert.instance.GetIsDisable())
				yield return null;

		//승리 메세지 끝나면 팝업 가능상태로 돌림
		if (TowerMatchPause.instance != null)
		{
			TowerMatchPause.instance.SetIsAbleOpenFalse();
		}

		// Values other than 0, 1 and 2 match no case and leave the images and buttons in their
		// current state.
		switch (currentResultInfo.nClearType)
		{
			case 0: //!< 클리어
				{
					m_ClearImage.SetActive(true);
					m_lblClear.gameObject.SetActive(true);
					m_DefeatImage.SetActive(false);
					m_lblDefeat.gameObject.SetActive(false);

					m_BtnReplay.SetActive(false);
					m_BtnNextFloor.SetActive(true);

					for (int i = 0; i < m_ItemIcon.Length; ++i)
					{
						m_ItemIcon[i].gameObject.SetActive(true);
					}

					// A nonzero eidFriend marks a helper. Only on a clear is its use time logged
					// and the borrowed guardian info cleared.
					long helperUID = currentResultInfo.eidFriend;
					if (helperUID != 0) {
												
												GHGlobal.AddLogFriendUseTime(helperUID);
					}
					if (UnderPrisonManager.IsInitInstance)
					{
						UnderPrisonManager.instance.friendGuardianInfo = null;
					}
				}
				break;

			case 1: //!< 사망
			case 2: //!< 시간초과
				{
					m_ClearImage.SetActive(false);
					m_lblClear.gameObject.SetActive(false);
					m_DefeatImage.SetActive(true);
					m_lblDefeat.gameObject.SetActive(true);

					m_BtnReplay.SetActive(true);
					m_BtnNextFloor.SetActive(false);
					for (int i = 0; i < m_ItemIcon.Length; ++i)
					{
						m_ItemIcon[i].gameObject.SetActive(false);
					}
				}
				break;
		}

		// The stage description is a localized format filled with the stage order, then placed in
		// both the clear and the fail titles; only one of the two labels is visible.
		string floorTitle = string.Format(GetLoc.Get(UnderPrisonManager.instance.floorInfo.StageExplanation), UnderPrisonManager.instance.floorInfo.StageOrder);
		m_lblClear.text = string.Format(GetLoc.Get("ViewContentsResultContent_Clear"), floorTitle);
		m_lblDefeat.text = string.Format(GetLoc.Get("ViewContentsResultContent_Fail"), floorTitle);

		// 진행 시간 표시
		float shownTime = StagePlayTime.instance.endPlayTime + 1.0f;
		m_PlayTime.text = ((int)(shownTime / 60)).ToString("00") + ":" + ((int)(shownTime % 60)).ToString("00");


		// Runs after the titles are set, so the no-reward branch in GetItemClient can overwrite
		// the defeat label text.
		ProvideReward();
		m_UIObj.SetActive(true);
	}

	/// <summary>
	/// 보상처리
	/// </summary>
	private void ProvideReward()
	{
		GetItemClient();
	}

	/// <summary>
	/// Destroys every tracked reward box and empties the list.
	/// </summary>
	private void DestroyItemBoxs()
	{
		if (itemBoxList != null)
		{
			for (int i = 0; i < itemBoxList.size; ++i)
			{
				if (itemBoxList[i] != null && itemBoxList[i].gameObject != null)
					Destroy(itemBoxList[i].gameObject);
			}
			itemBoxList.Clear();
		}
	}

		private void ShotRewardItemIcon(int index, REWARD_OBJECT info)
	{
		// Only three slots exist, so rewards past index 2 get no icon.
		if (m_ItemIcon.Length <= index) return;
		if (m_ItemIcon[index] == null) return;

		BoxBasicInfo basicInfo = new BoxBasicInfo(info);
		GameObject ItemBox = null;

		// Each listed type clones its own box prefab. A failed Defalutinit returns early, which
		// leaves the slot hidden and the box out of itemBoxList.
		switch ((REWARD_TYPE)info.nType)
		{
			case REWARD_TYPE.eREWARD_GUARDIAN:		//!< 수호신
				ItemBox = (GameObject)Instantiate(_GuardianBox_General);
				ItemBox.transform.parent = m_ItemIcon[index];
				if (!ItemBox.GetComponent<GuardianBox_General>().Defalutinit(MyGuardianList.SortType.Level, true, basicInfo, GuardianBox_General.BoxGroupType.eStarGroup, 0f))
				{
					return;
				}
				break;
			case REWARD_TYPE.eREWARD_ITEM:		// 장비.
				ItemBox = (GameObject)Instantiate(_ItemBox_General);
				ItemBox.transform.parent = m_ItemIcon[index];
				if (!ItemBox.GetComponent<ItemBox_General>().Defalutinit(basicInfo))
				{
					return;
				}
				break;
			case REWARD_TYPE.eREWARD_RUNE:		// 룬.
				ItemBox = (GameObject)Instantiate(_RuneBox_General);
				ItemBox.transform.parent = m_ItemIcon[index];
				if (!ItemBox.GetComponent<RuneBox_General>().Defalutinit(basicInfo))
				{
					return;
				}
				break;

			case REWARD_TYPE.eREWARD_GEM:
				ItemBox = (GameObject)Instantiate(_GemBox_General);
				ItemBox.transform.parent = m_ItemIcon[index];
				if (!ItemBox.GetComponent<GemBox_General>().Defalutinit(basicInfo))
				{
					return;
				}
				break;

			// Any other type, including the merged currencies, uses the simple box, whose Init
			// reports no success result.
			default:
				ItemBox = (GameObject)Instantiate(_SimpleItemBox_General);
				ItemBox.transform.parent = m_ItemIcon[index];
				ItemBox.GetComponent<SimpleItemBox_General>().Init(basicInfo);
				break;
		}

		// A slot becomes visible only after its box is built; GetItemClient hid all three slots
		// beforehand.
		m_ItemObject[index].SetActive(true);

		if (ItemBox.GetComponent<UIPanel>() != null)
		{
			Destroy(ItemBox.GetComponent<UIPanel>());
		}

		// Assigning transform.parent keeps the world transform, so the local position and scale
		// are reset to seat the box in its slot.
		ItemBox.transform.localPosition = new Vector3(0, 0, -8f);
		ItemBox.transform.localScale = Vector3.one;
		ItemBox.SetActive(true);

		itemBoxList.Add(ItemBox);
	}
	private void GetItemClient()
	{
		// Starts as the player's class but is replaced by each reward's characterType before use.
		ClassType classType = GHGlobal.instance.userInfo.startCharacterClassType;
		List<REWARD_OBJECT> rewardInfos = new List<REWARD_OBJECT>();
		for (int i = 0; i < currentResultInfo.infoRewards.Count; ++i)
		{
			// Each reward is recorded under its own class.
			classType = (ClassType)currentResultInfo.infoRewards[i].characterType;
			rewardInfos.Add(new REWARD_OBJECT(currentResultInfo.infoRewards[i].nType, currentResultInfo.infoRewards[i].eid, currentResultInfo.infoRewards[i].cid, currentResultInfo.infoRewards[i].nAdditionalInfo,
				currentResultInfo.infoRewards[i].iGemLeftStyle, currentResultInfo.infoRewards[i].iGemMidStyle, currentResultInfo.infoRewards[i].iGemRightStyle, currentResultInfo.infoRewards[i].iStyle, //!< 스타일
				currentResultInfo.infoRewards[i].iOptionType1, currentResultInfo.infoRewards[i].iOptionLev1)); //!< 옵션정보
			// rewardInfos[i] is the entry just added, since each iteration adds exactly one.
			if (RewardManager.instance != null)
				RewardManager.instance.AddReceiveItem(rewardInfos[i], classType);
		}

		// Hides all slots so that only those filled by ShotRewardItemIcon show.
		m_ItemObject[0].SetActive(false);
		m_ItemObject[1].SetActive(false);
		m_ItemObject[2].SetActive(false);

		if (rewardInfos.Count <= 0)
		{
			// A clear with no rewards shows the defeat label, reworded with the ReClear text.
			if (currentResultInfo.nClearType == 0)
			{
				m_lblClear.gameObject.SetActive(false);
				m_lblDefeat.gameObject.SetActive(true);
				string floorTitle = string.Format(GetLoc.Get(UnderPrisonManager.instance.floorInfo.StageExplanation), UnderPrisonManager.instance.floorInfo.StageOrder);
				m_lblDefeat.text = string.Format(GetLoc.Get("ViewContentsResultContent_ReClear"), floorTitle);
			}
			return;
		}

		// Currencies are merged before icons are drawn, so they see one entry per currency, and
		// more rewards can fit in the three icon slots.
		OverlapItemsMerge(ref rewardInfos);

		// Indexes follow the merged list, so slot i gets the i-th remaining reward.
		for (int i = 0; i < rewardInfos.Count; ++i)
		{
			ShotRewardItemIcon(i, rewardInfos[i]);
		}
	}

	/// <summary>
	/// Currency types whose duplicates are merged; the array is built on the first call.
	/// </summary>
	REWARD_TYPE[] _MergeIndex = null;
	private void OverlapItemsMerge(ref List<REWARD_OBJECT> rewardInfos)
	{
		if (_MergeIndex == null)
		{
			_MergeIndex = new REWARD_TYPE[]{
                REWARD_TYPE.eREWARD_CRYSTAL
				, REWARD_TYPE.eREWARD_GOLD
				, REWARD_TYPE.eREWARD_MEDAL
				, REWARD_TYPE.eREWARD_HUNTER_POINT
				, REWARD_TYPE.eREWARD_MILEAGE
			};
		}
		System.Predicate<REWARD_OBJECT> bne = null;

		List<REWARD_OBJECT> delList = new List<REWARD_OBJECT>();
		for (int i = 0; i < _MergeIndex.Length; ++i)
		{
			List<REWARD_OBJECT> list = null;
			switch (_MergeIndex[i])
			{
				// Crystal also gathers eREWARD_CRYSTAL_PAY entries, so both kinds merge into one
				// entry.
				case REWARD_TYPE.eREWARD_CRYSTAL:
					if (bne == null)
					{
						bne = delegate(REWARD_OBJECT p)
						{
							return p.nType == (int)REWARD_TYPE.eREWARD_CRYSTAL || p.nType == (int)REWARD_TYPE.eREWARD_CRYSTAL_PAY;
						};
					}
					list = rewardInfos.FindAll(bne);
					break;
				case REWARD_TYPE.eREWARD_CRYSTAL_PAY:
					continue;
				default:
					list = rewardInfos.FindAll(
						delegate(REWARD_OBJECT p)
						{ return p.nType == (int)_MergeIndex[i]; }
					);
					break;
			}

			// Example: three gold entries with nAdditionalInfo of 100, 50 and 30 leave the last
			// one at 180 and queue the first two for removal; a single entry is left alone.
			if (list != null && list.Count > 1)
			{
				for (int j = 0; j < list.Count; ++j)
				{
					if (j != list.Count - 1)
					{
						list[list.Count - 1].nAdditionalInfo += list[j].nAdditionalInfo;
						delList.Add(list[j]);
					}
				}
			}
		}

		// Removal waits until all types are scanned, so FindAll never runs on a list that is being
		// changed.
		for (int j = 0; j < delList.Count; ++j)
		{
			rewardInfos.Remove(delList[j]);
		}
	}

	/// <summary>
	/// 지하감옥 정보 메뉴로 돌아가기
	/// </summary>
	private void BacktoUnderPrisonInfoMenu()
	{
		// Ignores clicks within one second of the last accepted one; realtimeSinceStartup keeps
		// the delay the same whatever the time scale is.
		if (nextEnableTime > Time.realtimeSinceStartup)
			return;
		nextEnableTime = Time.realtimeSinceStartup + 1.0f;

		DestroyItemBoxs();

		gameObject.SetActive(false);
		// Tells the menu scene which top menu to open after it loads.
		MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.UnderPrison;
		SceneLoader.LoadScene(StageKind.MenuMain);
	}

	/// <summary>
	/// 메인메뉴로
	/// </summary>
	private void MessageHome()
	{
		if (nextEnableTime > Time.realtimeSinceStartup)
			return;
		nextEnableTime = Time.realtimeSinceStartup + 1.0f;

		DestroyItemBoxs();
		gameObject.SetActive(false);
		// Unlike BacktoUnderPrisonInfoMenu, this opens the main menu; it is also the close action
		// registered in OnEnable.
		MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MainMenu;
		SceneLoader.LoadScene(StageKind.MenuMain);
	}

	private void MessageNextFloor()
	{
		// Both next floor and replay return to the info menu; neither starts a floor here.
		BacktoUnderPrisonInfoMenu();
	}

	/// <summary>
	/// Replay 버튼 눌렀을 경우
	/// </summary>
	private void MessageReplay()
	{
		BacktoUnderPrisonInfoMenu();
	}
}
