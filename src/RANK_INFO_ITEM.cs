/*
 * Describes ranking, matchmaking, event and boss-raid records and moves them to and from a flat
 * byte buffer. Each type pairs ByteToClass, which reads fields in a fixed order, advances a by-ref
 * offset and returns the end position, with ToByte, which appends the same fields in the same
 * order to a MemoryStream. RANK_INFO and MATCH_USER_INFO contain other records, so their layout is
 * their children's bytes placed in sequence. Any change to one method must be made in the other as
 * well.
 */
using System.IO;

/// <summary>
/// Two ints; ToByte writes 4 + 4 = 8 bytes, with cid read through the CLASS_ID reader.
/// </summary>
public class RANK_INFO_ITEM
{
    public int cid;                  //ItemID 
    public int nGrade;                  //강화레벨
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        cid = TG.ByteToCLASS_ID(data, ref bytePosition);
        nGrade = TG.ByteToint(data, ref bytePosition);

        return bytePosition;
    }
    public byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(cid));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nGrade));
        return memStream.ToArray();
    }
}
/// <summary>
/// The wire order differs from the declaration order: eidUser, nScore, nScoreWeek, then the
/// nickname slot last.
/// </summary>
public class RANK_INFO_BASE
{
    public long eidUser;             //유저의 eid  
    public string aNickName = string.Empty;          //약10자 이내의 닉네임
    public int nScore;                  //유저의 점수 
    public int nScoreWeek;              //주간 순위 점수
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);
        nScore = TG.ByteToint(data, ref bytePosition);
        nScoreWeek = TG.ByteToint(data, ref bytePosition);
        aNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);

        return bytePosition;
    }
    /// <summary>
    /// Writes 8 + 4 + 4 = 16 bytes before the fixed 33-character nickname slot.
    /// </summary>
    public byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(eidUser));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nScore));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nScoreWeek));
        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteFixedSizeUnicodeCharArray(aNickName, 33));

        return memStream.ToArray();
    }
}
/// <summary>
/// 한명의 유저의 정보정리단위 
/// </summary>
public class RANK_INFO
{
    /// <summary>
    /// Shared by the array size and every loop, so raising it by one adds one RANK_INFO_ITEM to the
    /// layout.
    /// </summary>
    public const int EQUIP_ITEM_MAX_COUNT = 6;
    public int nGameDBIdx;               //서버 DB상의 Index
    public RANK_INFO_BASE infoBase = new RANK_INFO_BASE();

    public int nCharacterType;           //캐릭터 종류 
    public int nCharacterLev;            //캐릭터 종족레벨 
    public RANK_INFO_ITEM[] arrinfoEquipItem = new RANK_INFO_ITEM[EQUIP_ITEM_MAX_COUNT];   //많이 착용한 아이템들도 주고받음
    public GUARDIAN.DEPLOY infoMainGuardian = new GUARDIAN.DEPLOY();
    public GUARDIAN.DEPLOY infoSubGuardian = new GUARDIAN.DEPLOY();
    public GUARDIAN.DEPLOY[] arrinfoDeployMA = new GUARDIAN.DEPLOY[5];   // 몬스터 아레나 전용 4마리+전설1마리 정보,s
    /// <summary>
    /// Fills every array slot up front, because ByteToClass and ToByte call methods on each element
    /// and never create one. Arena deploy entries receive their slot index, 0 to 4.
    /// </summary>
    public RANK_INFO()
    {
        for (int i = 0; i < EQUIP_ITEM_MAX_COUNT; ++i)
        {
            arrinfoEquipItem[i] = new RANK_INFO_ITEM();
        }

        for (int i = 0; i < 5; ++i)
        {
            arrinfoDeployMA[i] = new GUARDIAN.DEPLOY(i);
        }
    }

    /// <summary>
    /// Reads infoBase first even though nGameDBIdx is declared earlier. The nested readers share
    /// bytePosition, so each starts where the previous one stopped.
    /// </summary>
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        infoBase.ByteToClass(data, ref bytePosition);

        nGameDBIdx = TG.ByteToint(data, ref bytePosition);
        nCharacterType = TG.ByteToint(data, ref bytePosition);
        nCharacterLev = TG.ByteToint(data, ref bytePosition);

        for (int i = 0; i < EQUIP_ITEM_MAX_COUNT; ++i)
        {
            arrinfoEquipItem[i].ByteToClass(data, ref bytePosition);
        }
        infoMainGuardian.ByteToClass(data, ref bytePosition);
        infoSubGuardian.ByteToClass(data, ref bytePosition);
        for (int i = 0; i < 5; ++i)
        {
            arrinfoDeployMA[i].ByteToClass(data, ref bytePosition);
        }
        return bytePosition;
    }
    public byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();
        // Base bytes lead, then the three ints, the six equipment items, main and sub guardian,
        // and the five arena slots.
        Server.MsgStruct.AddMemoryStream(memStream, infoBase.ToByte());

        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nGameDBIdx));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nCharacterType));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nCharacterLev));
        for (int i = 0; i < EQUIP_ITEM_MAX_COUNT; ++i)
        {
            Server.MsgStruct.AddMemoryStream(memStream, arrinfoEquipItem[i].ToByte());
        }

        Server.MsgStruct.AddMemoryStream(memStream, infoMainGuardian.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, infoSubGuardian.ToByte());
        for (int i = 0; i < 5; ++i)
        {
            Server.MsgStruct.AddMemoryStream(memStream, arrinfoDeployMA[i].ToByte());
        }

        return memStream.ToArray();
    }
}

public class MATCH_USER_INFO
{
    public string strNickName;
    public long llUid = 0;
    /// <summary>
    /// 64-bit here: read with ByteTo__int64 and written by BitConverter as 8 bytes.
    /// </summary>
    public long nMAPoint = 0;
    public int nMAPointWeek = 0;
    public GUARDIAN.DEPLOY[] aGuardianDeploy = new GUARDIAN.DEPLOY[5];   // 몬스터 아레나 전용 4마리+전설1마리 정보,s

    public MATCH_USER_INFO()
    {
        for (int i = 0; i < 5; ++i)
        {
            aGuardianDeploy[i] = new GUARDIAN.DEPLOY(i);
        }
    }
    /// <summary>
    /// Does not run the parameterless constructor. ByteToClass creates a fresh DEPLOY for each slot
    /// before reading it, so no pre-filled array is needed.
    /// </summary>
    public MATCH_USER_INFO(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }

    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        strNickName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
        llUid = TG.ByteToENTITY_ID(data, ref bytePosition);
        nMAPoint = TG.ByteTo__int64(data, ref bytePosition);
        nMAPointWeek = TG.ByteToint(data, ref bytePosition);
        for (int i = 0; i < 5; ++i)
        {
            // Replaces any existing slot object, so other references to the old deploy entries do
            // not see the newly read data.
            aGuardianDeploy[i] = new GUARDIAN.DEPLOY(i);
            aGuardianDeploy[i].ByteToClass(data, ref bytePosition);
        }
        return bytePosition;
    }
    public byte[] ToByte()
    {
        MemoryStream memStream = new MemoryStream();
        Server.MsgStruct.AddMemoryStream(memStream, TG.ToByteFixedSizeUnicodeCharArray(strNickName, 33));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(llUid));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAPoint));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nMAPointWeek));
        for (int i = 0; i < 5; ++i)
        {
            Server.MsgStruct.AddMemoryStream(memStream, aGuardianDeploy[i].ToByte());
        }

        return memStream.ToArray();
    }
}

/// <summary>
/// Because this is a struct, a read only persists when ByteToClass is called on a variable or array
/// element, not on a copy.
/// </summary>
public struct EVENT_INFO
{
    public SYSTEMTIME timeVaildTime;
    public int nEventType;
    public int nValue1;
    public int nValue2;

    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        // The validity time comes first on the wire, then the three ints.
        timeVaildTime.ByteToClass(data, ref bytePosition);
        nEventType = TG.ByteToint(data, ref bytePosition);
        nValue1 = TG.ByteToint(data, ref bytePosition);
        nValue2 = TG.ByteToint(data, ref bytePosition);
        return bytePosition;
    }
    public byte[] ToByte()
    {
        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
        Server.MsgStruct.AddMemoryStream(memStream, timeVaildTime.ToByte());
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nEventType));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nValue1));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nValue2));
        return memStream.ToArray();
    }
}

/// <summary>
/// Can only be built from a buffer. The constructor reads the record immediately and moves
/// bytePosition past it; ToByte writes 8 + 4 + 4 + 4 = 20 bytes.
/// </summary>
public class BOSS_RAID_HISTORY
{
    public long eidAttacker;
    public int nDamagePoint;
    public int nNowHP;
    /// <summary>
    /// The 0 initializer is always overwritten, since the only constructor reads isComplete.
    /// </summary>
    public int isComplete = 0;

    public BOSS_RAID_HISTORY(byte[] data, ref int bytePosition)
    {
        ByteToClass(data, ref bytePosition);
    }
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        eidAttacker = TG.ByteToENTITY_ID(data, ref bytePosition);
        nDamagePoint = TG.ByteToint(data, ref bytePosition);
        nNowHP = TG.ByteToint(data, ref bytePosition);
        isComplete = TG.ByteToint(data, ref bytePosition);

        return bytePosition;
    }
    public byte[] ToByte()
    {
        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(eidAttacker));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nDamagePoint));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(nNowHP));
        Server.MsgStruct.AddMemoryStream(memStream, System.BitConverter.GetBytes(isComplete));
        return memStream.ToArray();
    }
}
