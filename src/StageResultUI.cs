using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Client;
using Server;
using static Server.MsgStruct;

/// <summary>
/// Stage-clear result screen of the stage scene. When the last boss dies ShowUI rates the play
/// (rank), sends the stage clear request and shows the reward boxes; the server's answer fills
/// the first box (dropItemID), the bonus items shown in the boxes not picked, and the paid second
/// box (dropSecondID). After the first pick the player may buy the second box for crystals;
/// isOnMenuButton turns true once the screen can move on. Its labels show the gold, the exp gained,
/// the level reached and the guardians collected.
/// </summary>
public class StageResultUI : MonoBehaviour
{
	public static StageResultUI instance;

	// 보상 상자 선택 (0 = 첫 선택, 1 = 유료 두번째 선택)
	public int selectBoxIndex;
	public bool isActiveSecondBox;

	// 첫번째 상자 보상
	public int dropItemID;
	public long rewardItemValue;
	public GemInventorySlotData firstDropGem;
	public InventorySlotData firstDropItem;

	// 두번째(유료) 상자 보상
	public int dropSecondID;
	public GemInventorySlotData secondDropGem;
	public InventorySlotData secondDropItem;
	public int cashStageRewardItemID;
	public long cashStageRewardItemValue;

	public int BossRaidEidDiscovered;
	public bool IsOpendRaidWindow;
	public bool EnableSelectMapBtn = true;
	public bool isOnMenuButton;

	public int rankNumber;
	public int playTime;

	// 결과창이 떠 있는 동안 true; 다음 스테이지 시작 때 StagePropertie가 false로 돌린다.
	public bool IsLiveStageReustUI;
	private bool isAllClear;
	private float dropSecondExpendValue;
	private ITEM.CLASS[] bonusItems;
	private int[] getGuardianIDs;
	private int gainedExp;
	private bool raiseLevel;
	private GlobalData.PlayerAttribute endLevelPlayerAttribute;
	private CHARACTER.ENTITY_STAMINA cashRewardCharacter;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public bool GetResultPanelLive()
	{
		return IsLiveStageReustUI && gameObject.activeInHierarchy;
	}

	public void InitValue()
	{
		selectBoxIndex = 0;
		isActiveSecondBox = false;
		isOnMenuButton = false;
		IsOpendRaidWindow = false;
	}

	/// <summary>
	/// Called when the last boss dies. Ends the fight, rates the play, sends the clear request once
	/// (GHStage and ServerMessage guard against a second send) and shows the reward boxes.
	/// </summary>
	public void ShowUI(bool allClear)
	{
		if (IsLiveStageReustUI)
			return;

		IsLiveStageReustUI = true;
		isAllClear = allClear;
		InitValue();

		if (GHStage.instance != null)
		{
			GHStage.instance.IsStageClear = true;
			GHStage.instance.StageClear();
		}

		// Play time as the stage timer counts it: since the level loaded, less one second.
		playTime = (int)(Time.timeSinceLevelLoad - 1f);
		rankNumber = calculateResult();

		SendStageClearRequest();
		transform.Find("Gold").GetComponent<UILabel>().text = GHStage.StageEarnedGold().ToString();

		gameObject.SetActive(true);
		if (StageRewardButton.stageRewardButtons != null)
		{
			StageRewardButton.StartSpriteAnimation(transform.localPosition);
		}
	}

	/// <summary>
	/// The clear request: gold (picked up plus the rank bonus), stage, rank, quests achieved
	/// (bit i for the stage's quest i), the all-clear crystals, the helper, the exp gained and
	/// the guardians collected.
	/// </summary>
	void SendStageClearRequest()
	{
		GHStage stage = GHStage.instance;
		if (stage == null || ServerMessage.instance == null)
			return;

		SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO req = new SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO();
		req.nGold = GHStage.StageEarnedGold();
		req.nStageID = stage.stageID;
		req.sRank = (short)rankNumber;

		GlobalData.DungeonAttribute dungeon = stage.dungeonAttribute;
		if (dungeon != null)
		{
			req.sDungeonType = (short)dungeon.DungeonType;
			req.sQuestInfo = (short)GetQuestInfoFlags(dungeon);
			req.sFreeCrystal = (short)(isAllClear ? dungeon.AllClearCrystal : 0);
		}

		GHGlobal gHGlobal = GHGlobal.instance;
		if (gHGlobal != null)
		{
			req.eidHelper = gHGlobal.HelperUserInfo == null ? 0 : gHGlobal.HelperUserInfo.friendUID;
			req.getExp = (int)stage.getExp[(int)gHGlobal.userInfo.startCharacterClassType];
		}

		if (stage.getGuardianID != null)
		{
			foreach (KeyValuePair<int, int> guardian in stage.getGuardianID)
			{
				req.guardianKinds.Add(new GUARDIAN_KIND(guardian.Key, (short)guardian.Value));
			}
		}

		// Day dungeons (the Event dungeon type) get their own result handling.
		bool isDayDungeon = dungeon != null && dungeon.DungeonType == DungeonType.Event;
		ServerMessage.instance.SendStageClearRequest(req, Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO,
			isDayDungeon ? (ServerMessage.CallBackFn)ServerMessage.instance.OnReceiveStageDayDungeonClearResult : ServerMessage.instance.OnReceiveStageClearResult);
	}

	int GetQuestInfoFlags(GlobalData.DungeonAttribute dungeon)
	{
		if (dungeon.questInfos == null)
			return 0;

		int flags = 0;
		for (int i = 0; i < dungeon.questInfos.Count; ++i)
		{
			DungeonQuestInfo quest = dungeon.questInfos[i];
			bool clear = false;
			switch (quest.questType)
			{
				case DungeonQuestType.Attacked:
					clear = GHStage.playerAttackedNumber <= quest.questValue;
					break;
				case DungeonQuestType.LimitTime:
					clear = playTime <= quest.questValue;
					break;
				case DungeonQuestType.MaxCombo:
					clear = GHStage.MaxComboCount >= quest.questValue;
					break;
				case DungeonQuestType.ClearRank:
					clear = rankNumber >= quest.questValue;
					break;
				case DungeonQuestType.SurviveGuardian:
					clear = GHStage.helperDieCount == 0;
					break;
			}
			if (clear)
				flags |= 1 << i;
		}
		return flags;
	}

	/// <summary>
	/// Rates the play against the stage's standards: time, combo, times attacked and skill damage
	/// each give up to 25 points. The rank whose score range holds the total gives the rank
	/// number (S = 6 ... E = 1, as StringConverter.IntRankToString reads it) and the rank's gold
	/// bonus (GiftGold times bonusGoldRate) that GHStage adds to the earned gold.
	/// </summary>
	public int calculateResult()
	{
		GHStage.rankMuliplyGiftGold = 0;
		if (GHStage.instance == null || GHStage.instance.dungeonAttribute == null || GlobalData.instance == null)
			return 0;

		GlobalData.DungeonAttribute dungeon = GHStage.instance.dungeonAttribute;
		float score = 0;
		score += 25f * LowerIsBetter(playTime, dungeon.StandardTime);
		score += 25f * HigherIsBetter(GHStage.MaxComboCount, dungeon.StandardCombo);
		score += 25f * LowerIsBetter(GHStage.playerAttackedNumber, dungeon.StandardDamage);
		score += 25f * HigherIsBetter(GHStage.sumSkillDamage, dungeon.StandardTechnical);
		int totalScore = (int)score;

		string[] rankNames = { "E", "D", "C", "B", "A", "S" };
		for (int i = rankNames.Length - 1; i >= 0; --i)
		{
			GlobalData.StageRankAttribute rank;
			if (!GlobalData.instance.stageRankAttributeMap.TryGetValue(rankNames[i], out rank))
				continue;
			if (rank.scoreMin <= totalScore && totalScore <= rank.scoreMax)
			{
				GHStage.rankMuliplyGiftGold = (int)(dungeon.GiftGold * rank.bonusGoldRate);
				return i + 1;
			}
		}
		return 1;
	}

	static float LowerIsBetter(float value, float standard)
	{
		if (standard <= 0 || value <= standard)
			return 1f;
		return standard / value;
	}

	static float HigherIsBetter(float value, float standard)
	{
		if (standard <= 0 || value >= standard)
			return 1f;
		return value / standard;
	}

	public void SetDropSecondExpendValue(float value)
	{
		dropSecondExpendValue = value;
	}

	public void SetBonusItem(ITEM.CLASS[] items)
	{
		bonusItems = items;
	}

	/// <summary>
	/// The guardians collected in the stage (the clear reply's), by name on the result.
	/// </summary>
	public void SetGetGuardianIDs(int[] guardianIDs)
	{
		getGuardianIDs = guardianIDs;
		List<string> names = new List<string>(guardianIDs.Length);
		foreach (int guardianID in guardianIDs)
		{
			GlobalData.MonsterAttribute monster = GlobalData.GetMonsterAttributeByGuardianID(guardianID);
			if (monster != null)
				names.Add(GetLoc.Get(monster.Name));
		}
		transform.Find("GetGuardians").GetComponent<UILabel>().text = string.Join(", ", names.ToArray());
	}

	public void SetExpUI(int totalGainedExp, bool isRaiseLevel, GlobalData.PlayerAttribute playerAttribute)
	{
		gainedExp = totalGainedExp;
		raiseLevel = isRaiseLevel;
		endLevelPlayerAttribute = playerAttribute;
		transform.Find("Exp").GetComponent<UILabel>().text = string.Format("+{0}", gainedExp);
		transform.Find("Level").GetComponent<UILabel>().text = string.Format("Lv {0}", playerAttribute.Lv);
	}

	/// <summary>
	/// The clear result has arrived: the boxes can be opened from now on.
	/// </summary>
	public void OnReceiveStageClearResult()
	{
		if (StageRewardButton.stageRewardButtons == null)
			return;

		for (int i = 0; i < StageRewardButton.stageRewardButtons.size; i++)
		{
			StageRewardButton button = StageRewardButton.stageRewardButtons[i];
			if (button != null)
				button.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Day dungeon clear: takes the bonus items and the two boxes' items (the first box's from sItem[0],
	/// the paid box's from cItemCashReward, as the stage path builds them), and opens the screen if the
	/// clear did not already.
	/// </summary>
	public void DayDungeonResultAnimation(SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO msgResult)
	{
		SetBonusItem(msgResult.sBounsItem);
		ITEM.ENTITY first = msgResult.sItem[0];
		if (GlobalData.instance.gemAttributesMap.ContainsKey(first.cid))
			firstDropGem = new GemInventorySlotData(GlobalData.instance.gemAttributesMap[first.cid], first.cid, first.iGemLeftStyle, first.iGemMidStyle, first.iGemRightStyle, first.eid);
		else if (GlobalData.instance.itemAttributesMap.ContainsKey(first.cid))
			firstDropItem = new InventorySlotData(GlobalData.instance.itemAttributesMap[first.cid], 1, 0, first.eid, first.iGemLeftStyle, first.iGemMidStyle, first.iGemRightStyle, 0, 0, 0);
		ITEM.CLASS second = msgResult.cItemCashReward;
		if (GlobalData.instance.gemAttributesMap.ContainsKey(second.cid))
			secondDropGem = new GemInventorySlotData(GlobalData.instance.gemAttributesMap[second.cid], second.cid, second.iGemLeftStyle, second.iGemMidStyle, second.iGemRightStyle, 0);
		else if (GlobalData.instance.itemAttributesMap.ContainsKey(second.cid))
			secondDropItem = new InventorySlotData(GlobalData.instance.itemAttributesMap[second.cid], 1, 0, 0, second.iGemLeftStyle, second.iGemMidStyle, second.iGemRightStyle, 0, 0, 0);
		if (IsLiveStageReustUI)
			return;

		IsLiveStageReustUI = true;
		gameObject.SetActive(true);
		if (StageRewardButton.stageRewardButtons != null)
		{
			StageRewardButton.StartSpriteAnimation(transform.localPosition);
		}
	}

	/// <summary>
	/// After a pick, the boxes not picked show the bonus items, greyed out.
	/// </summary>
	public void SetUnselectButton()
	{
		if (StageRewardButton.stageRewardButtons == null || bonusItems == null)
			return;

		int bonusIndex = 0;
		for (int i = 0; i < StageRewardButton.stageRewardButtons.size && bonusIndex < bonusItems.Length; i++)
		{
			StageRewardButton button = StageRewardButton.stageRewardButtons[i];
			if (button == null || button == StageRewardButton.SelectedItemButton || button.isOpenedBox)
				continue;

			ITEM.CLASS item = bonusItems[bonusIndex++];
			if (item == null || item.cid == 0)
				continue;

			GemInventorySlotData gem = null;
			InventorySlotData inventory = null;
			if (GlobalData.instance.gemAttributesMap.ContainsKey(item.cid))
				gem = new GemInventorySlotData(GlobalData.instance.gemAttributesMap[item.cid], item.cid, item.iGemLeftStyle, item.iGemMidStyle, item.iGemRightStyle, 0);
			else if (GlobalData.instance.itemAttributesMap.ContainsKey(item.cid))
				inventory = new InventorySlotData(GlobalData.instance.itemAttributesMap[item.cid], 1, 0, 0, item.iGemLeftStyle, item.iGemMidStyle, item.iGemRightStyle, 0, 0, 0);
			else
				continue;

			button.ShowNoneSelectedItem(item.cid, item.nCount, gem, inventory);
		}
	}

	/// <summary>
	/// Offers the paid second box. It costs the stage's BonusItemBoxCost in crystals; on a
	/// successful purchase the second pick opens (isActiveSecondBox).
	/// </summary>
	public void ShowBonusItemSelectButton()
	{
		GlobalData.DungeonAttribute dungeon = GHStage.instance != null ? GHStage.instance.dungeonAttribute : null;
		if (dungeon == null || dropSecondID == 0)
			return;

		int cost = dungeon.BonusItemBoxCost;
		ConfirmUI.ShowDefaultConfirm(queryType =>
		{
			if (queryType != ConfirmUI.QueryType.Yes)
				return;

			if (GHGlobal.instance.UserCrystal < cost)
			{
				ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("크리스탈 부족"), GetLoc.Get("크리스탈부족안내"));
				return;
			}

			ServerMessage.instance.SelectCashStageRewardBox(GHStage.instance.stageID, Definition.Protocol.CGNETMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM, OnReceiveCashReward);
		}, GetLoc.Get("크리스탈"), string.Format("{0} {1}", cost, GetLoc.Get("크리스탈")));
	}

	void OnReceiveCashReward(byte[] data)
	{
		SMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM msg = new SMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM(data);
		if (msg.nResult != 1)
			return;

		GlobalData.DungeonAttribute dungeon = GHStage.instance != null ? GHStage.instance.dungeonAttribute : null;
		if (dungeon != null)
			GHGlobal.instance.UserCrystal -= dungeon.BonusItemBoxCost;

		cashStageRewardItemID = msg.eItem.cid;
		cashStageRewardItemValue = msg.eItem.nCount;
		cashRewardCharacter = msg.eCharcter;
		// The bought item goes into the inventory as the clear's drops do (ServerMessage.StageClear.cs).
		RewardManager.instance.AddReceiveItem(new REWARD_OBJECT_SERVER { nType = (int)REWARD_TYPE.eREWARD_ITEM, eid = msg.eItem.eid, cid = msg.eItem.cid, nAdditionalInfo = msg.eItem.nCount, characterType = msg.eCharcter.cid });
		isActiveSecondBox = true;
	}

	public CHARACTER.ENTITY_STAMINA GetCashStageRewardCharacterLevelUpStamina()
	{
		return cashRewardCharacter;
	}

	/// <summary>
	/// The screen may move on. A level that opens new content (GHGlobal.LevelUp) refuses the stage
	/// list, so the player goes home to it; the next stage's result offers the list again.
	/// </summary>
	public void EnableNextStepButton()
	{
		isOnMenuButton = true;
		transform.Find("BtnSelectMap").GetComponent<Collider>().enabled = EnableSelectMapBtn;
		if (!EnableSelectMapBtn)
			StagePropertie.OnUnLoadExcuteOnlyOnce.Add(EnableSelectMap);
	}

	void EnableSelectMap()
	{
		EnableSelectMapBtn = true;
		transform.Find("BtnSelectMap").GetComponent<Collider>().enabled = true;
	}

	public IEnumerator NextCo()
	{
		yield return null;
		EnableNextStepButton();
	}

	/// <summary>
	/// Opens the helper selection for the same stage, which starts it again.
	/// </summary>
	public void ShowReGameWindow()
	{
		if (SelectHelperWindow.instance != null && GHStage.instance != null)
		{
			SelectHelperWindow.instance.ShowHelperList(GHStage.instance.stageID);
		}
	}
}
