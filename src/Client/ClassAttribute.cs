/*
 * Holds one class's character state on the client: level, experience, stamina, equipped items,
 * skill grades and stage progress for each difficulty. The server constructor copies a
 * DATA_CHARACTER_INFO record. It resolves each equipped item UID through the passed inventory map
 * and GHGlobal.inventoryItemUIDMap, and builds the skill grade map from a byte array. Setting
 * Level pushes the new level into the main quest progress. When a Player exists for this class, it
 * also swaps in that level's attribute row and refreshes the player's slot and attacks.
 */
using UnityEngine;
using System.Collections.Generic;
using Server;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Client
{
	[Serializable]
	public class ClassAttribute
	{
		public ClassAttribute(ClassType classType)
		{
			this.classType = classType;
		}

		/// <summary>
		/// The constructor writes the exp field directly, so the level-50 cap in the Exp setter
		/// does not apply to server data. A slot whose UID is 0, or is missing from the inventory
		/// map, is stored as null.
		/// </summary>
		public ClassAttribute(DATA_CHARACTER_INFO serverCharacterInfo, Dictionary<long, InventorySlotData> inventoryItemMap)
		{
			StageStaminaCount = serverCharacterInfo.iStamina;
			LastRefreshStaminaTime = TG.GetDateTimeFromSystemTime(serverCharacterInfo.dwStaminaRefreshTime);

			DayDungeonStaminaCount = serverCharacterInfo.iDayDungeonStamina;
			DayDungeonRefreshTime = TG.GetDateTimeFromSystemTime(serverCharacterInfo.timeDayDungeonRefresh);

			equipItemMap = new Dictionary<Server.ITEM_TYPE, InventorySlotData>(8);
			characterUID = serverCharacterInfo.eid;
			classType = (ClassType)serverCharacterInfo.nClassType;
			InitEquipItemMap(serverCharacterInfo.i64EquipItemEarring, inventoryItemMap, ITEM_TYPE.EARRING);
			InitEquipItemMap(serverCharacterInfo.i64EquipItemBody, inventoryItemMap, ITEM_TYPE.ARMOR);
			InitEquipItemMap(serverCharacterInfo.i64EquipItemWeapon, inventoryItemMap, ITEM_TYPE.WEAPON);
			InitEquipItemMap(serverCharacterInfo.i64EquipItemRing, inventoryItemMap, ITEM_TYPE.RING);
			InitEquipItemMap(serverCharacterInfo.i64EquipItemNecklace, inventoryItemMap, ITEM_TYPE.NECKLACE);
			InitEquipItemMap(serverCharacterInfo.i64EquipHpPotion, inventoryItemMap, ITEM_TYPE.POTION1);
			InitEquipItemMap(serverCharacterInfo.i64EquipMpPotion, inventoryItemMap, ITEM_TYPE.POTION2);
			InitEquipItemMap(serverCharacterInfo.i64EquipSkin, inventoryItemMap, ITEM_TYPE.Skin);
			exp = (int)serverCharacterInfo.iExp;
			// This runs after classType is set because the Level setter looks up the Player and
			// the attribute table by class.
			Level = serverCharacterInfo.nLev;

			skillGradeMap = ClassAttribute.InitSkillGradeMap(serverCharacterInfo.byteSkillGrade, classType);

			stageClearInfo = serverCharacterInfo.byteStageClearInfo;
			stageQuestInfo = serverCharacterInfo.byteStageQuestInfo;
			hardStageClearInfo = serverCharacterInfo.byteStageHardClearInfo;
			hardStageQuestInfo = serverCharacterInfo.byteStageHardQuestInfo;
			eliteStageClearInfo = serverCharacterInfo.byteStageEliteClearInfo;
			eliteStageQuestInfo = serverCharacterInfo.byteStageEliteQuestInfo;
			levUpReward = serverCharacterInfo.byteLevUpReward;
		}

		/// <summary>
		/// Counts filled equip slots. It skips null entries, potions (by store tab type) and items
		/// whose id is 0.
		/// </summary>
		public int GetEquipItemCount()
		{
			int count = 0;
			foreach (InventorySlotData item in equipItemMap.Values)
			{
				if (item != null && item.attribute.StoreTapType == GlobalData.ItemLobbyUiTabType.POTION)
				{
				}
				else if (item != null && item.id != 0)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// The slot is chosen by the item's own ItemType, so equipping replaces whatever that slot
		/// held.
		/// </summary>
		public void AddAndChangeEquipItem(InventorySlotData item)
		{
			equipItemMap[item.attribute.ItemType] = item;
		}

		/// <summary>
		/// Clears the slot of the item's type even when a different item sits there. The key stays
		/// in the map with a null value.
		/// </summary>
		public void RemoveEquipItem(InventorySlotData item)
		{
			equipItemMap[item.attribute.ItemType] = null;
		}

		/// <summary>
		/// Returns true only when two or more equip slots hold a potion; a single potion gives
		/// false.
		/// </summary>
		public bool IsEquipPotion()
		{
			bool retVal = false;
			int potionCount = 0;
			foreach (InventorySlotData item in equipItemMap.Values)
			{
				if (item != null && item.attribute.StoreTapType == GlobalData.ItemLobbyUiTabType.POTION)
				{
					potionCount++;
				}
			}

			if (potionCount > 1)
			{
				retVal = true;
			}

			return retVal;
		}


		public ObscuredInt Exp
		{
			get
			{
				return exp;
			}
			// At level 50 or above, experience is pinned to 0 and any non-zero value is logged and
			// dropped. Below that, the value is stored unchecked.
			set
			{
				if (Level >= 50)
				{
					exp = 0;
					if (value != 0)
						Debug.LogWarning(string.Format("중요한 에러 입니다. 콜스택 찍어서 지훈에게 전달해주세요. 레벨이 40인데 경험치가 0이 아닙니다. : {0}", exp));
				}
				else
				{
					exp = value;
				}
			}
		}

		public int Level
		{
			get { return level; }
			// Values of 0 or less become 1. Values above 50 are logged but kept unless the class's
			// attribute table lacks them. Example: setting 55 on a class with a Player and a table
			// keyed 1 to 50 logs, finds no row 55, clamps to 50 and uses row 50. The quest
			// progress still receives 55, because it is set before that clamp.
			set
			{
				level = value;

				if (level <= 0)
				{
					Debug.LogWarning(string.Format(" level <= 0 :: {0}, modify level 1", level));
					level = 1;
				}
				if (level > 50)
				{
					Debug.LogError(string.Format(" level > maxLevel :: {0}", level));
				}

				GHGlobal.instance.userInfo.mainQuestInfo.characterMaxLevel.ProgressValue = level;

				if (Player.Players.ContainsKey(classType))
				{
					if (!GlobalData.instance.playerDataMap[classType].playerAttributeMap.ContainsKey(Level))
					{
						Debug.LogWarning(string.Format("{0} :: {1} level is Invalild. 테스트. ", classType, Level));
						level = Mathf.Min(level, 50);
						level = Mathf.Max(level, 1);
						// If even the clamped level has no row, the setter stops here and the
						// Player keeps its old attribute.
						if (!GlobalData.instance.playerDataMap[classType].playerAttributeMap.ContainsKey(Level))
						{
							return;
						}
					}

					if (Player.Players.ContainsKey(classType))
					{
						Player player = Player.Players[classType];
						player.playerAttribute = GlobalData.instance.playerDataMap[classType].playerAttributeMap[Level];
						player.InitUpgradeValue();

						// characterSlot and playerAttackBase are Unity objects tested by implicit
						// bool, so missing or destroyed components are skipped.
						if (player.characterSlot)
						{
							player.characterSlot.SetLevel(Level);
						}
						if (player.playerAttackBase)
						{
							player.playerAttackBase.InitAttacks();
						}
					}
				}
			}
		}

		public bool IsSelect
		{
			get { return isSelect; }
			set
			{
				isSelect = value;
			}
		}

		/// <summary>
		/// 스킬 등급 배열의 인덱스(0부터)에 클래스별 스킬 ID 시작값을 더해 스킬 ID를 키로 하는 맵으로 변환한다.
		/// </summary>
		public static Dictionary<int, byte> InitSkillGradeMap(byte[] byteSkillGrade, ClassType nClassType)
		{
			Dictionary<int, byte> retval = new Dictionary<int, byte>(byteSkillGrade.Length);

			int skillIdStartIndex = DataType.GetClassSkillIDStartIndex(nClassType);
			// Always reads exactly 20 grades whatever the array length, so byteSkillGrade must
			// hold at least 20 bytes. Example: with a start index of 100, byte 3 becomes the grade
			// of skill 103.
			for (int skillIdIndex = 0, skillId = 0; skillIdIndex < 20; skillIdIndex++)
			{
				skillId = skillIdStartIndex + skillIdIndex;

				retval[skillId] = byteSkillGrade[skillIdIndex];
			}

			return retval;
		}

		public int GetEnterableStageNumber()
		{
			int retValue = 0;
			// Index i maps to stage slots with gaps: 0..39 stay, 40..49 become 60..69, 50 and
			// above add 30. Slots that would fall past the end of the array are not checked.
			for (int i = 0; i < stageClearInfo.Length; ++i)
			{
				if (i >= 50)
				{
					retValue = i + 30;
				}
				else if (i >= 40)
				{
					retValue = i + 20;
				}
				else
				{
					retValue = i;
				}

				// With the 128-byte array, i = 97 maps to slot 127 and i = 98 maps to 128, which
				// ends the scan.
				if (retValue >= stageClearInfo.Length)
				{
					break;
				}

				if (stageClearInfo[retValue] == 0)
				{
					return retValue;
				}
			}
			// Reached when every checked slot is non-zero, which gives the same 0 that an
			// uncleared first stage returns.
			return 0;
		}

		private void InitEquipItemMap(long itemUID, Dictionary<long, InventorySlotData> inventoryItemMap, ITEM_TYPE itemType)
		{
			// A UID of 0 means nothing is equipped in that slot.
			if (itemUID == 0)
			{
				equipItemMap[itemType] = null;
				return;
			}

			if (!inventoryItemMap.ContainsKey(itemUID))
			{
				equipItemMap[itemType] = null;
				return;
			}

			InventorySlotData slotData = inventoryItemMap[itemUID];
			// The entry is keyed by the item's own ItemType rather than by itemType. The stored
			// value comes from GHGlobal.inventoryItemUIDMap by the item's UID, not from
			// inventoryItemMap.
			equipItemMap[slotData.attribute.ItemType] = GHGlobal.inventoryItemUIDMap[slotData.itemUID];
		}


		public int StageStaminaCount
		{
			get { return stageStaminaCount; }
			set
			{
				stageStaminaCount = value;
			}
		}

		public DateTime LastRefreshStaminaTime
		{
			get { return lastRefreshStaminaTime; }
			set
			{
				lastRefreshStaminaTime = value;
			}
		}

		public int DayDungeonStaminaCount { get; set; }

		public DateTime DayDungeonRefreshTime { get; set; }

		public long characterUID;
		public ClassType classType;										        // nClassType
		/// <summary>
		/// Default capacity is 5; the server constructor replaces this map with one sized for eight
		/// slots.
		/// </summary>
		public Dictionary<Server.ITEM_TYPE, InventorySlotData> equipItemMap = new Dictionary<Server.ITEM_TYPE, InventorySlotData>(5);

		// 클래스별 Level,Exp
		[SerializeField]
		private ObscuredInt level = 1;							// 현재레벨
		[SerializeField]
		private ObscuredInt exp;									// 경험치
		public bool isSelect;									// 현재 게임에 선택되어진 클래스인지 확인.

		public int stageStaminaCount;
		private DateTime lastRefreshStaminaTime;
		public Dictionary<int, byte> skillGradeMap = new Dictionary<int, byte>(20); // skill uid :: grade

		/// <summary>
		/// A 0 byte in stageClearInfo marks a stage slot not yet cleared, which is how
		/// GetEnterableStageNumber reads it. The server constructor replaces all six arrays with
		/// the record's arrays.
		/// </summary>
		public byte[] stageClearInfo = new byte[128];
		public byte[] stageQuestInfo = new byte[128];
		public byte[] hardStageClearInfo = new byte[128];
		public byte[] hardStageQuestInfo = new byte[128];
		public byte[] eliteStageClearInfo = new byte[128];
		public byte[] eliteStageQuestInfo = new byte[128];

		// One flag per five hunter levels (index = level / 5, up to the maximum level): 1 once
		// that level-up reward has been taken.
		public byte[] levUpReward = new byte[Server.DataType.MaxCharacterLevel / 5 + 1];
	}
}
