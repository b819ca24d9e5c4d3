// Stand-in for the game's game server: the guardian requests (attackers and arena deployment,
// summon with soul stones, compose, evolve, awakening, exceed, sale, purchase).
// Prices, experience and stones come from the game's tables (assets/GlobalData.json) and from the
// code table of the settings (the same CodeMGR groups the client reads), applied to the account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	public partial class ServerStandIn
	{
		/// <summary>
		/// Awakening has four steps (AwakeValue/AwakeNeedGold holds one price per step).
		/// </summary>
		const int MaxAwakeLevel = 4;

		/// <summary>
		/// The attackers the hunter takes into battle: flags on the account's guardians (0 = none).
		/// The client does not wait for an answer.
		/// </summary>
		void OnGuardianDeployAttacker(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER request = new SMESSAGE_REQUEST_GUARDIAN_DEPLOY_ATTACKER(frame);
			Account account = data.account;
			if (account == null)
			{
				return;
			}
			foreach (Guardian guardian in account.guardians)
			{
				guardian.mainAttacker = guardian.eid == request.eidMainGuardian ? 1 : 0;
				guardian.subAttacker = guardian.eid == request.eidSubGuardian ? 1 : 0;
			}
			Console.WriteLine("[Game]     attackers: main {0}, sub {1}", request.eidMainGuardian, request.eidSubGuardian);
		}

		/// <summary>
		/// The arena defenders: slot i of the five holds a guardian id or 0. Guardians not named
		/// leave the arena (deploy index -1).
		/// </summary>
		void OnGuardianDeployMonsterArena(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA request = new SMESSAGE_REQUEST_GUARDIAN_DEPLOY_MONSTER_ARENA(frame);
			SMESSAGE_RESULT_GAME result = new SMESSAGE_RESULT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_DEPLOY_MONSTER_ARENA);
			Account account = data.account;
			if (account == null || Array.Exists(request.array_eIdEntity, eid => eid != 0 && FindGuardian(account, eid) == null))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			foreach (Guardian guardian in account.guardians)
			{
				guardian.deployIndex = Array.IndexOf(request.array_eIdEntity, guardian.eid);
			}
			Console.WriteLine("[Game]     arena guardians: {0}", string.Join(", ", request.array_eIdEntity));
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Summons the guardian of a soul stone: SoulNeedCnt stones (all-round stones, at most
		/// UseAllRoundStoneMaxCount, make up the missing ones when asked) and SoulStone/NeedGold[star grade - 1] gold.
		/// </summary>
		void OnRecallGuardian(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_RECALL_GUARDIAN request = new SMESSAGE_REQUEST_RECALL_GUARDIAN(frame);
			SMESSAGE_RESULT_RECALL_GUARDIAN result = Blank<SMESSAGE_RESULT_RECALL_GUARDIAN>(Definition.Protocol.CGNETMESSAGE_RESULT_RECALL_GUARDIAN);
			Account account = data.account;
			Item stone = account == null ? null : account.items.Find(i => i.eid == request.eItemSoulStone.eid);
			JsonElement? stoneRow = stone == null ? null : GuardianTables.Item(stone.cid);
			int guardianID = GuardianTables.Int(stoneRow, "soulGetGuardianID");
			int need = GuardianTables.Int(stoneRow, "soulNeedCnt");
			JsonElement? guardianRow = GuardianTables.Guardian(guardianID);
			int cost = CodeValue("SoulStone", "NeedGold", GuardianTables.Int(guardianRow, "starGrade") - 1);
			Item allRound = account == null ? null : account.items.Find(i => i.cid == Definition.ALLROUND_STONE_ID);
			// All-round stones count up to the stone's useAllRoundStoneMaxCount (SoulStoneListRefresh).
			int allRoundCount = request.nAllRoundStone == 1 && allRound != null ? Math.Min(allRound.count, GuardianTables.Int(stoneRow, "useAllRoundStoneMaxCount")) : 0;
			int available = stone == null ? 0 : stone.count + allRoundCount;
			int allRoundUsed = stone == null ? 0 : Math.Min(allRoundCount, Math.Max(0, need - stone.count));
			if (stone == null || guardianRow == null || need <= 0 || cost < 0 || available < need || account.gold < cost)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			account.gold -= cost;
			TakeItems(account, stone, need - allRoundUsed);
			TakeItems(account, allRound, allRoundUsed);
			Guardian guardian = new Guardian { eid = account.NewEid(), cid = guardianID, level = Math.Max(1, GuardianTables.Int(guardianRow, "startLV")) };
			account.guardians.Add(guardian);

			result.eidRecallGuardian = guardian.eid;
			result.cidRecallGuardian = guardian.cid;
			result.nRecallGuardianLev = guardian.level;
			result.sUseCost.nCost = cost;
			result.sUseCost.sType = (short)REWARD_TYPE.eREWARD_GOLD;
			result.nUseAllRoundStoneCount = allRoundUsed;
			Console.WriteLine("[Game]     summoned guardian {0} (id {1}, level {2}) for {3} stones {4} + {5} all-round, {6} gold; gold {7}",
				guardian.eid, guardian.cid, guardian.level, need - allRoundUsed, stone.cid, allRoundUsed, cost, account.gold);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Feeds the materials to the guardian (GuardianCompose.RefreshCostAndGetExp): gold (level +
		/// star grade) × materials × UpgradeGold; experience level × FoodExp of each material, × 1.5
		/// for the same element; a level takes (int)(GuardianExp × NextExp of the level) up to
		/// maxLV. The materials go with their runes.
		/// </summary>
		void OnGuardianCompose(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT request = new SMESSAGE_REQUEST_GUARDIAN_COMPOSE_CLIENT(frame);
			SMESSAGE_RESULT_COMPOSE_GUARDIAN result = Blank<SMESSAGE_RESULT_COMPOSE_GUARDIAN>(Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_COMPOSE);
			Account account = data.account;
			Guardian target = account == null ? null : FindGuardian(account, request.eidDestGuardian);
			List<Guardian> materials = Materials(account, request.arrMaterialEntityIDs, request.eidDestGuardian);
			JsonElement? targetRow = target == null ? null : GuardianTables.Guardian(target.cid);
			JsonElement? targetMonster = target == null ? null : GuardianTables.Monster(target.cid);
			int cost = target == null || materials == null ? 0
				: (target.level + GuardianTables.Int(targetRow, "starGrade")) * materials.Count * GuardianTables.Int(targetMonster, "upgradeGold");
			if (targetRow == null || targetMonster == null || materials == null || account.gold < cost)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}

			int gained = 0;
			foreach (Guardian material in materials)
			{
				float bonus = GuardianTables.Text(GuardianTables.Guardian(material.cid), "attributeType") == GuardianTables.Text(targetRow, "attributeType") ? 1.5f : 1f;
				gained += (int)(material.level * GuardianTables.Int(GuardianTables.Monster(material.cid), "foodExp") * bonus);
			}
			GuardianComposeStep step = new GuardianComposeStep();
			step.nMaterialCount = materials.Count;
			step.fGreatSuccessWeight = 1f;
			step.nSumSourceGuardianExp = gained;
			step.nDestGuardianLevOrigin = target.level;
			step.nDestGuardianSkillLevOrigin = target.skillLev;
			step.nNeedGold = cost;

			int maxLevel = Math.Max(1, GuardianTables.Int(targetRow, "maxLV"));
			bool wasMax = target.level >= maxLevel;
			target.exp += gained;
			while (target.level < maxLevel)
			{
				int next = (int)(GuardianTables.Float(targetMonster, "guardianExp") * GuardianTables.Float(GuardianTables.Level(target.level), "nextExp"));
				if (next <= 0 || target.exp < next)
				{
					break;
				}
				target.exp -= next;
				target.level++;
			}
			if (target.level >= maxLevel)
			{
				target.exp = 0;
			}
			account.gold -= cost;
			RemoveGuardians(account, materials);

			step.nDestGuardianLev = target.level;
			step.nDestGuardianSkillLev = target.skillLev;
			step.nFinalExp = target.exp;
			result.eidGuardian = target.eid;
			result.sLev = target.level;
			result.sSkillLev = target.skillLev;
			result.nExp = target.exp;
			result.fBonusRate = 1f;
			result.sIsMaxLevReward = !wasMax && target.level >= maxLevel ? 1 : 0;
			result.list = new List<GuardianComposeStep> { step };
			Console.WriteLine("[Game]     guardian {0} fed {1} materials: +{2} exp, level {3}, exp {4}, {5} gold; gold {6}",
				target.eid, materials.Count, gained, target.level, target.exp, cost, account.gold);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Evolves the guardian into one of its evolution targets: the element stone of the target
		/// (510001..510005 = fire, water, nature, light, dark) and gold, both
		/// AttributeStone/NeedAttributeStone and NeedGold[star grade of the base - 1]. The new
		/// guardian starts at its start level and keeps the base's places; the base's runes stay in
		/// the bag.
		/// </summary>
		void OnEvolutionGuardian(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_EVOLUTION_GUARDIAN request = new SMESSAGE_REQUEST_EVOLUTION_GUARDIAN(frame);
			SMESSAGE_RESULT_EVOLUTION_GUARDIAN result = Blank<SMESSAGE_RESULT_EVOLUTION_GUARDIAN>(Definition.Protocol.CGNETMESSAGE_RESULT_EVOLUTION_GUARDIAN);
			Account account = data.account;
			Guardian baseGuardian = account == null ? null : FindGuardian(account, request.eidBaseGuardian);
			JsonElement? baseRow = baseGuardian == null ? null : GuardianTables.Guardian(baseGuardian.cid);
			JsonElement? targetRow = GuardianTables.Guardian(request.cidMaker);
			JsonElement? targetMonster = GuardianTables.Monster(request.cidMaker);
			int gradeIndex = GuardianTables.Int(baseRow, "starGrade") - 1;
			int stoneID = EvolutionStoneID(GuardianTables.Text(targetRow, "attributeType"));
			int needStones = CodeValue("AttributeStone", "NeedAttributeStone", gradeIndex);
			int needGold = CodeValue("AttributeStone", "NeedGold", gradeIndex);
			Item stones = account == null ? null : account.items.Find(i => i.cid == stoneID);
			if (baseRow == null || targetRow == null || GuardianTables.Int(targetMonster, "evolutionBaseGuardianID") != baseGuardian.cid
				|| stoneID == 0 || needStones < 0 || needGold < 0
				|| (stones == null ? 0 : stones.count) < needStones || account.gold < needGold)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			account.gold -= needGold;
			TakeItems(account, stones, needStones);
			Guardian evolved = new Guardian
			{
				eid = account.NewEid(),
				cid = request.cidMaker,
				level = Math.Max(1, GuardianTables.Int(targetRow, "startLV")),
				deployIndex = baseGuardian.deployIndex,
				mainAttacker = baseGuardian.mainAttacker,
				subAttacker = baseGuardian.subAttacker,
			};
			account.guardians.Remove(baseGuardian);
			account.guardians.Add(evolved);

			result.eidGuardian = evolved.eid;
			result.cidGuardian = evolved.cid;
			result.sInitLev = evolved.level;
			result.eidBaseMaterial = baseGuardian.eid;
			result.cidBaseMaterial = baseGuardian.cid;
			result.nDeloyIdx = evolved.deployIndex;
			result.nIsMainAttacker = evolved.mainAttacker;
			result.nIsSubAttacker = evolved.subAttacker;
			result.nTotalGold = account.gold;
			result.nTotalStone = stones.count;
			Console.WriteLine("[Game]     guardian {0} (id {1}) evolved into {2} (id {3}) for {4} stones {5}, {6} gold; gold {7}, stones left {8}",
				baseGuardian.eid, baseGuardian.cid, evolved.eid, evolved.cid, needStones, stoneID, needGold, account.gold, stones.count);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// GHGlobal.GetStoneID: the element stone of a guardian's attribute type, 0 for none.
		/// </summary>
		static int EvolutionStoneID(string attributeType)
		{
			Attackable.MonsterElement element;
			if (!Enum.TryParse(attributeType, out element) || element == Attackable.MonsterElement.None)
			{
				return 0;
			}
			return 510000 + (int)element;
		}

		/// <summary>
		/// One awakening step (at most four, and at most the row's maxAwakeCount) of a guardian at
		/// level 60 and skill level 5, for a material of the same guardian or a super material
		/// (AwakeningReady.GetisAbleMaterial) and AwakeValue/AwakeNeedGold[current step] gold. The
		/// material goes with its runes; attackers and arena defenders are not taken.
		/// </summary>
		void OnGuardianAwake(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUARDIAN_AWAKE request = new SMESSAGE_REQUEST_GUARDIAN_AWAKE(frame);
			SMESSAGE_RESULT_GUARDIAN_AWAKE result = Blank<SMESSAGE_RESULT_GUARDIAN_AWAKE>(Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_AWAKE);
			Account account = data.account;
			Guardian target = account == null ? null : FindGuardian(account, request.eidBaseGuardian);
			Guardian material = account == null || request.eidMaterialGuardian == request.eidBaseGuardian ? null : FindGuardian(account, request.eidMaterialGuardian);
			int cost = target == null ? -1 : CodeValue("AwakeValue", "AwakeNeedGold", target.awakeLev);
			bool superMaterial = target != null && material != null && GuardianTables.Find("awakeningSuperMaterialAttributes", "materialID", material.cid) != null
				&& GuardianTables.Find("awakeningNotAbleSuperMaterialAttributes", "guardianID", target.cid) == null;
			if (target == null || material == null || (material.cid != target.cid && !superMaterial) || target.level != 60 || target.skillLev != 5
				|| target.awakeLev >= Math.Min(MaxAwakeLevel, GuardianTables.Int(GuardianTables.Guardian(target.cid), "maxAwakeCount"))
				|| material.mainAttacker != 0 || material.subAttacker != 0 || material.deployIndex >= 0
				|| cost < 0 || account.gold < cost)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			account.gold -= cost;
			RemoveGuardians(account, new List<Guardian> { material });
			target.awakeLev++;

			result.eidBaseGuardian = target.eid;
			result.nLev = target.level;
			result.nSkillLev = target.skillLev;
			result.nAwakeLev = target.awakeLev;
			result.nExp = target.exp;
			result.nSubGold = cost;
			Console.WriteLine("[Game]     guardian {0} awakened to step {1} with {2}, {3} gold; gold {4}", target.eid, target.awakeLev, material.eid, cost, account.gold);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Exceed (extra growth) with up to 10 materials: each gives its ExceedGuardianAddExp, a
		/// level takes ExceedGuardian/Exp{level} (levels above 11 use Exp11); gold is
		/// Gold[0] × Gold[1] × materials × (exceed level + 1) (GuardianExtraGrowth).
		/// </summary>
		void OnGuardianExceed(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_GUARDIAN_EXCEED request = new SMESSAGE_REQUEST_GUARDIAN_EXCEED(frame);
			SMESSAGE_RESULT_GUARDIAN_EXCEED result = new SMESSAGE_RESULT_GUARDIAN_EXCEED();
			Account account = data.account;
			Guardian target = account == null ? null : FindGuardian(account, request.eidTargetGuardian);
			List<Guardian> materials = Materials(account, request.ltEidMaterialGuardian, request.eidTargetGuardian);
			List<string> gold = CodeValues("ExceedGuardian", "Gold");
			int cost = -1;
			if (target != null && materials != null && gold != null && gold.Count >= 2)
			{
				cost = (int)(float.Parse(gold[0]) * float.Parse(gold[1]) * materials.Count * (1 + target.exceedLevel));
			}
			if (target == null || target.cid != request.cidTargetGuardian || materials == null || materials.Count > 10
				|| cost < 0 || account.gold < cost)
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			foreach (Guardian material in materials)
			{
				target.exceedExp += GuardianTables.Int(GuardianTables.Guardian(material.cid), "exceedGuardianAddExp");
			}
			while (true)
			{
				int require = CodeValue("ExceedGuardian", "Exp" + Math.Min(target.exceedLevel, 11), 0);
				if (require <= 0 || target.exceedExp < require)
				{
					break;
				}
				target.exceedExp -= require;
				target.exceedLevel++;
			}
			account.gold -= cost;
			RemoveGuardians(account, materials);

			result.eidTargetGuardian = target.eid;
			result.ExceedLev = target.exceedLevel;
			result.Exp = target.exceedExp;
			result.subGold = cost;
			Console.WriteLine("[Game]     guardian {0} exceed level {1}, exp {2} with {3} materials, {4} gold; gold {5}",
				target.eid, target.exceedLevel, target.exceedExp, materials.Count, cost, account.gold);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Sells the guardians: each brings (int)(GuardianSell × GuardianSellMount of its level)
		/// (GuardianSellUI); their runes go with them. Attackers and arena defenders are not sold.
		/// </summary>
		void OnSellGuardianList(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_SELL_GUARDIAN_LIST request = new SMESSAGE_REQUEST_SELL_GUARDIAN_LIST(frame);
			SMESSAGE_RESULT_SELL_GUARDIAN_LIST result = Blank<SMESSAGE_RESULT_SELL_GUARDIAN_LIST>(Definition.Protocol.CGNETMESSAGE_RESULT_SELL_GUARDIAN_LIST);
			Account account = data.account;
			List<Guardian> sold = Materials(account, request.arrSellGuardianList, 0);
			if (sold == null || sold.Count == 0 || sold.Exists(g => g.mainAttacker != 0 || g.subAttacker != 0 || g.deployIndex >= 0))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			int money = 0;
			foreach (Guardian guardian in sold)
			{
				money += (int)(GuardianTables.Float(GuardianTables.Monster(guardian.cid), "guardianSell") * GuardianTables.Float(GuardianTables.Level(guardian.level), "guardianSellMount"));
				result.arrENTITY_ID.Add(guardian.eid);
			}
			account.gold += money;
			RemoveGuardians(account, sold);
			result.nSumSellMoney = money;
			Console.WriteLine("[Game]     sold {0} guardians for {1} gold; gold {2}, guardians {3}", sold.Count, money, account.gold, account.guardians.Count);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Buys a guardian at its start level for its BuyPriceHunterPoint (ECashType.eHUNTER_POINT)
		/// or BuyPriceCrystal (eCRYSTAL). The reply's cost is what the client takes off.
		/// </summary>
		void OnBuyGuardian(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_BUY_GUARDIAN request = new SMESSAGE_REQUEST_BUY_GUARDIAN(frame);
			SMESSAGE_RESULT_BUY_GUARDIAN result = Blank<SMESSAGE_RESULT_BUY_GUARDIAN>(Definition.Protocol.CGNETMESSAGE_RESULT_BUY_GUARDIAN);
			result.buyGuardianID = request.buyGuardianID;
			Account account = data.account;
			JsonElement? row = GuardianTables.Guardian(request.buyGuardianID);
			ECashType type = (ECashType)request.cost.sType;
			int price = type == ECashType.eHUNTER_POINT ? GuardianTables.Int(row, "buyPriceHunterPoint")
				: type == ECashType.eCRYSTAL ? GuardianTables.Int(row, "buyPriceCrystal") : -1;
			if (account == null || row == null || price < 0 || account.guardians.Count >= account.maxGuardianCount
				|| !Spend(account, type == ECashType.eHUNTER_POINT ? REWARD_TYPE.eREWARD_HUNTER_POINT : REWARD_TYPE.eREWARD_CRYSTAL, price))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				connection.Send(result.ToByte());
				return;
			}
			Guardian guardian = new Guardian { eid = account.NewEid(), cid = request.buyGuardianID, level = Math.Max(1, GuardianTables.Int(row, "startLV")) };
			account.guardians.Add(guardian);
			result.cost.nCost = price;
			result.cost.sType = (short)type;
			result.i64GuardianUID = guardian.eid;
			result.guardianLev = guardian.level;
			Console.WriteLine("[Game]     bought guardian {0} (id {1}) for {2} {3}; hunter points {4}, crystal {5}+{6}",
				guardian.eid, guardian.cid, price, type, account.hunterPoint, account.crystal, account.crystalFree);
			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The crusade's team with the HP each has left, asked for before the guardian menu opens
		/// (CrusaderModeManager.CrusadeFormationInit): the account's crusade guardians (CRUSADE_DEPLOY)
		/// that it still holds, in the team's order.
		/// </summary>
		void OnCrusadeFormation(Connection connection, byte[] frame)
		{
			// The request is the game header only.
			SMESSAGE_REQUEST_GAME request = new SMESSAGE_REQUEST_GAME(frame);
			SMESSAGE_RESULT_CRUSADE_FORMATION result = Blank<SMESSAGE_RESULT_CRUSADE_FORMATION>(Definition.Protocol.CGNETMESSAGE_RESULT_CRUSADE_FORMATION);
			Account account = data.account;
			if (account != null)
			{
				foreach (CrusadeGuardian member in account.crusadeGuardians)
				{
					Guardian guardian = FindGuardian(account, member.eid);
					if (guardian != null)
						result.crusadeGuardian.Add(new CRUSADE_GUARDIAN { eid = guardian.eid, cid = guardian.cid, nLev = guardian.level, nSkillLev = guardian.skillLev,
							nAwakeLev = guardian.awakeLev, deployIndex = result.crusadeGuardian.Count, hp = member.hp });
				}
			}
			AnswerTo(result, request, account == null ? (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO : 1);
			connection.Send(result.ToByte());
		}

		#region guardian helpers

		static Guardian FindGuardian(Account account, long eid)
		{
			return account.guardians.Find(g => g.eid == eid);
		}

		/// <summary>
		/// The account's guardians of the ids, or null when one is not the account's, is named
		/// twice or is the target itself.
		/// </summary>
		static List<Guardian> Materials(Account account, List<long> eids, long target)
		{
			if (account == null)
			{
				return null;
			}
			List<Guardian> materials = new List<Guardian>();
			foreach (long eid in eids)
			{
				Guardian material = FindGuardian(account, eid);
				if (material == null || eid == target || materials.Contains(material))
				{
					return null;
				}
				materials.Add(material);
			}
			return materials;
		}

		/// <summary>
		/// Removes the guardians and the runes they wear.
		/// </summary>
		static void RemoveGuardians(Account account, List<Guardian> guardians)
		{
			foreach (Guardian guardian in guardians)
			{
				account.runes.RemoveAll(r => r.eid != 0 && Array.IndexOf(guardian.runes, r.eid) >= 0);
				account.guardians.Remove(guardian);
			}
		}

		static void TakeItems(Account account, Item item, int count)
		{
			if (item == null || count <= 0)
			{
				return;
			}
			item.count -= count;
			if (item.count <= 0)
			{
				account.items.Remove(item);
			}
		}

		List<string> CodeValues(string group, string code)
		{
			Code entry = data.settings.codes.Find(c => c.group == group && c.code == code);
			return entry == null ? null : entry.values;
		}

		/// <summary>
		/// Entry index of a code of the code table as a number; -1 when it is missing.
		/// </summary>
		int CodeValue(string group, string code, int index)
		{
			List<string> values = CodeValues(group, code);
			int value;
			if (values == null || index < 0 || index >= values.Count || !int.TryParse(values[index], out value))
			{
				return -1;
			}
			return value;
		}

		/// <summary>
		/// The rows of assets/GlobalData.json the guardian requests read, looked up by id.
		/// </summary>
		static class GuardianTables
		{
			static JsonElement fields;
			static bool loaded;

			static readonly string[] itemTables =
			{
				"weaponAttributes", "dressAttributes", "accessoryAttributes", "consumeAttributes",
				"consumeDropAttributes", "etcDropAttributes", "SoulStoneAttributes",
			};

			static JsonElement Fields()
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
				return fields;
			}

			public static JsonElement? Find(string table, string key, int value)
			{
				JsonElement rows;
				if (Fields().ValueKind != JsonValueKind.Object || !fields.TryGetProperty(table, out rows) || rows.ValueKind != JsonValueKind.Array)
				{
					return null;
				}
				foreach (JsonElement row in rows.EnumerateArray())
				{
					JsonElement id;
					if (row.TryGetProperty(key, out id) && id.ValueKind == JsonValueKind.Number && id.GetInt32() == value)
					{
						return row;
					}
				}
				return null;
			}

			public static JsonElement? Guardian(int guardianID)
			{
				return Find("normalGuardianCollectRateAttributes", "id", guardianID);
			}

			/// <summary>
			/// The monster row a guardian is made from (its guardianBaseID).
			/// </summary>
			public static JsonElement? Monster(int guardianID)
			{
				JsonElement? guardian = Guardian(guardianID);
				return guardian == null ? null : Find("monsterAttributes", "id", Int(guardian, "guardianBaseID"));
			}

			public static JsonElement? Level(int level)
			{
				return Find("guardianAttributes", "lV", level);
			}

			public static JsonElement? Item(int itemID)
			{
				foreach (string table in itemTables)
				{
					JsonElement? row = Find(table, "id", itemID);
					if (row != null)
					{
						return row;
					}
				}
				return null;
			}

			public static int Int(JsonElement? row, string name)
			{
				return (int)Float(row, name);
			}

			public static float Float(JsonElement? row, string name)
			{
				JsonElement value;
				if (row == null || !row.Value.TryGetProperty(name, out value) || value.ValueKind != JsonValueKind.Number)
				{
					return 0;
				}
				return value.GetSingle();
			}

			public static string Text(JsonElement? row, string name)
			{
				JsonElement value;
				if (row == null || !row.Value.TryGetProperty(name, out value) || value.ValueKind != JsonValueKind.String)
				{
					return null;
				}
				return value.GetString();
			}
		}

		#endregion
	}
}
