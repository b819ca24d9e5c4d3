// Stand-in for the game servers' account store: one account held in memory, loaded at start from a
// JSON file (account.json beside the program), changed by what the requests ask, and turned into the
// client's own record classes (DATA_ACCOUNT_INFO, DATA_CHARACTER_INFO, ...) for the replies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	// The login and game servers speak the Server.MsgStruct heads, not the battle server's global ones.
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	/// <summary>
	/// The data file: server settings, the template a new account starts from, and the account
	/// (null or absent: a new player, who is asked for a nickname and a class).
	/// </summary>
	public class AccountFile
	{
		public Settings settings = new Settings();
		public Account newAccount = new Account();
		public Account account;
		/// <summary>
		/// Other members' accounts, each under its loginId (the platform's member number): linking to
		/// a provider identity that such a member holds finds it (IS_EXIST_MACHINE_UID), and loading it
		/// makes it the account the server holds, under the linking member's id (ACCOUNT_MAPPING).
		/// </summary>
		public List<Account> otherAccounts = new List<Account>();
		/// <summary>
		/// The other players the server knows: found by nickname, asked to be friends.
		/// </summary>
		public List<Friend> players = new List<Friend>();
		/// <summary>
		/// The guilds the server knows (Guild.cs).
		/// </summary>
		public List<Guild> guilds = new List<Guild>();
		/// <summary>
		/// The guild war: its phase and the guilds' standings (GuildWar.cs).
		/// </summary>
		public GuildWarState guildWar = new GuildWarState();

		/// <summary>
		/// The file's dates are written as seen at this time; loading moves each by the time since, so what
		/// the client checks against today (mail expiry, notice, gacha and package windows) stays as written.
		/// </summary>
		static readonly DateTime written = new DateTime(2026, 12, 13, 9, 0, 0);
		static readonly ShiftedDate shiftedDate = new ShiftedDate();

		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			WriteIndented = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			AllowTrailingCommas = true,
			Converters = { shiftedDate },
		};

		class ShiftedDate : JsonConverter<DateTime>
		{
			public TimeSpan shift;

			public override DateTime Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
			{
				DateTime date = reader.GetDateTime();
				return date == default(DateTime) ? date : date + shift;
			}

			public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
			{
				writer.WriteStringValue(value == default(DateTime) ? value : value - shift);
			}
		}

		public static AccountFile Load(string path)
		{
			if (!File.Exists(path))
			{
				Console.WriteLine("account file {0} not found: a new player with default settings", path);
				return new AccountFile();
			}
			shiftedDate.shift = DateTime.Now - written;
			return JsonSerializer.Deserialize<AccountFile>(File.ReadAllText(path), options) ?? new AccountFile();
		}

		/// <summary>
		/// A deep copy of the new-account template.
		/// </summary>
		public Account CopyOfNewAccount()
		{
			return JsonSerializer.Deserialize<Account>(JsonSerializer.Serialize(newAccount, options), options);
		}
	}

	public class Settings
	{
		/// <summary>
		/// The CDN version answered to CLIENT_VERSION_INFO when assets/ holds no bundle control file.
		/// </summary>
		public int cdnVersion = 1;

		/// <summary>
		/// SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD.enableContentsList (40 entries, 1 = feature on; see
		/// GHGlobal.SetEnableContents). Missing entries are 0.
		/// </summary>
		public int[] enableContents = new int[0];

		/// <summary>
		/// One character per class type is sent at login (the menu indexes the classes by type).
		/// </summary>
		public int[] classTypes = new int[] { 0, 1, 2 };

		/// <summary>
		/// The code table pushed after check-in (NOTIFY_CODE_DATA, read by CodeMGR.InitCodeTable).
		/// </summary>
		public List<Code> codes = new List<Code>();

		/// <summary>
		/// The nickname of the returning player whose account the server holds when the file has
		/// none and the server is not started for a new player (ServerStandIn.Start).
		/// </summary>
		public string returningNickName = string.Empty;

		/// <summary>
		/// What the shops sell and the boxes hold (Shops.cs).
		/// </summary>
		public ShopSettings shops = new ShopSettings();

		/// <summary>
		/// The coupons the server accepts (Quests.cs).
		/// </summary>
		public List<Coupon> coupons = new List<Coupon>();

		/// <summary>
		/// The party play stages pushed after check-in (SNED_DATA_STAGE_RAID_LIST, Raids.cs).
		/// </summary>
		public List<Data._STAGE_RAID_INFO_HEAD> stageRaids = new List<Data._STAGE_RAID_INFO_HEAD>();

		/// <summary>
		/// The boss raids pushed after check-in (SEND_DATA_BOSS_RAID_LIST, GHGlobal.BossRaidList).
		/// </summary>
		public List<Data.CBossRaidInfo> bossRaids = new List<Data.CBossRaidInfo>();

		/// <summary>
		/// The store page to review the game on, by the OS type the client sends (APP_REVIEW_URL, Menu.cs).
		/// </summary>
		public Dictionary<int, string> appReviewURLs = new Dictionary<int, string>();

		/// <summary>
		/// The page of notices the maintenance notice's button opens (MAINTAINANCE_URL, Menu.cs).
		/// </summary>
		public string maintainanceURL;

		/// <summary>
		/// The group items a mail can hold, each with the rewards one is chosen from (Social.cs).
		/// </summary>
		public List<GroupItem> groupItems = new List<GroupItem>();
	}

	public class Code
	{
		public string group;
		public string code;
		public List<string> values = new List<string>();
	}

	public class Account
	{
		public long accountKey;
		public long certify;
		public string loginId;
		public string nickName;
		public int startCharType;

		public int gold;
		public int crystal;
		public int crystalFree;
		public int medal;
		public int hunterPoint;
		public int mileage;

		public int maxGuardianCount;
		public int maxItemCount;
		public int maxRuneCount;
		public int maxGemCount;
		public int maxFriendCount;

		public int lastPlayStage;
		public int[] chapter = new int[5];

		/// <summary>
		/// Attendance: consecutive days, table (0: 7-day table, else 28-day), time of the last
		/// counted login (StagePropertie.CheckAttendEvent compares it with today).
		/// </summary>
		public int continueLoginDay;
		public int tableLoginDay;
		public DateTime recentLogin;

		public int infiniteWarStamina;
		public int arenaStamina;
		/// <summary>
		/// Arena (monster league) points of the season and of the week, the wins in a row, and the
		/// matches won and lost (UPDATE_MONSTER_ARENA_INFO, Arena.cs).
		/// </summary>
		public int arenaPoint;
		public int arenaPointWeek;
		public int arenaWinStreak;
		public int arenaWins;
		public int arenaLosses;
		/// <summary>
		/// The league's matches, the latest first (UPDATE_MONSTER_ARENA_INFO adds one; MONSTER_ARENA_LOG lists them).
		/// </summary>
		public List<ArenaLog> arenaLog = new List<ArenaLog>();
		/// <summary>
		/// The infinite war's best score (INFINITE_WAR_RESULT).
		/// </summary>
		public int infiniteWarBestPoint;
		/// <summary>
		/// The crusade's team (CRUSADE_DEPLOY): the guardians and their HP in percent, kept from
		/// battle to battle (CRUSADE_UPDATE).
		/// </summary>
		public List<CrusadeGuardian> crusadeGuardians = new List<CrusadeGuardian>();
		public int bossRaidStamina;
		public int guildBossStamina;
		/// <summary>
		/// Runs of the window dungeon on offer used (ENTER_WINDOW_DUNGEON; Stages.cs).
		/// </summary>
		public int windowDungeonRunsUsed;

		public int tutorialProgress;
		public int tutorialEnd;
		public int pushSet;
		public int bundleVersionCode;
		public int location;
		/// <summary>
		/// The client's language (COUNTRY_LANGUAGE) from SET_LANGUAGE.
		/// </summary>
		public int language;

		/// <summary>
		/// Entity ids handed out for new items, guardians, runes, gems and mails.
		/// </summary>
		public long nextEid = 1000;

		public List<Character> characters = new List<Character>();
		public List<Item> items = new List<Item>();
		public List<Guardian> guardians = new List<Guardian>();
		public List<Rune> runes = new List<Rune>();
		public List<Gem> gems = new List<Gem>();
		public List<Mail> mails = new List<Mail>();

		/// <summary>
		/// The boss raids the account opened (BOSS_RAID_OPENED_LIST, Raids.cs).
		/// </summary>
		public List<Data.CBossRaidOpenedInfo> openedBossRaids = new List<Data.CBossRaidOpenedInfo>();
		public List<Quest> mainQuests = new List<Quest>();
		public List<Quest> dailyQuests = new List<Quest>();

		/// <summary>
		/// Texts waiting to be sent as POPUP_MESSAGE when the client asks (NOTI_POPUP_MESSAGE).
		/// </summary>
		public List<string> popupMessages = new List<string>();

		/// <summary>
		/// The notices sent as RESULT_NOTICE_LIST (place: Server.NoticePlaceType, 0 the main menu).
		/// </summary>
		public List<Notice> notices = new List<Notice>();

		/// <summary>
		/// Gacha counts, BM packages and the random shop offer (Shops.cs).
		/// </summary>
		public ShopAccount shop = new ShopAccount();

		/// <summary>
		/// Story quests, level-up rewards, coupons, recommender and the favourites backup (Quests.cs).
		/// </summary>
		public AccountEvents events = new AccountEvents();

		/// <summary>
		/// Friends, the friend requests sent to the account, the players it asked, and the mails
		/// it sent today (at most 50).
		/// </summary>
		public List<Friend> friends = new List<Friend>();
		public List<Friend> friendRequests = new List<Friend>();
		public List<long> sentFriendRequests = new List<long>();
		/// <summary>
		/// The Facebook ids of the friends the account invited (FACEBOOK_FRIEND_LIST).
		/// </summary>
		public List<ulong> invitedFacebookFriends = new List<ulong>();
		public int sendMailCount;

		public long NewEid()
		{
			return nextEid++;
		}

		public Character FindCharacter(int classType)
		{
			return characters.Find(c => c.classType == classType);
		}
	}

	public class Character
	{
		public long eid;
		public int classType;
		public int level = 1;
		public int exp;
		public long weapon, body, earring, necklace, ring, hpPotion, mpPotion, skin;
		public List<int> skillGrade = new List<int>();
		public List<int> stageClear = new List<int>();
		public List<int> stageQuest = new List<int>();
		public List<int> stageHardClear = new List<int>();
		public List<int> stageHardQuest = new List<int>();
		public List<int> stageEliteClear = new List<int>();
		public List<int> stageEliteQuest = new List<int>();
		public int stamina;
		public int dayDungeonStamina;
		public List<int> levelUpRewards = new List<int>();	// the levels whose level-up reward was taken (Quests.cs)
	}

	public class Item
	{
		public long eid;
		public int cid;
		public int count = 1;
		public int grade;
		public long gemLeft, gemMid, gemRight;
		public int style;
		public int optionType;
		public int optionLev;
	}

	public class Guardian
	{
		public long eid;
		public int cid;
		public int exp;
		public int level = 1;
		public int skillLev = 1;
		public int awakeLev;
		/// <summary>
		/// Exceed (extra growth) level and its experience; not part of the login record.
		/// </summary>
		public int exceedLevel;
		public int exceedExp;
		public int deployIndex = -1;
		public int mainAttacker;
		public int subAttacker;
		public long[] runes = new long[4];
	}

	public class ArenaLog
	{
		public long enemy;
		public string nickName = string.Empty;
		public bool win;
		public int point;
		public int[] guardians = new int[5];
		public DateTime time;
	}

	public class CrusadeGuardian
	{
		public long eid;
		public float hp = 100f;
	}

	public class Rune
	{
		public long eid;
		public int cid;
		public int level = 1;
		public int exp;
	}

	public class Gem
	{
		public long eid;
		public int cid;
		public int style;
		public int optionType;
		public int optionLev;
	}

	public class Mail
	{
		public long eid;
		public short type;
		public long sender;
		public int rewardType;
		public int attachItem;
		public int rewardInfo;
		public int read;
		public DateTime sendTime;
		public DateTime receiveItemTime;
		public string text = string.Empty;
		public string nickName = string.Empty;
	}

	public class Notice
	{
		public long eid;
		public int place;
		public int listOrder;
		public DateTime start;
		public DateTime end;
		public string title = string.Empty;
		public string contents = string.Empty;
		public string bannerURL = string.Empty;
		public string webURL = string.Empty;
		public string text = string.Empty;
	}

	public class Quest
	{
		public int cid;
		public int progress;
		public DateTime complete;
	}

	/// <summary>
	/// Turns the account into the client's record classes.
	/// </summary>
	public static class AccountRecords
	{
		public static SYSTEMTIME Time(DateTime time)
		{
			SYSTEMTIME st = new SYSTEMTIME();
			if (time == default(DateTime))
			{
				return st;
			}
			st.wYear = (ushort)time.Year;
			st.wMonth = (ushort)time.Month;
			st.wDayOfWeek = (ushort)time.DayOfWeek;
			st.wDay = (ushort)time.Day;
			st.wHour = (ushort)time.Hour;
			st.wMinute = (ushort)time.Minute;
			st.wSecond = (ushort)time.Second;
			st.wMilliseconds = (ushort)time.Millisecond;
			return st;
		}

		static QUEST_PROGRESS QuestProgress(List<Quest> quests, int index)
		{
			QUEST_PROGRESS progress = new QUEST_PROGRESS();
			if (index < quests.Count)
			{
				progress.cidQuest = quests[index].cid;
				progress.iProgress = quests[index].progress;
				progress.timeComplete = Time(quests[index].complete);
			}
			return progress;
		}

		public static void FillQuests(Account account, QUEST_PROGRESS[] main, QUEST_PROGRESS[] daily)
		{
			for (int i = 0; i < main.Length; ++i)
			{
				main[i] = QuestProgress(account.mainQuests, i);
			}
			for (int i = 0; i < daily.Length; ++i)
			{
				daily[i] = QuestProgress(account.dailyQuests, i);
			}
		}

		public static DATA_ACCOUNT_INFO AccountInfo(Account account, DateTime now)
		{
			DATA_ACCOUNT_INFO info = new DATA_ACCOUNT_INFO();
			info.strName = account.nickName;
			info.nGold = account.gold;
			info.nCrystal = account.crystal;
			info.nCrystalFree = account.crystalFree;
			info.nMedal = account.medal;
			info.nHunterPoint = account.hunterPoint;
			info.nStartCharType = account.startCharType;
			// The top level of the account's heroes (as IS_EXIST_MACHINE_UID answers it, Quests.cs).
			foreach (Character character in account.characters)
			{
				info.nMaxCharacterLevel = Math.Max(info.nMaxCharacterLevel, character.level);
			}
			info.nMaxHaveGuardianCount = account.maxGuardianCount;
			info.nMaxHaveItemCount = account.maxItemCount;
			info.nMaxHaveRuneCount = account.maxRuneCount;
			info.nMaxHaveGemCount = account.maxGemCount;
			info.nMaxHaveFriendCount = account.maxFriendCount;
			info.nLastPlayStage = account.lastPlayStage;
			info.nContinueLoginDayCount = account.continueLoginDay;
			info.nTableLoginDay = account.tableLoginDay;
			info.timeRecentLoginDateTime = Time(account.recentLogin);
			info.timeLastGamePlayTime = Time(now);
			FillQuests(account, info.arrMainQuest, info.arrDailyQues);
			info.nIWStamina = account.infiniteWarStamina;
			info.dwIWStaminaRefreshTime = Time(now);
			info.nMAStamina = account.arenaStamina;
			info.timeMAStaminaRefreshTime = Time(now);
			// The arena's points, grade and record (the week's never ends here, so the season's record is the whole).
			info.nMAPoint = account.arenaPoint;
			info.nMAPointWeek = account.arenaPointWeek;
			info.nMAGrade = ServerStandIn.ArenaGrade(account.arenaPoint);
			info.nMAWinCount = info.nMAWinCountSeason = account.arenaWins;
			info.nMALoseCount = info.nMALoseCountSeason = account.arenaLosses;
			info.timeLastModify = Time(now);
			info.m_nBundleVersionCode = account.bundleVersionCode;
			info.nBRStamina = account.bossRaidStamina;
			info.timeBRStaminaRefresh = Time(now);
			ulong sno;
			ulong.TryParse(account.loginId, out sno);
			info.nSNO = sno;
			info.nCharacterCnt = account.characters.Count;
			ServerStandIn.FillHadGuardians(account, info.HadGuardianInfo);
			info.nPushSet = account.pushSet;
			info.nMileage = account.mileage;
			info.nGuildBossStamina = account.guildBossStamina;
			info.timeGuildBossStaminaRefresh = Time(now);
			info.SendMailCntRefreshTime = Time(now);
			// The end of the EXP boost: no boost is running.
			info.IsActiveExpItemTime = Time(now);
			return info;
		}

		public static DATA_ACCOUNT_INFO_EXT AccountInfoExt(Account account, DateTime now)
		{
			DATA_ACCOUNT_INFO_EXT ext = new DATA_ACCOUNT_INFO_EXT();
			for (int i = 0; i < ext.Chapter.Length && i < account.chapter.Length; ++i)
			{
				ext.Chapter[i] = account.chapter[i];
			}
			ext.StageRaidRewardRefreshTime = Time(now);
			return ext;
		}

		static byte[] Bytes(List<int> values, int length)
		{
			byte[] bytes = new byte[length];
			for (int i = 0; i < length && i < values.Count; ++i)
			{
				bytes[i] = (byte)values[i];
			}
			return bytes;
		}

		/// <summary>
		/// DATA_CHARACTER_INFO of a character, written by the client's own AddMemoryStream.
		/// </summary>
		public static byte[] CharacterRecord(Character c, DateTime now)
		{
			int position = 0;
			DATA_CHARACTER_INFO info = new DATA_CHARACTER_INFO(new byte[2048], ref position);
			info.eid = c.eid;
			info.nClassType = c.classType;
			info.nLev = c.level;
			info.iExp = c.exp;
			info.i64EquipItemWeapon = c.weapon;
			info.i64EquipItemBody = c.body;
			info.i64EquipItemEarring = c.earring;
			info.i64EquipItemNecklace = c.necklace;
			info.i64EquipItemRing = c.ring;
			info.i64EquipHpPotion = c.hpPotion;
			info.i64EquipMpPotion = c.mpPotion;
			info.i64EquipSkin = c.skin;
			info.byteSkillGrade = Bytes(c.skillGrade, Definition.SKILL_INFO_BYTE);
			info.byteStageClearInfo = Bytes(c.stageClear, Definition.STAGE_CLEAR_INFO_BYTE);
			info.byteStageQuestInfo = Bytes(c.stageQuest, 128);
			info.byteStageHardClearInfo = Bytes(c.stageHardClear, Definition.STAGE_CLEAR_INFO_BYTE);
			info.byteStageHardQuestInfo = Bytes(c.stageHardQuest, 128);
			info.byteStageEliteClearInfo = Bytes(c.stageEliteClear, Definition.STAGE_CLEAR_INFO_BYTE);
			info.byteStageEliteQuestInfo = Bytes(c.stageEliteQuest, 128);
			info.iStamina = c.stamina;
			info.dwStaminaRefreshTime = Time(now);
			info.iDayDungeonStamina = c.dayDungeonStamina;
			info.timeDayDungeonRefresh = Time(now);
			foreach (int level in c.levelUpRewards)
			{
				info.byteLevUpReward[level / 5] = 1;
			}

			return info.AddMemoryStream(null).ToArray();
		}

		/// <summary>
		/// SMESSAGE_RESULT_ACCOUNT_LOGIN as its byte[] constructor reads it: the head (result,
		/// server time, enable flags), DATA_ACCOUNT_INFO, DATA_ACCOUNT_INFO_EXT, then five counted
		/// lists. Its ToByte is not used: it leaves out m_sDataExt, and the character records need
		/// CharacterRecord.
		/// </summary>
		public static byte[] LoginResult(SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD head, Account account, DateTime now)
		{
			head.serverTime = Time(now);
			MemoryStream stream = new MemoryStream();
			MsgStruct.AddMemoryStream(stream, head.ToByte());
			MsgStruct.AddMemoryStream(stream, AccountInfo(account, now).ToByte());
			MsgStruct.AddMemoryStream(stream, AccountInfoExt(account, now).ToByte());

			MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(account.characters.Count));
			foreach (Character character in account.characters)
			{
				MsgStruct.AddMemoryStream(stream, CharacterRecord(character, now));
			}
			MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(account.items.Count));
			foreach (Item item in account.items)
			{
				ItemRecord(item).AddMemoryStream(stream);
			}
			MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(account.guardians.Count));
			foreach (Guardian guardian in account.guardians)
			{
				GuardianRecord(guardian).AddMemoryStream(stream);
			}
			MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(account.runes.Count));
			foreach (Rune rune in account.runes)
			{
				RuneRecord(rune).AddMemoryStream(stream);
			}
			MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(account.gems.Count));
			foreach (Gem gem in account.gems)
			{
				GemRecord(gem).AddMemoryStream(stream);
			}

			byte[] frame = stream.ToArray();
			BitConverter.GetBytes((uint)frame.Length).CopyTo(frame, 0);
			return frame;
		}

		public static DATA_ITEM_INFO ItemRecord(Item item)
		{
			DATA_ITEM_INFO info = new DATA_ITEM_INFO();
			info.eid = item.eid;
			info.cid = item.cid;
			info.iCount = item.count;
			info.iGrade = item.grade;
			info.eidGemLeftStyle = item.gemLeft;
			info.eidGemMidStyle = item.gemMid;
			info.eidGemRightStyle = item.gemRight;
			info.iStyle = item.style;
			info.iOptionType1 = item.optionType;
			info.iOptionLev1 = item.optionLev;
			return info;
		}

		public static DATA_GUARDIAN_INFO GuardianRecord(Guardian guardian)
		{
			DATA_GUARDIAN_INFO info = new DATA_GUARDIAN_INFO();
			info.eid = guardian.eid;
			info.cid = guardian.cid;
			info.iExp = guardian.exp;
			info.nLev = guardian.level;
			info.iSkillLev = guardian.skillLev;
			info.iAwakeLev = guardian.awakeLev;
			info.iDeployIndex = guardian.deployIndex;
			info.IsMainAttacker = guardian.mainAttacker;
			info.IsSubAttacker = guardian.subAttacker;
			info.runeEid1 = guardian.runes.Length > 0 ? guardian.runes[0] : 0;
			info.runeEid2 = guardian.runes.Length > 1 ? guardian.runes[1] : 0;
			info.runeEid3 = guardian.runes.Length > 2 ? guardian.runes[2] : 0;
			info.runeEid4 = guardian.runes.Length > 3 ? guardian.runes[3] : 0;
			return info;
		}

		public static DATA_RUNE_INFO RuneRecord(Rune rune)
		{
			DATA_RUNE_INFO info = new DATA_RUNE_INFO();
			info.eid = rune.eid;
			info.cid = rune.cid;
			info.iLevel = rune.level;
			info.iExp = rune.exp;
			return info;
		}

		public static DATA_GEM_INFO GemRecord(Gem gem)
		{
			DATA_GEM_INFO info = new DATA_GEM_INFO();
			info.eid = gem.eid;
			info.cid = gem.cid;
			info.iStyle = gem.style;
			info.iOptionType1 = gem.optionType;
			info.iOptionLev1 = gem.optionLev;
			return info;
		}

		public static MAIL_INFO MailRecord(Account account, Mail mail)
		{
			MAIL_INFO info = new MAIL_INFO();
			info.eid = mail.eid;
			info.sType = mail.type;
			info.eidSendUser = mail.sender;
			info.eidReceiveUser = account.accountKey;
			info.dtReceiveItemTime = Time(mail.receiveItemTime);
			info.nRewardType = mail.rewardType;
			info.cidAttachItem = mail.attachItem;
			info.nRewardAdditionalInfo = mail.rewardInfo;
			info.nIsRead = mail.read;
			info.dtSendTime = Time(mail.sendTime);
			info.strContentsText = mail.text;
			info.strNickName = mail.nickName;
			return info;
		}
	}
}
