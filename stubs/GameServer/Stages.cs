// Stand-in for the game server: stages and dungeons (entering a stage or a day dungeon, giving up,
// clearing it and its paid second reward box, the day dungeon's refill, the window dungeons' entry counts,
// clear and give-up). A dungeon's costs come from its row
// in assets/GlobalData.json (dungeonAttributes, dungeonHardAttributes, dungeonEliteAttributes, eventDungeonAttributes),
// the rows the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	public partial class ServerStandIn
	{
		/// <summary>
		/// ENTER_STAGE: the start character pays the dungeon's stamina (dungeonGemCost, the client's
		/// DungeonStaminaCost); a day dungeon (DungeonType Event) also takes one of its day's runs; a helper
		/// adds medals (SelectHelperWindow.OnEnterStageResult's rule). An
		/// unknown dungeon, too little stamina or no run left: ERROR_REASON_INVALID_DATA, nothing paid.
		/// </summary>
		void OnEnterStage(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ENTER_STAGE request = new SMESSAGE_REQUEST_ENTER_STAGE(frame);
			SMESSAGE_RESULT_ENTER_STAGE result = Blank<SMESSAGE_RESULT_ENTER_STAGE>(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_STAGE);
			Account account = data.account;
			Character character = account == null ? null : account.FindCharacter(account.startCharType);
			JsonElement? row = DungeonTables.Dungeon(request.nEnterStageID);
			bool dayDungeon = row != null && row.Value.GetProperty("dungeonType").GetString() == DungeonType.Event.ToString();
			int cost = row == null ? 0 : row.Value.GetProperty("dungeonGemCost").GetInt32();
			int nResult = 1;
			if (character == null || row == null || character.stamina < cost || (dayDungeon && character.dayDungeonStamina <= 0))
			{
				Console.WriteLine("[Game]     stage {0}: refused (stamina {1}, cost {2})", request.nEnterStageID, character == null ? 0 : character.stamina, cost);
				nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
			}
			else
			{
				character.stamina -= cost;
				if (dayDungeon)
				{
					character.dayDungeonStamina--;
				}
				// A helper gives medals, as the client shows them: 5 from a stranger, 10 from a friend, to at most 10000.
				if (request.eidHelperUser != 0)
				{
					account.medal = Math.Min(account.medal + (account.friends.Exists(f => f.eid == request.eidHelperUser) ? DataType.FriendAddPoint : DataType.NotFriendAddPoint), DataType.MaxMedalPoint);
				}
				result.mobGold = row.Value.GetProperty("mobGold").GetInt32();
				result.mobExp = row.Value.GetProperty("giftExp").GetInt32();
				Console.WriteLine("[Game]     stage {0} (helper {1}): stamina {2}, day dungeon runs {3}", request.nEnterStageID, request.eidHelperUser, character.stamina, character.dayDungeonStamina);
			}
			AnswerTo(result, request, nResult);
			DateTime now = DateTime.Now;
			result.timeLastRefreshStamina = AccountRecords.Time(now);
			result.timeCurrentTime = AccountRecords.Time(now);
			result.nUpdateStamina = character == null ? 0 : character.stamina;
			result.nDayDungeonStamina = character == null ? 0 : character.dayDungeonStamina;
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// RECOMMEND_FRIEND_LIST (the helper list, SelectHelperWindow): the players the server knows
		/// who are not the account's friends, each with their partner guardian.
		/// </summary>
		void OnRecommendFriendList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST request = new SMESSAGE_REQUEST_RECOMMEND_FRIEND_LIST(frame);
			SMESSAGE_RESULT_RECOMMEND_FRIEND_LIST result = Blank<SMESSAGE_RESULT_RECOMMEND_FRIEND_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_RECOMMEND_FRIEND_LIST);
			foreach (Friend player in data.players)
			{
				if (data.account != null && data.account.friends.Exists(f => f.eid == player.eid))
				{
					continue;
				}
				RECOMMEND_FRIEND recommend = new RECOMMEND_FRIEND();
				recommend.eidUser = player.eid;
				recommend.nRankScore = player.rankScore;
				recommend.cidPartnerGuardian = player.partnerGuardian;
				recommend.iPartnerGuardianLev = player.partnerGuardianLevel;
				recommend.iPartnerGuardianSkillLev = 1;
				recommend.timeLastGamePlay = AccountRecords.Time(player.lastPlay);
				recommend.szNickName = player.nickName;
				result.recommendFriends.Add(recommend);
			}
			Console.WriteLine("[Game]     {0} recommended helpers", result.recommendFriends.Count);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// STAGE_GIVEUP: the gold picked up before giving up stays with the account; the stamina
		/// paid at entry is not given back.
		/// </summary>
		void OnStageGiveUp(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_STAGE_GIVEUP request = new SMESSAGE_REQUEST_STAGE_GIVEUP(frame);
			SMESSAGE_RESULT_STAGE_GIVEUP result = Blank<SMESSAGE_RESULT_STAGE_GIVEUP>(Definition.Protocol.CGNETMESSAGE_RESULT_STAGE_GIVEUP);
			Account account = data.account;
			Character character = account == null ? null : account.FindCharacter(account.startCharType);
			if (account != null && request.nGold > 0)
			{
				account.gold += request.nGold;
			}
			Console.WriteLine("[Game]     stage {0} given up: gold {1} (+{2})", request.nStageID, account == null ? 0 : account.gold, request.nGold);
			AnswerTo(result, request, account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			DateTime now = DateTime.Now;
			result.nUpdateStamina = character == null ? 0 : character.stamina;
			result.timeRefresh = AccountRecords.Time(now);
			result.timeCurrentTime = AccountRecords.Time(now);
			connection.Send(result.ToByte());
		}

		// The paid second box that the last clear offered (STAGE_CASH_REWARD_ITEM takes it): stage and item.
		int cashRewardStage, cashRewardCid;
		static readonly Random dropRandom = new Random();

		/// <summary>
		/// UPDATE_STAGE_CLEAR_INFO (a stage, normal, hard or elite, or a day dungeon): the gold picked up, the
		/// all-clear crystals and the exp the client counted go to the account (levels by the class's nextExp);
		/// the stage's clear rank and quests are kept (a day dungeon keeps none). The reward boxes are drawn
		/// from the dungeon's drop group for the class (groupItemIDs, groupItemNormalAttributes): the first
		/// box is the account's, the other two are shown, and one more is the paid second box. The guardians
		/// collected (guardianKinds) are added and answered (guardianCollectInfo).
		/// </summary>
		void OnUpdateStageClearInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO request = new SMESSAGE_REQUEST_UPDATE_STAGE_CLEAR_INFO(frame);
			SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO result = Blank<SMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO>(Definition.Protocol.CGNETMESSAGE_RESULT_UPDATE_STAGE_CLEAR_INFO);
			Account account = data.account;
			Character character = account == null ? null : account.FindCharacter(account.startCharType);
			JsonElement? row = DungeonTables.Dungeon(request.nStageID);
			if (character == null || row == null)
			{
				Console.WriteLine("[Game]     clear of stage {0} refused", request.nStageID);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			DungeonType type = (DungeonType)Enum.Parse(typeof(DungeonType), row.Value.GetProperty("dungeonType").GetString());
			int number = row.Value.GetProperty("stagenumber").GetInt32();
			account.gold += Math.Max(request.nGold, 0);
			account.crystalFree += Math.Max((int)request.sFreeCrystal, 0);
			character.exp += Math.Max(request.getExp, 0);
			for (int next = DungeonTables.NextExp(character.classType, character.level); next > 0 && character.exp >= next; next = DungeonTables.NextExp(character.classType, character.level))
			{
				character.exp -= next;
				character.level++;
			}
			List<int> clear = type == DungeonType.StageHard ? character.stageHardClear : type == DungeonType.StageElite ? character.stageEliteClear : type == DungeonType.Event ? null : character.stageClear;
			List<int> quests = type == DungeonType.StageHard ? character.stageHardQuest : type == DungeonType.StageElite ? character.stageEliteQuest : type == DungeonType.Event ? null : character.stageQuest;
			if (clear != null)
			{
				while (clear.Count <= number) clear.Add(0);
				while (quests.Count <= number) quests.Add(0);
				clear[number] = Math.Max(clear[number], request.sRank);
				quests[number] |= request.sQuestInfo;
			}

			JsonElement groups = row.Value.GetProperty("groupItemIDs");
			int group = groups.GetArrayLength() > character.classType ? groups[character.classType].GetInt32() : 0;
			for (int i = 0; i < result.sItem.Length; i++)
				result.sItem[i] = new ITEM.ENTITY();
			int first = DungeonTables.Draw(group, dropRandom);
			if (first != 0)
			{
				Item item = AddItem(account, first, 1);
				result.sItem[0].eid = item.eid;
				result.sItem[0].cid = first;
				result.sItem[0].nCount = 1;
			}
			for (int i = 0; i < result.sBounsItem.Length; i++)
				result.sBounsItem[i] = new ITEM.CLASS(DungeonTables.Draw(group, dropRandom), 1);
			// The guardians collected in the stage join the account at level 1.
			foreach (GUARDIAN_KIND kind in request.guardianKinds)
				for (int i = 0; i < kind.sGuardianCount; i++)
					result.guardianCollectInfo.Add(EntityLev(AddGuardian(account, kind.nGuardianID)));
			cashRewardStage = request.nStageID;
			cashRewardCid = DungeonTables.Draw(group, dropRandom);
			result.cItemCashReward = new ITEM.CLASS(cashRewardCid, 1);

			AnswerTo(result, request, 1);
			result.sDungeonType = (short)type;
			result.nStageNumber = number;
			result.nStageID = request.nStageID;
			result.iQuestInfo = request.sQuestInfo;
			result.nAddGold = Math.Max(request.nGold, 0);
			result.sAddFreeCrystal = (short)Math.Max((int)request.sFreeCrystal, 0);
			result.sRank = request.sRank;
			result.eCharacter = Stamina(character);
			Console.WriteLine("[Game]     stage {0} ({1}) cleared, rank {2}: gold {3} (+{4}), crystals +{5}, level {6} exp {7}, box {8}", request.nStageID, type, request.sRank,
				account.gold, result.nAddGold, result.sAddFreeCrystal, character.level, character.exp, first);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// STAGE_CASH_REWARD_ITEM: the paid second box of the last clear of that stage, for the dungeon's
		/// bonusItemBoxCost in crystals. No box offered, or too few crystals: INVALID_DATA, nothing paid.
		/// </summary>
		void OnStageCashRewardItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM_A request = new SMESSAGE_REQUEST_STAGE_CASH_REWARD_ITEM_A(frame);
			SMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM result = Blank<SMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM>(Definition.Protocol.CGNETMESSAGE_RESULT_STAGE_CASH_REWARD_ITEM);
			Account account = data.account;
			Character character = account == null ? null : account.FindCharacter(account.startCharType);
			JsonElement? row = DungeonTables.Dungeon(request.nStageID);
			int cost = row == null ? 0 : row.Value.GetProperty("bonusItemBoxCost").GetInt32();
			if (character == null || row == null || cashRewardCid == 0 || cashRewardStage != request.nStageID || Balance(account, REWARD_TYPE.eREWARD_CRYSTAL) < cost)
			{
				Console.WriteLine("[Game]     second box of stage {0} refused ({1} crystals)", request.nStageID, cost);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			Pay(account, REWARD_TYPE.eREWARD_CRYSTAL, cost);
			Item item = AddItem(account, cashRewardCid, 1);
			result.eItem = new ITEM.ENTITY();
			result.eItem.eid = item.eid;
			result.eItem.cid = cashRewardCid;
			result.eItem.nCount = 1;
			result.eCharcter = Stamina(character);
			cashRewardCid = 0;
			AnswerTo(result, request, 1);
			Console.WriteLine("[Game]     second box of stage {0}: item {1} for {2} crystals", request.nStageID, item.cid, cost);
			connection.Send(result.ToByte());
		}

		static CHARACTER.ENTITY_STAMINA Stamina(Character character)
		{
			CHARACTER.ENTITY_STAMINA entity = new CHARACTER.ENTITY_STAMINA();
			entity.eid = character.eid;
			entity.cid = character.classType;
			entity.nLev = character.level;
			entity.iExp = character.exp;
			entity.nStamina = character.stamina;
			entity.timeLastRefreshStamina = AccountRecords.Time(DateTime.Now);
			entity.timeCurrentTime = AccountRecords.Time(DateTime.Now);
			return entity;
		}

		/// <summary>
		/// RESET_DAYDUNGEON: a character with no day dungeon run left buys Definition.DAY_DUNGEON_COUNT_MAX
		/// runs for the crystals of the code AttributeStone/NeedResetValue. Runs left or too few
		/// crystals: ERROR_REASON_INVALID_DATA, nothing paid.
		/// </summary>
		void OnResetDayDungeon(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_RESET_DAYDUNGEON request = new SMESSAGE_REQUEST_RESET_DAYDUNGEON(frame);
			SMESSAGE_RESULT_RESET_DAYDUNGEON result = Blank<SMESSAGE_RESULT_RESET_DAYDUNGEON>(Definition.Protocol.CGNETMESSAGE_RESULT_RESET_DAYDUNGEON);
			Account account = data.account;
			Character character = account == null ? null : account.FindCharacter(request.nCharacterType);
			int price = CodeValue("AttributeStone", "NeedResetValue", 0);
			int nResult = 1;
			if (character == null || price < 0 || character.dayDungeonStamina > 0 || Balance(account, REWARD_TYPE.eREWARD_CRYSTAL) < price)
			{
				Console.WriteLine("[Game]     day dungeon refill of class {0}: refused", request.nCharacterType);
				nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
			}
			else
			{
				Pay(account, REWARD_TYPE.eREWARD_CRYSTAL, price);
				character.dayDungeonStamina = Definition.DAY_DUNGEON_COUNT_MAX;
				Console.WriteLine("[Game]     day dungeon runs of class {0}: {1}", request.nCharacterType, character.dayDungeonStamina);
			}
			AnswerTo(result, request, nResult);
			result.nCharacterType = request.nCharacterType;
			result.nCurrentCrystal = account == null ? -1 : Balance(account, REWARD_TYPE.eREWARD_CRYSTAL);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// WINDOW_DUNGEON_STAMINA: the runs left in the window dungeon on offer (WindowDungeon): its
		/// RefillStaminaCount less the account's runs used.
		/// </summary>
		void OnWindowDungeonStamina(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			SMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA result = Blank<SMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA>(Definition.Protocol.CGNETMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA);
			Data.CWindowDungeonInfo dungeon = WindowDungeon();
			WindowsDungeonStamina runs = new WindowsDungeonStamina();
			runs.m_UID = dungeon.m_UID;
			runs.m_Stamina = data.account == null ? 0 : dungeon.RefillStaminaCount - data.account.windowDungeonRunsUsed;
			runs.m_StaminaRefreshTime = AccountRecords.Time(DateTime.Now);
			result.m_windowDungeon.Add(runs);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// ENTER_WINDOW_DUNGEON: a run of the window dungeon on offer; the start character pays the
		/// code WindowDungeon/CostWindowDungeonStamina. The reply gives the runs there were (the client
		/// enters while that is above 0) and the game's id. Another dungeon, no run left or too little
		/// stamina: ERROR_REASON_INVALID_DATA, nothing paid.
		/// </summary>
		void OnEnterWindowDungeon(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int uid = BitConverter.ToInt32(frame, GameRequestHead);
			int difficult = BitConverter.ToInt32(frame, GameRequestHead + 4);
			SMESSAGE_RESULT_ENTER_WINDOW_DUNGEON result = Blank<SMESSAGE_RESULT_ENTER_WINDOW_DUNGEON>(Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_WINDOW_DUNGEON);
			Account account = data.account;
			Character character = account == null ? null : account.FindCharacter(account.startCharType);
			Data.CWindowDungeonInfo dungeon = WindowDungeon();
			int cost = CodeValue("WindowDungeon", "CostWindowDungeonStamina", 0);
			int runs = account == null ? 0 : dungeon.RefillStaminaCount - account.windowDungeonRunsUsed;
			int nResult = 1;
			long eidGame = 0;
			if (character == null || uid != dungeon.m_UID || runs <= 0 || character.stamina < cost)
			{
				Console.WriteLine("[Game]     window dungeon {0}: refused (runs {1}, stamina {2})", uid, runs, character == null ? 0 : character.stamina);
				nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
			}
			else
			{
				character.stamina -= cost;
				account.windowDungeonRunsUsed++;
				eidGame = DateTime.Now.Ticks;
				windowDungeonGame = eidGame;
				Console.WriteLine("[Game]     window dungeon {0} (difficulty {1}): stamina {2}, runs left {3}", uid, difficult, character.stamina, runs - 1);
			}
			AnswerTo(result, request, nResult);
			MemoryStream stream = new MemoryStream();
			AddMemoryStream(stream, Int32Bytes(uid));
			AddMemoryStream(stream, Int32Bytes(runs));
			AddMemoryStream(stream, BitConverter.GetBytes(eidGame));
			AddMemoryStream(stream, BitConverter.GetBytes(character == null ? 0L : character.eid));
			AddMemoryStream(stream, Int32Bytes(character == null ? 0 : character.stamina));
			AddMemoryStream(stream, AccountRecords.Time(DateTime.Now).ToByte());
			connection.Send(Frame(result.ToByte(), stream.ToArray()));
		}

		// The window dungeon run under way (ENTER_WINDOW_DUNGEON's eidGame); 0 when none is.
		long windowDungeonGame;

		/// <summary>
		/// CLEAR_WINDOW_DUNGEON of the run under way: the dungeon's soul stone (one a clear) and its
		/// NormalExp go to the start character (levels by nextExp). Another game id: INVALID_DATA.
		/// </summary>
		void OnClearWindowDungeon(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			long eidGame = BitConverter.ToInt64(frame, GameRequestHead);
			SMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON result = Blank<SMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON>(Definition.Protocol.CGNETMESSAGE_RESULT_CLEAR_WINDOW_DUNGEON);
			Account account = data.account;
			Character character = account == null ? null : account.FindCharacter(account.startCharType);
			Data.CWindowDungeonInfo dungeon = WindowDungeon();
			result.sItem = new ITEM.ENTITY();
			if (character == null || eidGame == 0 || eidGame != windowDungeonGame)
			{
				Console.WriteLine("[Game]     window dungeon clear of game {0} refused", eidGame);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			windowDungeonGame = 0;
			Item stones = AddItem(account, dungeon.SoulStoneID, 1);
			character.exp += dungeon.NormalExp;
			for (int next = DungeonTables.NextExp(character.classType, character.level); next > 0 && character.exp >= next; next = DungeonTables.NextExp(character.classType, character.level))
			{
				character.exp -= next;
				character.level++;
			}
			AnswerTo(result, request, 1);
			result.uid = dungeon.m_UID;
			result.windowDungeonStamina = dungeon.RefillStaminaCount - account.windowDungeonRunsUsed;
			result.RefillStamina = dungeon.RefillStaminaCount;
			result.getExp = dungeon.NormalExp;
			result.sItem.eid = stones.eid;
			result.sItem.cid = stones.cid;
			result.sItem.nCount = 1;
			result.eCharacter = Stamina(character);
			Console.WriteLine("[Game]     window dungeon {0} cleared: soul stones {1} x{2}, exp +{3}, level {4}", dungeon.m_UID, stones.cid, stones.count, dungeon.NormalExp, character.level);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// GIVEUP_WINDOW_DUNGEON (the request names no game): the run under way ends with nothing given;
		/// the run and stamina paid stay paid.
		/// </summary>
		void OnGiveUpWindowDungeon(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			SMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON result = Blank<SMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON>(Definition.Protocol.CGNETMESSAGE_RESULT_GIVEUP_WINDOW_DUNGEON);
			Data.CWindowDungeonInfo dungeon = WindowDungeon();
			windowDungeonGame = 0;
			AnswerTo(result, request, data.account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			result.uid = dungeon.m_UID;
			result.windowDungeonStamina = data.account == null ? 0 : dungeon.RefillStaminaCount - data.account.windowDungeonRunsUsed;
			Console.WriteLine("[Game]     window dungeon {0} given up, runs left {1}", dungeon.m_UID, result.windowDungeonStamina);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The window dungeon on offer (SNED_DATA_WINDOW_DUNGEON_LIST, pushed with check-in): open from
		/// today for a week, stage 1's dungeon row and scene as its normal difficulty, the guardian 800001
		/// as its boss and its soul stone 610002 as the reward (with 30 exp), one hunter, every guardian
		/// kind allowed, 3 runs.
		/// </summary>
		static Data.CWindowDungeonInfo WindowDungeon()
		{
			Data.CWindowDungeonInfo dungeon = new Data.CWindowDungeonInfo();
			dungeon.m_UID = 1;
			dungeon.m_Title = "Goblin Window";
			dungeon.m_Description = "Goblin Window";
			dungeon.m_ImageName = "WindowDungeon1";
			dungeon.m_ListOrder = 1;
			dungeon.m_StartTime = AccountRecords.Time(DateTime.Today);
			dungeon.m_EndTime = AccountRecords.Time(DateTime.Today.AddDays(7));
			dungeon.SoulStoneID = 610002;
			dungeon.RefillStaminaCount = 3;
			dungeon.DungeonID_Normal = 1001;
			dungeon.SceneName = "Stage01";
			dungeon.HunterCount = 1;
			dungeon.BossID = 800001;
			dungeon.NormalExp = 30;
			dungeon.AbleFire = dungeon.AbleWater = dungeon.AbleNature = dungeon.AbleLight = dungeon.AbleDark = 1;
			dungeon.AbleMelee = dungeon.AbleTanker = dungeon.AbleRange = dungeon.AbleMagician = dungeon.AbleSupporter = 1;
			return dungeon;
		}

		/// <summary>
		/// SNED_DATA_WINDOW_DUNGEON_LIST's count and records in the layout CWindowDungeonInfo.ByteToClass
		/// reads (its ToByte writes another): strings as 65 fixed characters, ints and floats.
		/// </summary>
		static byte[][] WindowDungeonListParts()
		{
			Data.CWindowDungeonInfo d = WindowDungeon();
			MemoryStream stream = new MemoryStream();
			AddMemoryStream(stream, Int32Bytes(1));
			AddMemoryStream(stream, Int32Bytes(d.m_UID));
			foreach (string text in new[] { d.m_Title, d.m_Description, d.m_ImageName })
			{
				AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(text, 65));
			}
			AddMemoryStream(stream, Int32Bytes(d.m_ListOrder));
			AddMemoryStream(stream, d.m_StartTime.ToByte());
			AddMemoryStream(stream, d.m_EndTime.ToByte());
			foreach (int value in new[] { d.UseEvent, d.SoulStoneID, d.NormalExp, d.RefillStaminaCount, d.DungeonID_Normal, d.DungeonID_Hard, d.DungeonID_Elite, d.DungeonID_Hell })
			{
				AddMemoryStream(stream, Int32Bytes(value));
			}
			AddMemoryStream(stream, TG.ToByteFixedSizeUnicodeCharArray(d.SceneName, 65));
			foreach (int value in new[] { d.talkID, d.InfoID, d.HunterCount, d.AbleFire, d.AbleWater, d.AbleNature, d.AbleLight, d.AbleDark,
				d.AbleMelee, d.AbleTanker, d.AbleRange, d.AbleMagician, d.AbleSupporter, d.BossID, d.BossHP, d.BossAtk, d.BossDef, d.BossPos })
			{
				AddMemoryStream(stream, Int32Bytes(value));
			}
			for (int i = 0; i < 5; i++)
			{
				// Monster1..5: no monsters of their own (ID, attack and HP weights, position).
				AddMemoryStream(stream, Int32Bytes(0));
				AddMemoryStream(stream, BitConverter.GetBytes(0f));
				AddMemoryStream(stream, BitConverter.GetBytes(0f));
				AddMemoryStream(stream, Int32Bytes(0));
			}
			foreach (int value in new[] { d.Helper_ID, d.Helper_HP, d.Helper_Atk, d.Helper_Def })
			{
				AddMemoryStream(stream, Int32Bytes(value));
			}
			return new[] { stream.ToArray() };
		}

		/// <summary>
		/// The dungeon rows of assets/GlobalData.json, looked up by id.
		/// </summary>
		static class DungeonTables
		{
			static JsonElement fields;
			static bool loaded;

			public static JsonElement? Dungeon(int id)
			{
				if (!loaded)
				{
					loaded = true;
					string assets = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
					if (string.IsNullOrEmpty(assets))
					{
						assets = FindAssetsFolder();
					}
					string path = assets == null ? null : Path.Combine(assets, "GlobalData.json");
					if (path != null && File.Exists(path))
					{
						JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
						using (JsonDocument table = JsonDocument.Parse(File.ReadAllText(path), options))
						{
							fields = table.RootElement.GetProperty("fields").Clone();
						}
					}
				}
				foreach (string table in new[] { "dungeonAttributes", "dungeonHardAttributes", "dungeonEliteAttributes", "eventDungeonAttributes" })
				{
					JsonElement rows;
					if (fields.ValueKind != JsonValueKind.Object || !fields.TryGetProperty(table, out rows))
					{
						continue;
					}
					foreach (JsonElement row in rows.EnumerateArray())
					{
						if (row.GetProperty("id").GetInt32() == id)
						{
							return row;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// The exp the class's level needs for the next (playerData's nextExp); 0 past the table and at
			/// the top level 50, where a hero rises no more (Player.IncreaseExp, ClassAttribute.Level).
			/// </summary>
			public static int NextExp(int classType, int level)
			{
				Dungeon(0);
				if (level >= DataType.MaxCharacterLevel)
					return 0;
				foreach (JsonElement data in fields.GetProperty("playerData").EnumerateArray())
					if (data.GetProperty("classType").GetString() == ((ClassType)classType).ToString())
						foreach (JsonElement row in data.GetProperty("playerAttribute").EnumerateArray())
							if (row.GetProperty("lv").GetInt32() == level)
								return row.GetProperty("nextExp").GetInt32();
				return 0;
			}

			/// <summary>
			/// One item of the drop group by its rates (groupItemNormalAttributes); 0 for an empty group.
			/// </summary>
			public static int Draw(int group, Random random)
			{
				Dungeon(0);
				foreach (JsonElement row in fields.GetProperty("groupItemNormalAttributes").EnumerateArray())
				{
					if (row.GetProperty("groupItemID").GetInt32() != group)
						continue;
					double sum = 0;
					foreach (JsonElement item in row.GetProperty("groupItems").EnumerateArray())
						sum += item.GetProperty("rate").GetDouble();
					double pick = random.NextDouble() * sum;
					foreach (JsonElement item in row.GetProperty("groupItems").EnumerateArray())
					{
						pick -= item.GetProperty("rate").GetDouble();
						if (pick < 0)
							return item.GetProperty("id").GetInt32();
					}
				}
				return 0;
			}
		}
	}
}
