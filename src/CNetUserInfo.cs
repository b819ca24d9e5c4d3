/*
 * Network copies of a user and their character that are read from and written to byte buffers.
 * CNetUserInfo reads its own fields, then builds a _CNetUserCharacter from the same buffer
 * position, then lists of items, guardians and runes; AddMemoryStream writes them in the same
 * order, so the two must change together. userState, player and the offline flag are never written
 * or read, so they hold local state only. The character's skill-grade map is built on first use
 * from the raw grade bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Server;
using Client;

public class _CNetUserCharacter
{
    public Int64 eid;
    public Int32 nClassType;                // enum ClassType;
    public Int32 nLev;
    /// <summary>
    /// Written raw with no length prefix while the reader takes exactly 20 bytes, so this array
    /// must stay 20 long or every later field in the buffer shifts.
    /// </summary>
    public Byte[] byteSkillGrade = new Byte[20]; 	// from stCharacter
    private Dictionary<Int32, Byte> skillGradeMap;

    public _CNetUserCharacter()
    {
    }

    public _CNetUserCharacter( Byte[] data, ref Int32 bytePosition )
    {
        ByteToClass( data, ref bytePosition );
    }

    /// <summary>
    /// Built once from byteSkillGrade and nClassType on first read and then cached; because
    /// CNetUserInfo.ByteToClass makes a new character object, a fresh read also gets a fresh map.
    /// </summary>
    public Dictionary<Int32, Byte> SkillGradeMap
    {
        get
        {
            if (skillGradeMap == null)
            {
                skillGradeMap = ClassAttribute.InitSkillGradeMap(byteSkillGrade, (ClassType)nClassType);
            }
            return skillGradeMap;
        }
    }

    private Int32 ByteToClass( Byte[] data, ref Int32 bytePosition )
    {
        eid = TG.ByteToENTITY_ID( data, ref bytePosition );
        nClassType = TG.ByteToint( data, ref bytePosition );                           // 4
        nLev = TG.ByteToint( data, ref bytePosition );                                 // 4
        byteSkillGrade = TG.ByteToBYTEArray( data, ref bytePosition, 20 );
        return bytePosition;
    }

    public Byte[] ToByte()
    {
        MemoryStream s = new MemoryStream();
        MsgStruct.AddMemoryStream( s, BitConverter.GetBytes( eid ));
        MsgStruct.AddMemoryStream( s, BitConverter.GetBytes( nClassType));
        MsgStruct.AddMemoryStream( s, BitConverter.GetBytes( nLev));
        MsgStruct.AddMemoryStream( s, byteSkillGrade);
        return s.ToArray();
    }
}

public class CNetUserInfo : IByteConvertable
{
    public PartyPlayManager.UserState userState;
    public Player player;

    private bool isOfflineUser = false;

    public Int64 uid;
    public String strNickName;
    public String strCountryCode;
    public _CNetUserCharacter character = new _CNetUserCharacter();
    public Int32 region;

    public List<DATA_ITEM_INFO> items = new  List<DATA_ITEM_INFO>();
    public List<DATA_GUARDIAN_INFO> guardians = new  List<DATA_GUARDIAN_INFO>();
    public List<DATA_RUNE_INFO> runes = new  List<DATA_RUNE_INFO>();

    public CNetUserInfo()
    {
    }
    public CNetUserInfo( Byte[] data, ref Int32 bytePosition )
    {
        ByteToClass( data, ref bytePosition );
    }

    public bool IsOfflineUser
    {
        set
        {
            isOfflineUser = value;
        }
        get
        {
            return isOfflineUser;
        }
    }
    
    /// <summary>
    /// Strings are read with a variable size, so the position of every later field depends on their
    /// lengths; the value returned is the position after the rune list.
    /// </summary>
    public Int32 ByteToClass( Byte[] data, ref Int32 bytePosition )
    {
        uid					= TG.ByteToENTITY_ID( data, ref bytePosition );
        strNickName			= TG.ByteToVariableSizeUnicodeString( data, ref bytePosition );
        strCountryCode      = TG.ByteToVariableSizeUnicodeString( data, ref bytePosition );
        region              = TG.ByteToint(data, ref bytePosition);

        // 캐릭터 정보.
        character = new _CNetUserCharacter( data, ref bytePosition );

        // 아이템.
        items		        = TG.ByteToList< DATA_ITEM_INFO >( data, ref bytePosition );

        guardians           = TG.ByteToList< DATA_GUARDIAN_INFO >(data, ref bytePosition);
        runes               = TG.ByteToList<DATA_RUNE_INFO>(data, ref bytePosition);

        return bytePosition;
    }

    public Byte[] ToByte()
    {
        return AddMemoryStream(null).ToArray();
    }

    /// <summary>
    /// Appends to the caller's stream when one is given, so this record can follow others in one
    /// buffer; ToByte passes null to get a stream of its own.
    /// </summary>
    public MemoryStream AddMemoryStream( MemoryStream s)
    {
        if (s == null)
        {
            s = new MemoryStream();
        }

        MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(uid) );
        MsgStruct.AddMemoryStream( s, TG.ToByteVariableSizeUnicodeCharArray( strNickName ));
        MsgStruct.AddMemoryStream(s, TG.ToByteVariableSizeUnicodeCharArray(strCountryCode));
        MsgStruct.AddMemoryStream(s, BitConverter.GetBytes(region));

        MsgStruct.AddMemoryStream( s, character.ToByte() );

        TG.AddMemoryStream< DATA_ITEM_INFO >( s, items );

        TG.AddMemoryStream(s, guardians);
        TG.AddMemoryStream(s, runes);

                return s;
    }

    public override string ToString()
    {
        return string.Format( "uid : {0}, nickname : {1}, items : {2}, guardians : {3}, runes : {4}, CountryCode : {5}", 
            uid, strNickName, items.Count, guardians.Count, runes.Count, strCountryCode );
    }

    /// <summary>
    /// Returns the first guardian whose IsMainAttacker is 1, or the list type's default when none
    /// is flagged.
    /// </summary>
    public DATA_GUARDIAN_INFO FindAttackGuardian()
    {
        return guardians.Find( p => p.IsMainAttacker == 1 ); ;
    }
    
}
