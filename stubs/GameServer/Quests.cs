// Stand-in for the game server's quest, reward, event and account requests: main quest rewards,
// server (daily) quests, story quests, hunter level-up rewards, coupons and recommenders, the
// favourites backup, account mapping, nickname and guild name changes and account deletion. Quest
// targets and rewards come from the game tables in assets/GlobalData.json (the rows the client reads
// too); coupons from the settings of the account file, server quests from the account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	// The login and game servers speak the Server.MsgStruct heads, not the battle server's global ones.
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	/// <summary>
	/// A coupon the server accepts (settings.coupons): its 16-character code, the group of which
	/// an account may use one coupon, the title the client shows, and the rewards, which go to the
	/// account's mailbox.
	/// </summary>
	public class Coupon
	{
		public string code = string.Empty;
		public int group;
		public string title = string.Empty;
		public List<CouponReward> rewards = new List<CouponReward>();
	}

	public class CouponReward
	{
		/// <summary>
		/// REWARD_TYPE value (0 gold, 1 crystal, 3 medal, 4 item).
		/// </summary>
		public int type;
		public int cid;
		public int count;
	}

	/// <summary>
	/// The account's quest, reward and event records.
	/// </summary>
	public class AccountEvents
	{
		/// <summary>
		/// Story quests by id: the stored progress (value2) and whether the reward was taken.
		/// </summary>
		public Dictionary<int, StoryQuest> storyQuests = new Dictionary<int, StoryQuest>();
		/// <summary>
		/// Coupon codes used and their groups.
		/// </summary>
		public List<string> usedCoupons = new List<string>();
		public List<int> usedCouponGroups = new List<int>();
		/// <summary>
		/// The player this account recommended (once), and how many recommended this account.
		/// </summary>
		public long recommenderEid;
		public string recommender = string.Empty;
		public int recommendedMe;
		/// <summary>
		/// The favourites backup (SAVE_DATA): format version and the Base64 lists.
		/// </summary>
		public int likeDataVersion;
		public string likeGuardian = string.Empty;
		public string likeItem = string.Empty;
		public List<ServerQuest> serverQuests = new List<ServerQuest>();
	}

	/// <summary>
	/// A quest the server hands out (SEND_NEW_QUEST_INFO) with the account's progress in it
	/// (SEND_NEW_QUEST_USER_INFO): value -1 once the reward was taken. questType is QUEST_TYPE
	/// (1 daily, 2 event); rewardType is REWARD_TYPE. The quests expire at the next midnight.
	/// </summary>
	public class ServerQuest
	{
		public int id, questType, groupId, actionType, valueId, valueCount, rewardType, rewardId, rewardAmount, value;
		public string name = string.Empty;
		public string contents = string.Empty;
	}

	public class StoryQuest
	{
		public int value2;
		public bool rewarded;
	}

	/// <summary>
	/// The rows of the quest tables the quest requests need.
	/// </summary>
	public class QuestTable
	{
		public class QuestRow
		{
			public int questID, questType, stepGroup, questStep, questValue, gifCrystal, giftGold, giftMedal, giftItemID;
			public bool accumulate;
		}

		public class StoryRow
		{
			public int ID, GroupType, ActionType, Value1, Value2, RewardType, RewardID, RewardAdditionalInfo;
		}

		public class LevelUpRow
		{
			public int classType, hunterLevel;
			public List<(int id, int count)> items = new List<(int, int)>();
		}

		public readonly List<QuestRow> mainQuests = new List<QuestRow>();
		public readonly List<QuestRow> dailyQuests = new List<QuestRow>();
		public readonly Dictionary<int, StoryRow> storyQuests = new Dictionary<int, StoryRow>();
		public readonly List<LevelUpRow> levelUps = new List<LevelUpRow>();
		/// <summary>
		/// attendEventDatas: (table, day) -> the gift (REWARD_TYPE, item id, amount) and bonus crystals.
		/// </summary>
		public readonly Dictionary<(int table, int day), (REWARD_TYPE type, int value, int amount, int bonus)> attendance = new Dictionary<(int, int), (REWARD_TYPE, int, int, int)>();

		public static QuestTable Load(string path)
		{
			QuestTable table = new QuestTable();
			if (path == null || !File.Exists(path))
			{
				Console.WriteLine("game tables {0} not found: no quest rows", path);
				return table;
			}
			JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path), options))
			{
				JsonElement fields = document.RootElement.GetProperty("fields");
				ReadQuests(fields, "mainQuestAttribute", table.mainQuests);
				ReadQuests(fields, "dailyQuestAttribute", table.dailyQuests);
				foreach (JsonElement row in Rows(fields, "questStoryInfos"))
				{
					StoryRow story = new StoryRow
					{
						ID = Int(row, "ID"), GroupType = Int(row, "GroupType"), ActionType = Int(row, "ActionType"),
						Value1 = Int(row, "Value1"), Value2 = Int(row, "Value2"), RewardType = Int(row, "RewardType"),
						RewardID = Int(row, "RewardID"), RewardAdditionalInfo = Int(row, "RewardAdditionalInfo"),
					};
					table.storyQuests[story.ID] = story;
				}
				foreach (JsonElement row in Rows(fields, "achieveLevelUpInfos"))
				{
					LevelUpRow levelUp = new LevelUpRow { classType = ClassTypeOf(row), hunterLevel = Int(row, "HunterLevel") };
					int count = Int(row, "Count");
					for (int i = 1; i <= count && i <= 6; ++i)
					{
						levelUp.items.Add((Int(row, "ItemID" + i), Int(row, "ItemID" + i + "Count")));
					}
					table.levelUps.Add(levelUp);
				}
				foreach (JsonElement row in Rows(fields, "attendEventDatas"))
				{
					JsonElement giftType;
					REWARD_TYPE type = REWARD_TYPE.eREWARD_NONE;
					if (row.TryGetProperty("giftType", out giftType))
					{
						type = giftType.ValueKind == JsonValueKind.String ? Enum.Parse<REWARD_TYPE>(giftType.GetString()) : (REWARD_TYPE)giftType.GetInt32();
					}
					table.attendance[(Int(row, "attendeventtable"), Int(row, "day"))] = (type, Int(row, "giftvalue"), Int(row, "giftamount"), Int(row, "bonuscrystalamount"));
				}
			}
			return table;
		}

		static void ReadQuests(JsonElement fields, string name, List<QuestRow> rows)
		{
			foreach (JsonElement row in Rows(fields, name))
			{
				JsonElement accumulate;
				rows.Add(new QuestRow
				{
					questID = Int(row, "questID"), questType = Int(row, "questType"), stepGroup = Int(row, "stepGroup"),
					questStep = Int(row, "questStep"), questValue = Int(row, "questValue"), gifCrystal = Int(row, "gifCrystal"),
					giftGold = Int(row, "giftGold"), giftMedal = Int(row, "giftMedal"), giftItemID = Int(row, "giftItemID"),
					accumulate = row.TryGetProperty("accumulate", out accumulate) && accumulate.ValueKind == JsonValueKind.True,
				});
			}
		}

		/// <summary>
		/// ClassType is written by name ("PC_Warrior") or by number.
		/// </summary>
		static int ClassTypeOf(JsonElement row)
		{
			JsonElement value;
			if (!row.TryGetProperty("ClassType", out value))
			{
				return 0;
			}
			ClassType classType;
			if (value.ValueKind == JsonValueKind.String && Enum.TryParse(value.GetString(), out classType))
			{
				return (int)classType;
			}
			return value.ValueKind == JsonValueKind.Number ? value.GetInt32() : 0;
		}

		static IEnumerable<JsonElement> Rows(JsonElement fields, string name)
		{
			JsonElement rows;
			if (fields.TryGetProperty(name, out rows) && rows.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement row in rows.EnumerateArray())
				{
					yield return row;
				}
			}
		}

		static int Int(JsonElement row, string name)
		{
			JsonElement value;
			return row.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : 0;
		}
	}

	public partial class ServerStandIn
	{
		QuestTable questTable;

		QuestTable Quests
		{
			get
			{
				if (questTable == null)
				{
					string assets = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
					if (string.IsNullOrEmpty(assets))
					{
						assets = FindAssetsFolder();
					}
					questTable = QuestTable.Load(assets == null ? null : Path.Combine(assets, "GlobalData.json"));
				}
				return questTable;
			}
		}

		/// <summary>
		/// Adds a reward of REWARD_TYPE type to the account; an item reward gets a new entity id,
		/// which is returned (else 0).
		/// </summary>
		static long GiveReward(Account account, REWARD_TYPE type, int cid, int count)
		{
			switch (type)
			{
				case REWARD_TYPE.eREWARD_GOLD: account.gold += count; break;
				case REWARD_TYPE.eREWARD_CRYSTAL: account.crystalFree += count; break;
				case REWARD_TYPE.eREWARD_MEDAL: account.medal += count; break;
				case REWARD_TYPE.eREWARD_HUNTER_POINT: account.hunterPoint += count; break;
				case REWARD_TYPE.eREWARD_MILEAGE: account.mileage += count; break;
				case REWARD_TYPE.eREWARD_ITEM:
					Item item = new Item { eid = account.NewEid(), cid = cid, count = Math.Max(count, 1) };
					account.items.Add(item);
					return item.eid;
			}
			return 0;
		}

		/// <summary>
		/// The gift of the account's attendance day (attendEventDatas row of its table and day) and
		/// the bonus crystals, mailed to the account; called when UPDATE_ATTEND_EVENT counts a new day.
		/// </summary>
		void MailAttendanceReward(Account account)
		{
			(REWARD_TYPE type, int value, int amount, int bonus) gift;
			if (!Quests.attendance.TryGetValue((account.tableLoginDay, account.continueLoginDay), out gift))
			{
				return;
			}
			string text = "Attendance day " + account.continueLoginDay;
			account.mails.Add(new Mail { eid = account.NewEid(), type = (short)eMAIL_TYPE.eMAIL_TYPE_LOGIN_BONUS, rewardType = (int)gift.type, attachItem = gift.value, rewardInfo = gift.amount, sendTime = DateTime.Now, text = text });
			if (gift.bonus > 0)
			{
				account.mails.Add(new Mail { eid = account.NewEid(), type = (short)eMAIL_TYPE.eMAIL_TYPE_LOGIN_BONUS, rewardType = (int)REWARD_TYPE.eREWARD_CRYSTAL, rewardInfo = gift.bonus, sendTime = DateTime.Now, text = text });
			}
			Console.WriteLine("[Game]     attendance gift mailed: {0} x{1}, bonus crystals {2}", gift.type, gift.amount, gift.bonus);
		}

		/// <summary>
		/// QUEST_COMPLETE: the quest must be in the account's slot nCurrentStepGroupIndex (main) or
		/// among its daily quests, with its progress at the table's target. The reward is the one
		/// QuestInfoUi shows (crystal, else gold, else medal, else the item); the slot moves to the
		/// next step of the group, its progress reset unless the next quest accumulates. The last
		/// step names itself as next and keeps -2, the client's "done once" marker. Otherwise
		/// ERROR_REASON_INVALID_DATA with no reward and no next quest (the client reads neither as
		/// a change).
		/// </summary>
		void OnQuestComplete(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_QUEST_COMPLETE request = new SMESSAGE_REQUEST_QUEST_COMPLETE(frame);
			SMESSAGE_RESULT_QUEST_COMPLETE result = Blank<SMESSAGE_RESULT_QUEST_COMPLETE>(Definition.Protocol.CGNETMESSAGE_RESULT_QUEST_COMPLETE);
			result.infoReward.nType = (int)REWARD_TYPE.eREWARD_NONE;
			Account account = data.account;
			bool main = request.sIsMainQuest == 1;
			List<QuestTable.QuestRow> rows = main ? Quests.mainQuests : Quests.dailyQuests;
			QuestTable.QuestRow row = rows.Find(r => r.questID == request.nQuestID);
			Quest quest = null;
			if (account != null && row != null)
			{
				if (main)
				{
					int slot = request.nCurrentStepGroupIndex;
					quest = slot >= 0 && slot < account.mainQuests.Count ? account.mainQuests[slot] : null;
				}
				else
				{
					quest = account.dailyQuests.Find(q => q.cid == request.nQuestID);
				}
			}
			if (quest == null || quest.cid != request.nQuestID || quest.progress < row.questValue)
			{
				Console.WriteLine("[Game]     quest {0} is not complete in the account", request.nQuestID);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}

			REWARD_TYPE type = row.gifCrystal > 0 ? REWARD_TYPE.eREWARD_CRYSTAL
				: row.giftGold > 0 ? REWARD_TYPE.eREWARD_GOLD
				: row.giftMedal > 0 ? REWARD_TYPE.eREWARD_MEDAL
				: row.giftItemID != 0 ? REWARD_TYPE.eREWARD_ITEM : REWARD_TYPE.eREWARD_NONE;
			int count = type == REWARD_TYPE.eREWARD_CRYSTAL ? row.gifCrystal : type == REWARD_TYPE.eREWARD_GOLD ? row.giftGold
				: type == REWARD_TYPE.eREWARD_MEDAL ? row.giftMedal : 1;
			result.infoReward.nType = (int)type;
			result.infoReward.cid = type == REWARD_TYPE.eREWARD_ITEM ? row.giftItemID : 0;
			result.infoReward.nAdditionalInfo = count;
			result.infoReward.eid = GiveReward(account, type, row.giftItemID, count);

			QuestTable.QuestRow next = main ? rows.Find(r => r.stepGroup == row.stepGroup && r.questStep == row.questStep + 1) : null;
			if (next != null)
			{
				quest.cid = next.questID;
				if (!next.accumulate)
				{
					quest.progress = 0;
				}
				result.nNextQuestID = next.questID;
			}
			else
			{
				quest.progress = -2;
				quest.complete = DateTime.Now;
				result.nNextQuestID = row.questID;
			}
			Console.WriteLine("[Game]     quest {0} rewarded: {1} x{2}; next quest {3}; gold {4}, crystals {5}, medals {6}",
				row.questID, type, count, result.nNextQuestID, account.gold, account.crystal + account.crystalFree, account.medal);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// SEND_NEW_QUEST_INFO (the account's server quests, no reward previews) and
		/// SEND_NEW_QUEST_USER_INFO (their progress), sent at check-in. Both classes only read, so
		/// the counts and the records' own ToByte follow the SEND head.
		/// </summary>
		void SendServerQuests(Connection connection, Account account)
		{
			DateTime expires = DateTime.Today.AddDays(1);
			MemoryStream quests = new MemoryStream();
			MemoryStream progress = new MemoryStream();
			foreach (ServerQuest quest in account.events.serverQuests)
			{
				NewQuest info = new NewQuest
				{
					m_QuestType = quest.questType, m_ID = quest.id, m_GroupID = quest.groupId, m_ActionType = quest.actionType,
					m_ValueID = quest.valueId, m_ValueCount = quest.valueCount, m_RewardType = quest.rewardType,
					m_RewardID = quest.rewardId, m_RewardAmount = quest.rewardAmount, m_Name = quest.name, m_Contents = quest.contents,
				};
				info.m_StartTime.time = DateTime.Today;
				info.m_EndTime.time = expires;
				MsgStruct.AddMemoryStream(quests, info.ToByte());
				NEW_QUEST_INFO_ITEM item = new NEW_QUEST_INFO_ITEM
				{
					id = quest.id, value = quest.value, groupId = quest.groupId, questType = quest.questType,
					actionType = quest.actionType, targetValueId = quest.valueId, targetValueCount = quest.valueCount,
				};
				item.expired.time = expires;
				MsgStruct.AddMemoryStream(progress, item.ToByte());
			}
			int count = account.events.serverQuests.Count;
			connection.Send(Frame(new SMESSAGE_SEND(Definition.Protocol.CGNETMESSAGE_SEND_NEW_QUEST_INFO).ToByte(), Int32Bytes(count), Int32Bytes(0), quests.ToArray()));
			connection.Send(Frame(new SMESSAGE_SEND(Definition.Protocol.CGNETMESSAGE_SEND_NEW_QUEST_USER_INFO).ToByte(), Int32Bytes(count), progress.ToArray()));
		}

		/// <summary>
		/// NEW_QUEST_REWARD (questType, questId, characterType after the head; the request class
		/// only writes): the reward of a finished server quest, once; its value becomes -1, the
		/// client's "taken" mark. Otherwise ERROR_REASON_INVALID_DATA and no rewards.
		/// </summary>
		void OnNewQuestReward(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int questId = BitConverter.ToInt32(frame, GameRequestHead + 4);
			Account account = data.account;
			ServerQuest quest = account == null ? null : account.events.serverQuests.Find(q => q.id == questId);
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_NEW_QUEST_REWARD);
			if (quest == null || quest.value == -1 || quest.value < quest.valueCount)
			{
				Console.WriteLine("[Game]     server quest {0} is not finished or was rewarded", questId);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(Frame(result.ToByte(), Int32Bytes(0)));
				return;
			}
			quest.value = -1;
			REWARD_OBJECT_SERVER reward = new REWARD_OBJECT_SERVER();
			reward.nType = quest.rewardType;
			reward.cid = quest.rewardId;
			reward.nAdditionalInfo = quest.rewardAmount;
			reward.eid = GiveReward(account, (REWARD_TYPE)quest.rewardType, quest.rewardId, quest.rewardAmount);
			Console.WriteLine("[Game]     server quest {0} rewarded: {1}; gold {2}", questId, reward, account.gold);
			AnswerTo(result, request, 1);
			connection.Send(Frame(result.ToByte(), Int32Bytes(1), reward.ToByte()));
		}

		/// <summary>
		/// QUESTSTORY_UPDATE: stores the total the client counted (nValue2) for a quest of the
		/// table and answers it back with nComplete 1 once it reaches the quest's Value2.
		/// </summary>
		void OnQuestStoryUpdate(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_QUESTSTORY_UPDATE request = new SMESSAGE_REQUEST_QUESTSTORY_UPDATE(frame);
			SMESSAGE_RESULT_QUESTSTORY_UPDATE result = new SMESSAGE_RESULT_QUESTSTORY_UPDATE();
			result.nQuestGroupType = request.nQuestGroupType;
			result.nQuestID = request.nQuestID;
			QuestTable.StoryRow row;
			Account account = data.account;
			if (account == null || !Quests.storyQuests.TryGetValue(request.nQuestID, out row) || request.nValue2 < 0)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			StoryQuest quest;
			if (!account.events.storyQuests.TryGetValue(row.ID, out quest))
			{
				account.events.storyQuests[row.ID] = quest = new StoryQuest();
			}
			quest.value2 = Math.Min(request.nValue2, row.Value2);
			result.nValue2 = quest.value2;
			result.nComplete = quest.value2 >= row.Value2 ? 1 : 0;
			Console.WriteLine("[Game]     story quest {0}: {1}/{2}{3}", row.ID, quest.value2, row.Value2, result.nComplete == 1 ? ", complete" : string.Empty);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// QUESTSTORY_REWARD: the reward of a complete story quest, once (the table's RewardType,
		/// RewardID and RewardAdditionalInfo as count).
		/// </summary>
		void OnQuestStoryReward(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_QUESTSTORY_REWARD request = new SMESSAGE_REQUEST_QUESTSTORY_REWARD(frame);
			SMESSAGE_RESULT_QUESTSTORY_REWARD result = new SMESSAGE_RESULT_QUESTSTORY_REWARD();
			result.nQuestID = request.nQuestID;
			QuestTable.StoryRow row;
			StoryQuest quest = null;
			Account account = data.account;
			if (account == null || !Quests.storyQuests.TryGetValue(request.nQuestID, out row)
				|| !account.events.storyQuests.TryGetValue(row.ID, out quest) || quest.value2 < row.Value2 || quest.rewarded)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			quest.rewarded = true;
			REWARD_OBJECT_SERVER reward = new REWARD_OBJECT_SERVER();
			reward.nType = row.RewardType;
			reward.cid = row.RewardID;
			reward.nAdditionalInfo = row.RewardAdditionalInfo;
			reward.eid = GiveReward(account, (REWARD_TYPE)row.RewardType, row.RewardID, row.RewardAdditionalInfo);
			result.infoRewards.Add(reward);
			Console.WriteLine("[Game]     story quest {0} rewarded: {1}", row.ID, reward);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// LEVUP_REWARD: the table's items for a hunter of nClassType at nLevel, once, when the
		/// account's character of that class has reached the level.
		/// </summary>
		void OnLevelUpReward(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_LEVUP_REWARD request = new SMESSAGE_REQUEST_LEVUP_REWARD(frame);
			SMESSAGE_RESULT_LEVUP_REWARD result = new SMESSAGE_RESULT_LEVUP_REWARD();
			Account account = data.account;
			Character character = account == null ? null : account.characters.Find(c => c.eid == request.eidCharacter && c.classType == request.nClassType);
			QuestTable.LevelUpRow row = Quests.levelUps.Find(r => r.classType == request.nClassType && r.hunterLevel == request.nLevel);
			if (character == null || row == null || character.level < request.nLevel || character.levelUpRewards.Contains(request.nLevel))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			character.levelUpRewards.Add(request.nLevel);
			foreach ((int id, int count) in row.items)
			{
				REWARD_OBJECT_SERVER reward = new REWARD_OBJECT_SERVER();
				reward.nType = (int)REWARD_TYPE.eREWARD_ITEM;
				reward.cid = id;
				reward.nAdditionalInfo = count;
				reward.eid = GiveReward(account, REWARD_TYPE.eREWARD_ITEM, id, count);
				result.infoRewards.Add(reward);
			}
			Console.WriteLine("[Game]     level {0} reward of class {1}: {2} items", request.nLevel, request.nClassType, result.infoRewards.Count);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// USE_COUPON: a coupon of settings.coupons, once per code and once per group; its rewards
		/// are mailed to the account and listed in the reply.
		/// </summary>
		void OnUseCoupon(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_USE_COUPON request = new SMESSAGE_REQUEST_USE_COUPON(frame);
			SMESSAGE_RESULT_USE_COUPON result = Blank<SMESSAGE_RESULT_USE_COUPON>(Definition.Protocol.CGNETMESSAGE_RESULT_USE_COUPON);
			string code = (request.couponString ?? string.Empty).TrimEnd('\0');
			Account account = data.account;
			Coupon coupon = data.settings.coupons.Find(c => string.Equals(c.code, code, StringComparison.OrdinalIgnoreCase));
			int nResult = account == null || coupon == null ? (int)ERROR_REASON.ERROR_REASON_NOT_EXIST_COUPON_ID
				: account.events.usedCoupons.Contains(coupon.code) || account.events.usedCouponGroups.Contains(coupon.group) ? (int)ERROR_REASON.ERROR_REASON_ALREADY_USE_COUPON_GROUP
				: 1;
			if (nResult == 1)
			{
				account.events.usedCoupons.Add(coupon.code);
				account.events.usedCouponGroups.Add(coupon.group);
				result.strTitle = coupon.title;
				foreach (CouponReward reward in coupon.rewards)
				{
					account.mails.Add(new Mail
					{
						eid = account.NewEid(), type = (short)eMAIL_TYPE.eMAIL_TYPE_USE_COUPON, rewardType = reward.type, attachItem = reward.cid, rewardInfo = reward.count,
						sendTime = DateTime.Now, text = coupon.title, nickName = string.Empty,
					});
					result.listCouponReward.Add(new REWARD_OBJECT(reward.type, 0, reward.cid, reward.count));
				}
			}
			Console.WriteLine("[Game]     coupon \"{0}\": {1}", code, nResult == 1 ? result.listCouponReward.Count + " rewards mailed" : ((ERROR_REASON)nResult).ToString());
			AnswerTo(result, request, nResult);
			connection.Send(result.ToByte());
			if (nResult == 1)
			{
				SendMails(connection);
			}
		}

		void OnWhoDidIRecommend(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_WHO_DID_I_RECOMMEND request = new SMESSAGE_REQUEST_WHO_DID_I_RECOMMEND(frame);
			SMESSAGE_RESULT_WHO_DID_I_RECOMMEND result = Blank<SMESSAGE_RESULT_WHO_DID_I_RECOMMEND>(Definition.Protocol.CGNETMESSAGE_RESULT_WHO_DID_I_RECOMMEND);
			Account account = data.account;
			if (account != null)
			{
				result.eidRecommender = account.events.recommenderEid;
				result.strNickName = account.events.recommender;
				result.nCountRecommendMe = account.events.recommendedMe;
			}
			AnswerTo(result, request, account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// REGISTER_RECOMMENDER: names another known player (data.players) once; the account gets
		/// the 10 crystals the client announces and adds.
		/// </summary>
		void OnRegisterRecommender(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_REGISTER_RECOMMENDER request = new SMESSAGE_REQUEST_REGISTER_RECOMMENDER(frame);
			SMESSAGE_RESULT_REGISTER_RECOMMENDER result = Blank<SMESSAGE_RESULT_REGISTER_RECOMMENDER>(Definition.Protocol.CGNETMESSAGE_RESULT_REGISTER_RECOMMENDER);
			string nickName = (request.nickname ?? string.Empty).TrimEnd('\0');
			Account account = data.account;
			Friend player = data.players.Find(p => p.nickName == nickName);
			if (account == null || player == null || nickName == account.nickName || account.events.recommenderEid != 0)
			{
				Console.WriteLine("[Game]     recommender \"{0}\" refused", nickName);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOT_EXIST_NICKNAME);
				connection.Send(result.ToByte());
				return;
			}
			account.events.recommenderEid = player.eid;
			account.events.recommender = player.nickName;
			account.crystalFree += DataType.RegisteRecommenderCrystalRewardCount;
			Console.WriteLine("[Game]     recommender {0} registered; crystals {1}", nickName, account.crystal + account.crystalFree);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		void OnSaveData(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_SAVE_DATA request = new SMESSAGE_REQUEST_SAVE_DATA(frame);
			SMESSAGE_RESULT_SAVE_DATA result = new SMESSAGE_RESULT_SAVE_DATA();
			Account account = data.account;
			if (account != null)
			{
				account.events.likeDataVersion = request.version;
				account.events.likeGuardian = request.likeGuardian;
				account.events.likeItem = request.likeItem;
				Console.WriteLine("[Game]     favourites saved (version {0}, {1} + {2} chars)", request.version, request.likeGuardian.Length, request.likeItem.Length);
			}
			AnswerTo(result, request, account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			connection.Send(result.ToByte());
		}

		void OnLoadData(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_LOAD_DATA request = new SMESSAGE_REQUEST_LOAD_DATA(frame);
			SMESSAGE_RESULT_LOAD_DATA result = new SMESSAGE_RESULT_LOAD_DATA();
			Account account = data.account;
			if (account != null)
			{
				result.likeGuardian = account.events.likeGuardian;
				result.likeItem = account.events.likeItem;
			}
			AnswerTo(result, request, account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// IS_EXIST_MACHINE_UID: nResult 1 with the nickname, start class and highest hunter level
		/// when an account (the one held or another member's) is mapped to that id; 0 when none is
		/// (OptionGV.OnReceiveIsExistAccount).
		/// </summary>
		void OnIsExistMachineUid(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID request = new SMESSAGE_REQUEST_IS_EXIST_MACHINE_UID(frame);
			SMESSAGE_RESULT_IS_EXIST_MACHINE_UID result = Blank<SMESSAGE_RESULT_IS_EXIST_MACHINE_UID>(Definition.Protocol.CGNETMESSAGE_RESULT_IS_EXIST_MACHINE_UID);
			string id = (request.loginID.strID ?? string.Empty).TrimEnd('\0');
			Account account = FindAccount(id);
			bool exists = account != null;
			if (exists)
			{
				result.szNickName = account.nickName;
				result.nStartCharacterType = account.startCharType;
				foreach (Character character in account.characters)
				{
					result.nMaxCharacterLevel = Math.Max(result.nMaxCharacterLevel, character.level);
				}
			}
			Console.WriteLine("[Game]     machine id {0}: {1}", id, exists ? "account " + account.nickName : "no account");
			AnswerTo(result, request, exists ? 1 : 0);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The account mapped to that login id: the one held, or another member's; null if none.
		/// </summary>
		Account FindAccount(string loginId)
		{
			return data.account != null && data.account.loginId == loginId ? data.account : data.otherAccounts.Find(a => a.loginId == loginId);
		}

		/// <summary>
		/// ACCOUNT_MAPPING (0 update the machine id, 1 delete the previous one, 2 transfer the
		/// account): the previous id's account is mapped to the new id. When it is another member's,
		/// deleting drops it (the held account stays), and a transfer makes it the account held in
		/// place of this member's (AccountSetting.LoadAccountfn: the guest data is replaced).
		/// </summary>
		void OnAccountMapping(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD request = new SMESSAGE_REQUEST_ACCOUNT_MAPPING_HEAD(frame);
			SMESSAGE_RESULT_ACCOUNT_MACHINE result = Blank<SMESSAGE_RESULT_ACCOUNT_MACHINE>(Definition.Protocol.CGNETMESSAGE_RESULT_ACCOUNT_MAPPING);
			result.iMessageType = request.iMessageType;
			string previous = (request.previousLoginID.strID ?? string.Empty).TrimEnd('\0');
			string next = (request.newLoadLoginID.strID ?? string.Empty).TrimEnd('\0');
			Account account = FindAccount(previous);
			if (account == null || request.iMessageType < (int)ACCOUNT_MAPPING_TYPE.UPDATE_MACHINEUID || request.iMessageType > (int)ACCOUNT_MAPPING_TYPE.TRANSFER_ACCOUNT)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_TRANSFER_ACCOUNT_NOT_EXIST);
				connection.Send(result.ToByte());
				return;
			}
			if (account != data.account)
			{
				data.otherAccounts.Remove(account);
				if (request.iMessageType != (int)ACCOUNT_MAPPING_TYPE.DELETE_PREVIOUS_MACHINEUID)
				{
					data.account = account;
					UseAccountId();
				}
			}
			account.loginId = next;
			Console.WriteLine("[Game]     account mapping {0}: {1} -> {2}", request.iMessageType, previous, next);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// DELETE_REDIS_INFO: the account is deleted; the next login is a new player's.
		/// </summary>
		void OnDeleteRedisInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST request = new SMESSAGE_REQUEST(frame);
			SMESSAGE_RESULT result = new SMESSAGE_RESULT(Definition.Protocol.CGNETMESSAGE_RESULT_DELETE_REDIS_INFO);
			Console.WriteLine("[Game]     account {0} deleted", data.account == null ? "(none)" : data.account.nickName);
			data.account = null;
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// CHANGE_ACCOUNT_NICKNAME for 100 crystals (NickNameChangeWindow.UserNameChange): the old
		/// name must be the account's, the new one 2..8 characters and another. A refusal is the
		/// RESULT_ERROR for the request, which the client shows: its reply handler reads no result
		/// code and takes any reply as done.
		/// </summary>
		void OnChangeAccountNickname(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME request = new SMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME(frame);
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_ACCOUNT_NICKNAME);
			Account account = data.account;
			string name = request.newNickName ?? string.Empty;
			if (account == null || request.oldNickName != account.nickName || name.Length < 2 || name.Length > DataType.MaxNicknameLength || name == account.nickName
				|| data.players.Exists(p => p.nickName == name) || !Spend(account, REWARD_TYPE.eREWARD_CRYSTAL, 100))
			{
				Console.WriteLine("[Game]     nickname change to \"{0}\" refused", name);
				SMESSAGE_RESULT_ERROR error = new SMESSAGE_RESULT_ERROR();
				error.nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
				error.wMsgDetail = (ushort)Definition.Protocol.CGNETMESSAGE_REQUEST_CHANGE_ACCOUNT_NICKNAME;
				connection.Send(error.ToByte());
				return;
			}
			account.nickName = name;
			Console.WriteLine("[Game]     nickname {0} -> {1}; crystals {2}", request.oldNickName, name, account.crystal + account.crystalFree);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// GUILD_NAME_CHANGE for 200 crystals (NickNameChangeWindow.GuildNameChange): the account
		/// belongs to no guild (NOFITY_ACCOUNT_GUILD sends eidGuild 0), so it is refused and nothing
		/// is spent.
		/// </summary>
		void OnGuildNameChange(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUILD_NAME_CHANGE request = new SMESSAGE_REQUEST_GUILD_NAME_CHANGE(frame);
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_GUILD_NAME_CHANGE);
			Console.WriteLine("[Game]     guild name change to \"{0}\" refused: the account has no guild", request.strGuildName);
			AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			connection.Send(result.ToByte());
		}
	}
}
