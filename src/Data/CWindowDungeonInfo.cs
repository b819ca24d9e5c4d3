/*
 * Holds one window dungeon entry: its text and schedule, a dungeon ID for each difficulty, element
 * and role permissions, a boss, five monster slots and a helper. ByteToClass reads the fields from
 * a shared buffer position in a fixed order and returns the position where it stopped. ToByte
 * builds a new byte array from the fields with BitConverter, the variable-size string helper and
 * SYSTEMTIME.ToByte.
 */
using System;
using System.IO;
using Server;

namespace Data
{
	[Serializable]
	public class CWindowDungeonInfo
	{
		public int m_UID;
		public string m_Title;
		public string m_Description;
		public string m_ImageName;
		/// <summary>
		/// Set to the type's default so that ByteToClass can fill it through its own ByteToClass
		/// call.
		/// </summary>
		public SYSTEMTIME m_StartTime = default(SYSTEMTIME);
		public SYSTEMTIME m_EndTime = default(SYSTEMTIME);
		public int m_ListOrder;
		public int UseEvent;
		public int SoulStoneID;
		public int NormalExp;
		public int RefillStaminaCount;
		public int DungeonID_Normal;
		public int DungeonID_Hard;
		public int DungeonID_Elite;
		public int DungeonID_Hell;
		public string SceneName;
		public int talkID;
		public int InfoID;
		public int HunterCount;
		/// <summary>
		/// The Able fields are ten ints, five elements followed by five roles, and both methods
		/// keep them in this order.
		/// </summary>
		public int AbleFire;
		public int AbleWater;
		public int AbleNature;
		public int AbleLight;
		public int AbleDark;
		public int AbleMelee;
		public int AbleTanker;
		public int AbleRange;
		public int AbleMagician;
		public int AbleSupporter;
		public int BossID;
		public int BossHP;
		public int BossAtk;
		public int BossDef;
		public int BossPos;
		/// <summary>
		/// Each of the five monster slots has an int ID, float attack and HP weights, and an int
		/// position, always in that order.
		/// </summary>
		public int Monster1_ID;
		public float Monster1_Atkweight;
		public float Monster1_Hpweight;
		public int Monster1_Pos;
		public int Monster2_ID;
		public float Monster2_Atkweight;
		public float Monster2_Hpweight;
		public int Monster2_Pos;
		public int Monster3_ID;
		public float Monster3_Atkweight;
		public float Monster3_Hpweight;
		public int Monster3_Pos;
		public int Monster4_ID;
		public float Monster4_Atkweight;
		public float Monster4_Hpweight;
		public int Monster4_Pos;
		public int Monster5_ID;
		public float Monster5_Atkweight;
		public float Monster5_Hpweight;
		public int Monster5_Pos;
		/// <summary>
		/// The helper's ID and three stats are the last fields in both the read and the write.
		/// </summary>
		public int Helper_ID;
		public int Helper_HP;
		public int Helper_Atk;
		public int Helper_Def;
		/// <summary>
		/// Starts true for each new instance, including instances built from bytes.
		/// </summary>
		public bool isActive = true;

		public CWindowDungeonInfo()
		{
		}

		/// <summary>
		/// Parses directly from data at bytePosition and leaves the caller's position after this
		/// record.
		/// </summary>
		public CWindowDungeonInfo(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}

		/// <summary>
		/// Consumes the fields in order, with each helper moving bytePosition forward, so inserting
		/// or moving a line shifts every later field. Returns the final position.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			m_UID = TG.ByteToint(data, ref bytePosition);
			// Title, Description, ImageName and SceneName are each read with a fixed size of 65
			// instead of a length taken from the data.
			m_Title = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 65);
			m_Description = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 65);
			m_ImageName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 65);
			// In the read order, the list order sits between ImageName and the start time.
			m_ListOrder = TG.ByteToint(data, ref bytePosition);
			m_StartTime.ByteToClass(data, ref bytePosition);
			m_EndTime.ByteToClass(data, ref bytePosition);
			UseEvent = TG.ByteToint(data, ref bytePosition);
			SoulStoneID = TG.ByteToint(data, ref bytePosition);
			NormalExp = TG.ByteToint(data, ref bytePosition);
			RefillStaminaCount = TG.ByteToint(data, ref bytePosition);
			DungeonID_Normal = TG.ByteToint(data, ref bytePosition);
			DungeonID_Hard = TG.ByteToint(data, ref bytePosition);
			DungeonID_Elite = TG.ByteToint(data, ref bytePosition);
			DungeonID_Hell = TG.ByteToint(data, ref bytePosition);
			SceneName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 65);
			talkID = TG.ByteToint(data, ref bytePosition);
			InfoID = TG.ByteToint(data, ref bytePosition);
			HunterCount = TG.ByteToint(data, ref bytePosition);
			AbleFire = TG.ByteToint(data, ref bytePosition);
			AbleWater = TG.ByteToint(data, ref bytePosition);
			AbleNature = TG.ByteToint(data, ref bytePosition);
			AbleLight = TG.ByteToint(data, ref bytePosition);
			AbleDark = TG.ByteToint(data, ref bytePosition);
			AbleMelee = TG.ByteToint(data, ref bytePosition);
			AbleTanker = TG.ByteToint(data, ref bytePosition);
			AbleRange = TG.ByteToint(data, ref bytePosition);
			AbleMagician = TG.ByteToint(data, ref bytePosition);
			AbleSupporter = TG.ByteToint(data, ref bytePosition);
			BossID = TG.ByteToint(data, ref bytePosition);
			BossHP = TG.ByteToint(data, ref bytePosition);
			BossAtk = TG.ByteToint(data, ref bytePosition);
			BossDef = TG.ByteToint(data, ref bytePosition);
			BossPos = TG.ByteToint(data, ref bytePosition);
			Monster1_ID = TG.ByteToint(data, ref bytePosition);
			// Weights are read as floats, and IDs and positions as ints.
			Monster1_Atkweight = TG.ByteTofloat(data, ref bytePosition);
			Monster1_Hpweight = TG.ByteTofloat(data, ref bytePosition);
			Monster1_Pos = TG.ByteToint(data, ref bytePosition);
			Monster2_ID = TG.ByteToint(data, ref bytePosition);
			Monster2_Atkweight = TG.ByteTofloat(data, ref bytePosition);
			Monster2_Hpweight = TG.ByteTofloat(data, ref bytePosition);
			Monster2_Pos = TG.ByteToint(data, ref bytePosition);
			Monster3_ID = TG.ByteToint(data, ref bytePosition);
			Monster3_Atkweight = TG.ByteTofloat(data, ref bytePosition);
			Monster3_Hpweight = TG.ByteTofloat(data, ref bytePosition);
			Monster3_Pos = TG.ByteToint(data, ref bytePosition);
			Monster4_ID = TG.ByteToint(data, ref bytePosition);
			Monster4_Atkweight = TG.ByteTofloat(data, ref bytePosition);
			Monster4_Hpweight = TG.ByteTofloat(data, ref bytePosition);
			Monster4_Pos = TG.ByteToint(data, ref bytePosition);
			Monster5_ID = TG.ByteToint(data, ref bytePosition);
			Monster5_Atkweight = TG.ByteTofloat(data, ref bytePosition);
			Monster5_Hpweight = TG.ByteTofloat(data, ref bytePosition);
			Monster5_Pos = TG.ByteToint(data, ref bytePosition);
			Helper_ID = TG.ByteToint(data, ref bytePosition);
			Helper_HP = TG.ByteToint(data, ref bytePosition);
			Helper_Atk = TG.ByteToint(data, ref bytePosition);
			Helper_Def = TG.ByteToint(data, ref bytePosition);
			return bytePosition;
		}

		/// <summary>
		/// Writes the UID, then the three texts through the variable-size helper, the two times
		/// through SYSTEMTIME.ToByte, and the numeric fields. BitConverter gives four bytes for
		/// each int or float, so each monster slot adds sixteen bytes and the ten Able flags add
		/// forty.
		/// </summary>
		public virtual byte[] ToByte()
		{
			MemoryStream memoryStream = new MemoryStream();
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_UID));
			MsgStruct.AddMemoryStream(memoryStream, TG.ToByteVariableSizeUnicodeCharArray(m_Title));
			MsgStruct.AddMemoryStream(memoryStream, TG.ToByteVariableSizeUnicodeCharArray(m_Description));
			MsgStruct.AddMemoryStream(memoryStream, TG.ToByteVariableSizeUnicodeCharArray(m_ImageName));
			MsgStruct.AddMemoryStream(memoryStream, m_StartTime.ToByte());
			MsgStruct.AddMemoryStream(memoryStream, m_EndTime.ToByte());
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(UseEvent));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(SoulStoneID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(NormalExp));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(RefillStaminaCount));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(DungeonID_Normal));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(DungeonID_Hard));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(DungeonID_Elite));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(DungeonID_Hell));
			// SceneName is written through the same variable-size helper as the other texts,
			// between the dungeon IDs and talkID.
			MsgStruct.AddMemoryStream(memoryStream, TG.ToByteVariableSizeUnicodeCharArray(SceneName));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(talkID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(InfoID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(HunterCount));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleFire));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleWater));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleNature));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleLight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleDark));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleMelee));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleTanker));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleRange));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleMagician));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(AbleSupporter));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(BossID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(BossHP));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(BossAtk));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(BossDef));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(BossPos));
			// Monster slots follow the boss in slot order, each written as ID, attack weight, HP
			// weight and position.
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster1_ID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster1_Atkweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster1_Hpweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster1_Pos));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster2_ID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster2_Atkweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster2_Hpweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster2_Pos));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster3_ID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster3_Atkweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster3_Hpweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster3_Pos));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster4_ID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster4_Atkweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster4_Hpweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster4_Pos));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster5_ID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster5_Atkweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster5_Hpweight));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Monster5_Pos));
			// The helper's stats end the array.
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Helper_ID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Helper_HP));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Helper_Atk));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(Helper_Def));
			return memoryStream.ToArray();
		}
	}
}
