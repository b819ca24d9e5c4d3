/*
 * Fills one main-quest row: title, step stars, progress bar or reward button or completed state,
 * and reward preview. It also handles claiming the reward. QuestInit caches child references once
 * through SettingPrefabs, reads the player's quest data and the static attribute for the id, and
 * picks a display state from the progress value, where -2 marks a completed quest.
 * MessageGetReward is throttled to once per second and sends the completion request.
 * QuestCompleteCB applies the reward to local totals, advances or finishes the step group, and
 * opens a reward window whose close refreshes the quest UI.
 */
using UnityEngine;
using System.Collections;
using System;
using Client;
using System.Collections.Generic;

public class QuestInfoUi : MonoBehaviour
{

	/// <summary>
	/// The six slots are filled by SettingPrefabs from AchievementIcon1 to AchievementIcon6.
	/// </summary>
	UISprite[] _achievementIcons = new UISprite[6];		// 달성도 아이콘 리스트

	/// <summary> 보상받기 버튼</summary>
	Transform _btnGetReward;
	/// <summary> 달성도 </summary>
	GameObject _achievement;
	TextMesh _achievementText;
	/// <summary> 퀘스트 제목 </summary>
	UILabel _questTitleText = null;
	/// <summary> 퀘스트 설명 </summary>
	UILabel _questExplainText = null;
	/// <summary> 퀘스트 진행도 </summary>
	Transform _progress = null;
	UISprite _progressBar = null;
	UILabel _progressText = null;

	/// <summary> 완료 후 보상 수량 </summary>
	UILabel _rewardCount = null;
	/// <summary> 완료 후 보상 아이콘 </summary>
	UISprite _rewardTypeIcon = null;

	/// <summary> 완료한 퀘스트 </summary>
	Transform _completeText;

	UserInfo.QuestData _questData = null;
	GlobalData.QuestAttribute _questAttribute = null;

	bool IsSettingPrefabs;
	Vector3 originalProgressBarScale;
	/// <summary>
	/// The IsSettingPrefabs guard keeps repeated QuestInit calls from redoing the lookups or
	/// recapturing the bar scale after it has been shrunk.
	/// </summary>
	private void SettingPrefabs()
	{
		if (!IsSettingPrefabs)
		{
			_btnGetReward = transform.FindChild("BtnGetReward");
			_questTitleText = transform.FindChild("scale/QuestTitleText").GetComponent<UILabel>();
			_questExplainText = transform.FindChild("QuestExplainText").GetComponent<UILabel>();
			_progress = transform.FindChild("Progress");
			_progressText = transform.FindChild("Progress/ProgressText").GetComponent<UILabel>();
			_rewardCount = transform.FindChild("Reward/RewardCount").GetComponent<UILabel>();
			_rewardTypeIcon = transform.FindChild("Reward/RewardIcon").GetComponent<UISprite>();
			_completeText = transform.FindChild("CompleteText");
			_progressBar = transform.FindChild("Progress/ProgressBar").GetComponent<UISprite>();
			_achievement = transform.FindChild("Achievement").gameObject;
			for (int i = 0; i < 6; i++)
			{
				_achievementIcons[i] = transform.FindChild(string.Format("Achievement/AchievementIcon{0}", i + 1)).GetComponent<UISprite>();
			}
			_achievementText = transform.FindChild("Achievement/AchievementText").GetComponent<TextMesh>();

			// The baseline is captured before any scaling, so SetProgressBarScale always works
			// relative to the prefab's width.
			originalProgressBarScale = _progressBar.transform.localScale;
			_completeText.gameObject.SetActive(false);
			IsSettingPrefabs = true;
		}
	}

	internal void QuestInit(int questID, QUEST_TYPE questUIType, bool isScroll)
	{
		SettingPrefabs();
		this.gameObject.SetActive(true);
		UIDragCamera cameraDrag = GetComponent<UIDragCamera>();
		// Dragging the camera from this row is enabled only when the list scrolls.
		cameraDrag.enabled = isScroll;

		int questProgress = 0;
		int questComplete = 0;

		switch (questUIType)
		{
			case QUEST_TYPE.MAIN_QUEST:
				{
					if (!GlobalData.instance.mainQuestAttributeMap.ContainsKey(questID))
					{
						if (GHGlobal.ShowDebugLog)
						{
							Debug.Log(string.Format("error :: globalData.mainQuestAttributeMap.ContainsKey(questID) == false :: {0}", questID));
						}
						return;
					}

					// Only MAIN_QUEST is handled. The target and current values come from the
					// player's data, and the attribute is set only when that data exists.
					_questData = GHGlobal.instance.userInfo.mainQuestInfo.GetMainQuestData(questID);
					if (_questData != null)// 동적으로 받아왓을 경우
					{
						questComplete = _questData.LastValue; //목표 값
						questProgress = _questData.ProgressValue;//현재 진행중인 퀘스트
						_questAttribute = GlobalData.instance.mainQuestAttributeMap[questID];//고정 프롭을 퀘스트 id를 키 값으로 가져온다
					}
					break;
				}
		}

		bool btnFlag = false;

		_questTitleText.text = GetLoc.Get(_questAttribute.QuestName);

		int totalQuest = 0;
		// Counts the quests that share this step group, which decides how many star slots are
		// visible.
		foreach (GlobalData.QuestAttribute item in GlobalData.instance.mainQuestAttributeMap.Values)
		{
			if (item.StepGroup == this._questAttribute.StepGroup)
				totalQuest++;
		}

		//달성도를 구한ㄷㅏ.
		int getUsedQuest = (_questAttribute.QuestStep != 0) ? _questAttribute.QuestStep - 1 : 0;
		//설명 : 달성도는 들어간 키값으로 표현하기 때문에 다음 단계를 깻는지 여부에따라 +1을 해주어야한다. 
		int getQuest = getUsedQuest + (questProgress == -2 ? 1 : 0);

		// For example, QuestStep 3 with progress -2 gives getQuest 3. With five quests in the
		// group, stars 0–4 show and the first three are on.
		for (int i = 0; i < 6; i++)
		{
			_achievementIcons[i].enabled = (totalQuest <= i) ? false : true;
			if (getQuest > i)
			{
				_achievementIcons[i].spriteName = "iconQuestStarOn";
			}
			else
			{
				_achievementIcons[i].spriteName = "iconQuestStarOff";
			}
		}
		if (questUIType == QUEST_TYPE.MAIN_QUEST)
		{
			// Shows the next step number followed by the localized step word, for example "4" when
			// getQuest is 3.
			_achievementText.text = string.Format("{0}{1}", getQuest + 1, GetLoc.Get("단계"));
		}

		// The reward is claimable only when progress is positive and has reached the target. The
		// values -2 and 0 never qualify.
		if (questProgress > 0 && questProgress >= questComplete)
		{
			btnFlag = true;
		}

		bool IsNotComplete = true;
		if (btnFlag)// !1 보상받기 버튼을 노출
		{
			_btnGetReward.gameObject.SetActive(true);
			_btnGetReward.GetComponent<Collider>().enabled = true;
			_achievement.SetActive(false);
			_progress.gameObject.SetActive(false);
		}
		else
		{
			_btnGetReward.gameObject.SetActive(false);
			_achievement.SetActive(true);
			_progress.gameObject.SetActive(true);
			// Only -2 gets a special layout. Any other value keeps the progress bar and stars
			// visible.
			switch (questProgress)
			{
				case -2:// !2 완료하였습니다. 표시
					_btnGetReward.gameObject.SetActive(false);
					_progress.gameObject.SetActive(false);
					IsNotComplete = false;
					_achievement.SetActive(false);
					_completeText.gameObject.SetActive(true);
					// The completed state greys every child UISprite plus the title, explanation
					// and count labels.
					_completeText.gameObject.GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
					UISprite[] uisprites = GetComponentsInChildren<UISprite>();
					for (int idx = 0; idx < uisprites.Length; idx++)
					{
						uisprites[idx].color = Color.gray;
					}
					_questTitleText.color = Color.gray;
					_questExplainText.color = Color.gray;
					_rewardCount.color = Color.gray;
					break;
			}
		}

		// The reward preview uses the first positive source in the order crystal, gold, medal,
		// item. The item case puts the item's localized name in the count label and leaves the
		// icon sprite unchanged.
		if (_questAttribute.GifCrystal > 0)
		{
			_rewardCount.text = string.Format("{0}", _questAttribute.GifCrystal);
			_rewardTypeIcon.spriteName = StringConverter.ConvertCashTypeToString(REWARD_TYPE.eREWARD_CRYSTAL);
		}
		else if (_questAttribute.GiftGold > 0)
		{
			_rewardCount.text = string.Format("{0}", _questAttribute.GiftGold);
			_rewardTypeIcon.spriteName = StringConverter.ConvertCashTypeToString(REWARD_TYPE.eREWARD_GOLD);
		}
		else if (_questAttribute.GiftMedal > 0)
		{
			_rewardCount.text = string.Format("{0}", _questAttribute.GiftMedal);
			_rewardTypeIcon.spriteName = StringConverter.ConvertCashTypeToString(REWARD_TYPE.eREWARD_MEDAL);
		}
		else if (_questAttribute.GiftItemID != 0)
		{
			GlobalData.NormalItemAttribute item = GlobalData.instance.itemAttributesMap[_questAttribute.GiftItemID];
			_rewardCount.text = GetLoc.Get(item.Name);
		}
		// Resizes the icon to its sprite's native size after the sprite may have changed.
		_rewardTypeIcon.MakePixelPerfect();

		if (IsNotComplete)
		{
			// Clamps progress to between 0 and the target. For example, progress 7 against target
			// 5 shows "5 / 5" and a full bar.
			questProgress = Math.Max(questProgress, 0);
			if (questProgress > questComplete) questProgress = questComplete;
			SetProgressBarScale((float)((questProgress == 0) ? 0 : questProgress) / (float)questComplete);
			_progressText.text = string.Format("{0} / {1}", questProgress, questComplete);
		}

		// The explanation text is set three frames later by ShwoTextCo, not in this call.
		StartCoroutine(ShwoTextCo());
	}

	IEnumerator ShwoTextCo()
	{
		yield return null;
		yield return null;
		yield return null;
		_questExplainText.text = GetLoc.Get(_questAttribute.QuestString);
	}

	private void SetProgressBarScale(float scaleX)
	{
		var s = originalProgressBarScale;
		// For example, an original x of 2 at ratio 0.5 gives 1. Ratio 0 gives 0.01, so the bar
		// never reaches zero width.
		s.x = Math.Max(scaleX * originalProgressBarScale.x, 0.01f);
		_progressBar.transform.localScale = s;
	}

	#region [UI] 보상받기.
	float nextEnableTime;

	void MessageGetReward()
	{
		// realtimeSinceStartup ignores timeScale, so taps within one second are dropped even while
		// the game is paused.
		if (nextEnableTime > Time.realtimeSinceStartup)
			return;
		nextEnableTime = Time.realtimeSinceStartup + 1;
		if (_questData == null)
		{
			_btnGetReward.gameObject.SetActive(false);
			return;
		}

		if (!_questData.IsComplete())
		{
			_btnGetReward.gameObject.SetActive(false);
			return;
		}
		// Passes StepGroup - 1, the same zero-based group index QuestCompleteCB uses for
		// mainQuestIDs. The collider is disabled so the request cannot be sent twice before the
		// row refreshes.
		ServerMessage.instance.MainQuestComplete(_questData.StepGroup - 1, _questData.QeustID, (short)_questData.questType, Definition.Protocol.CGNETMESSAGE_RESULT_QUEST_COMPLETE, QuestCompleteCB);
		_btnGetReward.GetComponent<Collider>().enabled = false;
	}

	void Receiveditem_Change(ConfirmUI.QueryType queryType)
	{
		print("Receiveditem_Change 불리면 안됨");
	}

	/// <summary>
	/// Static. Closes the quest menu, then asks the server for a login or checkin when a
	/// ServerMessage instance exists.
	/// </summary>
	public static void ErrorQuestCompleteCB()
	{
		MenuBtnUI.CloseButton(MenuMainCastle.UIType.Quest);
		if (ServerMessage.instance)
			ServerMessage.instance.DoRequestLoginServerLoginOrPreviousGameServerCheckin();
	}

	void QuestCompleteCB(byte[] byteData)
	{
		// The reply carries the next quest id and a single reward whose type selects the case
		// below.
		Server.MsgStruct.SMESSAGE_RESULT_QUEST_COMPLETE rt = new Server.MsgStruct.SMESSAGE_RESULT_QUEST_COMPLETE(byteData);
		int questID = rt.nNextQuestID;
		REWARD_OBJECT reward = rt.infoReward;
		REWARD_TYPE type = (REWARD_TYPE)reward.nType;
		long id = 0;
		int itemCID = 0;
		int count = 0;
		switch (type)
		{
			case REWARD_TYPE.eREWARD_ITEM:
				{
					itemCID = reward.cid;
					id = reward.eid;
					// An item reward adds one inventory slot keyed by its eid, and count stays 0.
					// The currency cases add nAdditionalInfo to the matching total.
					GHGlobal.inventoryItemUIDMap[id] = new InventorySlotData(GlobalData.instance.itemAttributesMap[itemCID], 1, 0, id);
					break;
				}
			case REWARD_TYPE.eREWARD_CRYSTAL:
				{
					count = reward.nAdditionalInfo;
					GHGlobal.instance.UserCrystal += count;
					break;
				}
			case REWARD_TYPE.eREWARD_GOLD:
				{
					count = reward.nAdditionalInfo;
					GHGlobal.instance.UserGold += count;
					break;
				}
			case REWARD_TYPE.eREWARD_MEDAL:
				{
					count = reward.nAdditionalInfo;
					GHGlobal.instance.UserMedalPoint += count;
					break;
				}
		}

		if (GlobalData.instance.mainQuestAttributeMap.ContainsKey(questID))
		{
			GlobalData.QuestAttribute mainQuest = GlobalData.instance.mainQuestAttributeMap[questID];

			int index = mainQuest.StepGroup - 1;
			int prevQuestID = GHGlobal.instance.userInfo.mainQuestIDs[index];
			// If the returned id equals the current one, the group has no next quest and is marked
			// -2, the completed value QuestInit reads. Otherwise the new id is stored, and
			// progress resets to 0 unless the quest is Accumulate.
			if (prevQuestID == questID)
			{
				GHGlobal.instance.userInfo.mainQuestProgresses[index] = -2;
			}
			else
			{
				GHGlobal.instance.userInfo.mainQuestIDs[index] = questID;
				if (!mainQuest.Accumulate)
				{
					GHGlobal.instance.userInfo.mainQuestProgresses[index] = 0;
				}
			}

			// Rebuilds the quest data for this step group from the updated id and progress arrays.
			GHGlobal.instance.userInfo.mainQuestInfo.InitQuestData(GHGlobal.instance.userInfo.mainQuestIDs, GHGlobal.instance.userInfo.mainQuestProgresses, mainQuest.StepGroup);

			if (prevQuestID != questID)
			{
				// For those two quest types, stage-clear info is refreshed for the new group and
				// for the old quest's category.
				if (mainQuest.QuestType == 2 || mainQuest.QuestType == 102)
				{
					ServerMessage.instance.UpdateStageClearQuestInfo(mainQuest.StepGroup);

					if (_questData != null)
					{
						ServerMessage.instance.UpdateStageClearQuestInfo(_questData.CategoryType);
					}
				}
			}
		}// 성공

		// The reward window opens even when the returned id is not in the map. RewardWindowClose
		// runs when it closes.
		GetRewardWindow.menuInstance.Init(type, count, "GET!!", RewardWindowClose);	// 클로즈
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("Init2:mainQuest.GifCrystal = " + _questAttribute.GifCrystal);
		}
	}

	void RewardWindowClose()
	{
		// Refreshes the alarm state and the current tab so the row is rebuilt with the new quest.
		NewAlarmManager.instance.Quest.SaveDelegateCall();
		GHSingleton<QuestUI, QuestUIAttribute>.instance.RefreshNewAlram();
		GHSingleton<QuestUI, QuestUIAttribute>.instance.CurrentTapRefresh();
	}
	#endregion
}
