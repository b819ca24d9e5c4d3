/*
 * Defines fixed-layout binary records that are read from and written to byte buffers. Each type
 * reads its fields in a fixed order through TG helpers that advance a shared bytePosition cursor.
 * It writes the same fields in the same order into a MemoryStream through
 * MsgStruct.AddMemoryStream and BitConverter. Types derived from DATA_INFO handle the base fields
 * first, so those bytes come before the subclass's own, and their ToByte starts a fresh stream
 * through AddMemoryStream(null). The other types build their own stream. Every reader must mirror
 * its writer field for field, or all later fields shift.
 */
using System;
using System.IO;
using Server;

/// <summary>
/// A rune record: a class id, a level and experience, placed after the DATA_INFO base fields. It
/// adds 12 bytes (three 4-byte ints) to the base layout.
/// </summary>
[Serializable]
public class DATA_RUNE_INFO : DATA_INFO, IByteConvertable
{
	/// <summary>
	/// Class id of the rune. It is written as a 4-byte int, so the CLASS_ID reader on the other
	/// side must consume exactly that width.
	/// </summary>
	public int cid;
    public int iLevel;
    public int iExp;

	/// <summary>
	/// A fresh rune starts at level 1 with no experience rather than level 0. The reward
	/// constructor uses the same defaults.
	/// </summary>
	public DATA_RUNE_INFO()
	{
		cid = 0;
		iLevel = 1;
		iExp = 0;
	}

	/// <summary>
	/// Takes only eid and cid from the reward object. Level and experience reset to 1 and 0 instead
	/// of coming from the reward.
	/// </summary>
	public DATA_RUNE_INFO(REWARD_OBJECT rewardinfo)
	{
		eid = rewardinfo.eid;
		cid = rewardinfo.cid;
		iLevel = 1;
		iExp = 0;
	}

	/// <summary>
	/// Goes through SetInfo with experience 0, so all three explicit constructors agree on the
	/// starting experience.
	/// </summary>
	public DATA_RUNE_INFO(long _eid, int id, int _level)
	{
		SetInfo(_eid, id, _level, 0);
	}

	/// <summary>
	/// Parses in place and leaves bytePosition just past this record. A caller can therefore
	/// construct several records back to back from one buffer with the same cursor.
	/// </summary>
	public DATA_RUNE_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	/// <summary>
	/// The read order is base fields, then cid, iLevel and iExp, which is the exact order
	/// AddMemoryStream writes them.
	/// </summary>
	public override int ByteToClass(byte[] data, ref int bytePosition)
	{
		// Reading the base first is required, because AddMemoryStream writes the base fields
		// before the rune's own fields.
		base.ByteToClass(data, ref bytePosition);
		cid = TG.ByteToCLASS_ID(data, ref bytePosition);
        iLevel = TG.ByteToint(data, ref bytePosition);
        iExp = TG.ByteToint(data, ref bytePosition);
		// Returns the advanced cursor, which equals the by-ref bytePosition after the call. For
		// example, starting at 0 it ends at the base size plus 12.
		return bytePosition;
	}

	public override byte[] ToByte()
	{
		// Passing null makes AddMemoryStream allocate a new stream, so the result holds only this
		// record, base fields included.
		return AddMemoryStream(null).ToArray();
	}

	/// <summary>
	/// Appends this record to the caller's stream and returns that same stream, so several records
	/// can be packed into one buffer in sequence.
	/// </summary>
	public override MemoryStream AddMemoryStream(MemoryStream s)
	{
		// A null stream is the signal to start a new one, which is how ToByte gets a standalone
		// buffer.
		if (s == null)
			s = new MemoryStream();
        base.AddMemoryStream(s);
        // BitConverter.GetBytes emits the machine's byte order, and the TG readers must decode
        // that same order.
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iLevel));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iExp));
		return s;
	}

    /// <summary>
    /// Overwrites every field, including the base eid. Experience defaults to 0 when it is omitted.
    /// </summary>
    internal void SetInfo(long _eid, int id, int _level, int _exp = 0)
    {
        eid = _eid;
        cid = id;
        iLevel = _level;
        iExp = _exp;
    }
}

/// <summary>
/// A gem record with a class id, a style and one option type/level pair after the base fields. It
/// adds 16 bytes (four ints).
/// </summary>
public class DATA_GEM_INFO : DATA_INFO, IByteConvertable
{
    public int cid;
    public int iStyle;
    public int iOptionType1;
    public int iOptionLev1;

    /// <summary>
    /// iStyle is not assigned here and keeps the int default of 0. The option fields are zeroed
    /// explicitly.
    /// </summary>
    public DATA_GEM_INFO()
    {
        cid = 0;
        iOptionType1 = iOptionLev1 = 0;
    }

    /// <summary>
    /// Unlike the rune's reward constructor, this copies every gem field from the reward, including
    /// style and the first option pair.
    /// </summary>
    public DATA_GEM_INFO(REWARD_OBJECT rewardinfo)
    {
        eid = rewardinfo.eid;
        cid = rewardinfo.cid;
        iStyle = rewardinfo.iStyle;
        iOptionType1 = rewardinfo.iOptionType1;
        iOptionLev1 = rewardinfo.iOptionLev1;
    }

    /// <summary>
    /// The option pair defaults to 0/0, so a gem can be created with no option set.
    /// </summary>
    public DATA_GEM_INFO(long _eid, int _cid, int _iStyle, int _iOptionType1 = 0, int _iOptionLev1 = 0)
    {
        SetInfo(_eid, _cid, _iStyle, _iOptionType1, _iOptionLev1);
    }

    public DATA_GEM_INFO(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// The field order is base, cid, iStyle, iOptionType1, iOptionLev1, which must stay in step
    /// with AddMemoryStream.
    /// </summary>
    public override int ByteToClass(byte[] data, ref int bytePosition)
    {
        base.ByteToClass(data, ref bytePosition);
        cid = TG.ByteToCLASS_ID(data, ref bytePosition);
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
    /// Writes the base first and then the four ints in the order ByteToClass reads them.
    /// </summary>
    public override MemoryStream AddMemoryStream(MemoryStream s)
    {
        if (s == null)
            s = new MemoryStream();
        base.AddMemoryStream(s);
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iStyle));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iOptionType1));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iOptionLev1));
        return s;
    }

    /// <summary>
    /// Assigns all gem fields at once. The constructor that takes an eid relies on this to avoid
    /// repeating the assignments.
    /// </summary>
    internal void SetInfo(long _eid, int _cid, int _iStyle, int _iOptionType1 = 0, int _iOptionLev1 = 0)
    {
        eid = _eid;
        cid = _cid;
        iStyle = _iStyle;
        iOptionType1 = _iOptionType1;
        iOptionLev1 = _iOptionLev1;
    }
}

/// <summary>
/// A guardian record with progression values, deployment slot, attacker flags and four equipped
/// rune entity ids. It adds eight 4-byte ints and four 8-byte longs, 64 bytes in all, after the
/// base.
/// </summary>
public class DATA_GUARDIAN_INFO : DATA_INFO, IByteConvertable
{
    public int cid;
    public int iExp;
    public int nLev;
    public int iSkillLev;
    public int iAwakeLev;
	public int iDeployIndex;
    public int IsMainAttacker;
    public int IsSubAttacker;
    public long runeEid1;
    public long runeEid2;
    public long runeEid3;
    public long runeEid4;

    /// <summary>
    /// All fields keep their type defaults: 0 for each int and long.
    /// </summary>
    public DATA_GUARDIAN_INFO()
    {

    }

	/// <summary>
	/// Parses from the cursor and moves it past the 64 bytes that follow the base fields.
	/// </summary>
	public DATA_GUARDIAN_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data, ref bytePosition);
	}

	/// <summary>
	/// An owned guardian as a record: the reverse of GuardianInfo(DATA_GUARDIAN_INFO).
	/// </summary>
	public DATA_GUARDIAN_INFO(Client.GuardianInfo guardianInfo)
	{
		// iDeployIndex, IsMainAttacker and IsSubAttacker are not set from the owned guardian and
		// stay 0.
		eid = guardianInfo.itemUID;
		cid = guardianInfo.guardianID;
		iExp = guardianInfo.exp;
		nLev = guardianInfo.lev;
		iSkillLev = guardianInfo.skillLev;
		iAwakeLev = guardianInfo.awakeLev;
		runeEid1 = guardianInfo.runeEid1;
		runeEid2 = guardianInfo.runeEid2;
		runeEid3 = guardianInfo.runeEid3;
		runeEid4 = guardianInfo.runeEid4;
	}

	/// <summary>
	/// A match opponent's guardian as a record; its runes are known by cid only, so no rune eids.
	/// </summary>
	public DATA_GUARDIAN_INFO(Client.MatchGuardianInfo matchGuardianInfo)
	{
		// iExp, the attacker flags and all four rune eids stay 0. Only the deploy index comes from
		// the match data.
		eid = matchGuardianInfo.itemUID;
		cid = matchGuardianInfo.guardianID;
		nLev = matchGuardianInfo.lev;
		iSkillLev = matchGuardianInfo.skillLev;
		iAwakeLev = matchGuardianInfo.awakeLev;
		iDeployIndex = matchGuardianInfo.index;
	}

	/// <summary>
	/// The read order must match AddMemoryStream exactly: eight ints from cid to IsSubAttacker,
	/// then the four rune eids.
	/// </summary>
	public override int ByteToClass(byte[] data, ref int bytePosition)
	{
		base.ByteToClass(data, ref bytePosition);
		// cid is read with the plain int reader here, whereas the rune and gem records use the
		// CLASS_ID reader. Either way the writer emits 4 bytes.
		cid = TG.ByteToint(data, ref bytePosition);
		iExp = TG.ByteToint(data, ref bytePosition);
		nLev = TG.ByteToint(data, ref bytePosition);
        iSkillLev = TG.ByteToint(data, ref bytePosition);
        iAwakeLev = TG.ByteToint(data, ref bytePosition);
		iDeployIndex = TG.ByteToint(data, ref bytePosition);
        IsMainAttacker = TG.ByteToint(data, ref bytePosition);
        IsSubAttacker = TG.ByteToint(data, ref bytePosition);
        // Rune ids are 8-byte entity ids, matching the longs that AddMemoryStream writes for them.
        runeEid1 = TG.ByteToENTITY_ID(data, ref bytePosition);
        runeEid2 = TG.ByteToENTITY_ID(data, ref bytePosition);
        runeEid3 = TG.ByteToENTITY_ID(data, ref bytePosition);
        runeEid4 = TG.ByteToENTITY_ID(data, ref bytePosition);

        return bytePosition;
	}

	public override byte[] ToByte()
	{
		return AddMemoryStream(null).ToArray();
	}

	/// <summary>
	/// Appends the base fields and then the 64 guardian bytes, which lets a list of guardians be
	/// serialized into one stream.
	/// </summary>
	public override MemoryStream AddMemoryStream(MemoryStream s)
	{
		if (s == null)
			s = new MemoryStream();
        base.AddMemoryStream(s);
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cid));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iExp));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iSkillLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iAwakeLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iDeployIndex));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(IsMainAttacker));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(IsSubAttacker));
        // The rune eids are longs, so each takes 8 bytes through BitConverter.
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(runeEid1));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(runeEid2));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(runeEid3));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(runeEid4));
		return s;
	}
}

/// <summary>
/// An incoming friend request: sender ids, last-login timestamp, rank, profile shorts, the partner
/// guardian summary and a fixed-size nickname, placed after the base fields.
/// </summary>
public class FRIEND_REQUEST_RECV : DATA_INFO
{
    public long eidSender;
    public int iSenderIndex;
    /// <summary>
    /// Created up front because ByteToClass fills this object in place rather than assigning a new
    /// one.
    /// </summary>
    public DBTIMESTAMP timeLastLogin = new DBTIMESTAMP();
    public int nRankScore;
    public short sMaxHaveFriendCount;
    public short sStartCharacterType;
    public int cidPartnerGuardian;
    public short sPartnerGuardianLev;
    public short sPartnerGuardianSkillLev;
    public short sPartnerGuardianAwakeLev;
    public short sCurSelectCharacterLev;
    public string aNickName;

    public FRIEND_REQUEST_RECV()
    {

    }

    /// <summary>
    /// Runs this class's own ByteToClass, which reads the base part first and then the request
    /// fields.
    /// </summary>
    public FRIEND_REQUEST_RECV(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// The field order, including the mix of 2-byte shorts and 4-byte ints, must match
    /// AddMemoryStream one for one.
    /// </summary>
    int ByteToClass(byte[] data, ref int bytePosition)
    {
        base.ByteToClass(data, ref bytePosition);
        eidSender = TG.ByteToENTITY_ID(data, ref bytePosition);
        iSenderIndex = TG.ByteToint(data, ref bytePosition);
        // The timestamp parses itself from the same buffer and advances the shared cursor by its
        // own size.
        timeLastLogin.ByteToClass(data, ref bytePosition);
        nRankScore = TG.ByteToint(data, ref bytePosition);
        sMaxHaveFriendCount = TG.ByteToshort(data, ref bytePosition);
        sStartCharacterType = TG.ByteToshort(data, ref bytePosition);
        cidPartnerGuardian = TG.ByteToCLASS_ID(data, ref bytePosition);
        sPartnerGuardianLev = TG.ByteToshort(data, ref bytePosition);
        sPartnerGuardianSkillLev = TG.ByteToshort(data, ref bytePosition);
        sPartnerGuardianAwakeLev = TG.ByteToshort(data, ref bytePosition);
        sCurSelectCharacterLev = TG.ByteToshort(data, ref bytePosition);
        // The nickname always occupies the span for 33 units, whatever its actual length. The
        // writer passes the same 33, so later fields stay aligned.
        aNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
        return bytePosition;
    }

    public override byte[] ToByte()
    {
        return AddMemoryStream(null).ToArray();
    }

    /// <summary>
    /// Writes the base, then the request fields in ByteToClass order, ending with the padded
    /// nickname.
    /// </summary>
    public override MemoryStream AddMemoryStream(MemoryStream s)
    {
        if (s == null)
            s = new MemoryStream();
        base.AddMemoryStream(s);

        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidSender));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iSenderIndex));
        // The timestamp's ToByte output is copied in place, so its width must equal what its
        // ByteToClass consumes.
        MsgStruct.AddMemoryStream(s, timeLastLogin.ToByte());
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nRankScore));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sMaxHaveFriendCount));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sStartCharacterType));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidPartnerGuardian));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sPartnerGuardianLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sPartnerGuardianSkillLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sPartnerGuardianAwakeLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sCurSelectCharacterLev));
        // Pads or fits the nickname to the same 33-unit span that ByteToClass reads.
        MsgStruct.AddMemoryStream(s, TG.ToByteFixedSizeUnicodeCharArray(aNickName, 33));

        return s;
    }
}

/// <summary>
/// A gacha count record: user and gacha entity ids plus a count, 20 bytes after the base fields.
/// </summary>
public class GACHA_INFO : DATA_INFO
{
    public long eidUser;
    public long eidGacha;
    public int nCount;

    public GACHA_INFO()
    {
        
    }

    public GACHA_INFO(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// Reads the base fields, then two 8-byte ids and a 4-byte count, the order AddMemoryStream
    /// writes.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        base.ByteToClass(data, ref bytePosition);
        eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);
        eidGacha = TG.ByteToENTITY_ID(data, ref bytePosition);
        nCount = TG.ByteToint(data, ref bytePosition);

        return bytePosition;
    }

    public override byte[] ToByte()
    {
        return AddMemoryStream(null).ToArray();
    }

    /// <summary>
    /// Appends the base fields and then eidUser, eidGacha and nCount.
    /// </summary>
    public override MemoryStream AddMemoryStream(MemoryStream s)
    {
        if (s == null)
            s = new MemoryStream();
        base.AddMemoryStream(s);
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidUser));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidGacha));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nCount));
        return s;
    }
}

/// <summary>
/// A standalone gacha record with its own eid field instead of a DATA_INFO base. It is 28 bytes:
/// three longs and an int.
/// </summary>
public class GACHA_INFO_CLIENT
{
    public long eid;
    public long eidUser;
    public long eidGacha;
    public int nCount;

    public GACHA_INFO_CLIENT()
    {
        
    }

    public GACHA_INFO_CLIENT(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// Reads eid first, then the same three fields as GACHA_INFO, so the cursor moves 28 bytes.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        eid = TG.ByteToENTITY_ID(data, ref bytePosition);
        eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);
        eidGacha = TG.ByteToENTITY_ID(data, ref bytePosition);
        nCount = TG.ByteToint(data, ref bytePosition);

        return bytePosition;
    }

    /// <summary>
    /// Builds a private stream each call and returns its bytes in the order ByteToClass reads them.
    /// </summary>
    public byte[] ToByte()
    {
        MemoryStream s = new MemoryStream();
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eid));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidUser));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidGacha));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nCount));

        return s.ToArray();
    }
}

/// <summary>
/// A standalone boss-raid entry of an 8-byte raid id and a 4-byte count, 12 bytes in total.
/// </summary>
public class BOSS_RAID_COUNT_INFO_CLIENT
{
    public long eidBossRaid;
    public int nCount;

    public BOSS_RAID_COUNT_INFO_CLIENT()
    {

    }

    public BOSS_RAID_COUNT_INFO_CLIENT(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// Reads the id and then the count. An entry directly following in the buffer starts at the
    /// returned position.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        eidBossRaid = TG.ByteToENTITY_ID(data, ref bytePosition);
        nCount = TG.ByteToint(data, ref bytePosition);

        return bytePosition;
    }

    public byte[] ToByte()
    {
        MemoryStream s = new MemoryStream();
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidBossRaid));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nCount));

        return s.ToArray();
    }
}

/// <summary>
/// A standalone record of four int counters followed by three SYSTEMTIME values. Its size is 16
/// bytes plus three SYSTEMTIME encodings.
/// </summary>
public class BM_INFO_CLIENT
{
    public int nAttendTable;
    public int nContinueCount;
    public int nBuyCount;
    public int nIsUsed;

    /// <summary>
    /// All three time objects are created up front because ByteToClass fills them in place.
    /// </summary>
    public SYSTEMTIME timeLastExpiredTime = new SYSTEMTIME();
    public SYSTEMTIME timeLastReceiveTime = new SYSTEMTIME();
    public SYSTEMTIME timeLastPurchaseTime = new SYSTEMTIME();

    public BM_INFO_CLIENT()
    {

    }

    public BM_INFO_CLIENT(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// The four ints come first and then the three times, in the order ToByte writes them.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        nAttendTable = TG.ByteToint(data, ref bytePosition);
        nContinueCount = TG.ByteToint(data, ref bytePosition);
        nBuyCount = TG.ByteToint(data, ref bytePosition);
        nIsUsed = TG.ByteToint(data, ref bytePosition);

        // Each SYSTEMTIME reads itself from the shared buffer and advances the cursor past its own
        // encoding.
        timeLastExpiredTime.ByteToClass(data, ref bytePosition);
        timeLastReceiveTime.ByteToClass(data, ref bytePosition);
        timeLastPurchaseTime.ByteToClass(data, ref bytePosition);

        return bytePosition;
    }

    /// <summary>
    /// Appends the counters and then each time's own byte form. Reordering either group would break
    /// the mirror with ByteToClass.
    /// </summary>
    public byte[] ToByte()
    {
        MemoryStream s = new MemoryStream();
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nAttendTable));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nContinueCount));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nBuyCount));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nIsUsed));

        MsgStruct.AddMemoryStream(s, timeLastExpiredTime.ToByte());
        MsgStruct.AddMemoryStream(s, timeLastReceiveTime.ToByte());
        MsgStruct.AddMemoryStream(s, timeLastPurchaseTime.ToByte());

        return s.ToArray();
    }
}

/// <summary>
/// A friend's profile after the base fields: nickname, rank, partner guardian summary, four rune
/// class ids and levels, last play time, nSNO and a push setting.
/// </summary>
public class FRIEND_INFO : DATA_INFO
{
    public string aNickName;
    public short sMaxCharacterLev;
    public int nRankScore;
    public int cidPartnerGuardian;
    public short sPartnerGuardianLev;
    public short sPartnerGuardianSkillLev;
    public short sPartnerGuardianAwakeLev;
    public int cidRune1;
    public int cidRune2;
    public int cidRune3;
    public int cidRune4;
    public short sLevelRune1;
    public short sLevelRune2;
    public short sLevelRune3;
    public short sLevelRune4;
    /// <summary>
    /// Created up front so ByteToClass can parse into it in place.
    /// </summary>
    public DBTIMESTAMP dtLastGamePlayTime = new DBTIMESTAMP();
    public UInt64 nSNO;
    public int nPushSet;

    public FRIEND_INFO()
    {

    }

    public FRIEND_INFO(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// The nickname comes first after the base here, unlike the request record, where it comes
    /// last. The two layouts are not interchangeable.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        base.ByteToClass(data, ref bytePosition);
        aNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
        sMaxCharacterLev = TG.ByteToshort(data, ref bytePosition);
        nRankScore = TG.ByteToint(data, ref bytePosition);
        cidPartnerGuardian = TG.ByteToCLASS_ID(data, ref bytePosition);
        sPartnerGuardianLev = TG.ByteToshort(data, ref bytePosition);
        sPartnerGuardianSkillLev = TG.ByteToshort(data, ref bytePosition);
        sPartnerGuardianAwakeLev = TG.ByteToshort(data, ref bytePosition);
        // The four rune ids are read as a group before the four levels rather than pairwise,
        // matching the grouping in AddMemoryStream.
        cidRune1 = TG.ByteToCLASS_ID(data, ref bytePosition);
        cidRune2 = TG.ByteToCLASS_ID(data, ref bytePosition);
        cidRune3 = TG.ByteToCLASS_ID(data, ref bytePosition);
        cidRune4 = TG.ByteToCLASS_ID(data, ref bytePosition);
        sLevelRune1 = TG.ByteToshort(data, ref bytePosition);
        sLevelRune2 = TG.ByteToshort(data, ref bytePosition);
        sLevelRune3 = TG.ByteToshort(data, ref bytePosition);
        sLevelRune4 = TG.ByteToshort(data, ref bytePosition);
        dtLastGamePlayTime.ByteToClass(data, ref bytePosition);
        // nSNO is an unsigned 8-byte value, written through BitConverter's UInt64 overload.
        nSNO = TG.ByteToQWORD(data, ref bytePosition);
        nPushSet = TG.ByteToint(data, ref bytePosition);

        return bytePosition;
    }

    public override byte[] ToByte()
    {
        return AddMemoryStream(null).ToArray();
    }

    /// <summary>
    /// Writes the base and then every field in ByteToClass order. The nickname takes the fixed
    /// 33-unit span.
    /// </summary>
    public override MemoryStream AddMemoryStream(MemoryStream s)
    {
        if (s == null)
            s = new MemoryStream();
        base.AddMemoryStream(s);

        MsgStruct.AddMemoryStream(s, TG.ToByteFixedSizeUnicodeCharArray(aNickName, 33));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sMaxCharacterLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nRankScore));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidPartnerGuardian));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sPartnerGuardianLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sPartnerGuardianSkillLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sPartnerGuardianAwakeLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidRune1));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidRune2));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidRune3));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidRune4));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sLevelRune1));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sLevelRune2));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sLevelRune3));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sLevelRune4));
        MsgStruct.AddMemoryStream(s, dtLastGamePlayTime.ToByte());
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nSNO));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nPushSet));

        return s;

    }
}

/// <summary>
/// A standalone mail record with ids, type, reward fields, two SYSTEMTIME values and two
/// variable-length strings.
/// </summary>
public class MAIL_INFO
{
    public long eid;
    public short sType;
    public long eidSendUser;
    public long eidReceiveUser;
    /// <summary>
    /// Both times are created up front so ByteToClass can fill them in place.
    /// </summary>
    public SYSTEMTIME dtReceiveItemTime = new SYSTEMTIME();
    public int nRewardType;
    public int cidAttachItem;
    public int nRewardAdditionalInfo;
    public int nIsRead;
    public SYSTEMTIME dtSendTime = new SYSTEMTIME();
    public string strContentsText;
    public string strNickName;

    public MAIL_INFO() { }

    public MAIL_INFO(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// Virtual, so a derived mail type can extend the layout. An override must keep this prefix
    /// order to stay compatible.
    /// </summary>
    public virtual int ByteToClass(byte[] data, ref int bytePosition)
    {
        eid = TG.ByteToENTITY_ID(data, ref bytePosition);
        sType = TG.ByteToshort(data, ref bytePosition);
        eidSendUser = TG.ByteToENTITY_ID(data, ref bytePosition);
        eidReceiveUser = TG.ByteToENTITY_ID(data, ref bytePosition);
        dtReceiveItemTime.ByteToClass(data, ref bytePosition);
        nRewardType = TG.ByteToint(data, ref bytePosition);
        cidAttachItem = TG.ByteToCLASS_ID(data, ref bytePosition);
        nRewardAdditionalInfo = TG.ByteToint(data, ref bytePosition);
        nIsRead = TG.ByteToint(data, ref bytePosition);
        dtSendTime.ByteToClass(data, ref bytePosition);
        // The strings are variable length, so the cursor moves by whatever size each string's
        // encoding reports. Nothing after them has a fixed offset.
        strContentsText = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
        strNickName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
        return bytePosition;
    }

    /// <summary>
    /// Writes the fixed part first and then the two variable strings, mirroring ByteToClass.
    /// </summary>
    public virtual byte[] ToByte()
    {
        MemoryStream s = new MemoryStream();

        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eid));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sType));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidSendUser));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidReceiveUser));
        MsgStruct.AddMemoryStream(s, dtReceiveItemTime.ToByte());
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nRewardType));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(cidAttachItem));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nRewardAdditionalInfo));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nIsRead));
        MsgStruct.AddMemoryStream(s, dtSendTime.ToByte());
        // Each string goes through the variable-size encoder that pairs with the variable-size
        // reader, not the fixed 33-unit one used elsewhere.
        MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(strContentsText));
        MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(strNickName));

        return s.ToArray();
    }
}

/// <summary>
/// A battle log entry after the base fields: enemy id, result, points, five enemy guardian class
/// ids, a fixed-size nickname and a recorded time.
/// </summary>
public class BATTLE_LOG_INFO : DATA_INFO
{
    public long eidEnemyUser;
    public int nIsWin;
    public int nGetPoint;
    public int iEnemyGuardianCid1;
    public int iEnemyGuardianCid2;
    public int iEnemyGuardianCid3;
    public int iEnemyGuardianCid4;
    public int iEnemyGuardianCid5;
    public string strEnemyNickname;
    public SYSTEMTIME timemRecordedTime = new SYSTEMTIME();

    public BATTLE_LOG_INFO()
    {

    }

    public BATTLE_LOG_INFO(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    /// <summary>
    /// Reads the base, then an 8-byte id, two ints, five guardian ids, the 33-unit nickname and the
    /// time, in AddMemoryStream order.
    /// </summary>
    int ByteToClass(byte[] data, ref int bytePosition)
    {
        base.ByteToClass(data, ref bytePosition);
        eidEnemyUser = TG.ByteToENTITY_ID(data, ref bytePosition);
        nIsWin = TG.ByteToint(data, ref bytePosition);
        nGetPoint = TG.ByteToint(data, ref bytePosition);
        iEnemyGuardianCid1 = TG.ByteToint(data, ref bytePosition);
        iEnemyGuardianCid2 = TG.ByteToint(data, ref bytePosition);
        iEnemyGuardianCid3 = TG.ByteToint(data, ref bytePosition);
        iEnemyGuardianCid4 = TG.ByteToint(data, ref bytePosition);
        iEnemyGuardianCid5 = TG.ByteToint(data, ref bytePosition);
        // Uses the same 33-unit fixed span as the writer, so the timestamp after it starts at the
        // expected offset.
        strEnemyNickname = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
        timemRecordedTime.ByteToClass(data, ref bytePosition);

        return bytePosition;
    }

    public override byte[] ToByte()
    {
        return AddMemoryStream(null).ToArray();
    }

    /// <summary>
    /// Appends the base and then the battle fields. The recorded time is copied from its own ToByte
    /// output.
    /// </summary>
    public override MemoryStream AddMemoryStream(MemoryStream s)
    {
        if (s == null)
            s = new MemoryStream();
        base.AddMemoryStream(s);

        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidEnemyUser));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nIsWin));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nGetPoint));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iEnemyGuardianCid1));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iEnemyGuardianCid2));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iEnemyGuardianCid3));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iEnemyGuardianCid4));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(iEnemyGuardianCid5));
        MsgStruct.AddMemoryStream(s, TG.ToByteFixedSizeUnicodeCharArray(strEnemyNickname, 33));
        MsgStruct.AddMemoryStream(s, timemRecordedTime.ToByte());

        return s;
    }
}

/// <summary>
/// A standalone character update: an entity id, level, experience and a 128-byte block, 144 bytes
/// in total.
/// </summary>
public class UPDATE_CHARACTER
{
    public long eid;
    public int nLev;
    public int nExp;
    /// <summary>
    /// Holds 128 bytes. ByteToClass replaces this array with the one returned by the reader.
    /// </summary>
    public byte[] arrayClearInfo = new byte[128];

    public UPDATE_CHARACTER()
    {

    }

    /// <summary>
    /// Reads 8 + 4 + 4 bytes of scalars and then exactly 128 bytes of clear data.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        eid = TG.ByteToENTITY_ID(data, ref bytePosition);
        nLev = TG.ByteToint(data, ref bytePosition);
        nExp = TG.ByteToint(data, ref bytePosition);
        // The length of 128 must match the 128 single bytes that ToByte emits.
        arrayClearInfo = TG.ByteToBYTEArray(data, ref bytePosition, 128);

        return bytePosition;
    }

    /// <summary>
    /// Expects arrayClearInfo to hold at least 128 entries, because the loop indexes entries 0 to
    /// 127.
    /// </summary>
    public byte[] ToByte()
    {
        MemoryStream s = new MemoryStream();

        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eid));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nExp));
        // Each of the 128 entries goes out as a single byte, so this section is 128 bytes on
        // write, matching the 128 single bytes ByteToClass reads back.
        for (int i = 0; i < 128; ++i)
            MsgStruct.AddMemoryStream(s, new byte[] { arrayClearInfo[i] });

        return s.ToArray();
    }
}

/// <summary>
/// A value-type update of 16 bytes: an 8-byte id, two shorts and an int. Because it is a struct,
/// calling ByteToClass on a copy leaves the original unchanged.
/// </summary>
public struct UPDATE_PARTNERGUARDIAN
{
    public long eidPartnerGuardian;
    public short sPartnerGuardianLev;
    public short sPartnerGuardianSkillLev;
    public int nPartnerGuardianExp;

    /// <summary>
    /// Fills this struct's fields in place from the buffer and moves the cursor 16 bytes.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        eidPartnerGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);
        sPartnerGuardianLev = TG.ByteToshort(data, ref bytePosition);
        sPartnerGuardianSkillLev = TG.ByteToshort(data, ref bytePosition);
        nPartnerGuardianExp = TG.ByteToint(data, ref bytePosition);

        return bytePosition;
    }

    /// <summary>
    /// Writes the id, the two shorts and the experience in the same order and widths that
    /// ByteToClass reads.
    /// </summary>
    public byte[] ToByte()
    {
        MemoryStream s = new MemoryStream();

        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(eidPartnerGuardian));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sPartnerGuardianLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(sPartnerGuardianSkillLev));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(nPartnerGuardianExp));

        return s.ToArray();
    }
}
