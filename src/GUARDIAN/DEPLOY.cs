/*
 * Describes one deployed guardian with its level, skill level, awake level and four rune slots. An
 * instance is built either from match data plus a lookup in the global guardian map, or from
 * bytes. ToByte writes 56 bytes, an 8-byte eid followed by twelve 4-byte ints, and ByteToClass
 * reads them back in the same order. deployIndex is not part of that layout, so only the
 * constructors set it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Text;
using CHARACTER;
using Server;


namespace GUARDIAN
{
	// Entity 信息
	public class DEPLOY
	{
		public const int MAX_KIND_NUMBER = 5;
		
		public long eid;
		public int cid;
		public int nLev;
		public int nSkillLev;
		public int nAwakeLev;
		public int nEquipRuneID1;
		public int nEquipRuneLev1;
		public int nEquipRuneID2;
		public int nEquipRuneLev2;
		public int nEquipRuneID3;
		public int nEquipRuneLev3;
		public int nEquipRuneID4;
		public int nEquipRuneLev4;
		public int deployIndex;
		
		/// <summary>
		/// -1 marks an instance with no deploy slot.
		/// </summary>
		public DEPLOY() { deployIndex = -1; }
		public DEPLOY(int deployIndex) { this.deployIndex = deployIndex; }

		public DEPLOY(Client.MyMatchGuardianInfo item)
		{
			// Level, skill, awake and rune values come from the guardian found by itemUID. The
			// slot index, eid and cid come from the match entry itself.
			Client.GuardianInfo GI = GHGlobal.instance.guardianInfoMap.GetByUID(item.itemUID);
			this.deployIndex = item.index;
			this.eid = item.itemUID;
			this.cid = item.guardianID;// 포션일 경우 기본 아이디
			this.nLev = (int)GI.lev;
			this.nSkillLev = GI.skillLev;
			this.nAwakeLev = GI.awakeLev;
			this.nEquipRuneID1 = GI.RuneCid1; ;
			this.nEquipRuneLev1 = GI.RuneLevel1;
			this.nEquipRuneID2 = GI.RuneCid2;
			this.nEquipRuneLev2 = GI.RuneLevel2;
			this.nEquipRuneID3 = GI.RuneCid3;
			this.nEquipRuneLev3 = GI.RuneLevel3;
			this.nEquipRuneID4 = GI.RuneCid4;
			this.nEquipRuneLev4 = GI.RuneLevel4;
		}
		
		/// <summary>
		/// this() runs first, so a deserialized instance keeps deployIndex at -1.
		/// </summary>
		public DEPLOY(byte[] data, ref int bytePosition) : this()
		{			
			ByteToClass(data, ref bytePosition);
		}

		// Read the fields from the byte array
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			// The order here must match ToByte field for field, because nothing in the bytes marks
			// where one field ends.
			eid = TG.ByteToENTITY_ID(data, ref bytePosition);
			cid = TG.ByteToCLASS_ID(data, ref bytePosition);
			nLev = TG.ByteToint(data, ref bytePosition);
			nSkillLev = TG.ByteToint(data, ref bytePosition);
			nAwakeLev = TG.ByteToint(data, ref bytePosition);
			nEquipRuneID1 = TG.ByteToint(data, ref bytePosition);
			nEquipRuneLev1 = TG.ByteToint(data, ref bytePosition);
			nEquipRuneID2 = TG.ByteToint(data, ref bytePosition);
			nEquipRuneLev2 = TG.ByteToint(data, ref bytePosition);
			nEquipRuneID3 = TG.ByteToint(data, ref bytePosition);
			nEquipRuneLev3 = TG.ByteToint(data, ref bytePosition);
			nEquipRuneID4 = TG.ByteToint(data, ref bytePosition);
			nEquipRuneLev4 = TG.ByteToint(data, ref bytePosition);

			return bytePosition;
		}

		public byte[] ToByte()
		{
			MemoryStream s = new MemoryStream();


			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eid));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nLev));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nSkillLev));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nAwakeLev));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneID1));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneLev1));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneID2));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneLev2));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneID3));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneLev3));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneID4));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nEquipRuneLev4));

			return s.ToArray();
		}

		/// <summary>
		/// Debug text with one line per serialized field; deployIndex is not shown.
		/// </summary>
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();


			s.AppendFormat("eid = {0}\n", eid);
			s.AppendFormat("cid = {0}\n", cid);
			s.AppendFormat("nLev = {0}\n", nLev);
			s.AppendFormat("nSkillLev = {0}\n", nSkillLev);
			s.AppendFormat("nAwakeLev = {0}\n", nAwakeLev);
			s.AppendFormat("nEquipRuneID1 = {0}\n", nEquipRuneID1);
			s.AppendFormat("nEquipRuneLev1 = {0}\n", nEquipRuneLev1);
			s.AppendFormat("nEquipRuneID2 = {0}\n", nEquipRuneID2);
			s.AppendFormat("nEquipRuneLev2 = {0}\n", nEquipRuneLev2);
			s.AppendFormat("nEquipRuneID3 = {0}\n", nEquipRuneID3);
			s.AppendFormat("nEquipRuneLev3 = {0}\n", nEquipRuneLev3);
			s.AppendFormat("nEquipRuneID4 = {0}\n", nEquipRuneID4);
			s.AppendFormat("nEquipRuneLev4 = {0}\n", nEquipRuneLev4);

			return s.ToString();
		}
	}
}
