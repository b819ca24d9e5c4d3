// Stand-in for the game server's item requests: equipping, inventory extension, using, selling,
// enchanting and buying items. Prices, stack sizes, enchant costs and rates come from the game
// tables in assets/GlobalData.json (the rows the client reads too), so the server's sums agree
// with what the client shows.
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
	/// The rows of the game tables the item requests need.
	/// </summary>
	public class ItemTable
	{
		public class Row
		{
			public int id;
			public int lv;
			public ITEM_TYPE itemType;
			public int enableSale;
			public int stackMaxCount;
			public int bundleCount;
			public int bundleBaseID;
			public int priceBuy;
			public int priceSell;
			public REWARD_TYPE cashType;
		}

		/// <summary>
		/// The tables GlobalData puts into itemAttributesMap.
		/// </summary>
		static readonly string[] itemTables = { "weaponAttributes", "dressAttributes", "accessoryAttributes", "consumeAttributes", "consumeDropAttributes", "etcDropAttributes", "SoulStoneAttributes" };

		public readonly Dictionary<int, Row> items = new Dictionary<int, Row>();
		/// <summary>
		/// enchantAttributes by upgrade (the level an enchant reaches): success rate, crystal price.
		/// </summary>
		public readonly Dictionary<int, (float successRate, int perfectCrystal)> enchants = new Dictionary<int, (float, int)>();
		/// <summary>
		/// itemUpgradeAttributes by item level: the stones each enchant index costs.
		/// </summary>
		public readonly Dictionary<int, int[]> upgradeStones = new Dictionary<int, int[]>();

		public static ItemTable Load(string path)
		{
			ItemTable table = new ItemTable();
			if (path == null || !File.Exists(path))
			{
				Console.WriteLine("game tables {0} not found: no item rows", path);
				return table;
			}
			JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path), options))
			{
				JsonElement fields = document.RootElement.GetProperty("fields");
				foreach (string name in itemTables)
				{
					foreach (JsonElement row in Rows(fields, name))
					{
						Row item = new Row();
						item.id = Int(row, "id");
						item.lv = Int(row, "lv");
						item.itemType = Enum.Parse<ITEM_TYPE>(Text(row, "itemType") ?? "NONE");
						item.enableSale = Int(row, "enableSale");
						item.stackMaxCount = Int(row, "stackMaxCount");
						item.bundleCount = Int(row, "bundleCount");
						item.bundleBaseID = Int(row, "bundleBaseID");
						item.priceBuy = Int(row, "priceBuy");
						item.priceSell = Int(row, "priceSell");
						item.cashType = Enum.Parse<REWARD_TYPE>(Text(row, "cashType") ?? "eREWARD_GOLD");
						table.items[item.id] = item;
					}
				}
				foreach (JsonElement row in Rows(fields, "enchantAttributes"))
				{
					table.enchants[Int(row, "upgrade")] = ((float)row.GetProperty("successRate").GetDouble(), Int(row, "perfectCrystal"));
				}
				foreach (JsonElement row in Rows(fields, "itemUpgradeAttributes"))
				{
					List<int> stones = new List<int>();
					foreach (JsonElement stone in row.GetProperty("consumeStone").EnumerateArray())
					{
						stones.Add(stone.GetInt32());
					}
					table.upgradeStones[Int(row, "level")] = stones.ToArray();
				}
			}
			return table;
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

		static string Text(JsonElement row, string name)
		{
			JsonElement value;
			return row.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
		}
	}

	public partial class ServerStandIn
	{
		/// <summary>
		/// TradingConfirmUI.ExtendInventoryItem offers "5 slots"; NewInventoryUI.MessageExtend stops at 1000.
		/// </summary>
		const int ExtendSlots = 5;
		const int MaxInventorySize = 1000;

		ItemTable itemTable;
		readonly Random enchantRandom = new Random();

		ItemTable Items
		{
			get
			{
				if (itemTable == null)
				{
					string assets = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
					if (string.IsNullOrEmpty(assets))
					{
						assets = FindAssetsFolder();
					}
					string path = assets == null ? null : Path.Combine(assets, "GlobalData.json");
					if (path == null || !File.Exists(path))
					{
						// Looked up again at the next request: the tables may be found by then.
						return ItemTable.Load(path);
					}
					itemTable = ItemTable.Load(path);
				}
				return itemTable;
			}
		}

		static ref long EquipSlot(Character character, ITEM_TYPE type)
		{
			switch (type)
			{
				case ITEM_TYPE.WEAPON: return ref character.weapon;
				case ITEM_TYPE.ARMOR: return ref character.body;
				case ITEM_TYPE.EARRING: return ref character.earring;
				case ITEM_TYPE.NECKLACE: return ref character.necklace;
				case ITEM_TYPE.RING: return ref character.ring;
				case ITEM_TYPE.POTION1: return ref character.hpPotion;
				case ITEM_TYPE.POTION2: return ref character.mpPotion;
				default: return ref character.skin;
			}
		}

		static bool IsEquipSlot(ITEM_TYPE type)
		{
			return type >= ITEM_TYPE.WEAPON && type <= ITEM_TYPE.Skin;
		}

		/// <summary>
		/// What the account holds of a currency (crystal: free and paid together, as
		/// GHGlobal.UserCrystal shows it).
		/// </summary>
		static int Money(Account account, REWARD_TYPE cashType)
		{
			switch (cashType)
			{
				case REWARD_TYPE.eREWARD_GOLD: return account.gold;
				case REWARD_TYPE.eREWARD_CRYSTAL: return account.crystal + account.crystalFree;
				case REWARD_TYPE.eREWARD_MEDAL: return account.medal;
				case REWARD_TYPE.eREWARD_HUNTER_POINT: return account.hunterPoint;
				default: return 0;
			}
		}

		/// <summary>
		/// Takes the price if the account has it; crystals are taken from the free ones first.
		/// </summary>
		static bool Spend(Account account, REWARD_TYPE cashType, int price)
		{
			if (price < 0 || Money(account, cashType) < price)
			{
				return false;
			}
			switch (cashType)
			{
				case REWARD_TYPE.eREWARD_GOLD: account.gold -= price; break;
				case REWARD_TYPE.eREWARD_CRYSTAL:
					int free = Math.Min(price, account.crystalFree);
					account.crystalFree -= free;
					account.crystal -= price - free;
					break;
				case REWARD_TYPE.eREWARD_MEDAL: account.medal -= price; break;
				case REWARD_TYPE.eREWARD_HUNTER_POINT: account.hunterPoint -= price; break;
			}
			return true;
		}

		/// <summary>
		/// Removes count of an item; the stack goes when it is empty and no character wears it any more.
		/// </summary>
		static void TakeItem(Account account, Item item, int count)
		{
			item.count -= count;
			if (item.count > 0)
			{
				return;
			}
			account.items.Remove(item);
			foreach (Character character in account.characters)
			{
				for (ITEM_TYPE type = ITEM_TYPE.WEAPON; type <= ITEM_TYPE.Skin; ++type)
				{
					ref long slot = ref EquipSlot(character, type);
					if (slot == item.eid)
					{
						slot = 0;
					}
				}
			}
		}

		/// <summary>
		/// Puts an item (eidItem 0: nothing) in the character's slot of sEquipType. The item must be
		/// the account's and of that type. The client reads SMESSAGE_RESULT_INT_GAME.
		/// </summary>
		void OnChangeEquipItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CHANGE_EQUIP_ITEM request = new SMESSAGE_REQUEST_CHANGE_EQUIP_ITEM(frame);
			SMESSAGE_RESULT_INT_GAME result = new SMESSAGE_RESULT_INT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_EQUIP_ITEM);
			result.idPacket = request.idPacket;
			Account account = data.account;
			Character character = account == null ? null : account.characters.Find(c => c.eid == request.eidCharacter);
			ITEM_TYPE type = (ITEM_TYPE)request.sEquipType;
			Item item = account == null ? null : account.items.Find(i => i.eid == request.eidItem);
			ItemTable.Row row;
			if (character == null || !IsEquipSlot(type) || (request.eidItem != 0 && (item == null || !Items.items.TryGetValue(item.cid, out row) || row.itemType != type)))
			{
				result.nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
				Console.WriteLine("[Game]     equip refused: character {0}, {1}, item {2}", request.eidCharacter, type, request.eidItem);
				connection.Send(result.ToByte());
				return;
			}
			EquipSlot(character, type) = request.eidItem;
			Console.WriteLine("[Game]     class {0} {1}: item {2}{3}", character.classType, type, request.eidItem, item == null ? " (taken off)" : " (cid " + item.cid + ")");
			result.nResult = 1;
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Adds 5 slots to an inventory (InventoryType) for the price of its extension item
		/// (DataType.*InventoryExtendID), up to 1000. The reply carries the type and the size it has
		/// now; a refused extension keeps the old size.
		/// </summary>
		void OnExtendInventory(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_EXTEND_INVENTORY_CLIENT request = new SMESSAGE_REQUEST_EXTEND_INVENTORY_CLIENT(frame);
			SMESSAGE_RESULT_EXTEND_INVENTORY result = Blank<SMESSAGE_RESULT_EXTEND_INVENTORY>(Definition.Protocol.CGNETMESSAGE_RESULT_EXTEND_INVENTORY);
			Account account = data.account;
			InventoryType type = (InventoryType)request.nInventoryType;
			result.nInventoryType = request.nInventoryType;
			if (account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
				connection.Send(result.ToByte());
				return;
			}
			int priceItem;
			ref int size = ref account.maxItemCount;
			switch (type)
			{
				case InventoryType.GuardianInventory: priceItem = DataType.GuardianInventoryExtendID; size = ref account.maxGuardianCount; break;
				case InventoryType.GemInventory: priceItem = DataType.GemInventoryExtendID; size = ref account.maxGemCount; break;
				case InventoryType.RuneInventory: priceItem = DataType.RuneInventoryExtendID; size = ref account.maxRuneCount; break;
				default: priceItem = DataType.ItemInventoryExtendID; break;
			}
			ItemTable.Row row;
			if (!Items.items.TryGetValue(priceItem, out row) || size + ExtendSlots > MaxInventorySize || !Spend(account, row.cashType, row.priceBuy))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				result.nInvenSize = size;
				Console.WriteLine("[Game]     {0} not extended: stays {1}", type, size);
				connection.Send(result.ToByte());
				return;
			}
			size += ExtendSlots;
			AnswerTo(result, request, 1);
			result.nInvenSize = size;
			Console.WriteLine("[Game]     {0} extended to {1} for {2} {3}; gold {4}, crystal {5}", type, size, row.priceBuy, row.cashType, account.gold, account.crystal + account.crystalFree);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// A potion used in a stage (ItemUseMgr.UseItem): amount is taken from the stack. The client
		/// waits for no reply.
		/// </summary>
		void OnUseItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_USE_ITEM request = new SMESSAGE_REQUEST_USE_ITEM(frame);
			Account account = data.account;
			Item item = account == null ? null : account.items.Find(i => i.eid == request.eidItem);
			if (item == null || request.amount <= 0 || item.count < request.amount)
			{
				Console.WriteLine("[Game]     use of item {0} x{1} ignored", request.eidItem, request.amount);
				return;
			}
			TakeItem(account, item, request.amount);
			Console.WriteLine("[Game]     item {0} (cid {1}) used x{2}, {3} left", item.eid, item.cid, request.amount, Math.Max(item.count, 0));
		}

		/// <summary>
		/// An EXP boost item used from the inventory (NewItemInfoBox): one is taken, and the boost
		/// ends at the time the client computed from the item's option; the reply echoes it.
		/// </summary>
		void OnUseItemInven(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_USE_ITEM_INVEN request = new SMESSAGE_REQUEST_USE_ITEM_INVEN(frame);
			SMESSAGE_RESULT_USE_ITEM_INVEN result = new SMESSAGE_RESULT_USE_ITEM_INVEN();
			Account account = data.account;
			Item item = account == null ? null : account.items.Find(i => i.eid == request.eidItem);
			if (item == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			TakeItem(account, item, 1);
			AnswerTo(result, request, 1);
			result.timeExpiredTime = request.timeExpiredTime;
			result.nLev = request.nLev;
			result.nExp = request.nExp;
			Console.WriteLine("[Game]     EXP item {0} (cid {1}) used, boost until {2}-{3:00}-{4:00} {5:00}:{6:00}", item.eid, item.cid,
				request.timeExpiredTime.wYear, request.timeExpiredTime.wMonth, request.timeExpiredTime.wDay, request.timeExpiredTime.wHour, request.timeExpiredTime.wMinute);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Sells up to 20 entries at the table's sell price (not the price the client sends). Every
		/// entry must be a sellable item the account holds in that count, or nothing is sold. The
		/// reply's nSellPrice is the gold the client adds; it removes the items itself.
		/// </summary>
		void OnSellItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_SELL_ITEM request = new SMESSAGE_REQUEST_SELL_ITEM(frame);
			SMESSAGE_RESULT_SELL_ITEM result = Blank<SMESSAGE_RESULT_SELL_ITEM>(Definition.Protocol.CGNETMESSAGE_RESULT_SELL_ITEM);
			Account account = data.account;
			int total = 0;
			List<(Item item, int count)> sold = new List<(Item, int)>();
			bool valid = account != null && request.SellItems.Count > 0;
			foreach (SELL_ITEMS_INFO entry in request.SellItems)
			{
				Item item = account == null ? null : account.items.Find(i => i.eid == entry.eidItem);
				ItemTable.Row row;
				if (item == null || entry.sItemSellCount <= 0 || entry.sItemSellCount > item.count || sold.Exists(s => s.item == item)
					|| !Items.items.TryGetValue(item.cid, out row) || row.enableSale == 0 || row.priceSell == 0)
				{
					valid = false;
					break;
				}
				sold.Add((item, entry.sItemSellCount));
				total += row.priceSell * entry.sItemSellCount;
			}
			if (!valid)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     sale of {0} entries refused", request.SellItems.Count);
				connection.Send(result.ToByte());
				return;
			}
			foreach ((Item item, int count) in sold)
			{
				TakeItem(account, item, count);
				Console.WriteLine("[Game]     sold item {0} (cid {1}) x{2}", item.eid, item.cid, count);
			}
			account.gold += total;
			AnswerTo(result, request, 1);
			result.nSellPrice = total;
			Console.WriteLine("[Game]     sale: +{0} gold, gold {1}, {2} items left", total, account.gold, account.items.Count);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The item's enchant index is DATA_ITEM_INFO.iGrade. The next level (index + 1) must have an
		/// enchantAttributes row and the index must be below MAX_GRADE.
		/// </summary>
		Item EnchantableItem(Account account, long eid, out ItemTable.Row row, out (float successRate, int perfectCrystal) next)
		{
			row = null;
			next = default;
			Item item = account == null ? null : account.items.Find(i => i.eid == eid);
			if (item == null || item.grade >= GlobalData.ItemUpgradeAttribute.MAX_GRADE || !Items.items.TryGetValue(item.cid, out row) || !Items.enchants.TryGetValue(item.grade + 1, out next))
			{
				return null;
			}
			return item;
		}

		void SendEnchantResult(Connection connection, SMESSAGE_REQUEST_GAME request, int nResult, int enchantResult)
		{
			SMESSAGE_RESULT_ENCHANT_ITEM result = Blank<SMESSAGE_RESULT_ENCHANT_ITEM>(Definition.Protocol.CGNETMESSAGE_RESULT_ENCHANT_ITEM);
			AnswerTo(result, request, nResult);
			result.nEnchantResult = enchantResult;
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Enchant with stones: itemUpgradeAttributes[item level].consumeStone[index] stones (item
		/// 500005) are taken, then the next level's successRate decides (nEnchantResult 1 success,
		/// 0 failure; the index rises on success).
		/// </summary>
		void OnEnchantItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ENCHANT_ITEM request = new SMESSAGE_REQUEST_ENCHANT_ITEM(frame);
			Account account = data.account;
			ItemTable.Row row;
			(float successRate, int perfectCrystal) next;
			Item item = EnchantableItem(account, request.eidItem, out row, out next);
			int[] stones;
			int cost = 0;
			List<Item> stoneStacks = account == null ? new List<Item>() : account.items.FindAll(i => i.cid == DataType.enchantStoneID);
			int have = 0;
			stoneStacks.ForEach(s => have += s.count);
			if (item == null || !Items.upgradeStones.TryGetValue(row.lv, out stones) || item.grade >= stones.Length || (cost = stones[item.grade]) > have)
			{
				Console.WriteLine("[Game]     enchant of item {0} refused (stones needed {1}, held {2})", request.eidItem, cost, have);
				SendEnchantResult(connection, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA, 0);
				return;
			}
			for (int left = cost, i = 0; left > 0; ++i)
			{
				int take = Math.Min(left, stoneStacks[i].count);
				TakeItem(account, stoneStacks[i], take);
				left -= take;
			}
			bool success = enchantRandom.NextDouble() < next.successRate;
			if (success)
			{
				item.grade++;
			}
			Console.WriteLine("[Game]     enchant of item {0} (cid {1}) with {2} stones: {3}, now +{4}; {5} stones left", item.eid, item.cid, cost, success ? "success" : "failure", item.grade, have - cost);
			SendEnchantResult(connection, request, 1, success ? 1 : 0);
		}

		/// <summary>
		/// Enchant with crystals (MenuMainCastle.GetNeedEnchantCrystal): the next level's
		/// perfectCrystal, and it always succeeds. The client waits for RESULT_ENCHANT_ITEM.
		/// </summary>
		void OnEnchantItemUseCrystal(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL request = new SMESSAGE_REQUEST_ENCHANT_ITEM_USE_CRYSTAL(frame);
			Account account = data.account;
			ItemTable.Row row;
			(float successRate, int perfectCrystal) next;
			Item item = EnchantableItem(account, request.eidItem, out row, out next);
			if (item == null || !Spend(account, REWARD_TYPE.eREWARD_CRYSTAL, next.perfectCrystal))
			{
				Console.WriteLine("[Game]     crystal enchant of item {0} refused", request.eidItem);
				SendEnchantResult(connection, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA, 0);
				return;
			}
			item.grade++;
			Console.WriteLine("[Game]     enchant of item {0} (cid {1}) for {2} crystals: now +{3}; crystal {4}", item.eid, item.cid, next.perfectCrystal, item.grade, account.crystal + account.crystalFree);
			SendEnchantResult(connection, request, 1, 1);
		}

		/// <summary>
		/// The price of buyCount of a shop item, and the units it gives: a bundle row gives
		/// bundleCount units of its base item each (GHGlobal.SendBuyItemEvent).
		/// </summary>
		bool ShopPrice(int cid, int buyCount, out ItemTable.Row row, out int baseId, out int units)
		{
			baseId = cid;
			units = 0;
			if (!Items.items.TryGetValue(cid, out row) || buyCount <= 0)
			{
				return false;
			}
			baseId = row.bundleBaseID == 0 ? cid : row.bundleBaseID;
			units = (row.bundleBaseID == 0 ? 1 : row.bundleCount) * buyCount;
			return true;
		}

		/// <summary>
		/// A new stack: the price is taken, the inventory must have room (attribute stones excepted),
		/// and the reply names the new entity and the cost. A refused purchase answers nResult ≠ 1
		/// with an empty item.
		/// </summary>
		void OnBuyNewItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BUY_NEW_ITEM_CLIENT request = new SMESSAGE_REQUEST_BUY_NEW_ITEM_CLIENT(frame);
			SMESSAGE_RESULT_BUY_NEW_ITEM result = Blank<SMESSAGE_RESULT_BUY_NEW_ITEM>(Definition.Protocol.CGNETMESSAGE_RESULT_BUY_NEW_ITEM);
			Account account = data.account;
			ItemTable.Row row;
			int baseId, units;
			bool known = ShopPrice(request.cItem.cid, request.cItem.nCount, out row, out baseId, out units);
			int price = known ? row.priceBuy * request.cItem.nCount : 0;
			if (account == null || !known || (row.itemType != ITEM_TYPE.ATTRIBUTE_STONE && account.items.Count >= account.maxItemCount)
				|| !Spend(account, row.cashType, price))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				result.eItem.nCount = 0;
				Console.WriteLine("[Game]     purchase of {0} x{1} refused", request.cItem.cid, request.cItem.nCount);
				connection.Send(result.ToByte());
				return;
			}
			Item item = new Item { eid = account.NewEid(), cid = baseId, count = units };
			account.items.Add(item);
			AnswerTo(result, request, 1);
			result.eItem = new ITEM.ENTITY(item.eid, item.cid, item.count);
			result.sCost.nCost = price;
			result.sCost.sType = (short)row.cashType;
			Console.WriteLine("[Game]     bought {0} x{1}: new item {2} (cid {3}) x{4} for {5} {6}; gold {7}, crystal {8}", request.cItem.cid, request.cItem.nCount, item.eid, item.cid, item.count, price, row.cashType, account.gold, account.crystal + account.crystalFree);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// More of a stack the account holds: the stack must be of the item's base id and keep
		/// within stackMaxCount. The reply's class is the bought id and the units added.
		/// </summary>
		void OnBuyExistItem(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BUY_EXIST_ITEM_CLIENT request = new SMESSAGE_REQUEST_BUY_EXIST_ITEM_CLIENT(frame);
			SMESSAGE_RESULT_BUY_EXIST_ITEM result = Blank<SMESSAGE_RESULT_BUY_EXIST_ITEM>(Definition.Protocol.CGNETMESSAGE_RESULT_BUY_EXIST_ITEM);
			Account account = data.account;
			ItemTable.Row row;
			int baseId, units;
			bool known = ShopPrice(request.eItem.cid, request.eItem.nCount, out row, out baseId, out units);
			Item item = account == null ? null : account.items.Find(i => i.eid == request.eItem.eid);
			ItemTable.Row baseRow;
			int price = known ? row.priceBuy * request.eItem.nCount : 0;
			if (item == null || !known || item.cid != baseId || !Items.items.TryGetValue(baseId, out baseRow) || item.count + units > baseRow.stackMaxCount
				|| !Spend(account, row.cashType, price))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Game]     purchase of {0} x{1} onto item {2} refused", request.eItem.cid, request.eItem.nCount, request.eItem.eid);
				connection.Send(result.ToByte());
				return;
			}
			item.count += units;
			AnswerTo(result, request, 1);
			result.cItem = new ITEM.CLASS(request.eItem.cid, units);
			result.sCost.nCost = price;
			result.sCost.sType = (short)row.cashType;
			Console.WriteLine("[Game]     bought {0} x{1}: item {2} (cid {3}) now x{4} for {5} {6}; gold {7}, crystal {8}", request.eItem.cid, request.eItem.nCount, item.eid, item.cid, item.count, price, row.cashType, account.gold, account.crystal + account.crystalFree);
			connection.Send(result.ToByte());
		}
	}
}
