/*
 * Holds one boss raid's definition: the boss, three optional supporting monster slots, a reward, a
 * schedule and entry costs. ByteToClass fills the fields from a byte buffer in a fixed sequence
 * and moves a caller-owned position forward as it goes. ToByte writes the same fields in the same
 * sequence into a new array. MonsterInfos turns the three flat monster slots into a cached list
 * the first time it is read. Clear empties that cache, so the next read rebuilds the list from
 * whatever the slot fields hold then.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Server;

namespace Data
{
	[Serializable]
	public class CBossRaidInfo
	{
		/// <summary>
		/// Read with the entity-id helper but written from a long, so BitConverter gives it eight
		/// bytes in ToByte's output.
		/// </summary>
		public long m_UID;
		public int m_BossID;
		public int m_BossLev;
		/// <summary>
		/// Each monster slot from 1 to 3 has five fields in the same order: ID, level, spawn index,
		/// regen time and max regen count. MonsterInfos treats an ID of 0 as an empty slot.
		/// </summary>
		public int m_Monster1_ID;
		public int m_Monster1_Lev;
		public int m_Monster1_SpawnIndex;
		public int m_Monster1_RegenTime;
		public int m_Monster1_MaxRegenCount;
		public int m_Monster2_ID;
		public int m_Monster2_Lev;
		public int m_Monster2_SpawnIndex;
		public int m_Monster2_RegenTime;
		public int m_Monster2_MaxRegenCount;
		public int m_Monster3_ID;
		public int m_Monster3_Lev;
		public int m_Monster3_SpawnIndex;
		public int m_Monster3_RegenTime;
		public int m_Monster3_MaxRegenCount;
		public int m_RewardType;
		public int m_RewardObjID;
		public int m_RewardAdditionalInfo;
		public string m_Title;
		public string m_Description;
		public int m_ListOrder;
		/// <summary>
		/// Set to the type's default so that ByteToClass can fill it through its own ByteToClass
		/// call.
		/// </summary>
		public SYSTEMTIME m_StartTime = default(SYSTEMTIME);
		public SYSTEMTIME m_EndTime = default(SYSTEMTIME);
		public int m_LimitCount;
		public int m_GroupItemID;
		public int m_HunterPoint;
		public int m_SplitCount;
		public int m_OpenKeyNeedCount;
		public int m_EnterStaminaCount;
		public int m_ShareGroupItemID;
		/// <summary>
		/// The only float in this record's layout; it is read with ByteTofloat and written as four
		/// bytes by BitConverter.
		/// </summary>
		public float m_ShareGroupItemRate;
		public int m_BossHP;
		public int m_BossAtk;
		public int m_BossDef;
		public string m_RecommendLev;
		public int m_AppearTime;
		public int m_IsClass;
		public int m_NeedGuildPoint;

		/// <summary>
		/// Cache behind MonsterInfos. It is null until the first read, and Clear empties it rather
		/// than replacing it.
		/// </summary>
		private List<CBossRaidMonsterInfo> monsterInfos;

		public CBossRaidInfo()
		{
		}

		/// <summary>
		/// Fills the new instance from data starting at bytePosition. The caller's position ends
		/// just past this record, so the next record can be read from the same buffer.
		/// </summary>
		public CBossRaidInfo(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}

		/// <summary>
		/// Builds the list lazily, and only while it is empty, by copying the slots with a nonzero
		/// ID in slot order. For example, with Monster1_ID 0, Monster2_ID 5 and Monster3_ID 7 the
		/// list holds two entries, slot 2 then slot 3. Once the list is filled, later edits to the
		/// slot fields are not seen until Clear empties it. If all three IDs are 0 the list stays
		/// empty and the check runs again on every read.
		/// </summary>
		public List<CBossRaidMonsterInfo> MonsterInfos
		{
			get
			{
				if (monsterInfos == null)
				{
					// The capacity of 3 matches the number of monster slots.
					monsterInfos = new List<CBossRaidMonsterInfo>(3);
				}
				if (monsterInfos.Count == 0)
				{
					if (m_Monster1_ID != 0)
					{
						monsterInfos.Add(new CBossRaidMonsterInfo(m_Monster1_ID, m_Monster1_Lev, m_Monster1_SpawnIndex, m_Monster1_RegenTime, m_Monster1_MaxRegenCount));
					}
					if (m_Monster2_ID != 0)
					{
						monsterInfos.Add(new CBossRaidMonsterInfo(m_Monster2_ID, m_Monster2_Lev, m_Monster2_SpawnIndex, m_Monster2_RegenTime, m_Monster2_MaxRegenCount));
					}
					if (m_Monster3_ID != 0)
					{
						monsterInfos.Add(new CBossRaidMonsterInfo(m_Monster3_ID, m_Monster3_Lev, m_Monster3_SpawnIndex, m_Monster3_RegenTime, m_Monster3_MaxRegenCount));
					}
				}
				return monsterInfos;
			}
		}

		/// <summary>
		/// Resets only the UID and the boss ID; every other field keeps its value. Emptying the
		/// cached list makes MonsterInfos rebuild it from the slot fields on the next read.
		/// </summary>
		public void Clear()
		{
			m_UID = 0;
			m_BossID = 0;

			if (monsterInfos != null)
			{
				monsterInfos.Clear();
			}
		}

		/// <summary>
		/// Reads the fields strictly in this sequence, with each helper moving bytePosition past
		/// what it consumed, so moving or removing a line shifts every later field. Returns the
		/// final position, which is the same value left in the ref argument.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			m_UID = TG.ByteToENTITY_ID(data, ref bytePosition);
			m_BossID = TG.ByteToint(data, ref bytePosition);
			m_BossLev = TG.ByteToint(data, ref bytePosition);
			m_Monster1_ID = TG.ByteToint(data, ref bytePosition);
			m_Monster1_Lev = TG.ByteToint(data, ref bytePosition);
			m_Monster1_SpawnIndex = TG.ByteToint(data, ref bytePosition);
			m_Monster1_RegenTime = TG.ByteToint(data, ref bytePosition);
			m_Monster1_MaxRegenCount = TG.ByteToint(data, ref bytePosition);
			m_Monster2_ID = TG.ByteToint(data, ref bytePosition);
			m_Monster2_Lev = TG.ByteToint(data, ref bytePosition);
			m_Monster2_SpawnIndex = TG.ByteToint(data, ref bytePosition);
			m_Monster2_RegenTime = TG.ByteToint(data, ref bytePosition);
			m_Monster2_MaxRegenCount = TG.ByteToint(data, ref bytePosition);
			m_Monster3_ID = TG.ByteToint(data, ref bytePosition);
			m_Monster3_Lev = TG.ByteToint(data, ref bytePosition);
			m_Monster3_SpawnIndex = TG.ByteToint(data, ref bytePosition);
			m_Monster3_RegenTime = TG.ByteToint(data, ref bytePosition);
			m_Monster3_MaxRegenCount = TG.ByteToint(data, ref bytePosition);
			m_RewardType = TG.ByteToint(data, ref bytePosition);
			m_RewardObjID = TG.ByteToint(data, ref bytePosition);
			m_RewardAdditionalInfo = TG.ByteToint(data, ref bytePosition);
			// Title, Description and RecommendLev are variable-size strings, so every field after
			// each of them starts at an offset that depends on the text.
			m_Title = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
			m_Description = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
			m_ListOrder = TG.ByteToint(data, ref bytePosition);
			m_StartTime.ByteToClass(data, ref bytePosition);
			m_EndTime.ByteToClass(data, ref bytePosition);
			m_LimitCount = TG.ByteToint(data, ref bytePosition);
			m_GroupItemID = TG.ByteToint(data, ref bytePosition);
			m_HunterPoint = TG.ByteToint(data, ref bytePosition);
			m_SplitCount = TG.ByteToint(data, ref bytePosition);
			m_OpenKeyNeedCount = TG.ByteToint(data, ref bytePosition);
			m_EnterStaminaCount = TG.ByteToint(data, ref bytePosition);
			m_ShareGroupItemID = TG.ByteToint(data, ref bytePosition);
			m_ShareGroupItemRate = TG.ByteTofloat(data, ref bytePosition);
			m_BossHP = TG.ByteToint(data, ref bytePosition);
			m_BossAtk = TG.ByteToint(data, ref bytePosition);
			m_BossDef = TG.ByteToint(data, ref bytePosition);
			m_RecommendLev = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
			m_AppearTime = TG.ByteToint(data, ref bytePosition);
			m_IsClass = TG.ByteToint(data, ref bytePosition);
			m_NeedGuildPoint = TG.ByteToint(data, ref bytePosition);
			return bytePosition;
		}

		/// <summary>
		/// Writes the fields in the same sequence ByteToClass reads them, and BitConverter uses the
		/// machine's byte order. Strings go through the variable-size helper, and the two times go
		/// through their own ToByte.
		/// </summary>
		public virtual byte[] ToByte()
		{
			MemoryStream memoryStream = new MemoryStream();
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_UID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_BossID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_BossLev));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster1_ID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster1_Lev));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster1_SpawnIndex));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster1_RegenTime));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster1_MaxRegenCount));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster2_ID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster2_Lev));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster2_SpawnIndex));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster2_RegenTime));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster2_MaxRegenCount));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster3_ID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster3_Lev));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster3_SpawnIndex));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster3_RegenTime));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Monster3_MaxRegenCount));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_RewardType));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_RewardObjID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_RewardAdditionalInfo));
			MsgStruct.AddMemoryStream(memoryStream, TG.ToByteVariableSizeUnicodeCharArray(m_Title));
			MsgStruct.AddMemoryStream(memoryStream, TG.ToByteVariableSizeUnicodeCharArray(m_Description));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_ListOrder));
			MsgStruct.AddMemoryStream(memoryStream, m_StartTime.ToByte());
			MsgStruct.AddMemoryStream(memoryStream, m_EndTime.ToByte());
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_LimitCount));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_GroupItemID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_HunterPoint));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_SplitCount));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_OpenKeyNeedCount));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_EnterStaminaCount));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_ShareGroupItemID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_ShareGroupItemRate));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_BossHP));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_BossAtk));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_BossDef));
			MsgStruct.AddMemoryStream(memoryStream, TG.ToByteVariableSizeUnicodeCharArray(m_RecommendLev));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_AppearTime));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_IsClass));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_NeedGuildPoint));
			return memoryStream.ToArray();
		}
	}
}
