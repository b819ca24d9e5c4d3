/*
 * Holds reward and data-sync records that are exchanged as raw bytes. Each type's ToByte appends
 * its fields with BitConverter into a MemoryStream, and ByteToClass reads them back in the same
 * order through TG readers that move a bytePosition passed by reference, so several records can be
 * parsed one after another from one buffer. The DATA_MODIFY family chains through the virtual
 * AddMemoryStream, where each shown override calls its base first, so base fields come before
 * derived fields on the wire. DATA_MODIFY also keeps a bit mask of delete, update and new flags
 * that travels as the first four bytes of each such record.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Text;
using CHARACTER;
using Server;

// 요청 보상 품목(아이템)
public class REQUEST_REWARD_OBJECT
{
	public int nType;			// 보상 종류(CHARACTER, ITEM, ...)
	public int cid;			// 캐릭터/아이템 cid
	public int nAdditionalInfo;	// 부가 정보(캐릭터:Lev, 아이템:Count, 스테미나:보상값, 컨트롤:행위)
	public int iGemLeftStyle;
	public int iGemMidStyle;
	public int iGemRightStyle;
	public int iStyle;
	public int iOptionType1;
	public int iOptionLev1;


	/// <summary>
	/// Reads nine fields in the order ToByte writes them. Unlike REWARD_OBJECT there is no eid, so
	/// the written record is 36 bytes of nine 4-byte ints.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		nType = TG.ByteToint(data, ref bytePosition);
		cid = TG.ByteToCLASS_ID(data, ref bytePosition);
		nAdditionalInfo = TG.ByteToint(data, ref bytePosition);
		iGemLeftStyle = TG.ByteToint(data, ref bytePosition);
		iGemMidStyle = TG.ByteToint(data, ref bytePosition);
		iGemRightStyle = TG.ByteToint(data, ref bytePosition);
		iStyle = TG.ByteToint(data, ref bytePosition);
		iOptionType1 = TG.ByteToint(data, ref bytePosition);
		iOptionLev1 = TG.ByteToint(data, ref bytePosition);

		return bytePosition;
	}

	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();

		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nType));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nAdditionalInfo));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iGemLeftStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iGemMidStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iGemRightStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iOptionType1));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iOptionLev1));		

		return s.ToArray();
	}
}

/// <summary>
/// Pairs a ranking with its reward. The reward object is held by reference, and this type has no
/// byte conversion of its own.
/// </summary>
public class RANKING_REWARD_INFO
{
	public int nRanking;
	public REWARD_OBJECT nRankingReward;

	public RANKING_REWARD_INFO(int _nRanking, REWARD_OBJECT _nRankingReward)
	{
		nRanking = _nRanking;
		nRankingReward = _nRankingReward;
	}
}

// 보상 품목(아이템)
public class REWARD_OBJECT
{
	public int nType;			// 보상 종류(CHARACTER, ITEM, ...)
	public long eid;				// 엔티티 키
	public int cid;			// 캐릭터/아이템 cid
	public int nAdditionalInfo;	// 부가 정보(캐릭터:Lev, 아이템:Count, 스테미나:보상값, 컨트롤:행위)
	public int iGemLeftStyle;
	public int iGemMidStyle;
	public int iGemRightStyle;
	public int iStyle;
	public int iOptionType1;
	public int iOptionLev1;

	public REWARD_OBJECT() { }
	/// <summary>
	/// Short form: the six gem, style and option fields are set to zero explicitly.
	/// </summary>
	public REWARD_OBJECT(int nType, long eid, int cid, int nAdditionalInfo)
	{
		this.nType = nType;
		this.eid = eid;
		this.cid = cid;
		this.nAdditionalInfo = nAdditionalInfo;
		iGemLeftStyle = iGemMidStyle = iGemRightStyle = 0;
		iStyle = iOptionType1 = iOptionLev1 = 0;

	}
	public REWARD_OBJECT(int nType, long eid, int cid, int nAdditionalInfo, int p_iGemLeftStyle, int p_iGemMidStyle, int p_iGemRightStyle, int p_iStyle, int p_iOptionType1, int p_iOptionLev1)
	{
		this.nType = nType;
		this.eid = eid;
		this.cid = cid;
		this.nAdditionalInfo = nAdditionalInfo;
		iGemLeftStyle = p_iGemLeftStyle;
		iGemMidStyle = p_iGemMidStyle;
		iGemRightStyle = p_iGemRightStyle;
		iStyle = p_iStyle;
		iOptionType1 = p_iOptionType1;
		iOptionLev1 = p_iOptionLev1;

	}
	/// <summary>
	/// Copies all ten fields one by one from the server-side record, so a field added to either
	/// type must also be added here to carry across.
	/// </summary>
	public REWARD_OBJECT(REWARD_OBJECT_SERVER rRewardInfo)
	{
		nType = rRewardInfo.nType;
		eid = rRewardInfo.eid;
		cid = rRewardInfo.cid;
		nAdditionalInfo = rRewardInfo.nAdditionalInfo;
		iGemLeftStyle = rRewardInfo.iGemLeftStyle;
		iGemMidStyle = rRewardInfo.iGemMidStyle;
		iGemRightStyle = rRewardInfo.iGemRightStyle;
		iStyle = rRewardInfo.iStyle;
		iOptionType1 = rRewardInfo.iOptionType1;
		iOptionLev1 = rRewardInfo.iOptionLev1;
	}

	public REWARD_OBJECT(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	/// <summary>
	/// Layout is nType, an 8-byte eid, cid, nAdditionalInfo, then the six gem/style/option ints.
	/// ToByte writes 4 + 8 + 4 + 4 + 6 × 4 = 44 bytes in this same order, so a change to the order
	/// must be made in both methods.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		nType = TG.ByteToint(data, ref bytePosition);
		eid = TG.ByteToENTITY_ID(data, ref bytePosition);
		cid = TG.ByteToCLASS_ID(data, ref bytePosition);
		nAdditionalInfo = TG.ByteToint(data, ref bytePosition);
		iGemLeftStyle = TG.ByteToint(data, ref bytePosition);
		iGemMidStyle = TG.ByteToint(data, ref bytePosition);
		iGemRightStyle = TG.ByteToint(data, ref bytePosition);
		iStyle = TG.ByteToint(data, ref bytePosition);
		iOptionType1 = TG.ByteToint(data, ref bytePosition);
		iOptionLev1 = TG.ByteToint(data, ref bytePosition);

		return bytePosition;
	}

	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();

		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nType));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eid));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nAdditionalInfo));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iGemLeftStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iGemMidStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iGemRightStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iOptionType1));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iOptionLev1));

		return s.ToArray();
	}

	/// <summary>
	/// One-line debug text covering all ten fields.
	/// </summary>
	public override string ToString()
	{
		return string.Format("nType:{0} eid:{1}, cid:{2}, nAdditionalInfo:{3}, Left:{4}, Mid:{5}, Right:{6}, Style:{7}, O-Type:{8}, O-Lev:{9}", 
			nType, eid, cid, nAdditionalInfo,iGemLeftStyle,iGemMidStyle,iGemRightStyle,iStyle,iOptionType1,iOptionLev1);
	}
}

// 보상 품목(아이템) with MailUID
public class REWARD_OBJECT_MAILUID : REWARD_OBJECT_SERVER
{
	/// <summary>
	/// Travels as 8 bytes after the whole base record.
	/// </summary>
	public long MailUID;

	public REWARD_OBJECT_MAILUID() { }
	/// <summary>
	/// Sets only the four core fields and MailUID; the gem, style and option fields keep whatever
	/// the base constructor leaves in them.
	/// </summary>
	public REWARD_OBJECT_MAILUID(long MailUID, int nType, long eid, int cid, int nAdditionalInfo)
	{
		this.nType = nType;
		this.eid = eid;
		this.cid = cid;
		this.nAdditionalInfo = nAdditionalInfo;
		this.MailUID = MailUID;
	}

	public REWARD_OBJECT_MAILUID(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	/// <summary>
	/// Declared new rather than override, so a call through a REWARD_OBJECT_SERVER reference stops
	/// before MailUID. The base part is read first, matching ToByte, which writes the base bytes
	/// and then MailUID.
	/// </summary>
	public new int ByteToClass(byte[] data, ref int bytePosition)
	{
		base.ByteToClass(data, ref bytePosition);
		MailUID = TG.ByteToENTITY_ID(data, ref bytePosition);

		return bytePosition;
	}

	public new byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		MsgStruct.AddMemoryStream(s, base.ToByte());

		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(MailUID));

		return s.ToArray();
	}
}

// 보상(아이템) 리스트 정보
public class REWARD_PREVIEW_OBJECT
{
	public int nType;			// 보상 종류(CHARACTER, ITEM, ...)
	public int cid;			// 캐릭터/아이템 cid
	public int nMinValue;		// 부가 정보 최소값
	public int nMaxValue;		// 부가 정보 최대값
	public string LocalizeKey;
	public string IconIndex;
	public short sGroupItemType;	// 그룹 종류: 1이면 목록에서 하나를 골라 받는다

	public REWARD_PREVIEW_OBJECT() { }
	public REWARD_PREVIEW_OBJECT(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	/// <summary>
	/// The four ints come first, then two variable-length Unicode strings whose length is read from
	/// the data, so the record's total size depends on its content; the group type (a short) ends it.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		nType = TG.ByteToint(data, ref bytePosition);
		cid = TG.ByteToCLASS_ID(data, ref bytePosition);
		nMinValue = TG.ByteToint(data, ref bytePosition);
		nMaxValue = TG.ByteToint(data, ref bytePosition);

		LocalizeKey = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
		IconIndex = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
		sGroupItemType = TG.ByteToshort(data, ref bytePosition);
		return bytePosition;
	}

	/// <summary>
	/// Strings go through the variable-size Unicode writer, which ByteToClass pairs with
	/// ByteToVariableSizeUnicodeString to keep both sides symmetric. The short group type adds 2
	/// bytes at the end.
	/// </summary>
	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();

		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nType));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nMinValue));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nMaxValue));
		MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(LocalizeKey));
		MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(IconIndex));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sGroupItemType));
		return s.ToArray();
	}

	/// <summary>
	/// A shallow copy of all seven fields; the strings are shared, not duplicated.
	/// </summary>
	public void Copy(REWARD_PREVIEW_OBJECT a)
	{
		nType = a.nType;
		cid = a.cid;
		nMinValue = a.nMinValue;
		nMaxValue = a.nMaxValue;
		LocalizeKey = a.LocalizeKey;
		IconIndex = a.IconIndex;
		sGroupItemType = a.sGroupItemType;
	}
	/// <summary>
	/// sGroupItemType is left out of this text.
	/// </summary>
	public override string ToString()
	{
		return string.Format("nType:{0}, cid:{1}, nMinValue:{2}, nMaxValue:{3}, LocalizeKey : {4}, IconIndex : {5}", nType, cid, nMinValue, nMaxValue, LocalizeKey, IconIndex);
	}
}




/// <summary>
/// Base of the sync records. m_dwModified is a bit mask in which 1 marks delete, 2 update and 4
/// new, and it is serialized as a 4-byte uint ahead of any derived fields.
/// </summary>
public class DATA_MODIFY : IByteConvertable
{
	private uint m_dwModified = 0;

	public DATA_MODIFY() {	}
	/// <summary>
	/// Parses from offset 0, so the buffer must hold this record at its start.
	/// </summary>
	public DATA_MODIFY(byte[] data)
	{
		int bytePosition = 0;
		ByteToClass(data, ref bytePosition);
	}

	// 변경 여부 검사
	public uint IsModified()
	{
		return m_dwModified;
	}
	// 변경 여부 검사
	public uint IsModified(uint p_dwFlag)
	{
		return m_dwModified & p_dwFlag;
	}
	// 변경값 리턴
	public uint GetModified()
	{
		return m_dwModified;
	}

	// 변경 정보 플래그 해제
	public void ResetModified(uint p_dwFlag)
	{
		m_dwModified &= ~p_dwFlag;
	}

	/// <summary>
	/// ORs the bits in, so setting the same flag twice changes nothing, and flags accumulate until
	/// they are reset.
	/// </summary>
	public void SetModified(uint p_dwFlag)
	{
		m_dwModified |= p_dwFlag;
	}

	public void SetModified_Delete()
	{
		SetModified(1u);
	}
	public void SetModified_Update()
	{
		SetModified(2u);
	}
	public void SetModified_New()
	{
		SetModified(4u);
	}

	// 변경 정보 리턴 후 0으로 해제한다.
	public uint ResetModified()
	{
		uint rModified = m_dwModified;
		m_dwModified = 0;
		return rModified;
	}
	

	public virtual int ByteToClass(byte[] data, ref int bytePosition)
	{
		m_dwModified = TG.ByteToDWORD(data, ref bytePosition);
		return bytePosition;
	}

	/// <summary>
	/// Calls the virtual AddMemoryStream, so on a derived instance this already writes the derived
	/// layout.
	/// </summary>
	public virtual byte[] ToByte()
	{
		return AddMemoryStream(null).ToArray();
	}
	/// <summary>
	/// Null starts a new stream; an existing stream is appended to. Derived overrides rely on this
	/// to put their fields after these four bytes.
	/// </summary>
	public virtual MemoryStream AddMemoryStream(MemoryStream s)
	{
		if (s == null)
		{
			s = new MemoryStream();
		}

		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(m_dwModified));

		return s;
	
	}				
}

// 데이터 정보.
public class DATA_INFO : DATA_MODIFY
{
	/// <summary>
	/// Written as 8 bytes after the flag mask, giving a 12-byte record.
	/// </summary>
	public long eid;

	public DATA_INFO() { }
	public DATA_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	public override int ByteToClass(byte[] data, ref int bytePosition)
	{
		base.ByteToClass(data, ref bytePosition);
		eid = TG.ByteToENTITY_ID(data, ref bytePosition);
		return bytePosition;
	}
	public override byte[] ToByte()
	{
		return AddMemoryStream(null).ToArray();
	}

	/// <summary>
	/// Calls base first so the flags come before eid, matching the order in ByteToClass.
	/// </summary>
	public override MemoryStream AddMemoryStream(MemoryStream s)
	{
		if (s == null)
		{
			s = new MemoryStream();
		}

		base.AddMemoryStream(s);
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eid));
		
		return s;
	}
}

// 데이터 연동 정보
public class SYNC_INFO : DATA_MODIFY
{
	/// <summary>
	/// The whole record is 16 bytes: 4 for the flags, 4 for sid and 8 for dbeid.
	/// </summary>
	public uint sid;
	public long dbeid;

	public SYNC_INFO() { }
	public SYNC_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	public override int ByteToClass(byte[] data, ref int bytePosition)
	{
		base.ByteToClass(data, ref bytePosition);
		sid = TG.ByteToDWORD(data, ref bytePosition);
		dbeid = TG.ByteToENTITY_ID(data, ref bytePosition);
		return bytePosition;
	}

	public override byte[] ToByte()
	{
		return AddMemoryStream(null).ToArray();
	}
	public override MemoryStream AddMemoryStream(MemoryStream s )
	{
		if (s == null)
		{
			s = new MemoryStream();
		}

		base.AddMemoryStream(s);
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sid));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(dbeid));

		return s;
	}
}


/// <summary>
/// Character snapshot whose fixed-size byte arrays are written raw with no length prefix. Each
/// array must keep its declared length, or every later field shifts.
/// </summary>
public class DATA_CHARACTER_INFO : DATA_INFO, IByteConvertable
{
	public int nClassType;
	public int nLev;
	/// <summary>
	/// Kept as long in memory, but read with ByteToint and written cast to int, so only values in
	/// int range survive a round trip.
	/// </summary>
	public long iExp;
	public long i64EquipItemWeapon;
	public long i64EquipItemBody;
	public long i64EquipItemEarring;
	public long i64EquipItemNecklace;
	public long i64EquipItemRing;
	public long i64EquipHpPotion;
	public long i64EquipMpPotion;
	public long i64EquipSkin;
	public byte[] byteSkillGrade = new byte[20];
	public byte[] byteStageClearInfo = new byte[128];
	public byte[] byteStageQuestInfo = new byte[128];
	public byte[] byteStageHardClearInfo = new byte[128];
	public byte[] byteStageHardQuestInfo = new byte[128];
	public byte[] byteStageEliteClearInfo = new byte[128];
	public byte[] byteStageEliteQuestInfo = new byte[128];
	public int iStamina;
	public SYSTEMTIME dwStaminaRefreshTime = new SYSTEMTIME();
	public int iDayDungeonStamina;
	public SYSTEMTIME timeDayDungeonRefresh = new SYSTEMTIME();
	/// <summary>
	/// Length comes from integer division. For example, a maximum level of 50 would give 50 / 5 + 1
	/// = 11 slots.
	/// </summary>
	public byte[] byteLevUpReward = new byte[Server.DataType.MaxCharacterLevel / 5 + 1];	// ClassAttribute.levUpReward

	/// <summary>
	/// This is the only constructor, so every instance is built from bytes.
	/// </summary>
	public DATA_CHARACTER_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	/// <summary>
	/// Private and not an override, so only the constructor reaches it; a call through a DATA_INFO
	/// or DATA_MODIFY reference runs DATA_INFO's parser, which stops after eid. Field initializers
	/// have run before this, so byteLevUpReward.Length already holds the configured size when it is
	/// used below.
	/// </summary>
	private int ByteToClass(byte[] data, ref int bytePosition)
	{
		base.ByteToClass(data, ref bytePosition);
		nClassType = TG.ByteToint(data, ref bytePosition);
		nLev = TG.ByteToint(data, ref bytePosition);
		iExp = TG.ByteToint(data, ref bytePosition);
		i64EquipItemWeapon = TG.ByteTo__int64(data, ref bytePosition);
		i64EquipItemBody = TG.ByteTo__int64(data, ref bytePosition);
		i64EquipItemEarring = TG.ByteTo__int64(data, ref bytePosition);
		i64EquipItemNecklace = TG.ByteTo__int64(data, ref bytePosition);
		i64EquipItemRing = TG.ByteTo__int64(data, ref bytePosition);
		i64EquipHpPotion = TG.ByteTo__int64(data, ref bytePosition);
		i64EquipMpPotion = TG.ByteTo__int64(data, ref bytePosition);
		i64EquipSkin = TG.ByteTo__int64(data, ref bytePosition);

		// Each array is replaced by a new one read at a fixed length: 20 for skill grades and 128
		// for each of the six stage tables, 788 bytes in all.
		byteSkillGrade = TG.ByteToBYTEArray(data, ref bytePosition, 20);
		byteStageClearInfo = TG.ByteToBYTEArray(data, ref bytePosition, 128);
		byteStageQuestInfo = TG.ByteToBYTEArray(data, ref bytePosition, 128);
		byteStageHardClearInfo = TG.ByteToBYTEArray(data, ref bytePosition, 128);
		byteStageHardQuestInfo = TG.ByteToBYTEArray(data, ref bytePosition, 128);
		byteStageEliteClearInfo = TG.ByteToBYTEArray(data, ref bytePosition, 128);
		byteStageEliteQuestInfo = TG.ByteToBYTEArray(data, ref bytePosition, 128);
		iStamina = TG.ByteToint(data, ref bytePosition);
		dwStaminaRefreshTime.ByteToClass(data, ref bytePosition);
		iDayDungeonStamina = TG.ByteToint(data, ref bytePosition);
		timeDayDungeonRefresh.ByteToClass(data, ref bytePosition);
		byteLevUpReward = TG.ByteToBYTEArray(data, ref bytePosition, byteLevUpReward.Length);

		return bytePosition;
	}
	public override byte[] ToByte()
	{
		return AddMemoryStream(null).ToArray();
	}
	/// <summary>
	/// Writes the DATA_INFO part first, then these fields in the same order ByteToClass reads them.
	/// </summary>
	public override MemoryStream AddMemoryStream(MemoryStream s)
	{
		if (s == null)
		{
			s = new MemoryStream();
		}

		base.AddMemoryStream(s);
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nClassType));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nLev));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes((int)iExp));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(i64EquipItemWeapon));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(i64EquipItemBody));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(i64EquipItemEarring));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(i64EquipItemNecklace));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(i64EquipItemRing));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(i64EquipHpPotion));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(i64EquipMpPotion));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(i64EquipSkin));


		MsgStruct.AddMemoryStream(s, byteSkillGrade);
		MsgStruct.AddMemoryStream(s, byteStageClearInfo);
		MsgStruct.AddMemoryStream(s, byteStageQuestInfo);
		MsgStruct.AddMemoryStream(s, byteStageHardClearInfo);
		MsgStruct.AddMemoryStream(s, byteStageHardQuestInfo);
		MsgStruct.AddMemoryStream(s, byteStageEliteClearInfo);
		MsgStruct.AddMemoryStream(s, byteStageEliteQuestInfo);
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iStamina));
		MsgStruct.AddMemoryStream(s, dwStaminaRefreshTime.ToByte());
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iDayDungeonStamina));
		MsgStruct.AddMemoryStream(s, timeDayDungeonRefresh.ToByte());
		MsgStruct.AddMemoryStream(s, byteLevUpReward);
		return s;
	}
}

public class DATA_ITEM_INFO : DATA_INFO, IByteConvertable
{
	/// <summary>
	/// Not part of the byte layout; neither ByteToClass nor AddMemoryStream touches it.
	/// </summary>
	public GlobalData.NormalItemAttribute itemAttribute;
	public int cid;
	public int iCount;
	public int iGrade;
	/// <summary>
	/// These gem fields are 8-byte values, unlike the 4-byte gem styles of REWARD_OBJECT.
	/// </summary>
	public long eidGemLeftStyle;
	public long eidGemMidStyle;
	public long eidGemRightStyle;
	public int iStyle;
	public int iOptionType1;
	public int iOptionLev1;
	public DATA_ITEM_INFO() { }
	public DATA_ITEM_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	public override int ByteToClass(byte[] data, ref int bytePosition)
	{
		base.ByteToClass(data, ref bytePosition);
		cid = TG.ByteToCLASS_ID(data, ref bytePosition);
		iCount = TG.ByteToint(data, ref bytePosition);
		iGrade = TG.ByteToint(data, ref bytePosition);
		eidGemLeftStyle = TG.ByteToENTITY_ID(data, ref bytePosition);
		eidGemMidStyle = TG.ByteToENTITY_ID(data, ref bytePosition);
		eidGemRightStyle = TG.ByteToENTITY_ID(data, ref bytePosition);
		iStyle = TG.ByteToint(data, ref bytePosition);
		iOptionType1 = TG.ByteToint(data, ref bytePosition);
		iOptionLev1 = TG.ByteToint(data, ref bytePosition);

		return bytePosition;
	}
	public override byte[] ToByte()
	{
		return AddMemoryStream(null).ToArray();
	}
	/// <summary>
	/// Writes 12 base bytes, then cid, count and grade at 4 each, three 8-byte gem values and three
	/// 4-byte ints: 60 bytes in all.
	/// </summary>
	public override MemoryStream AddMemoryStream(MemoryStream s)
	{
		if (s == null)
		{
			s = new MemoryStream();
		}

		base.AddMemoryStream(s);
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iCount));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iGrade));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidGemLeftStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidGemMidStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidGemRightStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iStyle));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iOptionType1));
		MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iOptionLev1));

		return s;
	}	
}
