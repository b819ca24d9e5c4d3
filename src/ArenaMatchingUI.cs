/*
 * Runs the monster arena matching screen, which shows the matched opponent's four defence
 * guardians, the player's five-slot attacker deck, the ticket count with its refill countdown, and
 * the gold price of a re-search. Show must run first: it caches child components once, activates
 * the object, and then redraws everything from the shared game state. Fight checks for a defence
 * deck and an attacker deck, then sends an entry request that is paid with a ticket or with
 * crystals. The reply callback applies the costs and loads the battle scene. The static flag and
 * receiveResultMessage carry state between the request and its reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using Client;
using Id = Definition.Protocol;

public class ArenaMatchingUI : GHSingleton<ArenaMatchingUI, ArenaMatchingUIAttribute>
{
	/// <summary>
	/// Set just before each entry request and read in OnMonsterArenaStartResultCB to decide whether
	/// crystals are deducted.
	/// </summary>
	public static bool useCrystalEnterArena = false;
	/// <summary>
	/// Re-search price is firstFindCost plus findAddCost for each search after the first, as
	/// computed in GetPayCost.
	/// </summary>
	private int firstFindCost = 10000;
	private int findAddCost = 5000;
	private UILabel refindCostText;
	private TextMesh staminaCount;
	private TextMesh staminaChargeRemainTime;
	private UILabel enemyNickname;
	private UILabel enemySeasonPoint;
	private UILabel mySeasonPoint;
	private UILabel myNickname;
	private UILabel decName;
	private UISprite[] deckBackground = new UISprite[ArenaGuardianManagingUI.DECK_COUNT];
	private bool initPrefab = false;
	/// <summary>
	/// Four opponent defence slots and five own attacker slots; the loops in the refresh methods
	/// use these same counts.
	/// </summary>
	GaurdianBoxSetting[] enemyDefenceGuardianBoxes = new GaurdianBoxSetting[4];
	GaurdianBoxSetting[] myAttackerGuardianBoxes = new GaurdianBoxSetting[5];
	/// <summary>
	/// Blocks a second handling of the entry reply until the scene unloads, an error is shown, or
	/// Show runs again.
	/// </summary>
	bool receiveResultMessage = false;

	void InitPrefab()
	{
		// Component lookups run once per instance, because the refresh methods reuse the cached
		// references.
		if (initPrefab)
			return;

		initPrefab = true;

		decName = transform.Find("MyGuardian/decName").GetComponent<UILabel>();
		enemyNickname = transform.Find("EnemyGuardian/name").GetComponent<UILabel>();
		enemySeasonPoint = transform.Find("EnemyGuardian/SeasonPoint").GetComponent<UILabel>();
		mySeasonPoint = transform.Find("MyGuardian/SeasonPoint").GetComponent<UILabel>();
		myNickname = transform.Find("MyGuardian/userName").GetComponent<UILabel>();
		staminaCount = transform.Find("Stamina/count").GetComponent<TextMesh>();
		staminaChargeRemainTime = transform.Find("Stamina/time").GetComponent<TextMesh>();
		refindCostText = transform.Find("BtnReFind/gold").GetComponent<UILabel>();

		// Box objects are created only when slot 0 is empty, so later calls keep existing boxes
		// and their parent transforms.
		if (enemyDefenceGuardianBoxes[0] == null)
		{
			for (int x = 0; x < enemyDefenceGuardianBoxes.Length; ++x)
			{
				enemyDefenceGuardianBoxes[x] = new GaurdianBoxSetting();
			}
		}

		if (myAttackerGuardianBoxes[0] == null)
		{
			for (int x = 0; x < myAttackerGuardianBoxes.Length; ++x)
			{
				myAttackerGuardianBoxes[x] = new GaurdianBoxSetting();
			}
		}

		for (int index = 0; index < ArenaGuardianManagingUI.DECK_COUNT; index++)
		{
			deckBackground[index] = transform.Find(string.Format("MyGuardian/dec{0}/Background", index + 1)).GetComponent<UISprite>();
		}

	}

	public void InitStaminaInfo()
	{
		// Coroutines cannot start on an inactive object, so nothing is updated while the screen is
		// hidden; Show activates the object before calling this.
		if (!this.gameObject.activeInHierarchy)
			return;


		UserInfo userInfo = GHGlobal.instance.userInfo;

		// The stored count and refresh time are brought up to date with the elapsed real time
		// first, so the countdown below starts from a current refresh time.
		DateTime lastRefreshStaminaTime = userInfo.GetMALastRefreshStaminaTime();
		userInfo.MAStaminaCount = Server.DataType.UpdateStaminaCount(new DateTime(GHGlobal.GetCurrentRealTimeTicks()), 10, 30, userInfo.MAStaminaCount, ref lastRefreshStaminaTime);
		userInfo.SetMALastRefreshStaminaTime(lastRefreshStaminaTime);

		if (userInfo.MAStaminaCount < 10)
		{
			// Stopping by name before starting keeps only one countdown running when this is
			// called repeatedly.
			this.StopCoroutine("BeginTimerMonsterLeagueRestore");
			this.StartCoroutine("BeginTimerMonsterLeagueRestore", userInfo);
		}
		else
		{
			staminaChargeRemainTime.text = GetLoc.Get("Max");
		}

		staminaCount.text = String.Format("{0}/{1}", userInfo.MAStaminaCount, 10);
	}

	IEnumerator BeginTimerMonsterLeagueRestore(UserInfo userInfo)
	{
		// Thirty minutes expressed as ticks on the minimum date; subtracting the elapsed interval
		// gives the time left, e.g. 12:15 elapsed shows 17:45.
		DateTime needRestoreTime = new DateTime(1, 1, 1, 0, 30, 0);

		// Each outer pass waits out one refill period and adds one ticket, until the count reaches
		// the cap of 10.
		while (userInfo.MAStaminaCount < 10)
		{
			TimeSpan interval = new DateTime(GHGlobal.GetCurrentRealTimeTicks()) - userInfo.GetMALastRefreshStaminaTime();
			while (interval.TotalMinutes < 30.0f)
			{
				DateTime remainTimeTick = new DateTime(needRestoreTime.Ticks - interval.Ticks);
				staminaChargeRemainTime.text = String.Format("{0:mm}:{0:ss}", remainTimeTick);
				yield return new WaitForSeconds(1.0f);
				interval = new DateTime(GHGlobal.GetCurrentRealTimeTicks()) - userInfo.GetMALastRefreshStaminaTime();
			}

			// The refresh time advances by 30 minutes, so time spent past the mark is carried over
			// and every elapsed period restores a ticket.
			userInfo.SetMALastRefreshStaminaTime(userInfo.GetMALastRefreshStaminaTime().AddMinutes(Definition.RESTORE_MONSTER_ARENA_STAMINA_MIN));
			++userInfo.MAStaminaCount;
			staminaCount.text = String.Format("{0} / {1}", userInfo.MAStaminaCount, 10);

			if (userInfo.MAStaminaCount == 10)
				break;
		}
	}

	void OnEnable()
	{
		// Registers MessageClose under this object's instance id so the shared closer stack can
		// close the screen; OnDisable removes the same id.
		GHGlobal.PushUiCloserStack(new GHGlobal.UICloser(gameObject.GetInstanceID()) { closeFn = MessageClose, tr = this.transform });
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	internal void Show()
	{
		InitPrefab();

		// Called before the boxes are redrawn so an entry reply from an earlier visit no longer
		// blocks the next one.
		InitEveryTime();

		gameObject.SetActive(true);
		// The screen survives scene loads; OnLevelWasLoadedCallBack destroys it when a scene other
		// than the three listed loads.
		TG.DontDestroyOnLoad(gameObject);
		MenuBtnTopUI.instance.gameObject.SetActive(true);

		RefreshEnymyDefenceGuardianBox();
		RefreshAttackerGuardianBox();
		RefreshSearchCost();
		InitStaminaInfo();
	}

	private void InitEveryTime()
	{
		receiveResultMessage = false;
	}

	private void RefreshSearchCost()
	{
		int cost = GetPayCost();
		refindCostText.text = string.Format("{0:n0}", cost);
	}
	private int GetPayCost()
	{
		// A count of zero or less is treated as the first search, e.g. counts 0 and 1 both cost
		// 10000, and count 3 costs 10000 + 2*5000 = 20000.
		int count = GHGlobal.instance.userInfoEXT.Data.PaySearchArena;
		if (count <= 0)
			count = 1;
		int cost = firstFindCost + ((count - 1) * findAddCost);
		return cost;
	}

	public override void AllDestroyBox()
	{
		DestroyEnemyDefenceBox();
		DestroyMyAttackerBox();
	}

	void DestroyEnemyDefenceBox()
	{
		// Clears the data and destroys the spawned box objects, but keeps each setting and its
		// parent transform so the slots can be refilled.
		for (int index = 0; index < enemyDefenceGuardianBoxes.Length; ++index)
		{
			enemyDefenceGuardianBoxes[index].data_guardian_info = null;
			if (enemyDefenceGuardianBoxes[index].guardianBox_General != null)
			{
				Destroy(enemyDefenceGuardianBoxes[index].guardianBox_General.gameObject);
				enemyDefenceGuardianBoxes[index].guardianBox_General = null;
			}
		}
	}

	void DestroyMyAttackerBox()
	{
		for (int index = 0; index < myAttackerGuardianBoxes.Length; ++index)
		{
			myAttackerGuardianBoxes[index].data_guardian_info = null;
			if (myAttackerGuardianBoxes[index].guardianBox_General != null)
			{
				Destroy(myAttackerGuardianBoxes[index].guardianBox_General.gameObject);
				myAttackerGuardianBoxes[index].guardianBox_General = null;
			}
		}
	}

	void RefreshDecKIndexUI()
	{
		for (int index = 0; index < deckBackground.Length; index++)
		{
			// Only the deck at ArenaAttackerIndex gets the on sprite; the others get the off
			// sprite.
			deckBackground[index].spriteName = index == GHGlobal.ArenaGuardianDeckManager.ArenaAttackerIndex ? "BtnD_On" : "BtnD_Off";
		}
	}

	void RefreshAttackerGuardianBox()
	{
		RefreshDecKIndexUI();
		myNickname.text = GHGlobal.instance.userInfo.nickName;
		mySeasonPoint.text = String.Format(GetLoc.Get("Season Point {0}"), GHGlobal.instance.userInfo.mAPointWeek);

		// Old box objects are destroyed before the five slots are rebuilt from the current deck's
		// eids.
		DestroyMyAttackerBox();

		ArenaGuardianDeckGroup arenaGuardianGroup = GHGlobal.ArenaGuardianDeckManager.deck;
		decName.text = arenaGuardianGroup.deckName;

		for (int index = 0; index < 5; index++)
		{
			// Create Prefab
			if (myAttackerGuardianBoxes[index].parentTr == null)
			{
				myAttackerGuardianBoxes[index].SetParentTr(transform.Find(string.Format("MyGuardian/pos{0}", index + 1)));
				myAttackerGuardianBoxes[index].SetChildTr();
				myAttackerGuardianBoxes[index].onClickFn = (Boxinterface _boxInfo) => {
					GHSingleton<ArenaGuardianDeployUI, ArenaGuardianDeployUIAttribute>.instance.Show(ArenaGuardianManagingUI.RefreshType.Attacker);
				};
			}

			long eid = arenaGuardianGroup.guardianEids[index];

			GaurdianBoxSetting.RefreshGuardianBox(myAttackerGuardianBoxes, eid, index, false);
		}
	}

	void RefreshEnymyDefenceGuardianBox()
	{
		DestroyEnemyDefenceBox();

		List<MatchGuardianInfo> matchGuardianInfos = GHGlobal.instance.matchPlayerInfo.matchGuardianInfos;
		// Sorts the shared list in place: entries with guardianID 0 move to the end and the rest
		// keep their slot order by index, so the filled slots are shown first.
		matchGuardianInfos.Sort(delegate(MatchGuardianInfo x1, MatchGuardianInfo x2) {
			if (x1.guardianID == 0 && x2.guardianID != 0)
				return 1;
			if (x1.guardianID != 0 && x2.guardianID == 0)
				return -1;
			return x1.index.CompareTo(x2.index);
		});

		enemyNickname.text = GHGlobal.instance.matchPlayerInfo.matchUserInfo.nickName;
		enemySeasonPoint.text = String.Format(GetLoc.Get("Season Point {0}"), GHGlobal.instance.matchPlayerInfo.matchUserInfo.pointweek);

		for (int index = 0; index < 4; index++)
		{
			DATA_GUARDIAN_INFO guardianInfo = null;
			// If fewer than four guardians were sent, the remaining slots get null info.
			if (matchGuardianInfos.Count > index)
			{
				guardianInfo = new DATA_GUARDIAN_INFO(matchGuardianInfos[index]);				
			}

			// Create Prefab
			if (enemyDefenceGuardianBoxes[index].parentTr == null)
			{
				enemyDefenceGuardianBoxes[index].SetParentTr(transform.Find(string.Format("EnemyGuardian/pos{0}", index + 1)));
				enemyDefenceGuardianBoxes[index].SetChildTr();
			}

			GaurdianBoxSetting.RefreshGuardianBox(enemyDefenceGuardianBoxes, index, guardianInfo, false);
		}
	}

	void OnLevelWasLoadedCallBack()
	{
		string levelName = Application.loadedLevelName;

		// These three scenes keep the screen; any other scene takes it off the unload list and
		// destroys it.
		if (levelName == SceneLoader.GetSceneFileName(StageKind.MenuMain) || levelName == SceneLoader.GetSceneFileName(StageKind.DefenceField) || levelName == SceneLoader.GetSceneFileName(StageKind.SelectStage))
		{
		}
		else
		{
			StagePropertie.destroyOnUnloadObjects.Remove(gameObject);
			Destroy(gameObject);
		}
	}

	internal void MessageClose()
	{
		GHSingleton<LeagueInfo, LeagueInfoAttribute>.instance.ChangeUI(MenuBtnTopUI.TopMenuMode.LeagueInfo);
		gameObject.SetActive(false);
	}

	void MessageFight()
	{
		// When the arena flag is off, the maintenance notice is shown and no request is sent.
		if (!GHGlobal.instance.MonsterArena)
		{
			MenuBtnUI.ShowMaintainance();
			return;
		}

		if(!IsDeployedArenaDefenceDeck())
		{
			ErrorDefinition.ShowErrorConfirmMessage(2032, (confirmType) => {
				if (confirmType == ConfirmUI.QueryType.Yes)
				{
					// With no defence deck on record, the auto-picked set is sent as the defence
					// deck, and on reply the local map is rebuilt with each nonzero eid at its
					// slot position before the fight continues.
					long[] preDeployedGuardianEids = AutoDeployAreanDeck();
					
					ServerMessage.instance.SendGuardianConfigChangeRequest(preDeployedGuardianEids, Id.CGNETMESSAGE_RESULT_GUARDIAN_DEPLOY_MONSTER_ARENA, (receiveByte) => {
						GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Clear();
						for(int i = 0; i < preDeployedGuardianEids.Length; ++i)
						{
							if(preDeployedGuardianEids[i] != 0)
							{
								GHGlobal.instance.userInfo.myMatchGuardianInfoMap[preDeployedGuardianEids[i]] = new MyMatchGuardianInfo(GHGlobal.instance.guardianInfoMap.GetByUID(preDeployedGuardianEids[i]), i);
							}
						}
						this.Fight();
				
					});
				}
			}, ConfirmUI.ConfirmTypes.defaultConfirm);			
		}
		else
		{
			this.Fight();
		}
	}
	
	
	private void Fight()
	{
		// Find returns 0 when the attacker deck holds no nonzero eid, which is the empty-deck case
		// below.
		GHGlobal.instance.ValidateCheckGuardianEid(GHGlobal.ArenaGuardianDeckManager.deck.guardianEids);
		long guardianEid = GHGlobal.ArenaGuardianDeckManager.deck.guardianEids.Find( (long x) => x != 0);
		if(guardianEid == 0)
		{
			ConfirmUI.ShowDefaultConfirm((queryTyep)=>
			{
				if(queryTyep == ConfirmUI.QueryType.Yes)
				{
					// On Yes the auto-picked set replaces the attacker deck and is saved locally;
					// either answer redraws the deck if the screen is still active, and no entry
					// request is sent.
					long[] guardians = AutoDeployAreanDeck();
					GHGlobal.ArenaGuardianDeckManager.deck.guardianEids.Clear();
					GHGlobal.ArenaGuardianDeckManager.deck.guardianEids.AddRange(guardians);
					GHGlobal.ArenaGuardianDeckManager.SaveLocalData();
				}
				
				if(GHSingleton<ArenaMatchingUI, ArenaMatchingUIAttribute>.IsActive)
				{				
					RefreshAttackerGuardianBox(); 
				}
			}, GetLoc.Get("가디언미배치안내_타이틀"), GetLoc.Get("ERROR_REASON_ARENA_NOT_EXIST_DEF_GUARDIAN"), Modalable.ModalType.Modal, string.Empty, string.Empty);
			return;
		}
		
		// A remaining ticket enters for free; otherwise the player must confirm paying the crystal
		// price from GetOverPlayNeedCrystal.
		if (GHGlobal.instance.userInfo.MAStaminaCount > 0)
		{
			useCrystalEnterArena = false;
			ServerMessage.instance.MonsterArenaStart(useCrystalEnterArena, GHGlobal.instance.matchPlayerInfo.matchUserInfo.userUID, Id.CGNETMESSAGE_RESULT_ENTER_MONSTER_ARENA, OnMonsterArenaStartResultCB);
		}
		else
		{
			int crystalCost = GetOverPlayNeedCrystal();

			ConfirmUI.ShowDefaultConfirm((queryType) =>
			{
				if (queryType == ConfirmUI.QueryType.Yes)
				{
					useCrystalEnterArena = true;
					ServerMessage.instance.MonsterArenaStart(useCrystalEnterArena, GHGlobal.instance.matchPlayerInfo.matchUserInfo.userUID, Id.CGNETMESSAGE_RESULT_ENTER_MONSTER_ARENA, OnMonsterArenaStartResultCB);
				}
			}, GetLoc.Get("대전가능횟수부족"), String.Format(GetLoc.Get("대전필요크리스탈"), crystalCost), Modalable.ModalType.Modal, string.Empty, string.Empty);			
		}
	    
	}
	bool IsDeployedArenaDefenceDeck()
	{
		foreach(MyMatchGuardianInfo item in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Values)
		{
			// Any slot with a nonzero item id counts as a deployed defence deck.
			if(item.itemUID != 0)
				return true;
		}
		return false;
	}

	public static long[] AutoDeployAreanDeck()
	{
		List<long> list = new List<long>(5);
		
		var im = GHGlobal.instance.guardianInfoMap.GetEnumerator();
		List<GuardianInfo> gl = new List<GuardianInfo>();
		while (im.MoveNext())
		{
			var item = im.Current;
			
			gl.Add(item);
		}
		
		// Ascending order, lowest star grade first and then lowest level, so the loop below picks
		// from the weakest guardians.
		gl.Sort(delegate(GuardianInfo x1, GuardianInfo x2)
		        {
			if (x1._guardianAttribute.StarGrade > x2._guardianAttribute.StarGrade)
				return 1;
			else if (x1._guardianAttribute.StarGrade < x2._guardianAttribute.StarGrade)
				return -1;
			return ((int)x1.lev).CompareTo((int)x2.lev);
		});

		int pop = 0;
		int maxpop = GHGlobal.GetLeagueCost();
		// Greedy fill: a guardian whose population would pass the budget is skipped and the loop
		// goes on, e.g. with budget 10 and needs 4, 4, 3 it takes 4 and 4 (total 8) and skips 3
		// (total 11).
		for(int i = 0; i < gl.Count; ++i)
		{
			if (pop >= maxpop)
				break;
			if (pop + gl[i].monsterAttribute.NeedPopulation > maxpop)
				continue;
			
			bool fined = false;
			// A guardian that IsSameGuardianCheckForDeck matches with one already picked is
			// skipped, so the same guardian id is never deployed twice.
			for (int j = 0; j < list.Count; ++j)
			{
				GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(list[j]);
				if (GuardianBox.IsSameGuardianCheckForDeck(guardianInfo.guardianID, gl[i].guardianID))
				{
					fined = true;
					break;
				}
			}
			if (fined)
				continue;

			// Enchant-kind monsters are never picked.
			if (gl[i].monsterAttribute.MonsterKind == MonsterType.Enchant)
				continue;
			
			list.Add(gl[i].itemUID);
			pop += gl[i].monsterAttribute.NeedPopulation;

			if (list.Count >= 5)
				break;
		}

		// The result always has five entries, with zeros padding the empty slots.
		for (int i = list.Count; i < 5; ++i)
		{
			list.Add(0);
		}
				
		return list.ToArray();
	}

	public static int GetOverPlayNeedCrystal()
	{
		DateTime lastPayDate = GHGlobal.instance.userInfoEXT.Data.MAPayDate;
		// When the stored pay date has a different day of the year from now, the daily paid-entry
		// count is reset to zero and the date is set to now.
		if (lastPayDate.DayOfYear - GHGlobal.GetCurrentRealDateTime().DayOfYear != 0)
		{
			DateTime now = GHGlobal.GetCurrentRealDateTime();
			Debug.Log(String.Format("lastPayDate.DayOfYear : {0}\nGHGlobal.GetCurrentRealDateTime().DayOfYear : {1}", lastPayDate.DayOfYear, now.DayOfYear));
			GHGlobal.instance.userInfoEXT.Data.MAPayCount = 0;
			GHGlobal.instance.userInfoEXT.Data.MAPayDate = now;
		}

		List<string> source = CodeMGR.GetCode("ArenaMatching", "CrystalEnter", true);
		// The price is base plus count times step, read from the code table when it has two
		// entries, else 3 + 2 per paid entry, e.g. 2 paid entries cost 7.
		if (source != null && source.Count >= 2)
		{
			return int.Parse(source[0]) + (GHGlobal.instance.userInfoEXT.Data.MAPayCount * int.Parse(source[1]));
		}
		else
		{
			return 3 + (GHGlobal.instance.userInfoEXT.Data.MAPayCount * 2);
		}
	}

	void OnMonsterArenaStartResultCB(byte[] receiveByte)
	{
		if (receiveResultMessage)
			return;

		// These fields are reset before the result code is checked, so they change on failure too.
		GHGlobal.instance.userInfoEXT.Data.LastMAEnemyUID = 0;
		GHGlobal.instance.userInfoEXT.Data.PaySearchArena = 1;

		receiveResultMessage = true;
		// The flag is cleared once the next scene unload runs, so a later arena entry is handled
		// again.
		StagePropertie.OnUnLoadExcuteOnlyOnce.Add(() => receiveResultMessage = false);

		Server.MsgStruct.SMESSAGE_RESULT_ENTER_MONSTER_ARENA recvMessage = new Server.MsgStruct.SMESSAGE_RESULT_ENTER_MONSTER_ARENA(receiveByte);
		int message = recvMessage.nResult;

		// Any open confirm dialogs are hidden before the result or error is shown.
		foreach (KeyValuePair<ConfirmUI.ConfirmTypes, ConfirmUI> item in ConfirmUI.confirmUIMap)
		{
			if (item.Value && (item.Value).gameObject)
			{
				(item.Value).gameObject.SetActive(false);
			}
		}

		// On a server error the stamina, crystals and scene stay unchanged. Only the two fields
		// above have been touched, and the duplicate flag is cleared so a later entry is handled.
		if (ErrorDefinition.ShowErrorConfirmMessage(message, null, ConfirmUI.ConfirmTypes.onlyConfirm))
		{
			receiveResultMessage = false;
			return;
		}

		ServerMessage.instance.RemoveTriggerMessage(recvMessage.cmdCommand);

		if (useCrystalEnterArena)
		{
			// The price is computed again before MAPayCount is incremented, so it matches the one
			// shown in the confirm dialog unless the day changed in between.
			int payCost = GetOverPlayNeedCrystal();

			GHGlobal.instance.UserCrystal -= payCost;
			GHGlobal.instance.userInfoEXT.Data.MAPayCount++;
			GhHspAnalytics.traceMoneyConsumption("ENTER_ARENA_START", "0", payCost, GHGlobal.instance.userInfo.MaxLevel);
		}

		// The server's ticket count and refresh time replace the local ones before the battle
		// scene loads.
		GHGlobal.instance.userInfo.UpdateMonsterArenaStamina(recvMessage.nUpdateStamina, TG.GetDateTimeFromSystemTime(recvMessage.timeRefresh));
		
		MessageClose();
		SceneLoader.LoadScene(StageKind.DefenceField);
	}

	internal void MessageReFind()
	{
		Debug.Log ("MessageReFind");
		ServerMessage.instance.FindNextMatchPlayer(false, Server.MatchGameType.MonsterArenaMatch, Id.CGNETMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER, OnFindMatchPlayer, true);
	}

	public void OnFindMatchPlayer(byte[] receiveByte)
	{
		Server.MsgStruct.SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER recvMessage = new Server.MsgStruct.SMESSAGE_RESULT_FIND_MONSTER_ARENA_MATCH_USER(receiveByte);
		
		// The new opponent replaces the shared match info, and the server's search count sets the
		// next re-search price.
		GHGlobal.instance.matchPlayerInfo = new MatchPlayerInfo(recvMessage.matchUserInfo);
		GHGlobal.instance.userInfoEXT.Data.PaySearchArena = recvMessage.nSearchCount;
		GHGlobal.instance.userInfoEXT.Data.LastMAEnemyUID = recvMessage.matchUserInfo.llUid;
		// Gold is reduced by the amount the server reports, not by the locally shown price.
		GHGlobal.instance.UserGold -= recvMessage.nUseGold;
		
		RefreshEnymyDefenceGuardianBox();
		RefreshSearchCost();
	}

	void ChangeDecK(int setIndex)
	{
		Debug.Log ("MessageDeckChange");
		// Only the selected index changes; RefreshAttackerGuardianBox then redraws the highlight
		// and the slots from GHGlobal.ArenaGuardianDeckManager.deck.
		GHGlobal.ArenaGuardianDeckManager.ArenaAttackerIndex = setIndex;
		RefreshAttackerGuardianBox();
	}
	
	void MessageDec1()
	{
		Debug.Log ("MessageDec1");
		// The five deck buttons map to indexes 0 to 4.
		ChangeDecK(0);
	}
	
	void MessageDec2()
	{
		Debug.Log ("MessageDec2");
		ChangeDecK(1);
	}
	
	void MessageDec3()
	{
		Debug.Log ("MessageDec3");
		ChangeDecK(2);
	}
	
	void MessageDec4()
	{
		Debug.Log ("MessageDec4");
		ChangeDecK(3);
	}
	
	void MessageDec5()
	{
		Debug.Log ("MessageDec5");
		ChangeDecK(4);
	}

	void ClickMyGuardian(int clickIndex)
	{
		// clickIndex is only logged; every slot opens the same deploy screen.
		Debug.Log("MessageMyGuardian:"+clickIndex);
		GHSingleton<ArenaGuardianDeployUI, ArenaGuardianDeployUIAttribute>.instance.Show(ArenaGuardianManagingUI.RefreshType.Attacker);
	}

	void MessageMyGuardian1()
	{
		Debug.Log ("MessageMyGuardian1");
		ClickMyGuardian(0);
	}

	void MessageMyGuardian2()
	{
		Debug.Log ("MessageMyGuardian2");
		ClickMyGuardian(1);
	}

	void MessageMyGuardian3()
	{
		Debug.Log ("MessageMyGuardian3");
		ClickMyGuardian(2);
	}

	void MessageMyGuardian4()
	{
		Debug.Log ("MessageMyGuardian4");
		ClickMyGuardian(3);
	}

	void MessageMyGuardian5()
	{
		Debug.Log ("MessageMyGuardian5");
		ClickMyGuardian(4);
	}
}
