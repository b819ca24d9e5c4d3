/*
 * Converts game messages to and from byte arrays. Each message class adds its fields to a
 * MemoryStream after its base class's fields. ToByte then hands the stream to SetLength, which
 * passes the stream's total length to be written at position 0. ByteToClass reads the same fields
 * back in the same order, base first, so the write order and the read order must stay in step.
 * SMESSAGE_HEAD carries the length and the command, SMESSAGE_REQUEST adds a running counter, a
 * user id and a creation time, and the two in-game requests append movement or skill data after
 * those.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;

#region 클라이언트 구조체 프로토콜
[Serializable]
public class SMESSAGE_HEAD
{
	// 메시지의 Byte 크기.
	public uint messageLength;
	// 명령어.
	public Definition.Protocol command;

    #region 생성자
    public SMESSAGE_HEAD(ref byte[] data)
    {
        int Pos = 0;
        ByteToClass(data, ref Pos);
    }
    public SMESSAGE_HEAD(Definition.Protocol commend)
    {
        command = commend;
    }
    public SMESSAGE_HEAD()
    {
        command = Definition.Protocol.NULL_REQUEST;
    }
    #endregion 생성자

    /// <summary>
    /// Shared instance used by GetStaticByte, so header-only messages don't need a new object; its
    /// command keeps whatever the last call set.
    /// </summary>
    private static SMESSAGE_HEAD sHead = new SMESSAGE_HEAD();
    public int ByteToClass(byte[] data, ref int bytePosition)
    {
        // Read order mirrors GetMemoryStream: the length first, then the command.
        messageLength = TG.ByteToUInt32(data, ref bytePosition);
        command = TG.ByteToCommand(ref data, ref bytePosition);

        return bytePosition;
    }

    /// <summary>
    /// The messageLength field only reserves the first four bytes here; SetLength fills them from
    /// the stream length and never updates the field itself.
    /// </summary>
    protected System.IO.MemoryStream GetMemoryStream()
    {
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        
        TG.AddMemoryStream(result, BitConverter.GetBytes(messageLength));
        // The command is cast to ushort, which gives 2 bytes; any protocol value above 65535 would
        // be cut down by the cast.
        TG.AddMemoryStream(result, BitConverter.GetBytes((ushort)command));
        
        return result;
    }

    /// <summary>
    /// Derived classes hide GetMemoryStream rather than override it, so each one overrides ToByte
    /// to make the call bind to its own GetMemoryStream; without that override, only the base
    /// fields would be serialized.
    /// </summary>
    public virtual byte[] ToByte()
    {
        return SetLength(GetMemoryStream()).ToArray(); 
    }
	
	/// <summary>
	/// A null stream becomes an empty one with length 0. The length counts every byte already in
	/// the stream, including the four reserved for the length itself; for a bare header (4-byte
	/// length plus 2-byte command) it is 6.
	/// </summary>
	protected System.IO.MemoryStream SetLength(System.IO.MemoryStream result)
	{
		// Memory Setting
        if(result == null)
        {
            result = new System.IO.MemoryStream();
        }

		byte[] tempByte = new byte[4];
		
		// 메시지의 Byte 크기
		uint messageByteSize = (uint)result.Length;
		// 메시지의 Byte 크기 : [0] ~ [3]
		tempByte = BitConverter.GetBytes(messageByteSize);
		// Position moves to 0 so the length lands in the reserved bytes, then moves back to the
		// end so that later writes append.
		result.Position = 0;
		TG.AddMemoryStream(result, tempByte);
        result.Position = result.Length;


		return result;
	}

    public static byte[] GetStaticByte(Definition.Protocol _command)
    {
        sHead.command = _command;
        return sHead.ToByte();
    }
}

// 양방향 헤드.
public class SMESSAGE_REQUEST : SMESSAGE_HEAD
{
    public int counter;          // RetryRequest에 사용되는 변수.(애매)
    public long userUID;         // 사용자 고유 인덱스
    public long requestTime;			  // 서버에 메시지 보낸 Time

    /// <summary>
    /// One counter shared by every request; each new instance and each GetStaticByte call takes the
    /// next value.
    /// </summary>
    private static int s_counter = 0;

    #region 생성자
    /// <summary>
    /// Counter, user id and stage time are stamped when the object is built, not when ToByte runs.
    /// </summary>
    public SMESSAGE_REQUEST()
    {
        this.counter = s_counter++;
        this.userUID = GHGlobal.UserUID;
        this.requestTime = GHGlobal.GetStageTimeTicks();

    }
    /// <summary>
    /// The implicit header constructor sets the command to NULL_REQUEST first; ByteToClass then
    /// overwrites it with the parsed value.
    /// </summary>
    public SMESSAGE_REQUEST(ref byte[] data)
    {
        int Pos = 0;
        ByteToClass(data, ref Pos);
    }
    #endregion 생성자

    private static SMESSAGE_REQUEST sHead = new SMESSAGE_REQUEST();
    protected int ByteToClass(byte[] data, ref int bytePosition)
    {
        base.ByteToClass(data, ref bytePosition);
        counter = TG.ByteToint(data, ref bytePosition);
        userUID = TG.ByteToInt64(data, ref bytePosition);
        requestTime = TG.ByteToInt64(data, ref bytePosition);

        return bytePosition;
    }

    /// <summary>
    /// Passes counter (4 bytes), userUID and requestTime (8 bytes each) after the header's 6, for
    /// 26 bytes in a bare request.
    /// </summary>
    protected System.IO.MemoryStream GetMemoryStream()
    {
        System.IO.MemoryStream result = base.GetMemoryStream();

        TG.AddMemoryStream(result, BitConverter.GetBytes(counter));
        TG.AddMemoryStream(result, BitConverter.GetBytes(userUID));
        TG.AddMemoryStream(result, BitConverter.GetBytes(requestTime));
        
        return result;
    }
    public override byte[] ToByte()
    {
        return SetLength(GetMemoryStream()).ToArray();
    }
    
    /// <summary>
    /// Restamps counter, user id and time on the shared instance, so each call looks like a freshly
    /// built request.
    /// </summary>
    public static byte[] GetStaticByte(Definition.Protocol _command)
    {
        sHead.command = _command;
        sHead.counter = s_counter++;
        sHead.userUID = GHGlobal.UserUID;
        sHead.requestTime = GHGlobal.GetStageTimeTicks();
        return sHead.ToByte();
    }
}
#endregion 클라이언트 구조체

#region 인게임
/// <summary>
/// w.z 이동방향 노티파이
/// </summary>
public class REQUEST_NOTIFY_CHANGE_MOVING : SMESSAGE_REQUEST
{
    public MessageVector3 pos;				// 이동 위치
    public MessageVector2 dir;				// 이동 방향
    public long hunterEid;              // 인파이트 몬스터가 쫒고 있는 캐릭터 ID

    /// <summary>
    /// Only the command is set; pos and dir stay null and must be assigned before ToByte, because
    /// GetMemoryStream calls methods on them.
    /// </summary>
    public REQUEST_NOTIFY_CHANGE_MOVING()
    {
        this.command = Definition.Protocol.CGNETMESSAGE_NOTIFY_CHANGE_MOVING;
    }

    /// <summary>
    /// The implicit SMESSAGE_REQUEST constructor runs first and advances s_counter; the parsed
    /// counter, userUID and requestTime then overwrite what it stamped.
    /// </summary>
    public REQUEST_NOTIFY_CHANGE_MOVING(byte[] data)
    {
        int Pos = 0;

        ByteToClass(data, ref Pos);
    }

    /// <summary>
    /// The fields are read in the same order GetMemoryStream writes them: the request fields, then
    /// position, direction and the chased entity id.
    /// </summary>
    protected int ByteToClass(byte[] data, ref int bytePosition)
    {
        base.ByteToClass(data, ref bytePosition);

        pos = new MessageVector3(data, ref bytePosition);
        dir = new MessageVector2(data, ref bytePosition);
        hunterEid = TG.ByteToENTITY_ID(data, ref bytePosition);

        return bytePosition;
    }

    protected System.IO.MemoryStream GetMemoryStream()
    {
        System.IO.MemoryStream result = base.GetMemoryStream();

        pos.AddMemoryStream(result);
        dir.AddMemoryStream(result);
        TG.AddMemoryStream(result, BitConverter.GetBytes(hunterEid));

        return result;
    }

    public override byte[] ToByte()
    {
        return SetLength(GetMemoryStream()).ToArray(); ;
    }
}
// EXECUTE_ACTION.w.v 스킬 사용 노티파이
public class REQUEST_NOTIFY_EXCUTE_ACTION : SMESSAGE_REQUEST
{
    public ActorType actorType;			// 플레이어인지 몬스터인지
    public long actorEid;				// 몬스터 EID 또는 플레이어 UID
    public int skillID;					// 사용할 스킬 ID
    public MessageVector3 position;		// 캐릭터 조작의 경우 최초 사용 위치 보정
    public MessageVector3 forward;		// 캐릭터가 바라보는 방향 보정
    public int targetID;                // 타케팅 몬스터(0일 경우에는 자유시전)
    public int randomSeed;              // 기능 보류

    public REQUEST_NOTIFY_EXCUTE_ACTION()
    {
        this.command = Definition.Protocol.CGNETMESSAGE_NOTIFY_EXCUTE_ACTION;
    }

    public REQUEST_NOTIFY_EXCUTE_ACTION(byte[] data)
    {
        int Pos = 0;
        ByteToClass(data, ref Pos);
    }

    /// <summary>
    /// actorType travels as a 4-byte int and is cast back to the enum on read; these reads must
    /// keep the order GetMemoryStream uses.
    /// </summary>
    protected int ByteToClass(byte[] data, ref int bytePosition)
    {
        base.ByteToClass(data, ref bytePosition);

        actorType = (ActorType)TG.ByteToint(data, ref bytePosition);
        actorEid = TG.ByteToENTITY_ID(data, ref bytePosition);
        skillID = TG.ByteToint(data, ref bytePosition);
        position = new MessageVector3(data, ref bytePosition);
        forward = new MessageVector3(data, ref bytePosition);
        targetID = TG.ByteToint(data, ref bytePosition);
        randomSeed = TG.ByteToint(data, ref bytePosition);
        return bytePosition;
    }

    protected System.IO.MemoryStream GetMemoryStream()
    {
        System.IO.MemoryStream result = base.GetMemoryStream();

        TG.AddMemoryStream(result, BitConverter.GetBytes((Int32)actorType));
        TG.AddMemoryStream(result, BitConverter.GetBytes(actorEid));
        TG.AddMemoryStream(result, BitConverter.GetBytes(skillID));

        position.AddMemoryStream(result);
        forward.AddMemoryStream(result);

        TG.AddMemoryStream(result, BitConverter.GetBytes(targetID));
        TG.AddMemoryStream(result, BitConverter.GetBytes(randomSeed));

        return result;
    }

    public override byte[] ToByte()
    {
        return SetLength(GetMemoryStream()).ToArray(); ;
    }
}
#endregion

#region Special 해킹 data
/// <summary>
/// No header and no length prefix: the bytes are kind, networkID, then whatever MonsterAttackOption
/// writes for the given MonsterFSM.
/// </summary>
public class EventMonsterAttacked         // int Data는 MonsterAttackOption만 추가
{
    public int kind;
    public long networkID;
    public MonsterAttackOption monsterAttackOption;

    public EventMonsterAttacked(int _kind, long _networkID, MonsterAttackOption _monsterAttackOption)
    {
        kind = _kind;
        networkID = _networkID;
        monsterAttackOption = _monsterAttackOption;
    }
    public EventMonsterAttacked(byte[] data, MonsterFSM monsterFSM)
    {
        int nIndex = 0;
        ByteToClass(data, ref nIndex, monsterFSM);
    }

    private System.IO.MemoryStream GetMemoryStream(MonsterFSM monsterFSM)
    {
        System.IO.MemoryStream result = new System.IO.MemoryStream();

        TG.AddMemoryStream(result, BitConverter.GetBytes(kind));
        TG.AddMemoryStream(result, BitConverter.GetBytes(networkID));
        // A missing option is replaced by a default one, which stays on this object after
        // serializing.
        if(monsterAttackOption == null)
        {
            monsterAttackOption = new MonsterAttackOption();
        }
        TG.AddMemoryStream(result, monsterAttackOption.ToByte(monsterFSM));

        return result;
    }

    public byte[] ToByte(MonsterFSM monsterFSM)
    {
        return GetMemoryStream(monsterFSM).ToArray();
    }

    public int ByteToClass(byte[] byteData, ref int bytePosition, MonsterFSM monsterFSM)
    {
        kind = TG.ByteToint(byteData, ref bytePosition);
        networkID = TG.ByteToInt64(byteData, ref bytePosition);
        // An existing option is refilled in place; otherwise a new one is built from the bytes.
        if (monsterAttackOption == null)
        {
            monsterAttackOption = new MonsterAttackOption(byteData, ref bytePosition, monsterFSM);
        }
        else
        {
            monsterAttackOption.ByteToClass(byteData, ref bytePosition, monsterFSM);
        }
        return bytePosition;
    }
}

public class EventFsmChange : IByteConvertable
{
    public int nextFsm;
    public MessageVector3 pos;
    public int attackIndex = -1;          // 추가 (dead일 때(attackIndex >= 0)만 보냄), 악용 가능성 있으므로, attackIndex>=0 일 때 pos 무시

    public EventFsmChange(int _nextFsm, MessageVector3 _pos, int _attackIndex = -1)
    {
        nextFsm = _nextFsm;
        pos = _pos;
        attackIndex = _attackIndex;
    }
    /// <summary>
    /// The local pos hides the field, so the field is still null and ByteToClass builds a new
    /// MessageVector3; attackIndex holds its initializer's -1 until the read overwrites it.
    /// </summary>
    public EventFsmChange(byte[] data)
    {
        int pos = 0;
        ByteToClass(data, ref pos);
    }

    /// <summary>
    /// A null stream is replaced with a new one, which is how ToByte calls this; the layout is
    /// nextFsm, then the position, then attackIndex.
    /// </summary>
    public MemoryStream AddMemoryStream(MemoryStream s)
    {
        if (s == null)
            s = new MemoryStream();

        TG.AddMemoryStream(s, BitConverter.GetBytes(nextFsm));
        // A null position becomes a default vector, so position bytes are written in every case.
        if(pos == null)
        {
            pos = new MessageVector3();
        }
        TG.AddMemoryStream(s, pos.ToByte());
        TG.AddMemoryStream(s, BitConverter.GetBytes(attackIndex));

        return s;
    }

    public byte[] ToByte()
    {
        return AddMemoryStream(null).ToArray();
    }

    public int ByteToClass(byte[] byteData, ref int bytePosition)
    {
        nextFsm = TG.ByteToint(byteData, ref bytePosition);
        if(pos == null)
        {
            pos = new MessageVector3(byteData, ref bytePosition);
        }
        else
        {
            pos.ByteToClass(byteData, ref bytePosition);
        }

        attackIndex = TG.ByteToint(byteData, ref bytePosition);
        return bytePosition;
    }
}
#endregion
