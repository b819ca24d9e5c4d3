/*
 * Holds one guardian parameter row, with a guardian ID, five int fields and a float value, and
 * converts it to and from bytes in one shared field order.
 */
using System;
using System.IO;
using Server;

namespace Data
{
	public class GuardianParameter
	{
		public int m_GuardianID;
		public int m_PlaceMonsterArena;
		public int m_PlaceInfiniteWar;
		public int m_PlaceStage;
		public int m_PlaceBossRaid;
		public int m_Type;
		public float m_Value;

		public GuardianParameter(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}

		/// <summary>
		/// Reads six ints and then the float, advancing bytePosition over each one, and returns the
		/// new position.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			m_GuardianID = TG.ByteToint(data, ref bytePosition);
			m_PlaceMonsterArena = TG.ByteToint(data, ref bytePosition);
			m_PlaceInfiniteWar = TG.ByteToint(data, ref bytePosition);
			m_PlaceStage = TG.ByteToint(data, ref bytePosition);
			m_PlaceBossRaid = TG.ByteToint(data, ref bytePosition);
			m_Type = TG.ByteToint(data, ref bytePosition);
			m_Value = TG.ByteTofloat(data, ref bytePosition);
			return bytePosition;
		}

		/// <summary>
		/// Writes the fields in the order ByteToClass reads them. BitConverter supplies four bytes
		/// for each int and for the float, 28 bytes across the seven fields.
		/// </summary>
		public virtual byte[] ToByte()
		{
			MemoryStream memoryStream = new MemoryStream();
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_GuardianID));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_PlaceMonsterArena));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_PlaceInfiniteWar));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_PlaceStage));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_PlaceBossRaid));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Type));
			MsgStruct.AddMemoryStream(memoryStream, BitConverter.GetBytes(m_Value));
			return memoryStream.ToArray();
		}
	}
}
