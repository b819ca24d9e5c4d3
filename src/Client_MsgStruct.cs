/*
 * Message records that are read from and written to a flat byte buffer, each type keeping its
 * fields in one fixed wire order. ByteToClass reads the fields in that order through TG helpers
 * and moves the shared bytePosition cursor past each one. So a caller can pass one cursor through
 * consecutive records, or through a record's nested SYSTEMTIME or Time_t, and each read starts
 * where the last one stopped. ToByte writes the same fields in the same order into a MemoryStream
 * by way of Server.MsgStruct.AddMemoryStream and returns the array. Any field that is added,
 * removed or moved must change in both methods at once, or every later field is read at the wrong
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class NOTICE
{
    public Int64 	eid;
    public SYSTEMTIME	timeStart;
    public SYSTEMTIME	dtEndDate;
    public int nPlace;
    public int nListOrder;
    public string	strTitle;
    public string	strContents;
    public string strBannerURL;
    public string strWebURL;
    public string strText;
    /// <summary>
    /// Reading starts at bytePosition, and on return the ref argument points just past the last
    /// string read.
    /// </summary>
    public NOTICE(Byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// Returns the advanced cursor, which is also left in bytePosition, so callers may use either
    /// one.
    /// </summary>
    public int ByteToClass(Byte[] data, ref int bytePosition)
    {
        eid = TG.ByteToENTITY_ID(data, ref bytePosition);
        // The two SYSTEMTIME fields are read in place, and their own ByteToClass moves the shared
        // cursor past them.
        timeStart.ByteToClass(data, ref bytePosition);
        dtEndDate.ByteToClass(data, ref bytePosition);

        nPlace = TG.ByteToint(data, ref bytePosition);
        nListOrder = TG.ByteToint(data, ref bytePosition);

        // The five strings are variable size and come last, in this order. The length of each one
        // decides where the next one starts, so they cannot be reordered independently of ToByte.
        strTitle = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
        strContents = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
        strBannerURL = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
        strWebURL = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
        strText = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

        return bytePosition;
    }

    public Byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();

        // The id goes out as 8 bytes from BitConverter.GetBytes on an Int64, and nPlace and
        // nListOrder go out as 4 bytes each.
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(eid));
        Server.MsgStruct.AddMemoryStream(memStream, timeStart.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, dtEndDate.ToByte());

        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nPlace));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nListOrder));

        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteVariableSizeUnicodeCharArray(this.strTitle));
        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteVariableSizeUnicodeCharArray(this.strContents));
        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteVariableSizeUnicodeCharArray(this.strBannerURL));
        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteVariableSizeUnicodeCharArray(this.strWebURL));
        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteVariableSizeUnicodeCharArray(this.strText));

        return memStream.ToArray();
    }
    
};

public class RECOMMEND_FRIEND
{
    public Int64 eidUser;
    public int nRankScore;
    public int cidPartnerGuardian;
    public int iPartnerGuardianLev;
    public int iPartnerGuardianSkillLev;
    public int iPartnerGuardianAwakeLev;
    public SYSTEMTIME timeLastGamePlay = new SYSTEMTIME();
    public String szNickName;
    
    /// <summary>
    /// These stay 0 unless ByteToClass fills them, since the field constructor does not set them.
    /// </summary>
    public Int64 runeEid1 = 0;
    public Int64 runeEid2 = 0;
    public Int64 runeEid3 = 0;
    public Int64 runeEid4 = 0;
    
    public RECOMMEND_FRIEND() { }
    /// <summary>
    /// The short arguments are widened to int and go out as 4 bytes each. The rune ids keep their
    /// 0 defaults.
    /// </summary>
    public RECOMMEND_FRIEND(Int64 p_llUserID, int p_nRankScore, int p_nPartnerGuardianID, short p_sPartnerGuardianLev
        , short p_sPartnerGuardianSkillLev, short p_sPartnerGuardianAwakeLev, SYSTEMTIME p_rtimeLastGamePlay, String p_pNickName)
    {
        eidUser = p_llUserID;
        nRankScore = p_nRankScore;
        cidPartnerGuardian = p_nPartnerGuardianID;
        iPartnerGuardianLev = p_sPartnerGuardianLev;
        iPartnerGuardianSkillLev = p_sPartnerGuardianSkillLev;
        iPartnerGuardianAwakeLev = p_sPartnerGuardianAwakeLev;
        timeLastGamePlay = p_rtimeLastGamePlay;
        szNickName = p_pNickName;
    }

    public int ByteToClass(Byte[] data, ref int bytePosition)
    {
        eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);				
        nRankScore = TG.ByteToint(data, ref bytePosition);			
        // The partner guardian id is read with the CLASS_ID helper but written back as a plain
        // int, so ToByte gives it 4 bytes.
        cidPartnerGuardian = TG.ByteToCLASS_ID(data, ref bytePosition);	
        iPartnerGuardianLev = TG.ByteToint(data, ref bytePosition);		
        iPartnerGuardianSkillLev = TG.ByteToint(data, ref bytePosition);	
        iPartnerGuardianAwakeLev = TG.ByteToint(data, ref bytePosition);	
        timeLastGamePlay.ByteToClass(data, ref bytePosition); 	
        // The nickname occupies a fixed slot of size 33, so the rune ids after it sit at a
        // constant offset whatever the name's length. ToByte uses the same 33.
        szNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);		
        runeEid1 = TG.ByteToENTITY_ID(data, ref bytePosition);
        runeEid2 = TG.ByteToENTITY_ID(data, ref bytePosition);
        runeEid3 = TG.ByteToENTITY_ID(data, ref bytePosition);
        runeEid4 = TG.ByteToENTITY_ID(data, ref bytePosition);

        return bytePosition;
    }
    public Byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(eidUser));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nRankScore));
        // Before the time and nickname, the pieces add up to 8 + 4 * 5 = 28 bytes: the id plus
        // five ints.
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidPartnerGuardian));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(iPartnerGuardianLev));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(iPartnerGuardianSkillLev));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(iPartnerGuardianAwakeLev));
        Server.MsgStruct.AddMemoryStream(memStream, timeLastGamePlay.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteFixedSizeUnicodeCharArray(this.szNickName, 33));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(runeEid1));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(runeEid2));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(runeEid3));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(runeEid4));

        return memStream.ToArray();
    }

};

/// <summary>
/// Because this is a struct, ByteToClass changes only the variable it is called on. Calling it on a
/// copy, such as a foreach variable, leaves the original fields unchanged.
/// </summary>
public struct RANKINFO
{
	public int nRank;
	public Int64 eidUser;
	public int nRankPoint;
	public String szNickName;

	public int ByteToClass(Byte[] data, ref int bytePosition)
	{
		nRank = TG.ByteToint(data, ref bytePosition);							
		eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);				
		nRankPoint = TG.ByteToint(data, ref bytePosition);						
		szNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);		

		return bytePosition;
	}
	public Byte[] ToByte()
	{
		// The fixed part is 4 + 8 + 4 = 16 bytes, and the nickname slot of size 33 follows it.
		MemoryStream memStream = new MemoryStream();

		Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nRank));
		Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(eidUser));
		Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nRankPoint));
		Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteFixedSizeUnicodeCharArray(this.szNickName, 33));

		return memStream.ToArray();
	}

};

public class EQUIP_INFO
{
    public int cid;
    public short sGrade;

    public EQUIP_INFO(DATA_ITEM_INFO dATA_ITEM_INFO)
    {
        cid = dATA_ITEM_INFO.cid;
        // The cast keeps only the low 16 bits. For example, an iGrade of 40000 becomes -25536.
        sGrade = (short)dATA_ITEM_INFO.iGrade;
    }
    public EQUIP_INFO(int _cid, short _sGrade)
    {
        cid = _cid;
        sGrade = _sGrade;
    }
    /// <summary>
    /// Parses straight from the buffer and leaves bytePosition just past the grade.
    /// </summary>
    public EQUIP_INFO(Byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }
    public int ByteToClass(Byte[] data, ref int bytePosition)
    {
        cid = TG.ByteToCLASS_ID(data, ref bytePosition);
        sGrade = TG.ByteToshort(data, ref bytePosition);
        return bytePosition;
    }
    /// <summary>
    /// Gives 6 bytes: 4 for cid and 2 for sGrade.
    /// </summary>
    public Byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cid));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sGrade));
        return memStream.ToArray();
    }
};

public class CHARACTER_INFO
{
    public Int64 eid;
    public int nExp;
    public int nLevel;
    public short sClassType;
    /// <summary>
    /// ByteToClass replaces this array with the 128 bytes it reads. ToByte writes the array at
    /// whatever length it has, so it must stay 128 bytes for the reader to stay aligned.
    /// </summary>
    public byte[] aStageClearInfo = new byte[128];

    public CHARACTER_INFO() { }

    public int ByteToClass(Byte[] data, ref int bytePosition)
    {
        eid = TG.ByteToENTITY_ID(data, ref bytePosition);
        nExp = TG.ByteToint(data, ref bytePosition);
        nLevel = TG.ByteToint(data, ref bytePosition);
        sClassType = TG.ByteToshort(data, ref bytePosition);
        aStageClearInfo = TG.ByteToBYTEArray(data, ref bytePosition, 128);
        return bytePosition;
    }
    public Byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();

        // With a 128-byte array the record is 8 + 4 + 4 + 2 + 128 = 146 bytes.
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(eid));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nExp));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nLevel));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sClassType));
        Server.MsgStruct.AddMemoryStream(memStream, aStageClearInfo);
        return memStream.ToArray();
    }
};
public class ADD_CHARACTERINFO
{
    public const int MAX_SKILL_LENGTH = 20;
    public int cidCharacter;
    public short sClassType;

    public int nDefaultWeaponID1;
    public int nDefaultArmorID2;
    public int nDefaultEtcID3;
    public int nDefaultEtcID4;
    /// <summary>
    /// This stays MAX_SKILL_LENGTH long. ByteToClass reads exactly that many bytes, and ToByte
    /// writes the array as it is.
    /// </summary>
    public byte[] aSkillGrade = new byte[MAX_SKILL_LENGTH];
    public byte IsSelect;

    public ADD_CHARACTERINFO() { }

    public int ByteToClass(Byte[] data, ref int bytePosition)
    {
        cidCharacter = TG.ByteToint(data, ref bytePosition);
        sClassType = TG.ByteToshort(data, ref bytePosition);
        // On the wire the skill grades come straight after sClassType and before the four default
        // ids, not in declaration order. ToByte follows the same order.
        aSkillGrade = TG.ByteToBYTEArray(data, ref bytePosition, MAX_SKILL_LENGTH);
        nDefaultWeaponID1 = TG.ByteToint(data, ref bytePosition);
        nDefaultArmorID2 = TG.ByteToint(data, ref bytePosition);
        nDefaultEtcID3 = TG.ByteToint(data, ref bytePosition);
        nDefaultEtcID4 = TG.ByteToint(data, ref bytePosition);
        IsSelect = TG.ByteToBYTE(data, ref bytePosition);

        return bytePosition;
    }
    /// <summary>
    /// With a 20-byte skill array the record totals 4 + 2 + 20 + 4 * 4 + 1 = 43 bytes.
    /// </summary>
    public Byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidCharacter));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sClassType));
        Server.MsgStruct.AddMemoryStream(memStream, aSkillGrade);
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nDefaultWeaponID1));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nDefaultArmorID2));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nDefaultEtcID3));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nDefaultEtcID4));
        // IsSelect is written as a single raw byte, matching the single-byte read.
        Server.MsgStruct.AddMemoryStream(memStream, new byte[] { IsSelect });
        return memStream.ToArray();
    }
};
public class ADD_USERINFO
{
    public const int HAD_MONSTER_BYTE_LENGTH = 2048;

    public Int64 eid;
    public String aNickName;
    public int lGold;
    public int lCrystal;
    public int lMedal;
    public int lStartCharacterType;
    public int lRatingScore;
    public int lMaxCharacterLevel;
    public int lMaxHaveItemCount;
    public int lMaxHaveGuardianCount;
    /// <summary>
    /// Although it is declared here, this value is the last field on the wire, after the quest list
    /// and sEventGroup.
    /// </summary>
    public int lMaxHaveGemCount;
    public short sMaxHaveFriendCount;
    public int cidDefaultBossGuardian;
    public int cidDefaultMainGuardian;
    public int cidDefaultItem1;
    public short sDefaultItemCount1;
    public int cidDefaultItem2;
    public short sDefaultItemCount2;
    public int cidDefaultItem3;
    public short sDefaultItemCount3;
    public int cidDefaultItem4;
    public short sDefaultItemCount4;
    public int cidDefaultItem5;
    public short sDefaultItemCount5;
    public int lDefaultLastStageID;
    /// <summary>
    /// This count is carried as its own int and is not what sizes the quest list. The list length
    /// travels separately as a short.
    /// </summary>
    public int nInitMainQuestCount;
    /// <summary>
    /// This is null until ByteToClass builds it. ToByte reads its Count, so it must be set before
    /// serializing a newly constructed instance.
    /// </summary>
    public List<int> pInitMainQuestID = null;
    public short sEventGroup;

    /// <summary>
    /// Like the other raw arrays, this must stay HAD_MONSTER_BYTE_LENGTH long so the quest fields
    /// that follow land where ByteToClass expects them.
    /// </summary>
    public byte[] aHadMonsterInfos = new byte[HAD_MONSTER_BYTE_LENGTH];

    public ADD_USERINFO() { }

    public int ByteToClass(Byte[] data, ref int bytePosition)
    {
        eid = TG.ByteToENTITY_ID(data, ref bytePosition);
        aNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
        lGold = TG.ByteToLONG(data, ref bytePosition);
        lCrystal = TG.ByteToLONG(data, ref bytePosition);
        lMedal = TG.ByteToLONG(data, ref bytePosition);
        lStartCharacterType = TG.ByteToLONG(data, ref bytePosition);
        lRatingScore = TG.ByteToLONG(data, ref bytePosition);
        lMaxCharacterLevel = TG.ByteToLONG(data, ref bytePosition);
        lMaxHaveItemCount = TG.ByteToLONG(data, ref bytePosition);
        lMaxHaveGuardianCount = TG.ByteToLONG(data, ref bytePosition);
        sMaxHaveFriendCount = TG.ByteToshort(data, ref bytePosition);
        cidDefaultBossGuardian = TG.ByteToCLASS_ID(data, ref bytePosition);
        cidDefaultMainGuardian = TG.ByteToCLASS_ID(data, ref bytePosition);
        cidDefaultItem1 = TG.ByteToCLASS_ID(data, ref bytePosition);
        sDefaultItemCount1 = TG.ByteToshort(data, ref bytePosition);
        cidDefaultItem2 = TG.ByteToCLASS_ID(data, ref bytePosition);
        sDefaultItemCount2 = TG.ByteToshort(data, ref bytePosition);
        cidDefaultItem3 = TG.ByteToCLASS_ID(data, ref bytePosition);
        sDefaultItemCount3 = TG.ByteToshort(data, ref bytePosition);
        cidDefaultItem4 = TG.ByteToCLASS_ID(data, ref bytePosition);
        sDefaultItemCount4 = TG.ByteToshort(data, ref bytePosition);
        cidDefaultItem5 = TG.ByteToCLASS_ID(data, ref bytePosition);
        sDefaultItemCount5 = TG.ByteToshort(data, ref bytePosition);
        lDefaultLastStageID = TG.ByteToint(data, ref bytePosition);
        // The 2048-byte monster block is read as one slice, and the quest section starts right
        // after it.
        aHadMonsterInfos = TG.ByteToBYTEArray(data, ref bytePosition, HAD_MONSTER_BYTE_LENGTH);

        nInitMainQuestCount = TG.ByteToint(data, ref bytePosition);
        short cbQuest;
        // A 2-byte count drives how many 4-byte quest ids follow. A count of 0 or less reads none
        // and leaves an empty list.
        cbQuest = TG.ByteToshort(data, ref bytePosition);
        // A new list is built on every read, so ids from an earlier parse are not kept.
        pInitMainQuestID = new List<int>();
        for (int i = 0; i < cbQuest; i++)
        {
            pInitMainQuestID.Add(TG.ByteToint(data, ref bytePosition));
        }
        // sEventGroup and lMaxHaveGemCount follow the variable-length list, so their offset
        // depends on cbQuest.
        sEventGroup = TG.ByteToSHORT(data, ref bytePosition);
        lMaxHaveGemCount = TG.ByteToLONG(data, ref bytePosition);

        return bytePosition;
    }
    public Byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();

        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(eid));
        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteFixedSizeUnicodeCharArray(this.aNickName, 33));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lGold));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lCrystal));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lMedal));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lStartCharacterType));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lRatingScore));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lMaxCharacterLevel));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lMaxHaveItemCount));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lMaxHaveGuardianCount));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sMaxHaveFriendCount));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidDefaultBossGuardian));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidDefaultMainGuardian));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidDefaultItem1));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sDefaultItemCount1));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidDefaultItem2));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sDefaultItemCount2));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidDefaultItem3));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sDefaultItemCount3));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidDefaultItem4));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sDefaultItemCount4));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidDefaultItem5));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sDefaultItemCount5));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lDefaultLastStageID));
        Server.MsgStruct.AddMemoryStream(memStream, this.aHadMonsterInfos);

        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(nInitMainQuestCount));
        // The list size is narrowed to short, so the written count is the low 16 bits of Count.
        // For three ids this writes 2 bytes of count and then 12 bytes of ids.
        short cbQuest = (short)pInitMainQuestID.Count;
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cbQuest));
        // The loop is bounded by the narrowed count, so it writes exactly as many ids as the count
        // tells the reader to expect.
        for (int i = 0; i < cbQuest; ++i)
        {
            Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(pInitMainQuestID[i]));
        }
        // These two fields go last, matching the tail of ByteToClass.
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(sEventGroup));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(lMaxHaveGemCount));

        return memStream.ToArray();
    }
};
/// <summary>
/// Being a struct, ByteToClass must run on the stored variable or array element for the parsed
/// values to persist.
/// </summary>
public struct QUEST_PROGRESS
{
    public int cidQuest;
    public int iProgress;
    public SYSTEMTIME timeComplete;

    public int ByteToClass(Byte[] data, ref int bytePosition)
    {
        cidQuest = TG.ByteToCLASS_ID(data, ref bytePosition);
        iProgress = TG.ByteToint(data, ref bytePosition);
        // The cursor is also assigned from the return value of SYSTEMTIME.ByteToClass, so
        // bytePosition ends wherever that method reports.
        bytePosition = timeComplete.ByteToClass(data, ref bytePosition);

        return bytePosition;
    }
    public Byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();

        // The two ints give 8 bytes, and the completion time's bytes are appended after them.
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(cidQuest));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(iProgress));
        Server.MsgStruct.AddMemoryStream(memStream, timeComplete.ToByte());

        return memStream.ToArray();
    }
};

/// <summary>
/// Like QUEST_PROGRESS this is a value type, so parsing into a copy does not update the original.
/// </summary>
public struct NEW_QUEST_INFO{
    public int id;
    public int value;
	public Time_t expired;
    public int ByteToClass(Byte[] data, ref int bytePosition)
    {
        id = TG.ByteToCLASS_ID(data, ref bytePosition);
        value = TG.ByteToint(data, ref bytePosition);
		// expired is a struct field, so it is filled in place through this instance, and its
		// reader moves the shared cursor.
		expired.ByteToClass (data, ref bytePosition);

        return bytePosition;
    }

    public Byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();

        // The id and value take 4 bytes each, and the expiry bytes from Time_t.ToByte follow them
        // in the same order as the read.
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(id));
        Server.MsgStruct.AddMemoryStream(memStream, BitConverter.GetBytes(value));
		Server.MsgStruct.AddMemoryStream(memStream, expired.ToByte());

		return memStream.ToArray();
    }
};
