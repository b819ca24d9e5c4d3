// Stand-in for the game server's gem and rune requests: fusing, selling, mounting and detaching
// gems, opening sockets, changing gem options; equipping, extracting, selling and enchanting
// runes. Grades, prices and experience come from the game tables in assets/GlobalData.json and the
// gold and stone prices from the code table of account.json (the rows and codes the client reads).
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

	public partial class ServerStandIn
	{
		readonly Random gemRandom = new Random();

		/// <summary>
		/// The gem and rune rows of assets/GlobalData.json.
		/// </summary>
		static class GemTables
		{
			static JsonElement fields;
			static bool loaded;

			public static IEnumerable<JsonElement> Rows(string table)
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
						using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path), options))
						{
							fields = document.RootElement.GetProperty("fields").Clone();
						}
					}
				}
				JsonElement rows;
				if (fields.ValueKind == JsonValueKind.Object && fields.TryGetProperty(table, out rows) && rows.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement row in rows.EnumerateArray())
					{
						yield return row;
					}
				}
			}

			public static int Int(JsonElement row, string name)
			{
				JsonElement value;
				return row.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.Number ? (int)value.GetDouble() : 0;
			}

			public static JsonElement? Find(string table, string key, int value)
			{
				foreach (JsonElement row in Rows(table))
				{
					if (Int(row, key) == value)
					{
						return row;
					}
				}
				return null;
			}

			public static JsonElement? Gem(int cid)
			{
				return Find("gemInfoAttributes", "id", cid);
			}

			public static JsonElement? Rune(int cid)
			{
				return Find("runeInfoAttributes", "id", cid);
			}

			/// <summary>
			/// GlobalData.GetRuneStatueAttributeByLv_m: rune grade 1 low, 2 middle, 3 high.
			/// </summary>
			public static JsonElement? RuneStatus(int grade, int level)
			{
				string table = grade == 1 ? "runeStatusLowAttributes" : grade == 2 ? "runeStatusMiddleAttributes" : grade == 3 ? "runeStatusHighAttributes" : null;
				return table == null ? null : Find(table, "lv", level);
			}

			public static int RuneStatusValue(Rune rune, string name)
			{
				JsonElement? info = Rune(rune.cid);
				JsonElement? status = info == null ? null : RuneStatus(Int(info.Value, "runeGrade"), rune.level);
				return status == null ? 0 : Int(status.Value, name);
			}
		}

		static bool IsMountedGem(Account account, long eid)
		{
			return account.items.Exists(i => i.gemLeft == eid || i.gemMid == eid || i.gemRight == eid);
		}

		static bool IsEquipedRune(Account account, long eid)
		{
			return account.guardians.Exists(g => Array.IndexOf(g.runes, eid) >= 0);
		}

		static GEM.ENTITY GemEntity(Gem gem)
		{
			return new GEM.ENTITY(gem.eid, gem.cid, gem.style, gem.optionType, gem.optionLev);
		}

		/// <summary>
		/// A new option for a graded gem (GemInfoBox shows options only above grade 0): one of the
		/// gemSkillAttributes types, at level 1..7 (GemSkillAttribute.optionLevel1..7).
		/// </summary>
		void RollGemOption(Gem gem, int grade)
		{
			List<int> types = new List<int>();
			foreach (JsonElement row in GemTables.Rows("gemSkillAttributes"))
			{
				types.Add(GemTables.Int(row, "skillType"));
			}
			bool graded = grade > 0 && types.Count > 0;
			gem.optionType = graded ? types[gemRandom.Next(types.Count)] : 0;
			gem.optionLev = graded ? gemRandom.Next(1, 8) : 0;
		}

		/// <summary>
		/// Five unmounted gems of one grade below 4 become one gem of the next grade for the same
		/// part (weapon 0, armour 1) and shape, for Gem/UpgradeGold[grade] gold.
		/// </summary>
		void OnUpgradeGem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPGRADE_GEM request = new SMESSAGE_REQUEST_UPGRADE_GEM(frame);
			SMESSAGE_RESULT_UPGRADE_GEM result = new SMESSAGE_RESULT_UPGRADE_GEM();
			Account account = data.account;
			List<Gem> materials = new List<Gem>();
			foreach (long eid in request.array_eidMaterialGem)
			{
				Gem gem = account == null ? null : account.gems.Find(g => g.eid == eid);
				if (gem != null && !materials.Contains(gem) && !IsMountedGem(account, eid))
				{
					materials.Add(gem);
				}
			}
			JsonElement? first = materials.Count == 5 ? GemTables.Gem(materials[0].cid) : null;
			int grade = first == null ? -1 : GemTables.Int(first.Value, "gemGrade");
			int parts = first == null ? -1 : GemTables.Int(first.Value, "partsType");
			List<JsonElement> next = new List<JsonElement>();
			foreach (JsonElement row in GemTables.Rows("gemInfoAttributes"))
			{
				if (GemTables.Int(row, "gemGrade") == grade + 1 && GemTables.Int(row, "partsType") == parts)
				{
					next.Add(row);
				}
			}
			int price = CodeValue("Gem", "UpgradeGold", grade);
			bool sameGrade = materials.TrueForAll(g => { JsonElement? row = GemTables.Gem(g.cid); return row != null && GemTables.Int(row.Value, "gemGrade") == grade; });
			if (first == null || grade >= 4 || !sameGrade || next.Count == 0 || price < 0 || !Spend(account, REWARD_TYPE.eREWARD_GOLD, price))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     gem fusion refused: {0} usable materials, grade {1}, price {2}", materials.Count, grade, price);
				connection.Send(result.ToByte());
				return;
			}
			JsonElement made = next[gemRandom.Next(next.Count)];
			Gem newGem = new Gem { eid = account.NewEid(), cid = GemTables.Int(made, "id"), style = materials[0].style };
			RollGemOption(newGem, grade + 1);
			foreach (Gem gem in materials)
			{
				account.gems.Remove(gem);
			}
			account.gems.Add(newGem);
			AnswerTo(result, request, 1);
			request.array_eidMaterialGem.CopyTo(result.array_eidMaterialGem, 0);
			result.eNewGem = GemEntity(newGem);
			result.nSubGold = price;
			Console.WriteLine("[Game]     5 gems of grade {0} fused into gem {1} (cid {2}, grade {3}) for {4} gold; gold {5}, {6} gems", grade, newGem.eid, newGem.cid, grade + 1, price, account.gold, account.gems.Count);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// An unmounted gem is sold at its table sellPrice (the price the client sends is not used).
		/// </summary>
		void OnSellGem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_SELL_GEM request = new SMESSAGE_REQUEST_SELL_GEM(frame);
			SMESSAGE_RESULT_SELL_GEM result = new SMESSAGE_RESULT_SELL_GEM();
			Account account = data.account;
			Gem gem = account == null ? null : account.gems.Find(g => g.eid == request.eidGem);
			JsonElement? row = gem == null ? null : GemTables.Gem(gem.cid);
			result.eidGem = request.eidGem;
			if (row == null || IsMountedGem(account, gem.eid))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     sale of gem {0} refused", request.eidGem);
				connection.Send(result.ToByte());
				return;
			}
			int price = GemTables.Int(row.Value, "sellPrice");
			account.gems.Remove(gem);
			account.gold += price;
			AnswerTo(result, request, 1);
			result.nAddGold = price;
			Console.WriteLine("[Game]     gem {0} (cid {1}) sold: +{2} gold, gold {3}, {4} gems", gem.eid, gem.cid, price, account.gold, account.gems.Count);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The item's three sockets become the request's gems. A gem newly put in must be the
		/// account's, in no other socket, of the item's part (weapon gems 0, armour gems 1) and of
		/// the socket's shape (the item's style fields: left style, option type, option level).
		/// </summary>
		void OnMountGem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_MOUNT_GEM request = new SMESSAGE_REQUEST_MOUNT_GEM(frame);
			SMESSAGE_RESULT_MOUNT_GEM result = new SMESSAGE_RESULT_MOUNT_GEM();
			Account account = data.account;
			Item item = account == null ? null : account.items.Find(i => i.eid == request.eidMountedItem);
			ItemTable.Row itemRow = null;
			bool valid = item != null && Items.items.TryGetValue(item.cid, out itemRow) && (itemRow.itemType == ITEM_TYPE.WEAPON || itemRow.itemType == ITEM_TYPE.ARMOR);
			long[] mounted = valid ? new long[] { item.gemLeft, item.gemMid, item.gemRight } : new long[3];
			long[] wanted = { request.eidLeftGem, request.eidMidGem, request.eidRightGem };
			int[] shapes = valid ? new int[] { item.style, item.optionType, item.optionLev } : new int[3];
			for (int i = 0; valid && i < 3; ++i)
			{
				if (wanted[i] == 0 || wanted[i] == mounted[i])
				{
					continue;
				}
				long eid = wanted[i];
				Gem gem = account.gems.Find(g => g.eid == eid);
				JsonElement? row = gem == null ? null : GemTables.Gem(gem.cid);
				int parts = itemRow.itemType == ITEM_TYPE.WEAPON ? 0 : 1;
				valid = row != null && !IsMountedGem(account, eid) && Array.IndexOf(wanted, eid) == i
					&& GemTables.Int(row.Value, "partsType") == parts && shapes[i] != 0 && gem.style == shapes[i];
			}
			if (!valid)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     gems {0}, {1}, {2} not mounted in item {3}", request.eidLeftGem, request.eidMidGem, request.eidRightGem, request.eidMountedItem);
				connection.Send(result.ToByte());
				return;
			}
			item.gemLeft = request.eidLeftGem;
			item.gemMid = request.eidMidGem;
			item.gemRight = request.eidRightGem;
			AnswerTo(result, request, 1);
			Console.WriteLine("[Game]     item {0} (cid {1}) sockets: {2}, {3}, {4}", item.eid, item.cid, item.gemLeft, item.gemMid, item.gemRight);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Takes a gem out of its socket for Gem/DetachGold[gem grade] gold; the gem goes back to the
		/// gem inventory.
		/// </summary>
		void OnDetachGem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_DETACH_GEM request = new SMESSAGE_REQUEST_DETACH_GEM(frame);
			SMESSAGE_RESULT_DETACH_GEM result = new SMESSAGE_RESULT_DETACH_GEM();
			Account account = data.account;
			Item item = account == null ? null : account.items.Find(i => i.eid == request.eidItem);
			Gem gem = account == null ? null : account.gems.Find(g => g.eid == request.eidMountedGem);
			JsonElement? row = gem == null ? null : GemTables.Gem(gem.cid);
			int price = row == null ? -1 : CodeValue("Gem", "DetachGold", GemTables.Int(row.Value, "gemGrade"));
			result.eidItem = request.eidItem;
			result.eidMountedGem = request.eidMountedGem;
			if (item == null || gem == null || (item.gemLeft != gem.eid && item.gemMid != gem.eid && item.gemRight != gem.eid)
				|| price < 0 || !Spend(account, REWARD_TYPE.eREWARD_GOLD, price))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     gem {0} not detached from item {1} (price {2}, gold {3})", request.eidMountedGem, request.eidItem, price, account == null ? 0 : account.gold);
				connection.Send(result.ToByte());
				return;
			}
			if (item.gemLeft == gem.eid) item.gemLeft = 0;
			if (item.gemMid == gem.eid) item.gemMid = 0;
			if (item.gemRight == gem.eid) item.gemRight = 0;
			AnswerTo(result, request, 1);
			result.nSubGold = price;
			Console.WriteLine("[Game]     gem {0} detached from item {1} for {2} gold; gold {3}", gem.eid, item.eid, price, account.gold);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A socket hammer opens the item's first frameless socket (left, middle, right) with a
		/// random shape 1..3 (GemInfoAttribute.GetShapeFromiStyle: A, B, C).
		/// </summary>
		void OnNewSocketGem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_NEWSOCKET_GEM request = new SMESSAGE_REQUEST_NEWSOCKET_GEM(frame);
			SMESSAGE_RESULT_NEWSOCKET_GEM result = new SMESSAGE_RESULT_NEWSOCKET_GEM();
			Account account = data.account;
			Item item = account == null ? null : account.items.Find(i => i.eid == request.eidItem);
			Item hammer = account == null ? null : account.items.Find(i => i.eid == request.eidSocketTool && i.cid == DataType.itemSlotHammerItemID && i.count > 0);
			ItemTable.Row row = null;
			bool weaponOrArmour = item != null && Items.items.TryGetValue(item.cid, out row) && (row.itemType == ITEM_TYPE.WEAPON || row.itemType == ITEM_TYPE.ARMOR);
			result.eidSocketTool = request.eidSocketTool;
			if (!weaponOrArmour || hammer == null || (item.style != 0 && item.optionType != 0 && item.optionLev != 0))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     no socket opened in item {0} with tool {1}", request.eidItem, request.eidSocketTool);
				connection.Send(result.ToByte());
				return;
			}
			int shape = gemRandom.Next(1, 4);
			if (item.style == 0) item.style = shape;
			else if (item.optionType == 0) item.optionType = shape;
			else item.optionLev = shape;
			TakeItem(account, hammer, 1);
			AnswerTo(result, request, 1);
			result.eItem = new ITEM.ENTITY(item.eid, item.cid, item.count, item.style, item.optionType, item.optionLev);
			Console.WriteLine("[Game]     item {0} (cid {1}) socket shapes {2}, {3}, {4}; {5} hammers left", item.eid, item.cid, item.style, item.optionType, item.optionLev, Math.Max(hammer.count, 0));
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A new option for a graded gem for enchant stones: Gem/OptionChange[grade] (nType 0) or
		/// Gem/Option2Change[grade] (nType 1). The gem keeps its eid, so eidPrevGemUID is its eid.
		/// </summary>
		void OnOptionChangeGem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_OPTIONCHANGE_GEM request = new SMESSAGE_REQUEST_OPTIONCHANGE_GEM(frame);
			SMESSAGE_RESULT_OPTIONCHANGE_GEM result = new SMESSAGE_RESULT_OPTIONCHANGE_GEM();
			Account account = data.account;
			Gem gem = account == null ? null : account.gems.Find(g => g.eid == request.eChangOptionGem.eid);
			JsonElement? row = gem == null ? null : GemTables.Gem(gem.cid);
			int grade = row == null ? 0 : GemTables.Int(row.Value, "gemGrade");
			int cost = CodeValue("Gem", request.nType == 0 ? "OptionChange" : "Option2Change", grade);
			Item stones = account == null ? null : account.items.Find(i => i.eid == request.eidEnchantStone && i.cid == DataType.enchantStoneID);
			result.nType = request.nType;
			result.eidEnchantStone = request.eidEnchantStone;
			result.eidPrevGemUID = request.eChangOptionGem.eid;
			result.eChangedGem = request.eChangOptionGem;
			if (row == null || grade <= 0 || (request.nType != 0 && request.nType != 1) || cost < 0 || stones == null || stones.count < cost)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     option of gem {0} not changed (cost {1}, stones {2})", request.eChangOptionGem.eid, cost, stones == null ? 0 : stones.count);
				connection.Send(result.ToByte());
				return;
			}
			TakeItem(account, stones, cost);
			RollGemOption(gem, grade);
			AnswerTo(result, request, 1);
			result.nSubEncahntStone = cost;
			result.eChangedGem = GemEntity(gem);
			Console.WriteLine("[Game]     gem {0} option {1} level {2} for {3} stones, {4} left", gem.eid, gem.optionType, gem.optionLev, cost, Math.Max(stones.count, 0));
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The guardian's four rune slots become the request's runes; the runes the request names as
		/// deleted (the guardian's runes a new rune pushed out) are destroyed. A rune put in must be
		/// the account's and on no other guardian.
		/// </summary>
		void OnChangeEquipRune(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CHANGE_EQUIP_RUNE_HEAD request = new SMESSAGE_REQUEST_CHANGE_EQUIP_RUNE_HEAD(frame);
			SMESSAGE_RESULT_INT_GAME result = new SMESSAGE_RESULT_INT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_EQUIP_RUNE);
			result.idPacket = request.idPacket;
			Account account = data.account;
			Guardian guardian = account == null ? null : account.guardians.Find(g => g.eid == request.guardianEid);
			long[] wanted = { request.runeEid1, request.runeEid2, request.runeEid3, request.runeEid4 };
			bool valid = guardian != null && request.deletedRuneEid.TrueForAll(eid => Array.IndexOf(guardian.runes, eid) >= 0);
			foreach (long eid in wanted)
			{
				valid = valid && (eid == 0 || (account.runes.Exists(r => r.eid == eid) && !request.deletedRuneEid.Contains(eid)
					&& (Array.IndexOf(guardian.runes, eid) >= 0 || !IsEquipedRune(account, eid))));
			}
			if (!valid)
			{
				result.nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
				Console.WriteLine("[Game]     runes {0}, {1}, {2}, {3} not equipped on guardian {4}", wanted[0], wanted[1], wanted[2], wanted[3], request.guardianEid);
				connection.Send(result.ToByte());
				return;
			}
			account.runes.RemoveAll(r => request.deletedRuneEid.Contains(r.eid));
			guardian.runes = wanted;
			result.nResult = 1;
			Console.WriteLine("[Game]     guardian {0} runes {1}, {2}, {3}, {4}; {5} destroyed, {6} runes", guardian.eid, wanted[0], wanted[1], wanted[2], wanted[3], request.deletedRuneEid.Count, account.runes.Count);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A rune hammer takes a rune off its guardian; the rune goes back to the rune inventory.
		/// </summary>
		void OnExtractRune(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_EXTRACT_RUNE request = new SMESSAGE_REQUEST_EXTRACT_RUNE(frame);
			// SMESSAGE_RESULT_EXTRACT_RUNE reads the head and nResult; the packet id after them lets the
			// client match the reply to its request (ServerMessage.resultTriggerGetDeleteKey).
			SMESSAGE_RESULT_INT_GAME result = new SMESSAGE_RESULT_INT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_EXTRACT_RUNE);
			result.idPacket = request.idPacket;
			Account account = data.account;
			Guardian guardian = account == null ? null : account.guardians.Find(g => g.eid == request.guardianEid);
			Item hammer = account == null ? null : account.items.Find(i => i.eid == request.eItemRuneHammer.eid && i.cid == DataType.itemRuneHammerItemID && i.count > 0);
			int slot = guardian == null || request.runeEid == 0 ? -1 : Array.IndexOf(guardian.runes, request.runeEid);
			if (slot < 0 || hammer == null)
			{
				result.nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
				Console.WriteLine("[Game]     rune {0} not extracted from guardian {1}", request.runeEid, request.guardianEid);
				connection.Send(result.ToByte());
				return;
			}
			guardian.runes[slot] = 0;
			TakeItem(account, hammer, 1);
			result.nResult = 1;
			Console.WriteLine("[Game]     rune {0} taken off guardian {1}; {2} rune hammers left", request.runeEid, guardian.eid, Math.Max(hammer.count, 0));
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A rune on no guardian is sold for the runeSell of its grade's status table at its level.
		/// </summary>
		void OnSellRune(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_SELL_RUNE request = new SMESSAGE_REQUEST_SELL_RUNE(frame);
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_SELL_RUNE);
			Account account = data.account;
			Rune rune = account == null ? null : account.runes.Find(r => r.eid == request.sellRuneEid);
			if (rune == null || IsEquipedRune(account, rune.eid) || GemTables.Rune(rune.cid) == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     sale of rune {0} refused", request.sellRuneEid);
				connection.Send(Frame(result.ToByte(), Int32Bytes(0)));
				return;
			}
			int price = GemTables.RuneStatusValue(rune, "runeSell");
			account.runes.Remove(rune);
			account.gold += price;
			AnswerTo(result, request, 1);
			Console.WriteLine("[Game]     rune {0} (cid {1}, level {2}) sold: +{3} gold, gold {4}, {5} runes", rune.eid, rune.cid, rune.level, price, account.gold, account.runes.Count);
			connection.Send(Frame(result.ToByte(), Int32Bytes(price)));
		}

		/// <summary>
		/// Up to 8 material runes (on no guardian, not the base) feed the base rune: each gives the
		/// runeFoodExp of its grade and level, times 1.5 for the base's element (truncated, as
		/// RuneEnchantInventory.RefreshMaterialRune sums it). The base levels up while its
		/// experience reaches runeNextExp and a next level row exists; the rest carries over.
		/// </summary>
		void OnEnchantRune(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ENCHANT_RUNE_HEAD request = new SMESSAGE_REQUEST_ENCHANT_RUNE_HEAD(frame);
			SMESSAGE_RESULT_GAME head = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_ENCHANT_RUNE);
			Account account = data.account;
			Rune baseRune = account == null ? null : account.runes.Find(r => r.eid == request.baseRuneEid);
			JsonElement? baseRow = baseRune == null ? null : GemTables.Rune(baseRune.cid);
			List<Rune> materials = new List<Rune>();
			foreach (long eid in request.materialRuneEids)
			{
				Rune rune = account == null ? null : account.runes.Find(r => r.eid == eid);
				if (rune != null && rune != baseRune && !materials.Contains(rune) && !IsEquipedRune(account, eid) && GemTables.Rune(rune.cid) != null)
				{
					materials.Add(rune);
				}
			}
			if (baseRow == null || materials.Count == 0 || materials.Count != request.materialRuneEids.Count || materials.Count > 8)
			{
				AnswerTo(head, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     enchant of rune {0} with {1} materials refused", request.baseRuneEid, request.materialRuneEids.Count);
				connection.Send(Frame(head.ToByte(), BitConverter.GetBytes(request.baseRuneEid), Int32Bytes(0), Int32Bytes(0)));
				return;
			}
			int grade = GemTables.Int(baseRow.Value, "runeGrade");
			int element = GemTables.Int(baseRow.Value, "runeAttributeType");
			int gained = 0;
			foreach (Rune rune in materials)
			{
				float rate = GemTables.Int(GemTables.Rune(rune.cid).Value, "runeAttributeType") == element ? 1.5f : 1f;
				gained += (int)(GemTables.RuneStatusValue(rune, "runeFoodExp") * rate);
				account.runes.Remove(rune);
			}
			baseRune.exp += gained;
			while (true)
			{
				JsonElement? status = GemTables.RuneStatus(grade, baseRune.level);
				int nextExp = status == null ? 0 : GemTables.Int(status.Value, "runeNextExp");
				if (nextExp <= 0 || baseRune.exp < nextExp || GemTables.RuneStatus(grade, baseRune.level + 1) == null)
				{
					break;
				}
				baseRune.exp -= nextExp;
				baseRune.level++;
			}
			AnswerTo(head, request, 1);
			Console.WriteLine("[Game]     rune {0} fed {1} runes: +{2} exp, level {3}, exp {4}; {5} runes", baseRune.eid, materials.Count, gained, baseRune.level, baseRune.exp, account.runes.Count);
			connection.Send(Frame(head.ToByte(), BitConverter.GetBytes(baseRune.eid), Int32Bytes(baseRune.level), Int32Bytes(baseRune.exp)));
		}
	}
}
