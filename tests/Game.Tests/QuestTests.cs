using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Client;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The rules under the quest, reward and event jobs: when a quest counts as complete (target 0,
	// the -2 marker), how progress is stored and parked while offline, which quests a group update
	// touches, the daily reset, the attendance tables and the special event's last day, when a story
	// quest counts an action, which button a level-up reward row shows, the favourites backup form,
	// the data transfer's input checks, the nickname and guild name change's checks, the coupon text
	// check and request.
	public class QuestTests : IDisposable
	{
		readonly GameObject holder;
		readonly GHGlobal global;
		readonly GlobalData tables;

		public QuestTests()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			Engine.AssetsPath = Directory.CreateTempSubdirectory("game-assets").FullName;
			// An inactive holder: the components' Awake does not run.
			holder = new GameObject("Holder");
			holder.SetActive(false);
			global = holder.AddComponent<GHGlobal>();
			global.userInfo = new UserInfo();
			global.userInfo.mainQuestProgresses = new int[37];
			GHGlobal.instance = global;
			tables = holder.AddComponent<GlobalData>();
			GlobalData.instance = tables;
		}

		public void Dispose()
		{
			GHGlobal.instance = null;
			GlobalData.instance = null;
			ServerMessage.instance = null;
			UserInfo.QuestData.delaySendMap.Clear();
			GHGlobal.classAttributeMap.Remove(ClassType.PC_Warrior);
			GHGlobal.classAttributeMap.Remove(ClassType.PC_Archer);
			GHGlobal.BadWord_Regex = null;
			UnityEngine.Object.DestroyImmediate(holder);
		}

		// IsComplete, IngQuest and GetMainQuestData are internal to the game.
		static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
		}

		static GlobalData.QuestAttribute Quest(int id, int category, int stepGroup, int target)
		{
			return new GlobalData.QuestAttribute(id, 1, category, 1, stepGroup, "Icon_Quest", target, false, 1, 100, 0, 0, "q" + id, "q" + id, 1, true);
		}

		// Complete once progress reaches the target; a target of 0 is complete from the start.
		[Theory]
		[InlineData(0, 0, true)]
		[InlineData(4, 5, false)]
		[InlineData(5, 5, true)]
		public void IsComplete_WhenProgressReachesTarget(int progress, int target, bool complete)
		{
			UserInfo.QuestData quest = new UserInfo.QuestData(Quest(1, 1, 1, target), progress, target, 0, UserInfo.QuestData.Kind.MainQuest);

			Assert.Equal(complete, Call(quest, "IsComplete"));
		}

		// The -2 marker ("done once") is not complete, yet counts as a quest in progress.
		[Fact]
		public void CompletedMarker_IsNotCompleteButInProgress()
		{
			UserInfo.QuestData quest = new UserInfo.QuestData(Quest(1, 1, 1, 5), 5, 5, 0, UserInfo.QuestData.Kind.MainQuest);

			quest.SetCompplete();

			Assert.Equal(-2, quest.ProgressValue);
			Assert.False((bool)Call(quest, "IsComplete"));
			Assert.True((bool)Call(quest, "IngQuest"));
		}

		// Progress only rises and is clamped to the target; while the game server is not connected
		// the newest value is parked per quest for DelayedMessageSend.
		[Fact]
		public void ProgressValue_ClampsToTargetAndParksTheSendWhileOffline()
		{
			ServerMessage.instance = holder.AddComponent<ServerMessage>();
			UserInfo.QuestData quest = new UserInfo.QuestData(Quest(7, 1, 1, 10), 3, 10, 4, UserInfo.QuestData.Kind.MainQuest);

			quest.ProgressValue = 25;
			quest.ProgressValue = 2;

			Assert.Equal(10, quest.ProgressValue);
			Assert.Equal(10, global.userInfo.mainQuestProgresses[4]);
			UserInfo.QuestData.DelaySendType parked = UserInfo.QuestData.delaySendMap[7];
			Assert.Equal(4, parked.index);
			Assert.Equal(10, parked.questValue);
		}

		// A daily quest that reached its target keeps its progress at the reset; others restart.
		[Theory]
		[InlineData(3, 5, 0)]
		[InlineData(5, 5, 5)]
		public void ResetDailyQuest_KeepsOnlyFinishedQuests(int progress, int target, int after)
		{
			UserInfo.QuestData quest = new UserInfo.QuestData(Quest(1, 1, 1, target), progress, target, 0, UserInfo.QuestData.Kind.MainQuest);

			quest.ResetDailyQuest();

			Assert.Equal(after, quest.ProgressValue);
		}

		// A group update (QuestCompleteCB passes the finished quest's step group) rebuilds only the
		// quests of that group; the slot index is the quest's place in the list.
		[Fact]
		public void InitQuestData_GroupUpdateTouchesOnlyThatGroup()
		{
			Dictionary<int, GlobalData.QuestAttribute> map = new Dictionary<int, GlobalData.QuestAttribute>
			{
				{ 1, Quest(1, 1, 1, 10) },
				{ 11, Quest(11, 2, 2, 10) },
			};
			List<int> ids = new List<int> { 1, 11 };
			int[] progresses = new int[37];
			progresses[0] = 2;
			progresses[1] = 3;
			UserInfo.MainQuestInfo info = new UserInfo.MainQuestInfo(ids, progresses, map, new int[6]);

			progresses[0] = 9;
			progresses[1] = 8;
			info.InitQuestData(ids, progresses, 2);

			Assert.Equal(2, info.getGoldMaxAmount.ProgressValue);
			Assert.Equal(8, info.getMedalMaxAmount.ProgressValue);
			Assert.Same(info.getMedalMaxAmount, Call(info, "GetMainQuestData", 11));
		}

		// The daily reset is the next midnight; a fixed reset time, once passed, stays passed.
		[Fact]
		public void DailyReset_CountsDownToNextMidnight()
		{
			GHTime daily = new GHTime();
			TimeSpan left = daily.GetComputeTimeSpan();
			GHTime fixedTime = new GHTime(DateTime.Now.AddMinutes(-1));

			Assert.InRange(left, TimeSpan.Zero, TimeSpan.FromDays(1));
			Assert.Equal(DateTime.Now.Date.AddDays(1), DateTime.Now.Add(left).AddSeconds(1).Date);
			Assert.True(fixedTime.ResetTimeCheck());
			Assert.True(fixedTime.ResetTimeCheck());
		}

		// The attendance window takes the rows of the account's table from its first row on; the
		// row of tomorrow's day gives the box count (7 or 28) and the layout.
		[Theory]
		[InlineData(0, 3, 7, "Days7", 0)]
		[InlineData(1, 3, 28, "Days28", 7)]
		public void AttendEvent_TableAndDayPickTheRows(int table, int continueDays, int boxes, string layout, int firstRow)
		{
			List<GlobalData.AttendEventData> rows = new List<GlobalData.AttendEventData>();
			for (int day = 1; day <= 7; day++)
				rows.Add(new GlobalData.AttendEventData(day, (int)REWARD_TYPE.eREWARD_GOLD, 0, 0, 100 * day, 0, 7));
			for (int day = 1; day <= 28; day++)
				rows.Add(new GlobalData.AttendEventData(day, (int)REWARD_TYPE.eREWARD_CRYSTAL, 0, 1, day, 0, 28));
			tables.attendEventDatas = rows.ToArray();
			global.userInfo.nTableLoginDay = table;
			global.userInfo.nContinueLoginDayCount = continueDays;
			AttendEvent window = holder.AddComponent<AttendEvent>();

			typeof(AttendEvent).GetMethod("SetDaysInfo", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null);

			var list = (List<GlobalData.AttendEventData>)typeof(AttendEvent).GetField("currentAttendEventDataList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
			Assert.Equal(boxes, window.initBoxMaxCount);
			Assert.Equal(layout, typeof(AttendEvent).GetField("folderName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window));
			Assert.Equal(boxes, list.Count);
			Assert.Same(rows[firstRow], list[0]);
		}

		// The special event's "today" is the day of the last gift received (0-based); none
		// received gives -1, so no box is marked.
		[Theory]
		[InlineData(new int[0], -1)]
		[InlineData(new[] { 1, 2, 3 }, 2)]
		public void AttendSpecialEvent_LastReceivedDayIsTheLastEntry(int[] days, int lastDay)
		{
			List<SPECIAL_ATTEND_USER_INFO> given = new List<SPECIAL_ATTEND_USER_INFO>();
			foreach (int day in days)
				given.Add(new SPECIAL_ATTEND_USER_INFO { nDay = day });
			AttendSpecialEvent window = holder.AddComponent<AttendSpecialEvent>();
			typeof(AttendSpecialEvent).GetField("_cGivedInfo", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(window, given);

			object result = typeof(AttendSpecialEvent).GetMethod("GetLastReceiveDay", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, null);

			Assert.Equal(lastDay, result);
		}

		// A coupon holds letters and digits only; a typed dash or space is refused before sending.
		[Theory]
		[InlineData("ABCD1234efgh5678", true)]
		[InlineData("ABCD-1234-EFGH-5", false)]
		[InlineData("ABCD 1234EFGH567", false)]
		public void IsValidCoupon_LettersAndDigitsOnly(string code, bool valid)
		{
			Assert.Equal(valid, GHGlobal.IsValidCoupon(code));
		}

		// A story quest counts an action when its Value1 matches; a guardian compose also needs the
		// reported grade to reach Value2. It is clear once the count reaches Value2.
		[Theory]
		[InlineData(QUEST_STORY_ACTION.CHANGE_HUNTER, 2, 1, true)]
		[InlineData(QUEST_STORY_ACTION.CHANGE_HUNTER, 3, 1, false)]
		[InlineData(QUEST_STORY_ACTION.GUARDIAN_COM_SUCCESS, 2, 3, true)]
		[InlineData(QUEST_STORY_ACTION.GUARDIAN_COM_SUCCESS, 2, 1, false)]
		public void StoryQuest_ActionMatchesValue1AndComposeGrade(QUEST_STORY_ACTION action, int value1, int value2, bool counts)
		{
			GlobalData.QuestStoryInfo row = new GlobalData.QuestStoryInfo { ID = 1, ActionType = (int)action, Value1 = 2, Value2 = 2 };
			StoryQuestManager.DetailQuestInfo quest = new StoryQuestManager.DetailQuestInfo(false, 1, row);

			Assert.Equal(counts, quest.ConditionCheck(value1, value2, action));
			Assert.False(quest.IsQuestClear());
			quest.AchieveCount = 2;
			Assert.True(quest.IsQuestClear());
		}

		// A story quest's reward list (RewardManager.AddReceiveItem of the reply's entries) gives
		// each entry's stamina to the hunter that entry names.
		[Fact]
		public void RewardList_StaminaGoesToTheHunterOfEachEntry()
		{
			GHGlobal.classAttributeMap[ClassType.PC_Warrior] = new ClassAttribute(ClassType.PC_Warrior);
			GHGlobal.classAttributeMap[ClassType.PC_Archer] = new ClassAttribute(ClassType.PC_Archer);

			RewardManager.instance.AddReceiveItem(new List<REWARD_OBJECT_SERVER> {
				new REWARD_OBJECT_SERVER { nType = (int)REWARD_TYPE.eREWARD_STAMINA, nAdditionalInfo = 5, characterType = (int)ClassType.PC_Warrior },
				new REWARD_OBJECT_SERVER { nType = (int)REWARD_TYPE.eREWARD_STAMINA, nAdditionalInfo = 3, characterType = (int)ClassType.PC_Archer } });

			Assert.Equal(5, GHGlobal.classAttributeMap[ClassType.PC_Warrior].StageStaminaCount);
			Assert.Equal(3, GHGlobal.classAttributeMap[ClassType.PC_Archer].StageStaminaCount);
		}

		// A level-up reward row: the claim flag of its five-level step (level 10 reads flag 2) wins,
		// then the hunter's level decides between the claim button and "not yet".
		[Theory]
		[InlineData(0, 9, "NotQualification")]
		[InlineData(0, 10, "Take")]
		[InlineData(1, 12, "Complete")]
		public void AchieveLevelUpBox_ClaimFlagThenLevelPickTheButton(byte flag, int level, string shown)
		{
			ClassAttribute hunter = new ClassAttribute(ClassType.PC_Warrior);
			typeof(ClassAttribute).GetField("level", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hunter, (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)level);
			hunter.levUpReward[2] = flag;
			GHGlobal.classAttributeMap[ClassType.PC_Warrior] = hunter;
			GameObject row = new GameObject("Row");
			row.transform.parent = holder.transform;
			foreach (string name in new[] { "ItemBoxOrigin", "Level", "NotQualification", "Take", "Complete", "BlackBG" })
				new GameObject(name).transform.parent = row.transform;
			row.transform.Find("Level").gameObject.AddComponent<UILabel>();
			UISprite blackBG = row.transform.Find("BlackBG").gameObject.AddComponent<UISprite>();
			AchieveLevelUpBox box = row.AddComponent<AchieveLevelUpBox>();

			box.Init(new GlobalData.AchieveLevelUpInfo { ClassType = ClassType.PC_Warrior, HunterLevel = 10 }, ClassType.PC_Warrior, 0);

			foreach (string name in new[] { "NotQualification", "Take", "Complete" })
				Assert.Equal(name == shown, row.transform.Find(name).gameObject.activeSelf);
			Assert.Equal(flag == 1, blackBG.enabled);
		}

		// The favourites backup (SAVE_DATA, LOAD_DATA) carries each like list in its stored form,
		// Base64 of a 2-byte count and the 8-byte ids; a restore replaces the list with it.
		[Fact]
		public void LikeList_BackupFormRestoresTheSameIds()
		{
			GHGlobal.Int64DataClass saved = new GHGlobal.Int64DataClass("testLikeSaved");
			saved.items.AddRange(new long[] { 800001, 800003 });
			string backup = (string)Call(saved, "GetBase64String");
			GHGlobal.Int64DataClass restored = new GHGlobal.Int64DataClass("testLikeRestored");
			restored.items.Add(5);

			typeof(GHGlobal.Int64DataClass).GetMethod("Save", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(string) }).Invoke(restored, new object[] { backup });

			Assert.Equal(2 + 2 * 8, Convert.FromBase64String(backup).Length);
			Assert.Equal(new long[] { 800001, 800003 }, restored.items);
		}

		// The data transfer's input checks: a code of 2..8 characters, then a password of 4..12; the
		// first failing one is shown (a native popup here). Input that passes is only logged: the
		// code switched the transfer off.
		[Theory]
		[InlineData("A", "secret1", "_데이터마이그레이션코드")]
		[InlineData("ABCDEFGHI", "secret1", "_데이터마이그레이션코드")]
		[InlineData("ABCD", "abc", "DataTransferInfo_암호길이")]
		[InlineData("ABCD", "abcdefghijklm", "DataTransferInfo_암호길이")]
		[InlineData("ABCDEFGH", "abcdefghijkl", null)]
		public void DataTransferInput_ChecksCodeThenPasswordLength(string code, string password, string refusal)
		{
			DataTransferInput input = holder.AddComponent<DataTransferInput>();
			input.nickname = code;
			input.password = password;

			string output = NativePopupOutput(input, "MessageConfirm");

			if (refusal == null)
				Assert.DoesNotContain("[native alert]", output);
			else
				Assert.Contains(refusal, output);
		}

		// A new nickname or guild name is refused before the crystal cost is asked: the same name, a
		// bad word, a character other than letters and digits, more than 8 (a guild: 10) or fewer
		// than 2 characters.
		[Theory]
		[InlineData("UserNameChange", "Hunter", "ERROR_REASON_ALREADY_EXIST_NICKNAME")]
		[InlineData("UserNameChange", "Admin7", "이름_금칙어체크")]
		[InlineData("UserNameChange", "Hun-ter", "이름_특수문자체크")]
		[InlineData("UserNameChange", "Hunter123", "ERROR_REASON_NICKNAME_IS_TOO_LONG")]
		[InlineData("UserNameChange", "H", "ERROR_REASON_NICKNAME_IS_TOO_SHORT")]
		[InlineData("GuildNameChange", "Wolves", "ERROR_REASON_GUILD_CREATE_ALREADY_EXIST_NAME")]
		[InlineData("GuildNameChange", "AdminClub", "이름_금칙어체크")]
		[InlineData("GuildNameChange", "Wolf pack", "이름_특수문자체크")]
		[InlineData("GuildNameChange", "WolvesClub1", "ERROR_REASON_GUILD_INCORRECT_WORD_LENGTH")]
		[InlineData("GuildNameChange", "W", "ERROR_REASON_GUILD_INCORRECT_WORD_LENGTH")]
		public void NameChange_RefusesBeforeTheCrystalCost(string change, string name, string refusal)
		{
			global.userInfo.nickName = "Hunter";
			GuildManager.instance.UserGuildInfo = new DATA_GUILD_INFO { strGuildName = "Wolves" };
			tables.badWords = new[] { "admin" };
			GHGlobal.BadWord_Regex = null;
			NickNameChangeWindow window = holder.AddComponent<NickNameChangeWindow>();

			Assert.Contains(refusal, NativePopupOutput(window, change, name));
		}

		// Runs a check whose refusal goes the native way here (no menu popups) and gives what it
		// printed. The popup's answer hides ServerMessage's overlays (ShowGlobalUI).
		string NativePopupOutput(object window, string method, params object[] args)
		{
			ServerMessage.instance = holder.AddComponent<ServerMessage>();
			foreach (string overlay in new[] { "endGameWindow", "reConnectBtn", "ServerConnectWaitIcon" })
			{
				GameObject part = new GameObject(overlay);
				part.transform.parent = holder.transform;
				typeof(ServerMessage).GetField(overlay, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
					.SetValue(ServerMessage.instance, overlay == "ServerConnectWaitIcon" ? part.AddComponent<UIFilledSprite>() : part);
			}
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				Call(window, method, args);
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		// The coupon goes in a fixed slot of 17 characters; the server reads back the whole code.
		[Fact]
		public void UseCouponRequest_CarriesTheWhole16CharacterCode()
		{
			MsgStruct.SMESSAGE_REQUEST_USE_COUPON request = new MsgStruct.SMESSAGE_REQUEST_USE_COUPON { couponString = "WELCOME2026GIFTS" };

			MsgStruct.SMESSAGE_REQUEST_USE_COUPON read = new MsgStruct.SMESSAGE_REQUEST_USE_COUPON(request.ToByte());

			Assert.Equal("WELCOME2026GIFTS", read.couponString);
		}
	}

}
