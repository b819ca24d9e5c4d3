/*
 * Declares the fixed-order binary records that the client reads from and writes to message
 * buffers: a gacha entry, cost pairs, and class and entity forms of items, gems and guardians.
 * Every type pairs a ByteToClass that fills its fields from a byte array at a shared position with
 * a ToByte that writes the same fields in the same order. Callers pass one position variable
 * through a chain of ByteToClass calls, so records nested or placed one after another are consumed
 * in sequence. Entity types extend their class type by adding an entity id to the base layout.
 */
using System.IO;
using Server;

namespace Data
{
    /// <summary>
    /// Gacha record whose layout mixes fixed-width numbers, three variable-size Unicode strings and
    /// four nested SYSTEMTIME blocks; the read and write order below must stay identical.
    /// </summary>
    public class SGachaMain
    {
        public long m_UID;
        public string m_Title;
        public string m_Description;

        public int m_Price_event;
        public int m_Price_default;

        /// <summary>
        /// These four are struct fields of a class, so calling ByteToClass on them fills the stored
        /// fields directly; copying one into a local first and parsing that would leave the field
        /// unchanged.
        /// </summary>
        public SYSTEMTIME m_BeginTime = new SYSTEMTIME();
        public SYSTEMTIME m_EndTime = new SYSTEMTIME();
        public SYSTEMTIME m_EventBeginTime = new SYSTEMTIME();
        public SYSTEMTIME m_EventEndTime = new SYSTEMTIME();
        public int m_RunCount;
        public int m_BonusCount;
        public int m_LimitCount;
        public int m_GachaType;
        public string m_ImageURL;
        public int m_ListOrder;

        public int m_UseEffect;
        /// <summary>
        /// Four float values, each written as 4 bytes, placed between m_UseEffect and
        /// m_IsMainOrSub.
        /// </summary>
        public float m_DisplayOddsGuardianStar3;
        public float m_DisplayOddsGuardianStar4;
        public float m_DisplayOddsGuardianStar5;
        public float m_DisplayOddsGuardianStar6;
        public int m_IsMainOrSub;

        public int m_IsHideAtLimitCount;

        /// <summary>
        /// Reads each field in exactly the order ToByte writes them and returns the final position,
        /// so a caller can parse the next record from the same array. The array must hold the whole
        /// record from the start position onward.
        /// </summary>
        public int ByteToClass(byte[] data, ref int bytePosition)
        {

            m_UID = TG.ByteToENTITY_ID(data, ref bytePosition);
            m_Title = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
            m_Description = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

            m_Price_event = TG.ByteToLONG(data, ref bytePosition);
            m_Price_default = TG.ByteToLONG(data, ref bytePosition);

            // SYSTEMTIME reads eight ushort fields, so these four calls take 64 bytes in total.
            m_BeginTime.ByteToClass(data, ref bytePosition);
            m_EndTime.ByteToClass(data, ref bytePosition);
            m_EventBeginTime.ByteToClass(data, ref bytePosition);
            m_EventEndTime.ByteToClass(data, ref bytePosition);

            m_RunCount = TG.ByteToLONG(data, ref bytePosition);
            m_BonusCount = TG.ByteToLONG(data, ref bytePosition);
            m_LimitCount = TG.ByteToLONG(data, ref bytePosition);
            m_GachaType = TG.ByteToLONG(data, ref bytePosition);
            m_ImageURL = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
            m_ListOrder = TG.ByteToLONG(data, ref bytePosition);

            m_UseEffect = TG.ByteToLONG(data, ref bytePosition);
            m_DisplayOddsGuardianStar3 = TG.ByteTofloat(data, ref bytePosition);
            m_DisplayOddsGuardianStar4 = TG.ByteTofloat(data, ref bytePosition);
            m_DisplayOddsGuardianStar5 = TG.ByteTofloat(data, ref bytePosition);
            m_DisplayOddsGuardianStar6 = TG.ByteTofloat(data, ref bytePosition);
            m_IsMainOrSub = TG.ByteToLONG(data, ref bytePosition);

            m_IsHideAtLimitCount = TG.ByteToLONG(data, ref bytePosition);

            return bytePosition;
        }

        /// <summary>
        /// The fixed-width part is 128 bytes: the 8-byte UID, two 4-byte prices, 64 bytes of times,
        /// seven 4-byte ints and four 4-byte floats. The three strings add a variable amount, so
        /// the total length is not fixed. The method is virtual, so a subclass can override it.
        /// </summary>
        public virtual byte[] ToByte()
        {
            var ms = new MemoryStream();
            // BitConverter.GetBytes writes in the machine's byte order, and m_UID, a long, takes 8
            // bytes.
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_UID));
            MsgStruct.AddMemoryStream(ms, TG.ToByteVariableSizeUnicodeCharArray(m_Title));
            MsgStruct.AddMemoryStream(ms, TG.ToByteVariableSizeUnicodeCharArray(m_Description));

            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_Price_event));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_Price_default));

            MsgStruct.AddMemoryStream(ms, m_BeginTime.ToByte());
            MsgStruct.AddMemoryStream(ms, m_EndTime.ToByte());
            MsgStruct.AddMemoryStream(ms, m_EventBeginTime.ToByte());
            MsgStruct.AddMemoryStream(ms, m_EventEndTime.ToByte());
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_RunCount));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_BonusCount));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_LimitCount));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_GachaType));
            MsgStruct.AddMemoryStream(ms, TG.ToByteVariableSizeUnicodeCharArray(m_ImageURL));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_ListOrder));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_UseEffect));

            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_DisplayOddsGuardianStar3));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_DisplayOddsGuardianStar4));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_DisplayOddsGuardianStar5));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_DisplayOddsGuardianStar6));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_IsMainOrSub));

            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(m_IsHideAtLimitCount));

            return ms.ToArray();
        }
    }
}
/// <summary>
/// Cost pair plus a type tag, 10 bytes on the wire: two 4-byte ints followed by a 2-byte short.
/// </summary>
public struct COST
{

    public int nCost;
    public int nCost2;
    public short sType;

    /// <summary>
    /// Same field order as ToByte: nCost, nCost2, sType.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        nCost = TG.ByteToint(data, ref bytePosition);
        nCost2 = TG.ByteToint(data, ref bytePosition);
        sType = TG.ByteToshort(data, ref bytePosition);
        return bytePosition;
    }

    public byte[] ToByte()
    {
        MemoryStream ms = new MemoryStream();
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nCost));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nCost2));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(sType));

        return ms.ToArray();
    }
}


/// <summary>
/// Two 4-byte counts, free before cash, giving 8 bytes on the wire.
/// </summary>
public struct CRYSTAL_COST
{
    public int nFreeCrystal;
    public int nCashCrystal;

    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        nFreeCrystal = TG.ByteToint(data, ref bytePosition);
        nCashCrystal = TG.ByteToint(data, ref bytePosition);
        return bytePosition;
    }

    public byte[] ToByte()
    {
        MemoryStream ms = new MemoryStream();
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nFreeCrystal));
        MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nCashCrystal));

        return ms.ToArray();
    }
}

namespace ITEM
{
    /// <summary>
    /// Item class record of 20 bytes: class id, count and three gem style ints, in that order.
    /// </summary>
    public class CLASS
    {
        public int cid;

        public int nCount;
        /// <summary>
        /// 	보석 스타일 1
        /// </summary>
        public int iGemLeftStyle;

        /// <summary>
        /// 	보석 스타일 2
        /// </summary>
        public int iGemMidStyle;

        /// <summary>
        /// 	보석 스타일 3
        /// </summary>
        public int iGemRightStyle;

        /// <summary>
        /// A default item counts 1, not 0. The gem styles stay 0 from field default initialisation.
        /// </summary>
        public CLASS()
        {
            cid = 0;
            nCount = 1;


        }

        public CLASS(int p_cid, int p_nCount)
        {
            cid = p_cid;
            nCount = p_nCount;

            //신규로 추가 됨 20150313
            iGemLeftStyle = iGemMidStyle = iGemRightStyle = 0;
        }


        public CLASS(int p_cid, int p_nCount,
            int p_nLeftStyle, int p_nMidStyle, int p_nRightStyle)
        {
            cid = p_cid;
            nCount = p_nCount;

            //신규로 추가 됨 20150313
            iGemLeftStyle = p_nLeftStyle;
            iGemMidStyle = p_nMidStyle;
            iGemRightStyle = p_nRightStyle;

        }
        /// <summary>
        /// Consumes the 20-byte layout written by ToByte, starting with cid.
        /// </summary>
        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            cid = TG.ByteToCLASS_ID(data, ref bytePosition);
            nCount = TG.ByteToint(data, ref bytePosition);
            iGemLeftStyle = TG.ByteToint(data, ref bytePosition);
            iGemMidStyle = TG.ByteToint(data, ref bytePosition);
            iGemRightStyle = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }

        public virtual byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(cid));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nCount));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(iGemLeftStyle));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(iGemMidStyle));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(iGemRightStyle));

            return ms.ToArray();
        }
    }

    /// <summary>
    /// Item instance: the 20-byte class layout followed by an 8-byte eid, 28 bytes in total.
    /// </summary>
    public class ENTITY : CLASS
    {
        public long eid;

        public ENTITY() : base()
        {
            iGemLeftStyle = iGemMidStyle = iGemRightStyle = 0;
        }

        /// <summary>
        /// Has no constructor initializer, so the parameterless base constructor runs first and
        /// sets nCount to 1. The parse then overwrites it from data, starting at offset 0.
        /// </summary>
        public ENTITY(byte[] data)
        {
            int bytePosition = 0;
            ByteToClass(data, ref bytePosition);
        }

        public ENTITY(long p_i64ItemUID) : base()
        {
            eid = p_i64ItemUID;
            iGemLeftStyle = iGemMidStyle = iGemRightStyle = 0;
        }

        public ENTITY(long p_i64ItemUID, int p_cid, int p_nCount) : base(p_cid, p_nCount)
        {
            eid = p_i64ItemUID;
        }

        public ENTITY(long p_i64ItemUID, int p_cid, int p_nCount,
              int p_nLeftStyle, int p_nMidStyle, int p_nRightStyle) : base(p_cid, p_nCount, p_nLeftStyle, p_nMidStyle, p_nRightStyle)
        {
            eid = p_i64ItemUID;
        }


        /// <summary>
        /// Hides the base method with new rather than overriding it. A call through a CLASS-typed
        /// reference therefore reads only the 20 base bytes and leaves the eid bytes unread, so
        /// parse through an ENTITY-typed reference.
        /// </summary>
        public new int ByteToClass(byte[] data, ref int bytePosition)
        {
            bytePosition = base.ByteToClass(data, ref bytePosition);
            eid = TG.ByteToENTITY_ID(data, ref bytePosition);

            return bytePosition;
        }

        /// <summary>
        /// Overrides the virtual base ToByte, so even through a CLASS reference the output includes
        /// the trailing eid.
        /// </summary>
        public override byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            MsgStruct.AddMemoryStream(ms, base.ToByte());
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(eid));
            return ms.ToArray();
        }


    }
}


namespace GEM
{
    /// <summary>
    /// Gem class record of 16 bytes: cid, iStyle, iOptionType1, iOptionLev1.
    /// </summary>
    public class CLASS
    {
        public int cid;
        /// <summary>
        ///  타입 
        /// 0:Red 1:Blue 2:Green
        /// </summary>
        public int iStyle;
        public int iOptionType1;
        public int iOptionLev1;

        /// <summary>
        /// Only cid is set explicitly; the style and option fields keep their default of 0.
        /// </summary>
        public CLASS()
        {
            cid = 0;
        }

        public CLASS(int p_cid, int p_iStyle, int p_iOptionType1, int p_iOptionLev1)
        {
            cid = p_cid;
            iStyle = p_iStyle;
            iOptionType1 = p_iOptionType1;
            iOptionLev1 = p_iOptionLev1;
        }
        /// <summary>
        /// Reads the four ints in ToByte's order.
        /// </summary>
        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            cid = TG.ByteToCLASS_ID(data, ref bytePosition);
            iStyle = TG.ByteToint(data, ref bytePosition);
            iOptionType1 = TG.ByteToint(data, ref bytePosition);
            iOptionLev1 = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }

        public virtual byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(cid));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(iStyle));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(iOptionType1));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(iOptionLev1));

            return ms.ToArray();
        }
    }

    /// <summary>
    /// Gem instance: the 16-byte class layout followed by an 8-byte eid, 24 bytes in total.
    /// </summary>
    public class ENTITY : CLASS
    {
        public long eid;

        public ENTITY() : base()
        {
        }

        /// <summary>
        /// The base constructor runs implicitly, then the fields are parsed from offset 0.
        /// </summary>
        public ENTITY(byte[] data)
        {
            int bytePosition = 0;
            ByteToClass(data, ref bytePosition);
        }

        public ENTITY(long p_i64ItemUID, int p_cid,
            int p_iStyle,
            int p_iOptionType1,
            int p_iOptionLev1) : base(p_cid, p_iStyle,
            p_iOptionType1,
            p_iOptionLev1)
        {
            eid = p_i64ItemUID;
        }

        /// <summary>
        /// Hidden with new, like the item version: parse through a GEM.ENTITY reference so the
        /// trailing eid is consumed.
        /// </summary>
        public new int ByteToClass(byte[] data, ref int bytePosition)
        {
            bytePosition = base.ByteToClass(data, ref bytePosition);
            eid = TG.ByteToENTITY_ID(data, ref bytePosition);

            return bytePosition;
        }

        /// <summary>
        /// Appends eid after the base bytes, matching the read order of ByteToClass.
        /// </summary>
        public override byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            MsgStruct.AddMemoryStream(ms, base.ToByte());
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(eid));

            return ms.ToArray();
        }
    }
}


namespace GUARDIAN
{
    /// <summary>
    /// Guardian instance record of 12 bytes. Unlike the item and gem entities, eid comes first here
    /// and cid follows.
    /// </summary>
    public class ENTITY
    {
        public long eid;

        public int cid;

        public ENTITY() { }

        /// <summary>
        /// Takes the position by ref so a caller can parse several guardians back to back from one
        /// array.
        /// </summary>
        public ENTITY(byte[] data, ref int bytePosition)
        {
            ByteToClass(data, ref bytePosition);
        }

        /// <summary>
        /// Reads 8 bytes of eid, then the class id, the same order ToByte writes them.
        /// </summary>
        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            eid = TG.ByteToENTITY_ID(data, ref bytePosition);
            cid = TG.ByteToCLASS_ID(data, ref bytePosition);
            return bytePosition;
        }

        public byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(eid));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(cid));

            return ms.ToArray();
        }


    }

    /// <summary>
    /// Guardian with a level: the 12-byte ENTITY layout followed by a 4-byte nLev, 16 bytes in
    /// total.
    /// </summary>
    public class ENTITY_LEV : ENTITY
    {
        public int nLev;

        /// <summary>
        /// The implicit call to the empty ENTITY() constructor runs first, then the fields are
        /// parsed in place.
        /// </summary>
        public ENTITY_LEV(byte[] data, ref int bytePosition)
        {
            ByteToClass(data, ref bytePosition);
        }

        public new int ByteToClass(byte[] data, ref int bytePosition)
        {
            // The return value is not needed, because base.ByteToClass returns the same
            // bytePosition variable it received by ref.
            base.ByteToClass(data, ref bytePosition);

            nLev = TG.ByteToint(data, ref bytePosition);
            return bytePosition;
        }

        /// <summary>
        /// Hides the non-virtual ENTITY.ToByte with new, so through an ENTITY-typed reference only
        /// the 12 base bytes are written and nLev is dropped.
        /// </summary>
        public new byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            MsgStruct.AddMemoryStream(ms, base.ToByte());
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nLev));

            return ms.ToArray();
        }

    }

    /// <summary>
    /// Guardian class record of 16 bytes: cid, nBaseID, nCount, InitLev. There is no parameterless
    /// constructor, so instances come from explicit values or from a byte array.
    /// </summary>
    public class CLASS
    {
        public int cid;
        public int nBaseID;
        public int nCount;
        public int InitLev;

        public CLASS(int p_idClass, int p_nBaseID, int p_nCount, int p_initLev)
        {
            cid = p_idClass;
            nBaseID = p_nBaseID;
            nCount = p_nCount;
            InitLev = p_initLev;
        }

        /// <summary>
        /// Parses from offset 0, so the array must begin with this record.
        /// </summary>
        public CLASS(byte[] data)
        {
            int bytePosition = 0;
            ByteToClass(data, ref bytePosition);
        }

        public int ByteToClass(byte[] data, ref int bytePosition)
        {
            cid = TG.ByteToCLASS_ID(data, ref bytePosition);
            nBaseID = TG.ByteToint(data, ref bytePosition);
            nCount = TG.ByteToint(data, ref bytePosition);
            InitLev = TG.ByteToint(data, ref bytePosition);


            return bytePosition;
        }

        public byte[] ToByte()
        {
            MemoryStream ms = new MemoryStream();
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(cid));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nBaseID));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(nCount));
            MsgStruct.AddMemoryStream(ms, System.BitConverter.GetBytes(InitLev));

            return ms.ToArray();
        }

    }
}
