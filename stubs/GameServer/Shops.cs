// Stand-in for the game server's shops: lucky boxes and event gacha (draws with System.Random over
// the weights of the settings), crystal spending, the cash shop's visible product group, BM package
// checks and daily rewards, and the boss-raid random shop. Each request is read with the client's own
// Server.MsgStruct class and answered with the result class its sender waits for; the account pays
// and receives. Billing itself is not here: the payment stand-in answers "not paid", so no receipt
// ever reaches BUY_CASH.
using System;
using System.Collections.Generic;
using System.IO;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	/// <summary>
	/// settings.shops: what the shops sell and what the boxes hold.
	/// </summary>
	public class ShopSettings
	{
		/// <summary>
		/// The lucky boxes of the box shop, by LuckyBoxAttribute.Index (the request's nIndex).
		/// </summary>
		public List<LuckyBoxSetting> luckyBoxes = new List<LuckyBoxSetting>();

		/// <summary>
		/// The event gacha list (CLIENT_LUCKY_BOX_LIST); m_GachaType -1 is the premium gacha.
		/// </summary>
		public List<GachaSetting> gachas = new List<GachaSetting>();

		/// <summary>
		/// RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP.visibleGroupIndex: the product group the cash shop shows.
		/// </summary>
		public int cashShopGroup;

		/// <summary>
		/// The goods the boss-raid random shop picks its offer from, and how many it shows.
		/// </summary>
		public List<ShopGoods> randomShopGoods = new List<ShopGoods>();
		public int randomShopSize = 6;

		/// <summary>
		/// Gold and stamina bought with crystals (BUY_CASH), by the row the client sends (nBuyIndex).
		/// </summary>
		public List<MoneyRow> moneyRows = new List<MoneyRow>();

		/// <summary>
		/// The crystals a BM package mails on each day's receipt (UPDATE_BM_INFO), by attend table.
		/// </summary>
		public Dictionary<int, int> bmDailyCrystals = new Dictionary<int, int>();
	}

	public class MoneyRow
	{
		public int gold;
		public int goldCostCrystal;
		public int stamina;
		public int staminaCostCrystal;
	}

	public class LuckyBoxSetting
	{
		public int index;
		/// <summary>REWARD_TYPE of the price (0 gold, 1 crystal, 3 medal, 8 hunter point).</summary>
		public int cashType = 1;
		public int price;
		/// <summary>LuckyBoxResultType: 0 item, 1 guardian.</summary>
		public int resultType;
		public List<Draw> draws = new List<Draw>();
	}

	/// <summary>
	/// One thing a box can give: a cid, how many, its weight, and for guardians its star (for the
	/// ratio table of CASH_GUARDIAN_GACHA_RATIO).
	/// </summary>
	public class Draw
	{
		public int cid;
		public int count = 1;
		public float weight = 1;
		public int star;
	}

	public class GachaSetting
	{
		public long uid;
		public string title = string.Empty;
		public string description = string.Empty;
		public int priceEvent;
		public int priceDefault;
		public DateTime begin;
		public DateTime end;
		public DateTime eventBegin;
		public DateTime eventEnd;
		/// <summary>Guardians per opening.</summary>
		public int runCount = 1;
		public int limitCount;
		public int gachaType;
		public int listOrder;
		public int isMainOrSub;
		public List<Draw> draws = new List<Draw>();
		public List<Forwarding> forwardings = new List<Forwarding>();
	}

	public class Forwarding
	{
		public int cumulativeCount;
		public int isApplyMore;
		public long gacha;
	}

	public class ShopGoods
	{
		public int groupId;
		public int rewardType = 4;
		public int rewardCid;
		public int rewardInfo = 1;
		public int cashType = 8;
		public int price;
	}

	/// <summary>
	/// account.shop: what the account has drawn and bought.
	/// </summary>
	public class ShopAccount
	{
		/// <summary>Openings per event gacha (SEND_GACHAINFO).</summary>
		public List<GachaCount> gachaCounts = new List<GachaCount>();
		public List<BmRecord> bm = new List<BmRecord>();
		public RandomShopOffer randomShop = new RandomShopOffer();
	}

	public class GachaCount
	{
		public long eid;
		public long gacha;
		public int count;
	}

	public class BmRecord
	{
		public int attendTable;
		public int continueCount;
		public int buyCount;
		public int isUsed;
		public DateTime expired;
		public DateTime received;
		public DateTime purchased;
	}

	public class RandomShopOffer
	{
		/// <summary>The 6-hour period (hours since 0001-01-01 / 6) the offer belongs to.</summary>
		public long period = -1;
		public int refreshCount;
		public List<OfferedGoods> goods = new List<OfferedGoods>();
	}

	public class OfferedGoods
	{
		public long eid;
		public int goods;
		public DateTime bought;
	}

	public partial class ServerStandIn
	{
		readonly Random random = new Random();

		/// <summary>
		/// The byte length of a game request's head, where each request's own fields begin.
		/// </summary>
		static readonly int GameRequestHead = new SMESSAGE_REQUEST_GAME(Definition.Protocol.NULL_REQUEST).ToByte().Length;

		static Draw PickDraw(Random random, List<Draw> draws)
		{
			float total = 0;
			foreach (Draw draw in draws)
			{
				total += draw.weight;
			}
			double roll = random.NextDouble() * total;
			foreach (Draw draw in draws)
			{
				roll -= draw.weight;
				if (roll < 0)
				{
					return draw;
				}
			}
			return draws[draws.Count - 1];
		}

		static int Balance(Account account, REWARD_TYPE cashType)
		{
			switch (cashType)
			{
				case REWARD_TYPE.eREWARD_GOLD: return account.gold;
				case REWARD_TYPE.eREWARD_CRYSTAL: return account.crystal + account.crystalFree;
				case REWARD_TYPE.eREWARD_MEDAL: return account.medal;
				case REWARD_TYPE.eREWARD_HUNTER_POINT: return account.hunterPoint;
			}
			return 0;
		}

		/// <summary>
		/// Takes price from the account in cashType, free crystals before paid ones, and returns the
		/// COST the replies carry (nCost: free crystals or the other currency, nCost2: paid crystals).
		/// </summary>
		static COST Pay(Account account, REWARD_TYPE cashType, int price)
		{
			COST cost = new COST();
			cost.sType = (short)cashType;
			switch (cashType)
			{
				case REWARD_TYPE.eREWARD_GOLD: account.gold -= price; cost.nCost = price; break;
				case REWARD_TYPE.eREWARD_MEDAL: account.medal -= price; cost.nCost = price; break;
				case REWARD_TYPE.eREWARD_HUNTER_POINT: account.hunterPoint -= price; cost.nCost = price; break;
				case REWARD_TYPE.eREWARD_CRYSTAL:
					cost.nCost = Math.Min(price, account.crystalFree);
					cost.nCost2 = price - cost.nCost;
					account.crystalFree -= cost.nCost;
					account.crystal -= cost.nCost2;
					break;
			}
			Console.WriteLine("[Game]     paid {0} {1}: gold {2}, crystals {3}+{4} free, medals {5}, hunter points {6}",
				price, cashType, account.gold, account.crystal, account.crystalFree, account.medal, account.hunterPoint);
			return cost;
		}

		Guardian AddGuardian(Account account, int cid)
		{
			Guardian guardian = new Guardian();
			guardian.eid = account.NewEid();
			guardian.cid = cid;
			account.guardians.Add(guardian);
			return guardian;
		}

		/// <summary>
		/// A guardian as the replies carry it (GUARDIAN.ENTITY_LEV: eid, cid, level).
		/// </summary>
		static GUARDIAN.ENTITY_LEV EntityLev(Guardian guardian)
		{
			MemoryStream stream = new MemoryStream();
			MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(guardian.eid));
			MsgStruct.AddMemoryStream(stream, Int32Bytes(guardian.cid));
			MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(guardian.level));
			int at = 0;
			return new GUARDIAN.ENTITY_LEV(stream.ToArray(), ref at);
		}

		/// <summary>
		/// A stack of cid grows while it keeps within its table row's stackMaxCount (a weapon's 1:
		/// never); otherwise a new item is made.
		/// </summary>
		Item AddItem(Account account, int cid, int count)
		{
			ItemTable.Row row;
			Item item = account.items.Find(i => i.cid == cid && (!Items.items.TryGetValue(cid, out row) || i.count + count <= row.stackMaxCount));
			if (item == null)
			{
				item = new Item();
				item.eid = account.NewEid();
				item.cid = cid;
				item.count = 0;
				account.items.Add(item);
			}
			item.count += count;
			return item;
		}

		/// <summary>
		/// OPEN_LUCKBOX: the box of nIndex is paid for in its currency and one draw is given.
		/// A box the account can't pay for, or an unknown box, is refused with INVALID_DATA.
		/// </summary>
		void OnOpenLuckyBox(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_OPEN_LUCKY_BOX_CLIENT request = new SMESSAGE_REQUEST_OPEN_LUCKY_BOX_CLIENT(frame);
			SMESSAGE_RESULT_OPEN_LUCKY_BOX result = Blank<SMESSAGE_RESULT_OPEN_LUCKY_BOX>(Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_LUCKBOX);
			Account account = data.account;
			LuckyBoxSetting box = data.settings.shops.luckyBoxes.Find(b => b.index == request.nIndex);
			if (account == null || box == null || box.draws.Count == 0 || Balance(account, (REWARD_TYPE)box.cashType) < box.price)
			{
				Console.WriteLine("[Game]     lucky box {0}: refused", request.nIndex);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			Pay(account, (REWARD_TYPE)box.cashType, box.price);
			Draw draw = PickDraw(random, box.draws);
			result.sLuckyBoxType = (short)box.resultType;
			if (box.resultType == (int)LuckyBoxResultType.Guardian)
			{
				Guardian guardian = AddGuardian(account, draw.cid);
				result.eItem = new ITEM.ENTITY(guardian.eid, draw.cid, 1);
			}
			else
			{
				Item item = AddItem(account, draw.cid, draw.count);
				result.eItem = new ITEM.ENTITY(item.eid, draw.cid, item.count);
			}
			Console.WriteLine("[Game]     lucky box {0} (class {1}): drew {2} x{3}, eid {4}", request.nIndex, request.sClassType, draw.cid, draw.count, result.eItem.eid);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// SEND_GACHAINFO entries: the account's openings of each event gacha of the list, 0 when
		/// never opened (the client counts a limited box without an entry as used up).
		/// </summary>
		void FillGachaInfo(SMESSAGE_GACHA_INFO_HEAD gacha)
		{
			if (data.account == null)
			{
				return;
			}
			foreach (GachaSetting setting in data.settings.shops.gachas)
			{
				GachaCount count = data.account.shop.gachaCounts.Find(c => c.gacha == setting.uid);
				GACHA_INFO_CLIENT info = new GACHA_INFO_CLIENT();
				info.eid = count == null ? 0 : count.eid;
				info.eidUser = data.account.accountKey;
				info.eidGacha = setting.uid;
				info.nCount = count == null ? 0 : count.count;
				gacha.gacha_infos.Add(info);
			}
		}

		/// <summary>
		/// The gacha list of the settings as the client's CGachaMain records.
		/// </summary>
		void FillLuckyBoxList(SMESSAGE_RESULT_CLIENT_LUCKY_BOX_LIST result)
		{
			foreach (GachaSetting setting in data.settings.shops.gachas)
			{
				int position = 0;
				Data.CGachaMain gacha = new Data.CGachaMain(new byte[BlankSize], ref position);
				gacha.m_UID = setting.uid;
				gacha.m_Title = setting.title;
				gacha.m_Description = setting.description;
				gacha.m_Price_event = setting.priceEvent;
				gacha.m_Price_default = setting.priceDefault;
				gacha.m_BeginTime = AccountRecords.Time(setting.begin);
				gacha.m_EndTime = AccountRecords.Time(setting.end);
				gacha.m_EventBeginTime = AccountRecords.Time(setting.eventBegin);
				gacha.m_EventEndTime = AccountRecords.Time(setting.eventEnd);
				gacha.m_RunCount = setting.runCount;
				gacha.m_LimitCount = setting.limitCount;
				gacha.m_GachaType = setting.gachaType;
				gacha.m_ListOrder = setting.listOrder;
				gacha.m_IsMainOrSub = setting.isMainOrSub;
				float[] odds = StarOdds(setting.draws);
				gacha.m_DisplayOddsGuardianStar3 = odds[2];
				gacha.m_DisplayOddsGuardianStar4 = odds[3];
				gacha.m_DisplayOddsGuardianStar5 = odds[4];
				gacha.m_DisplayOddsGuardianStar6 = odds[5];
				foreach (Forwarding forwarding in setting.forwardings)
				{
					MemoryStream stream = new MemoryStream();
					MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(0L));
					MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(setting.uid));
					MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(forwarding.cumulativeCount));
					MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(forwarding.isApplyMore));
					MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(forwarding.gacha));
					int at = 0;
					gacha.m_vectorFowarding.Add(new Data.GachaFowarding(stream.ToArray(), ref at));
				}
				result.gachaMainList.Add(gacha);
			}
		}

		/// <summary>
		/// Percent of the total weight per guardian star (index 0 = 1 star .. 5 = 6 stars).
		/// </summary>
		static float[] StarOdds(List<Draw> draws)
		{
			float[] odds = new float[6];
			float total = 0;
			foreach (Draw draw in draws)
			{
				total += draw.weight;
			}
			foreach (Draw draw in draws)
			{
				if (draw.star >= 1 && draw.star <= 6 && total > 0)
				{
					odds[draw.star - 1] += draw.weight * 100 / total;
				}
			}
			return odds;
		}

		/// <summary>
		/// OPEN_EVENT_LUCKBOX: the gacha the pull is forwarded to (the client's rule,
		/// OpenGuardianBox.GetFowardingGachaMain) is drawn runCount times; the price is the event
		/// price inside the event window when the client asked for it, otherwise the default one,
		/// paid in crystals. Over the limit count: EVENT_GACHA_LIMIT_COUNT_OVER.
		/// </summary>
		void OnOpenEventLuckyBox(Connection connection, byte[] frame)
		{
			CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX request = new CGNETMESSAGE_REQUEST_OPEN_EVENT_LUCKBOX(frame);
			SMESSAGE_RESULT_OPEN_EVENT_LUCKY_BOX_HEAD result = Blank<SMESSAGE_RESULT_OPEN_EVENT_LUCKY_BOX_HEAD>(Definition.Protocol.CGNETMESSAGE_RESULT_OPEN_EVENT_LUCKBOX);
			Account account = data.account;
			GachaSetting gacha = data.settings.shops.gachas.Find(g => g.uid == request.eidGachaInfo);
			if (account == null || gacha == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			GachaCount count = account.shop.gachaCounts.Find(c => c.gacha == gacha.uid);
			int done = count == null ? 0 : count.count;
			if (gacha.limitCount > 0 && done >= gacha.limitCount)
			{
				Console.WriteLine("[Game]     event gacha {0}: limit {1} reached", gacha.uid, gacha.limitCount);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_EVENT_GACHA_LIMIT_COUNT_OVER);
				connection.Send(result.ToByte());
				return;
			}
			GachaSetting drawn = ForwardedGacha(gacha, done + 1) ?? gacha;
			DateTime now = DateTime.Now;
			int price = drawn != gacha ? drawn.priceDefault
				: (request.bAppliedEvent && gacha.eventBegin < now && now < gacha.eventEnd ? gacha.priceEvent : gacha.priceDefault);
			if (drawn.draws.Count == 0 || Balance(account, REWARD_TYPE.eREWARD_CRYSTAL) < price)
			{
				Console.WriteLine("[Game]     event gacha {0}: {1} crystals needed, refused", gacha.uid, price);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			result.sCost = Pay(account, REWARD_TYPE.eREWARD_CRYSTAL, price);
			for (int i = 0; i < Math.Max(1, drawn.runCount); ++i)
			{
				Draw draw = PickDraw(random, drawn.draws);
				Guardian guardian = AddGuardian(account, draw.cid);
				result.m_vectorAddedGuardianInfo.Add(EntityLev(guardian));
				Console.WriteLine("[Game]     event gacha {0} (drawn from {1}): guardian {2}, eid {3}", gacha.uid, drawn.uid, guardian.cid, guardian.eid);
			}
			if (count == null)
			{
				count = new GachaCount();
				count.eid = account.NewEid();
				count.gacha = gacha.uid;
				account.shop.gachaCounts.Add(count);
			}
			count.count++;
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The last tier (in list order) whose cumulative count the pull has reached: used when the
		/// pull is its count, or past it when the tier applies to later pulls (isApplyMore 1).
		/// </summary>
		GachaSetting ForwardedGacha(GachaSetting gacha, int pull)
		{
			Forwarding found = null;
			foreach (Forwarding forwarding in gacha.forwardings)
			{
				if (forwarding.cumulativeCount > pull)
				{
					break;
				}
				found = forwarding;
			}
			if (found == null || (found.cumulativeCount != pull && found.isApplyMore != 1))
			{
				return null;
			}
			return data.settings.shops.gachas.Find(g => g.uid == found.gacha);
		}

		/// <summary>
		/// CASH_GUARDIAN_GACHA_RATIO: the star odds of the crystal guardian box
		/// (LuckyBoxType.GuardianCash).
		/// </summary>
		void OnCashGuardianGachaRatio(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CASH_GUARDIAN_GACHA_RATIO request = new SMESSAGE_REQUEST_CASH_GUARDIAN_GACHA_RATIO(frame);
			SMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO result = Blank<SMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO>(Definition.Protocol.CGNETMESSAGE_RESULT_CASH_GUARDIAN_GACHA_RATIO);
			LuckyBoxSetting box = data.settings.shops.luckyBoxes.Find(b => b.index == (int)LuckyBoxType.GuardianCash);
			result.guardianCashGachaRatio = StarOdds(box == null ? new List<Draw>() : box.draws);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// USE_CRYSTAL (revives in battle): nCount crystals are taken; no reply is awaited.
		/// </summary>
		void OnUseCrystal(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_USE_CRYSTAL request = new SMESSAGE_REQUEST_USE_CRYSTAL(frame);
			Account account = data.account;
			if (account == null || request.nCount < 0 || Balance(account, REWARD_TYPE.eREWARD_CRYSTAL) < request.nCount)
			{
				Console.WriteLine("[Game]     use of {0} crystals ({1}) refused", request.nCount, (CrystalSpendType)request.nConsumeType);
				return;
			}
			Console.WriteLine("[Game]     {0} crystals for {1}", request.nCount, (CrystalSpendType)request.nConsumeType);
			Pay(account, REWARD_TYPE.eREWARD_CRYSTAL, request.nCount);
		}

		/// <summary>
		/// BUY_CASH: gold and stamina are bought with crystals from the row nBuyIndex; crystals and
		/// packages need a store receipt, which this server can't verify (the payment stand-in
		/// never pays), so they are refused with IAP_INVALID_RECEIPT_DATA.
		/// </summary>
		void OnBuyCash(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BUY_CASH request = new SMESSAGE_REQUEST_BUY_CASH(frame);
			SMESSAGE_RESULT_BUY_CASH result = Blank<SMESSAGE_RESULT_BUY_CASH>(Definition.Protocol.CGNETMESSAGE_RESULT_BUY_CASH);
			Account account = data.account;
			DateTime now = DateTime.Now;
			REWARD_TYPE buyType = (REWARD_TYPE)request.nBuyType;
			MoneyRow row = request.nBuyIndex >= 0 && request.nBuyIndex < data.settings.shops.moneyRows.Count ? data.settings.shops.moneyRows[request.nBuyIndex] : null;
			Character character = account == null ? null : account.FindCharacter(account.startCharType);
			int nResult = 1;
			if (account == null)
			{
				nResult = (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO;
			}
			else if (buyType != REWARD_TYPE.eREWARD_GOLD && buyType != REWARD_TYPE.eREWARD_STAMINA)
			{
				Console.WriteLine("[Game]     {0} purchase (product {1}): no receipt can be verified, refused", buyType, request.productID);
				nResult = (int)ERROR_REASON.ERROR_REASON_IAP_INVALID_RECEIPT_DATA;
			}
			else if (row == null || (buyType == REWARD_TYPE.eREWARD_STAMINA && character == null)
				|| Balance(account, REWARD_TYPE.eREWARD_CRYSTAL) < (buyType == REWARD_TYPE.eREWARD_GOLD ? row.goldCostCrystal : row.staminaCostCrystal))
			{
				Console.WriteLine("[Game]     {0} row {1}: refused", buyType, request.nBuyIndex);
				nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
			}
			else if (buyType == REWARD_TYPE.eREWARD_GOLD)
			{
				Pay(account, REWARD_TYPE.eREWARD_CRYSTAL, row.goldCostCrystal);
				account.gold += row.gold;
				result.nFinalQuantity = account.gold;
			}
			else
			{
				Pay(account, REWARD_TYPE.eREWARD_CRYSTAL, row.staminaCostCrystal);
				character.stamina += row.stamina;
				result.nFinalQuantity = character.stamina;
				Console.WriteLine("[Game]     stamina of class {0}: {1}", character.classType, character.stamina);
			}
			AnswerTo(result, request, nResult);
			result.nCashType = request.nBuyType;
			result.nBuyIndex = request.nBuyIndex;
			result.timeLastRefreshStamina = AccountRecords.Time(now);
			result.timeCurrentTime = AccountRecords.Time(now);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// BUY_CASH_HSP: a delivery from the payment platform; the stand-in has none to confirm, so
		/// the reply (RESULT_BUY_CASH, which the client waits for) refuses it.
		/// </summary>
		void OnBuyCashHsp(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			long deliveryTxId = BitConverter.ToInt64(frame, GameRequestHead);
			SMESSAGE_RESULT_BUY_CASH result = Blank<SMESSAGE_RESULT_BUY_CASH>(Definition.Protocol.CGNETMESSAGE_RESULT_BUY_CASH);
			Console.WriteLine("[Game]     payment delivery {0}: unknown to the stand-in, refused", deliveryTxId);
			AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_IAP_INVALID_RECEIVE_DATA);
			result.nCashType = (int)REWARD_TYPE.eREWARD_CRYSTAL;
			result.nBuyIndex = -1;
			connection.Send(result.ToByte());
		}

		void OnCurrentEnableCashShopGroup(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP request = new SMESSAGE_REQUEST_CURRENT_ENABLE_CASH_SHOP_GROUP(frame);
			SMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP result = Blank<SMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP>(Definition.Protocol.CGNETMESSAGE_RESULT_CURRENT_ENABLE_CASH_SHOP_GROUP);
			AnswerTo(result, request, 1);
			result.visibleGroupIndex = data.settings.shops.cashShopGroup;
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The two counted lists after RESULT_BM_INFO: the account's BM records, then the reward
		/// groups (none: the rewards come with the daily receipt).
		/// </summary>
		byte[][] BmInfoParts()
		{
			MemoryStream stream = new MemoryStream();
			List<BmRecord> records = data.account == null ? new List<BmRecord>() : data.account.shop.bm;
			MsgStruct.AddMemoryStream(stream, Int32Bytes(records.Count));
			MsgStruct.AddMemoryStream(stream, Int32Bytes(0));
			foreach (BmRecord record in records)
			{
				BM_INFO_CLIENT info = new BM_INFO_CLIENT();
				info.nAttendTable = record.attendTable;
				info.nContinueCount = record.continueCount;
				info.nBuyCount = record.buyCount;
				info.nIsUsed = record.isUsed;
				info.timeLastExpiredTime = AccountRecords.Time(record.expired);
				info.timeLastReceiveTime = AccountRecords.Time(record.received);
				info.timeLastPurchaseTime = AccountRecords.Time(record.purchased);
				MsgStruct.AddMemoryStream(stream, info.ToByte());
			}
			return new byte[][] { stream.ToArray() };
		}

		/// <summary>
		/// CHECK_BM_INFO before a package purchase: allowed (1) unless the account holds that
		/// package still in use; the purchase itself then goes to the payment stand-in.
		/// </summary>
		void OnCheckBmInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CHECK_BM_INFO request = new SMESSAGE_REQUEST_CHECK_BM_INFO(frame);
			SMESSAGE_RESULT_CHECK_BM_INFO result = new SMESSAGE_RESULT_CHECK_BM_INFO();
			Account account = data.account;
			bool inUse = account != null && account.shop.bm.Exists(b => b.attendTable == request.nAttendTableID && b.isUsed != 0 && b.expired > DateTime.Now);
			Console.WriteLine("[Game]     BM package {0}: {1}", request.nAttendTableID, account == null || inUse ? "refused (in use)" : "may be bought");
			AnswerTo(result, request, account == null || inUse ? (int)ERROR_REASON.ERROR_REASON_INVALID_DATA : 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// UPDATE_BM_INFO: the day's receipt of a package the account holds, 20 hours after the last
		/// (the client's wait, BMEvent_BtnSuccesive); isUsed counts the receipts left.
		/// </summary>
		void OnUpdateBmInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPDATE_BM_INFO request = new SMESSAGE_REQUEST_UPDATE_BM_INFO(frame);
			SMESSAGE_RESULT_UPDATE_BM_INFO result = new SMESSAGE_RESULT_UPDATE_BM_INFO();
			Account account = data.account;
			DateTime now = DateTime.Now;
			BmRecord record = account == null ? null : account.shop.bm.Find(b => b.attendTable == request.nAttendTable);
			if (record == null || record.isUsed <= 0 || now - record.received < TimeSpan.FromHours(20) || record.expired < now)
			{
				Console.WriteLine("[Game]     BM package {0}: nothing to receive", request.nAttendTable);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			record.continueCount++;
			record.isUsed--;
			record.received = now;
			int crystals;
			data.settings.shops.bmDailyCrystals.TryGetValue(record.attendTable, out crystals);
			account.mails.Add(new Mail { eid = account.NewEid(), type = (short)eMAIL_TYPE.eMAIL_TYPE_ATTEND_BM, rewardType = (int)REWARD_TYPE.eREWARD_CRYSTAL, rewardInfo = crystals, sendTime = now, text = "Package day " + record.continueCount });
			Console.WriteLine("[Game]     BM package {0}: day {1} received, {2} crystals mailed, {3} days left", record.attendTable, record.continueCount, crystals, record.isUsed);
			AnswerTo(result, request, 1);
			result.nAttendTable = record.attendTable;
			result.nContinueCount = record.continueCount;
			result.nIsUsed = record.isUsed;
			result.timeLastReceiveTime = AccountRecords.Time(record.received);
			result.timeLastExpiredTime = AccountRecords.Time(record.expired);
			connection.Send(result.ToByte());
			SendMails(connection);
		}

		/// <summary>
		/// A new offer of randomShopSize goods (without repeats) from the settings, for a new
		/// 6-hour period or a paid refresh.
		/// </summary>
		void NewRandomShopOffer(RandomShopOffer offer, Account account)
		{
			offer.goods.Clear();
			List<int> left = new List<int>();
			for (int i = 0; i < data.settings.shops.randomShopGoods.Count; ++i)
			{
				left.Add(i);
			}
			while (left.Count > 0 && offer.goods.Count < data.settings.shops.randomShopSize)
			{
				int pick = random.Next(left.Count);
				OfferedGoods goods = new OfferedGoods();
				goods.eid = account.NewEid();
				goods.goods = left[pick];
				offer.goods.Add(goods);
				left.RemoveAt(pick);
			}
		}

		/// <summary>
		/// The offer's goods and the bought marks (never bought: 1970-01-01, the client's mark).
		/// </summary>
		byte[] RandomShopLists(RandomShopOffer offer)
		{
			MemoryStream stream = new MemoryStream();
			MsgStruct.AddMemoryStream(stream, Int32Bytes(offer.goods.Count));
			foreach (OfferedGoods offered in offer.goods)
			{
				ShopGoods goods = data.settings.shops.randomShopGoods[offered.goods];
				MsgStruct.AddMemoryStream(stream, Int32Bytes(goods.groupId));
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(offered.eid));
				MsgStruct.AddMemoryStream(stream, AccountRecords.Time(offered.bought == default(DateTime) ? new DateTime(1970, 1, 1) : offered.bought).ToByte());
			}
			MsgStruct.AddMemoryStream(stream, Int32Bytes(offer.goods.Count));
			foreach (OfferedGoods offered in offer.goods)
			{
				ShopGoods goods = data.settings.shops.randomShopGoods[offered.goods];
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(offered.eid));
				MsgStruct.AddMemoryStream(stream, Int32Bytes(goods.groupId));
				MsgStruct.AddMemoryStream(stream, Int32Bytes(goods.rewardCid));
				MsgStruct.AddMemoryStream(stream, Int32Bytes(goods.rewardType));
				MsgStruct.AddMemoryStream(stream, Int32Bytes(goods.rewardInfo));
				MsgStruct.AddMemoryStream(stream, Int32Bytes(goods.cashType));
				MsgStruct.AddMemoryStream(stream, Int32Bytes(goods.price));
				MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(0f));
			}
			return stream.ToArray();
		}

		RandomShopOffer CurrentRandomShop(Account account)
		{
			RandomShopOffer offer = account.shop.randomShop;
			long period = (long)(DateTime.Now - DateTime.MinValue).TotalHours / 6;
			if (offer.period != period)
			{
				offer.period = period;
				offer.refreshCount = 0;
				NewRandomShopOffer(offer, account);
			}
			return offer;
		}

		/// <summary>
		/// VIEW_BOSSRAIDSHOP (nType, group ids: read and logged; the offer is one per account).
		/// </summary>
		void OnViewBossRaidShop(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int position = GameRequestHead;
			int type = BitConverter.ToInt32(frame, position);
			SMESSAGE_RESULT_VIEW_BOSSRAIDSHOP result = Blank<SMESSAGE_RESULT_VIEW_BOSSRAIDSHOP>(Definition.Protocol.CGNETMESSAGE_RESULT_VIEW_BOSSRAIDSHOP);
			if (data.account == null)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
				connection.Send(Frame(result.ToByte(), Int32Bytes(0), Int32Bytes(0), Int32Bytes(0)));
				return;
			}
			RandomShopOffer offer = CurrentRandomShop(data.account);
			Console.WriteLine("[Game]     random shop (type {0}): {1} goods, {2} refreshes", type, offer.goods.Count, offer.refreshCount);
			AnswerTo(result, request, 1);
			connection.Send(Frame(result.ToByte(), Int32Bytes(offer.refreshCount), RandomShopLists(offer)));
		}

		/// <summary>
		/// BUY_BOSSRAIDSHOP: the offered goods eidShopItem of nGroupID, once, paid in the goods'
		/// cash type (REWARD_TYPE); the reward goes to the account.
		/// </summary>
		void OnBuyBossRaidShop(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			int position = GameRequestHead;
			int groupId = BitConverter.ToInt32(frame, position);
			long eid = BitConverter.ToInt64(frame, position + 4);
			SMESSAGE_RESULT_BUY_BOSSRAIDSHOP result = Blank<SMESSAGE_RESULT_BUY_BOSSRAIDSHOP>(Definition.Protocol.CGNETMESSAGE_RESULT_BUY_BOSSRAIDSHOP);
			Account account = data.account;
			OfferedGoods offered = account == null ? null : CurrentRandomShop(account).goods.Find(g => g.eid == eid);
			ShopGoods goods = offered == null ? null : data.settings.shops.randomShopGoods[offered.goods];
			int nResult = 1;
			if (goods == null || goods.groupId != groupId || offered.bought != default(DateTime)
				|| Balance(account, (REWARD_TYPE)goods.cashType) < goods.price)
			{
				Console.WriteLine("[Game]     random shop goods {0} (group {1}): refused", eid, groupId);
				nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
			}
			else
			{
				result.sCost = Pay(account, (REWARD_TYPE)goods.cashType, goods.price);
				// RandomShop takes off nCost alone, so the whole price (paid crystals too) is sent there.
				result.sCost.nCost += result.sCost.nCost2;
				result.sCost.nCost2 = 0;
				offered.bought = DateTime.Now;
				result.sItemInfo = RewardTo(account, goods);
				result.eidNewobjUID = result.sItemInfo.eid;
				result.timeLastUpdateTime = AccountRecords.Time(offered.bought);
				Console.WriteLine("[Game]     random shop goods {0}: reward {1} {2} x{3}", eid, (REWARD_TYPE)goods.rewardType, goods.rewardCid, goods.rewardInfo);
			}
			AnswerTo(result, request, nResult);
			result.nGroupID = groupId;
			result.eidShopItem = eid;
			MemoryStream stream = new MemoryStream();
			MsgStruct.AddMemoryStream(stream, Int32Bytes(result.nGroupID));
			MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(result.eidShopItem));
			MsgStruct.AddMemoryStream(stream, result.timeLastUpdateTime.ToByte());
			MsgStruct.AddMemoryStream(stream, result.sItemInfo.ToByte());
			MsgStruct.AddMemoryStream(stream, result.sCost.ToByte());
			MsgStruct.AddMemoryStream(stream, BitConverter.GetBytes(result.eidNewobjUID));
			connection.Send(Frame(result.ToByte(), stream.ToArray()));
		}

		REWARD_OBJECT RewardTo(Account account, ShopGoods goods)
		{
			long eid = 0;
			switch ((REWARD_TYPE)goods.rewardType)
			{
				case REWARD_TYPE.eREWARD_GOLD: account.gold += goods.rewardInfo; break;
				case REWARD_TYPE.eREWARD_CRYSTAL: account.crystalFree += goods.rewardInfo; break;
				case REWARD_TYPE.eREWARD_MEDAL: account.medal += goods.rewardInfo; break;
				case REWARD_TYPE.eREWARD_HUNTER_POINT: account.hunterPoint += goods.rewardInfo; break;
				case REWARD_TYPE.eREWARD_GUARDIAN: eid = AddGuardian(account, goods.rewardCid).eid; break;
				case REWARD_TYPE.eREWARD_RUNE:
					Rune rune = new Rune { eid = account.NewEid(), cid = goods.rewardCid };
					account.runes.Add(rune);
					eid = rune.eid;
					break;
				default: eid = AddItem(account, goods.rewardCid, goods.rewardInfo).eid; break;
			}
			return new REWARD_OBJECT(goods.rewardType, eid, goods.rewardCid, goods.rewardInfo);
		}

		/// <summary>
		/// REFRESH_COUNT_BOSSRAIDSHOP: a new offer for the crystals the code table
		/// BossShop/RefreshCrystal asks at the account's refresh count (the client's own price).
		/// </summary>
		void OnRefreshBossRaidShop(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			SMESSAGE_RESULT_UPDATE_LIST_BOSSRAIDSHOP result = Blank<SMESSAGE_RESULT_UPDATE_LIST_BOSSRAIDSHOP>(Definition.Protocol.CGNETMESSAGE_RESULT_REFRESH_COUNT_BOSSRAIDSHOP);
			Account account = data.account;
			RandomShopOffer offer = account == null ? null : CurrentRandomShop(account);
			int price = offer == null ? 0 : RefreshPrice(offer.refreshCount);
			if (offer == null || Balance(account, REWARD_TYPE.eREWARD_CRYSTAL) < price)
			{
				Console.WriteLine("[Game]     random shop refresh ({0} crystals): refused", price);
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(Frame(result.ToByte(), Int32Bytes(offer == null ? 0 : offer.refreshCount), Int32Bytes(price), Int32Bytes(0), Int32Bytes(0)));
				return;
			}
			Pay(account, REWARD_TYPE.eREWARD_CRYSTAL, price);
			offer.refreshCount++;
			NewRandomShopOffer(offer, account);
			Console.WriteLine("[Game]     random shop refresh {0}: {1} goods", offer.refreshCount, offer.goods.Count);
			AnswerTo(result, request, 1);
			connection.Send(Frame(result.ToByte(), Int32Bytes(offer.refreshCount), Int32Bytes(RefreshPrice(offer.refreshCount)), RandomShopLists(offer)));
		}

		int RefreshPrice(int refreshCount)
		{
			Code code = data.settings.codes.Find(c => c.group == "BossShop" && c.code == "RefreshCrystal");
			if (code == null || code.values.Count == 0)
			{
				return 0;
			}
			float price;
			float.TryParse(code.values[Math.Min(refreshCount, code.values.Count - 1)], out price);
			return (int)price;
		}
	}
}
