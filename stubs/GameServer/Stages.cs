// Stand-in for the game server: stages and dungeons (entering a stage or a day dungeon, giving up,
// the day dungeon's refill, the window dungeons' entry counts). A dungeon's costs come from its row
// in assets/GlobalData.json (dungeonAttributes, eventDungeonAttributes), the rows the client reads.
using System;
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
		/// DungeonStaminaCost); a day dungeon (DungeonType Event) also takes one of its day's runs. An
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
		/// WINDOW_DUNGEON_STAMINA: the runs left in each window dungeon; the account holds none
		/// (the window dungeon list sent with check-in is empty), so the list is empty.
		/// </summary>
		void OnWindowDungeonStamina(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			SMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA result = Blank<SMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA>(Definition.Protocol.CGNETMESSAGE_RESULT_WINDOW_DUNGEON_STAMINA);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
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
				foreach (string table in new[] { "dungeonAttributes", "eventDungeonAttributes" })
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
		}
	}
}
