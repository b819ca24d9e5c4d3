/*
 * Defines the guardian exceed request and its result. The request carries the target guardian and
 * two material lists, each serialized as a count followed by its entries. The result carries the
 * target's new exceed level, its exp and the gold spent. ToByte appends the fields after the base
 * bytes, and ByteToClass reads them back in the same order.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Server
{
	public partial class MsgStruct
	{
		/// <summary>
		/// Guardian exceed (limit break) request: the target guardian, then the material guardians
		/// as two parallel lists, each a 4-byte count followed by its entries.
		/// </summary>
		public class SMESSAGE_REQUEST_GUARDIAN_EXCEED : SMESSAGE_REQUEST_GAME
		{
			public Int64			eidTargetGuardian;
			public Int32			cidTargetGuardian;
			/// <summary>
			/// The two material lists are counted separately on the wire, so lists of different
			/// lengths are written and read as they are. Keeping entries paired by index is left to
			/// the caller.
			/// </summary>
			public List<Int64>		ltEidMaterialGuardian = new List<Int64>();
			public List<Int32>		ltCidMaterialGuardian = new List<Int32>();

			public SMESSAGE_REQUEST_GUARDIAN_EXCEED() : base(Definition.Protocol.CGNETMESSAGE_REQUEST_GUARDIAN_EXCEED)
			{
			}
			public SMESSAGE_REQUEST_GUARDIAN_EXCEED(byte[] data)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				eidTargetGuardian = TG.ByteToInt64(data, ref bytePosition);
				cidTargetGuardian = TG.ByteToint(data, ref bytePosition);
				ltEidMaterialGuardian = new List<Int64>();
				// For example, with 2 entries in each list, the 12 bytes of target eid and cid are
				// followed by 4 + 2×8 = 20 bytes of eids and 4 + 2×4 = 12 bytes of cids, 44 bytes
				// of body in all. A count of zero or less skips its loop and leaves that list
				// empty.
				int eidCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < eidCount; i++)
					ltEidMaterialGuardian.Add(TG.ByteToInt64(data, ref bytePosition));
				ltCidMaterialGuardian = new List<Int32>();
				int cidCount = TG.ByteToint(data, ref bytePosition);
				for (int i = 0; i < cidCount; i++)
					ltCidMaterialGuardian.Add(TG.ByteToint(data, ref bytePosition));

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(eidTargetGuardian));
				AddMemoryStream(stream, BitConverter.GetBytes(cidTargetGuardian));
				AddMemoryStream(stream, BitConverter.GetBytes(ltEidMaterialGuardian.Count));
				foreach (Int64 eid in ltEidMaterialGuardian)
					AddMemoryStream(stream, BitConverter.GetBytes(eid));
				AddMemoryStream(stream, BitConverter.GetBytes(ltCidMaterialGuardian.Count));
				foreach (Int32 cid in ltCidMaterialGuardian)
					AddMemoryStream(stream, BitConverter.GetBytes(cid));

				return SetLength(stream).ToArray();
			}
		}

		/// <summary>
		/// Guardian exceed result. nResult 1 is success; the body is the target guardian, its new
		/// exceed level and exp, and the gold spent.
		/// </summary>
		public class SMESSAGE_RESULT_GUARDIAN_EXCEED : SMESSAGE_RESULT_GAME
		{
			/// <summary>
			/// The result body is a fixed 20 bytes after the header: 8 for eidTargetGuardian and 4
			/// each for ExceedLev, Exp and subGold.
			/// </summary>
			public Int64			eidTargetGuardian;
			public Int32			ExceedLev;
			public Int32			Exp;
			public Int32			subGold;

			public SMESSAGE_RESULT_GUARDIAN_EXCEED() : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_EXCEED)
			{
			}
			public SMESSAGE_RESULT_GUARDIAN_EXCEED(byte[] data) : base(Definition.Protocol.CGNETMESSAGE_RESULT_GUARDIAN_EXCEED)
			{
				int bytePosition = 0;
				ByteToClass(data, ref bytePosition);
			}
			protected int ByteToClass(byte[] data, ref int bytePosition)
			{
				base.ByteToClass(data, ref bytePosition);

				eidTargetGuardian = TG.ByteToInt64(data, ref bytePosition);
				ExceedLev = TG.ByteToint(data, ref bytePosition);
				Exp = TG.ByteToint(data, ref bytePosition);
				subGold = TG.ByteToint(data, ref bytePosition);

				return bytePosition;
			}
			public override byte[] ToByte()
			{
				MemoryStream stream = new MemoryStream();
				AddMemoryStream(stream, base.ToByte());

				AddMemoryStream(stream, BitConverter.GetBytes(eidTargetGuardian));
				AddMemoryStream(stream, BitConverter.GetBytes(ExceedLev));
				AddMemoryStream(stream, BitConverter.GetBytes(Exp));
				AddMemoryStream(stream, BitConverter.GetBytes(subGold));

				return SetLength(stream).ToArray();
			}
		}
	}
}
