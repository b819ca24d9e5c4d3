/*
 * Defines entity records that move to and from the network byte format. ENTITY writes its fields
 * with BitConverter into a MemoryStream, and ByteToClass reads them back in the same order through
 * TG readers that take a shared bytePosition by reference. ENTITY_STAMINA appends two SYSTEMTIME
 * values and a stamina count after the base fields, so its reader and writer both handle the base
 * part first.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Text;
using CHARACTER;
using Server;

namespace CHARACTER
{
	// Entity 정보
	public class ENTITY
	{
		public long eid;									// 엔티티 키
		public int cid;										// 외부 노출 아이템의 몬스터 ID 또는 장비 아이템의 장비 ID
		public int iExp;
		public int nLev;

		public ENTITY() { }
		public ENTITY(long p_idEntity, int p_idClass, int p_iExp, int p_nLev)
		{
			eid = p_idEntity;
			cid = p_idClass;
			iExp = p_iExp;
			nLev = p_nLev;
		}
		/// <summary>
		/// Returns the advanced position so a caller can go on to parse the next record from the
		/// same buffer.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			eid = TG.ByteToENTITY_ID(data, ref bytePosition);
			cid = TG.ByteToCLASS_ID(data, ref bytePosition);
			iExp = TG.ByteToint(data, ref bytePosition);
			nLev = TG.ByteToint(data, ref bytePosition);

			return bytePosition;
		}
		/// <summary>
		/// Writes 20 bytes: 8 for eid, then 4 each for cid, iExp and nLev.
		/// </summary>
		public virtual byte[] ToByte()
		{
			MemoryStream s = new MemoryStream();

			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eid));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iExp));
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nLev));

			return s.ToArray();
		}

	}

	// 스테미나 정보
	public class ENTITY_STAMINA : ENTITY
	{
		public int nStamina;									// 스테미나
		public SYSTEMTIME timeLastRefreshStamina = new SYSTEMTIME();	// 스테미나 마지막 회복 시간
		public SYSTEMTIME timeCurrentTime = new SYSTEMTIME();


		public ENTITY_STAMINA() { nStamina = 0; }
		public ENTITY_STAMINA(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}
		/// <summary>
		/// Hides the base methods rather than overriding them, so a caller holding an ENTITY
		/// reference reads and writes only the base 20 bytes.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			base.ByteToClass(data, ref bytePosition);
			timeLastRefreshStamina.ByteToClass(data, ref bytePosition);
			timeCurrentTime.ByteToClass(data, ref bytePosition);
			nStamina = TG.ByteToint(data, ref bytePosition);

			return bytePosition;
		}

		public byte[] ToByte()
		{
			MemoryStream s = new MemoryStream();

			MsgStruct.AddMemoryStream(s, base.ToByte());
			MsgStruct.AddMemoryStream(s, timeLastRefreshStamina.ToByte());
			MsgStruct.AddMemoryStream(s, timeCurrentTime.ToByte());
			MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nStamina));

			return s.ToArray();
		}
	}
}
