/*
 * Defines guild and guild-war records that are filled from a byte buffer and, in several cases,
 * written back to bytes. Each record's ByteToClass reads its fields in a fixed order and threads
 * one ref bytePosition cursor through every read, then returns it, so callers can decode records
 * back to back from one buffer. Nested entries such as GUARDIAN.DEPLOY are handed that same
 * cursor. Where a record has ToByte, it fills a MemoryStream in the same field order that
 * ByteToClass reads, so the two must change together. DATA_GUILD_INFO also carries mutable
 * membership state, in which the nState setter can change nClass, and the GUILD constants fix
 * string widths and state codes.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

using System;

/// <summary>
/// 길드 정보
/// </summary>
public class DATA_GUILD_INFO
{
	/// <summary>
	/// Backing store for nState. In this class it is assigned only through the property setter, so
	/// the rule that state 2 zeroes nClass is applied on every change.
	/// </summary>
	private int	m_nState;
	public long eidGuild;
	public string strGuildName;

	/// <summary>
	/// Guild rank code. Reset sets 1, SetState_GuildCreate sets 10, a join request sets 0, and
	/// assigning nState 2 forces it to 0.
	/// </summary>
	public int nClass;
	public int nLevel;
	public SYSTEMTIME	timeAttendance;	/*{길드가입일시 }*/
	public SYSTEMTIME	timeLastUnjoin;	/*{마지막 탈퇴일시 }*/

	/// <summary>
	/// Four timestamps that Reset and SetState_GuildCreate replace with new SYSTEMTIME values. They
	/// are serialized after timeLastUnjoin in the order H_Atk, H_HP, G_Atk, G_HP.
	/// </summary>
	public SYSTEMTIME time_H_Atk;
	public SYSTEMTIME time_H_HP;
	public SYSTEMTIME time_G_Atk;
	public SYSTEMTIME time_G_HP;

	/// <summary>
	/// Leaves every field at its default until Reset, a SetState method or ByteToClass assigns it.
	/// </summary>
	public DATA_GUILD_INFO()
	{
	}

	/// <summary>
	/// Setting 2 (GUILD_STATE_JOIN_REQUEST) zeroes nClass as a side effect, and other values leave
	/// nClass alone. For example, assigning 2 while nClass is 10 leaves nClass at 0, and a later
	/// assignment of 1 does not bring back the 10.
	/// </summary>
	public int nState
	{
		get{ return m_nState; }
		set{ 
			m_nState =value;

			if( nState == 2)
			{
				nClass = 0;
			}
		}
	}

	/// <summary>
	/// Returns the record to the no-guild state. nClass is set to 1 before nState is set to 0, and
	/// 0 does not trigger the clearing rule, so nClass ends at 1 rather than 0.
	/// </summary>
	public void Reset()
	{
		nClass = 1;
		nState = GUILD.GUILD_STATE_TYPE.GUILD_STATE_NOT_JOIN;
		eidGuild = 0;
		strGuildName = string.Empty;
		nLevel = 0;
		timeAttendance = new SYSTEMTIME();
		timeLastUnjoin = new SYSTEMTIME();
		
		time_H_Atk = new SYSTEMTIME();
		time_H_HP = new SYSTEMTIME();
		time_G_Atk = new SYSTEMTIME();
		time_G_HP = new SYSTEMTIME();

	}

	/// <summary>
	/// Fills the record for a newly founded guild: state 1, class 10, level 1 and fresh buff
	/// timestamps. timeAttendance and timeLastUnjoin keep whatever values they held before.
	/// </summary>
	public void SetState_GuildCreate(string guildName, long guildUID)
	{
		nState = GUILD.GUILD_STATE_TYPE.GUILD_STATE_CREATER;
		strGuildName = guildName;
		eidGuild = guildUID;
		nClass = 10;
		nLevel = 1;

		time_G_Atk = new SYSTEMTIME();
		time_G_HP = new SYSTEMTIME();
		time_H_Atk = new SYSTEMTIME();
		time_H_HP = new SYSTEMTIME();
	}

	/// <summary>
	/// Marks a pending join request. Assigning state 2 already zeroes nClass through the property,
	/// and the explicit nClass = 0 gives the same result. Neither timestamp field nor the four buff
	/// times are touched.
	/// </summary>
	public void SetState_GuildRequest(string guildName, long guildUID)
	{
		nState = GUILD.GUILD_STATE_TYPE.GUILD_STATE_JOIN_REQUEST;
		strGuildName = guildName;
		eidGuild = guildUID;
		nClass = 0;
		nLevel = 1;
	}
	
	/// <summary>
	/// Decodes in this order: nState, eidGuild, nClass, the name, nLevel, then six SYSTEMTIME
	/// values. It returns the cursor as it stands after the last read. Because nState is read
	/// before nClass, a wire state of 2 zeroes nClass only briefly, and the nClass value read next
	/// replaces it.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		nState = TG.ByteToint(data, ref bytePosition);
		eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);

		nClass = TG.ByteToint(data, ref bytePosition);
		// Reads the name as a fixed-size char array, matching the fixed-size encoder in ToByte.
		strGuildName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, GUILD.CHAR_GUILDNAME_NOT_NULL_SIZE);
		nLevel = TG.ByteToint(data, ref bytePosition);
		timeAttendance.ByteToClass(data, ref bytePosition);
		timeLastUnjoin.ByteToClass(data, ref bytePosition);
		
		time_H_Atk.ByteToClass(data, ref bytePosition);
		time_H_HP.ByteToClass(data, ref bytePosition);
		time_G_Atk.ByteToClass(data, ref bytePosition);
		time_G_HP.ByteToClass(data, ref bytePosition);

		return bytePosition;
	}

	/// <summary>
	/// Writes the fields in exactly ByteToClass's order. BitConverter.GetBytes yields 4 bytes for
	/// each int and 8 for eidGuild, in the platform's byte order.
	/// </summary>
	public byte[] ToByte()
	{
		System.IO.MemoryStream output = new System.IO.MemoryStream();
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nState));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(eidGuild));

		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nClass));
		Server.MsgStruct.AddMemoryStream(output, TG.ToByteFixedSizeUnicodeCharArray(strGuildName, GUILD.CHAR_GUILDNAME_NOT_NULL_SIZE));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nLevel));
		Server.MsgStruct.AddMemoryStream(output, timeAttendance.ToByte());
		Server.MsgStruct.AddMemoryStream(output, timeLastUnjoin.ToByte());
		
		Server.MsgStruct.AddMemoryStream(output, time_H_Atk.ToByte());
		Server.MsgStruct.AddMemoryStream(output, time_H_HP.ToByte());
		Server.MsgStruct.AddMemoryStream(output, time_G_Atk.ToByte());
		Server.MsgStruct.AddMemoryStream(output, time_G_HP.ToByte());
		
		return output.ToArray();
	}
	
};

/// <summary>
/// 길드 기본 정보
/// </summary>
public class FINDED_GUILD_INFO
{
	public long   eidGuild			/*{길드 UID }*/;
	public string strGuildName		/*{길드이름 }*/;
	public string strMasterNickname	/*{길드장의 닉네임 }*/;
	public int nGuildLev			/*{길드레벨 }*/;
	public int nNowMemberCount		/*{현재 멤버 수 }*/;
	public int nGuildTotalPoint		/*{길드포인트 }*/;

	public FINDED_GUILD_INFO(){ }
	/// <summary>
	/// Decodes at once from the buffer. The caller's cursor is passed by ref, so the caller sees
	/// the position left after this record.
	/// </summary>
	public FINDED_GUILD_INFO(byte[] data, ref int bytePosition)
	{ 
		ByteToClass(data,ref bytePosition);
	}

	/// <summary>
	/// Recomputed on every read from GlobalData's guild attribute table, indexed by nGuildLev. It
	/// therefore follows whatever level was last decoded and needs an entry for that level in the
	/// table.
	/// </summary>
	public int nMaxMemberCount
	{
		get
		{			
			return GlobalData.instance.guildAttributeMap[ nGuildLev ].PeopleAmount;
		}
	}
	
	/// <summary>
	/// Unlike DATA_GUILD_INFO, both names use the variable-size string reader. The byte length of
	/// this record therefore depends on the lengths of the names.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
		strGuildName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
		strMasterNickname = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
		nGuildLev = TG.ByteToint(data, ref bytePosition);
		nNowMemberCount = TG.ByteToint(data, ref bytePosition);
		nGuildTotalPoint = TG.ByteToint(data, ref bytePosition);

		return bytePosition;
	}

	/// <summary>
	/// Writes the fields in the same order ByteToClass reads them, using the variable-size string
	/// writer for both names.
	/// </summary>
	public byte[] ToByte()
	{
		System.IO.MemoryStream output = new System.IO.MemoryStream();
		
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(eidGuild));
		Server.MsgStruct.AddMemoryStream(output, TG.ToByteVariableSizeUnicodeCharArray(strGuildName));
		Server.MsgStruct.AddMemoryStream(output, TG.ToByteVariableSizeUnicodeCharArray(strMasterNickname));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nGuildLev));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nNowMemberCount));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nGuildTotalPoint));
		
		return output.ToArray();
	}
};

/// <summary>
/// 길드원
/// </summary>
public class GUILD_MEMBER_INFO
{
//	eidUser 길드원 UID
//	class 길드 클래스
//	경~행이면 길드원 정보를 표시해준다., 부관 이상은 연결 제거 날리는 버튼 활성화 길드장은 부관임명버튼을 활성화
//	닉네임
//	최근 로그인 일시, 연결 제거시에는 최신으로 업데이트 된 이 시간을 표시한다.
//	길드원 가입일자
//	guardian 정보들은 길드원 리스트 보여줄때 * 길드정보에 nClass 가 0일때는 null
	public long eidUser;
	
	/// <summary>
	/// Forced to 0 when the short record form (leading flag 1) is decoded.
	/// </summary>
	public int nGuildMemberClass;				/* {길드에서의 직위 }*/
	public string strNickname;		/*{ 닉네임 }*/
	public SYSTEMTIME timeRecentLoginDateTime;	/*{ 최근 로그인 시간 }*/
	public SYSTEMTIME timeAttendance;			/*{ 길드참여 날짜 }*/

	/// <summary>
	/// The guardian summary fields are present in both record forms.
	/// </summary>
	public int nGuardianID;
	public int nGuardianLev;
	public int nGuardianSkillLev;
	public int nGuardianAwakeLev;
	/// <summary>
	/// Fields from nPoint through eidUseCampGuardian are filled only by the full record form
	/// (leading flag 0). They keep their prior values otherwise.
	/// </summary>
	public int nPoint;
	public int nGuildWarTotalScore;
	public int nIsGuildWarAttend;//int 참가여부
	public int nIsGuildWarDefence;//int 방어참가여부
	public SYSTEMTIME nGuildWarDefenceStartTime;
	public string strGuildWarAttack1Name;
	public int nGuildWarAttackScore1;
	public string strGuildWarAttack2Name;
	public int nGuildWarAttackScore2;
	public int nGuildWarDefenceCount;
	public int nGuildWarDefenceScore;
	/// <summary>
	/// Bit set of the guild-war cards already used, tested by IsUseCard.
	/// </summary>
	public int nGuildWarUseCard_bit;
	public long eidUseCampGuardian;	//첫번째 공격에 사용한 바라기

	/// <summary>
	/// There is no parameterless constructor, so instances of this class come only from decoding a
	/// buffer.
	/// </summary>
	public GUILD_MEMBER_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data,ref bytePosition);
	}
	
	/// <summary>
	/// Starts with an int flag that chooses the layout. Flag 0 is the full member record. Flag 1 is
	/// a shorter record with no class field on the wire and no point or guild-war fields. Any other
	/// flag reads nothing more: every field stays as it was, and the returned cursor sits just past
	/// the flag.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		int nZeroCheck = TG.ByteToint(data, ref bytePosition);

		if (nZeroCheck == 0)
		{
			// In the full form, eidUser is followed by the class and then the nickname. In the
			// short form below, the class is not on the wire at all.
			eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);

			nGuildMemberClass = TG.ByteToint(data, ref bytePosition);
			strNickname = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, GUILD.CHAR_NAME_NOT_NULL_SIZE);
			timeRecentLoginDateTime.ByteToClass(data, ref bytePosition);
			timeAttendance.ByteToClass(data, ref bytePosition);

			// The guardian ID uses the CLASS_ID reader, while the three guardian levels are read
			// as plain ints.
			nGuardianID = TG.ByteToCLASS_ID(data, ref bytePosition);
			nGuardianLev = TG.ByteToint(data, ref bytePosition);
			nGuardianSkillLev = TG.ByteToint(data, ref bytePosition);
			nGuardianAwakeLev = TG.ByteToint(data, ref bytePosition);
			nPoint = TG.ByteToint(data, ref bytePosition);
			nGuildWarTotalScore = TG.ByteToint(data, ref bytePosition);
			nIsGuildWarAttend = TG.ByteToint(data, ref bytePosition);
			nIsGuildWarDefence = TG.ByteToint(data, ref bytePosition);
			nGuildWarDefenceStartTime.ByteToClass(data, ref bytePosition);
			strGuildWarAttack1Name = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, GUILD.CHAR_NAME_NOT_NULL_SIZE);
			nGuildWarAttackScore1 = TG.ByteToint(data, ref bytePosition);
			strGuildWarAttack2Name = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, GUILD.CHAR_NAME_NOT_NULL_SIZE);
			nGuildWarAttackScore2 = TG.ByteToint(data, ref bytePosition);
			nGuildWarDefenceCount = TG.ByteToint(data, ref bytePosition);
			nGuildWarDefenceScore = TG.ByteToint(data, ref bytePosition);
			nGuildWarUseCard_bit = TG.ByteToint(data, ref bytePosition);
			eidUseCampGuardian = TG.ByteToENTITY_ID(data, ref bytePosition);
		}
		else if (nZeroCheck == 1)
		{
			// The short form carries no class, so it is set to 0 here. The fields from nPoint
			// onward keep whatever they held before this call.
			nGuildMemberClass = 0;
			eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);
			strNickname = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, GUILD.CHAR_NAME_NOT_NULL_SIZE);
			timeRecentLoginDateTime.ByteToClass(data, ref bytePosition);
			timeAttendance.ByteToClass(data, ref bytePosition);
			
			nGuardianID = TG.ByteToCLASS_ID(data, ref bytePosition);
			nGuardianLev = TG.ByteToint(data, ref bytePosition);
			nGuardianSkillLev = TG.ByteToint(data, ref bytePosition);
			nGuardianAwakeLev = TG.ByteToint(data, ref bytePosition);
		}

		return bytePosition;
	}

	/// <summary>
	/// Returns true only when every bit of p_IsCard is also set in nGuildWarUseCard_bit. For
	/// example, with a bit field of 6 (binary 110), a flag value of 4 gives 6 &amp; 4 = 4, which is
	/// true, while a flag value of 1 gives 0, which is false.
	/// </summary>
	public bool IsUseCard(GUILDWAR_USE_CARD p_IsCard)
	{
		return ((nGuildWarUseCard_bit & (int)p_IsCard) == (int)p_IsCard);
	}

	/// <summary>
	/// This and the next two methods are shorthand wrappers over IsUseCard for the three card
	/// flags.
	/// </summary>
	public bool IsFirstCardUse()
	{
		return IsUseCard(GUILDWAR_USE_CARD.GUILDWAR_USE_CARD1);
	}

	public bool IsSecondCardUse()
	{
		return IsUseCard(GUILDWAR_USE_CARD.GUILDWAR_USE_CARD2);
	}

	public bool IsThirdCardUse()
	{
		return IsUseCard(GUILDWAR_USE_CARD.GUILDWAR_USE_CARD3);
	}
};


/// <summary>
/// 길드전 하나의 주프리
/// </summary>
public class GUILDWAR_GUARDIAN
{
	public long eid;	/*{ 주프리 UID(인벤에서의 UID) }*/
	public int cid;		/*{ 데이타에서의 UID }*/
	public int nLev;	/*{ 레벨 }*/
	public int nSkillLev;	/*{ 스킬레벨 }*/
	public int nAwakeLev;	/*{ 각성레벨 }*/
	public int nEquipRuneID1;/*{ 장착된 룬ID }*/
	public int nEquipRuneLev1;/*{ 장착된 룬레벨 }*/
	public int nEquipRuneID2;/*{ 장착된 룬ID }*/
	public int nEquipRuneLev2;/*{ 장착된 룬레벨 }*/
	public int nEquipRuneID3;/*{ 장착된 룬ID }*/
	public int nEquipRuneLev3;/*{ 장착된 룬레벨 }*/
	public int nEquipRuneID4;/*{ 장착된 룬ID }*/
	public int nEquipRuneLev4;/*{ 장착된 룬레벨 }*/
	public long eidUser; //길드원UID
	/// <summary>
	/// Serialized last, after eidUser, in both ByteToClass and ToByte.
	/// </summary>
	public int deployIndex;



	/// <summary>
	/// Produces an all-zero guardian, with every ID, level and rune slot set to 0.
	/// </summary>
	public GUILDWAR_GUARDIAN()
	{ 
		eid = 0;		/*{ 주프리 UID(인벤에서의 UID) }*/
		cid = 0;		/*{ 데이타에서의 UID }*/
		nLev = 0;		/*{ 레벨 }*/
		nSkillLev = 0;	/*{ 스킬 레벨 }*/
		nAwakeLev = 0;	/*{ 각성 레벨 }*/
		nEquipRuneID1 = 0;/*{ 장착된 룬ID }*/
		nEquipRuneLev1 = 0;/*{ 장착된 룬레벨 }*/
		nEquipRuneID2 = 0;/*{ 장착된 룬ID }*/
		nEquipRuneLev2 = 0;/*{ 장착된 룬레벨 }*/
		nEquipRuneID3 = 0;/*{ 장착된 룬ID }*/
		nEquipRuneLev3 = 0;/*{ 장착된 룬레벨 }*/
		nEquipRuneID4 = 0;/*{ 장착된 룬ID }*/
		nEquipRuneLev4 = 0;/*{ 장착된 룬레벨 }*/
		eidUser = 0;
		deployIndex = 0;
	}

	public GUILDWAR_GUARDIAN (byte[] data, ref int bytePosition)
	{
		ByteToClass(data,ref bytePosition);
	}


	/// <summary>
	/// 길드워 시작시에 생성.
	/// </summary>
	/// <param name="guardian">Guardian.</param>
	/// <param name="haveUserID">Have user I.</param>
	/// <param name="deployIndex">Deploy index.</param>
	public GUILDWAR_GUARDIAN(Client.GuardianInfo guardian, long haveUserID, int deployIndex)
	{
		// Each value is stored in this object's own value-type fields. Later changes to the
		// GuardianInfo therefore do not reach this record. lev is cast to int on the way in.
		eid = guardian.itemUID;
		cid = guardian.guardianID;
		nLev = (int)guardian.lev;
		nSkillLev = guardian.skillLev;
		nAwakeLev = guardian.awakeLev;
		nEquipRuneID1 = guardian.RuneCid1;
		nEquipRuneLev1 = guardian.RuneLevel1;
		nEquipRuneID2 = guardian.RuneCid2;
		nEquipRuneLev2 = guardian.RuneLevel2;
		nEquipRuneID3 = guardian.RuneCid3;
		nEquipRuneLev3 = guardian.RuneLevel3;
		nEquipRuneID4 = guardian.RuneCid4;
		nEquipRuneLev4 = guardian.RuneLevel4;
		eidUser = haveUserID;
		// The this. prefix is required because the parameter deployIndex shadows the field.
		// Without it the parameter would be assigned to itself and the field would stay 0.
		this.deployIndex = deployIndex;
	}

	/// <summary>
	/// Reads fifteen values in the order ToByte writes them: eid, cid, the level, skill level and
	/// awake level, four rune ID and level pairs, eidUser, then deployIndex.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		eid =  TG.ByteToENTITY_ID(data, ref bytePosition);
		cid =  TG.ByteToCLASS_ID(data, ref bytePosition);
		nLev = TG.ByteToint(data, ref bytePosition);
		nSkillLev = TG.ByteToint(data, ref bytePosition);
		nAwakeLev = TG.ByteToint(data, ref bytePosition);
		nEquipRuneID1 = TG.ByteToint(data, ref bytePosition);
		nEquipRuneLev1 =  TG.ByteToint(data, ref bytePosition);
		nEquipRuneID2 = TG.ByteToint(data, ref bytePosition);
		nEquipRuneLev2 = TG.ByteToint(data, ref bytePosition);
		nEquipRuneID3 = TG.ByteToint(data, ref bytePosition);
		nEquipRuneLev3 = TG.ByteToint(data, ref bytePosition);
		nEquipRuneID4 = TG.ByteToint(data, ref bytePosition);
		nEquipRuneLev4 = TG.ByteToint(data, ref bytePosition);
		eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);
		deployIndex = TG.ByteToint(data, ref bytePosition);

		return bytePosition;
	}
	
	/// <summary>
	/// Produces 8 bytes each for eid and eidUser, plus 4 bytes for each of the thirteen int fields,
	/// 68 bytes in total.
	/// </summary>
	public byte[] ToByte()
	{
		System.IO.MemoryStream output = new System.IO.MemoryStream();
		
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(eid));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(cid));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nLev));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nSkillLev));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nAwakeLev));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nEquipRuneID1));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nEquipRuneLev1));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nEquipRuneID2));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nEquipRuneLev2));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nEquipRuneID3));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nEquipRuneLev3));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nEquipRuneID4));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nEquipRuneLev4));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(eidUser));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(deployIndex));

		return output.ToArray();
	}

	/// <summary>
	/// Builds a multi-line dump with one name = value line per field, in serialization order.
	/// </summary>
	public override string ToString()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.AppendFormat("eid = {0}\n",eid);
		builder.AppendFormat("cid = {0}\n",cid);
		builder.AppendFormat("Lev = {0}\n",nLev);
		builder.AppendFormat("skillLev = {0}\n",nSkillLev);
		builder.AppendFormat("AwakeLev = {0}\n",nAwakeLev);
		builder.AppendFormat("Rune1_ID = {0}\n",nEquipRuneID1);
		builder.AppendFormat("Rune1_Lev = {0}\n",nEquipRuneLev1);
		builder.AppendFormat("Rune2_ID = {0}\n",nEquipRuneID2);
		builder.AppendFormat("Rune2_Lev = {0}\n",nEquipRuneLev2);
		builder.AppendFormat("Rune3_ID = {0}\n",nEquipRuneID3);
		builder.AppendFormat("Rune3_Lev = {0}\n",nEquipRuneLev3);
		builder.AppendFormat("Rune4_ID = {0}\n",nEquipRuneID4);
		builder.AppendFormat("Rune4_Lev = {0}\n",nEquipRuneLev4);
		builder.AppendFormat("eidUser = {0}\n",eidUser);
		builder.AppendFormat("deployIndex = {0}\n",deployIndex);
		return builder.ToString();
	}
};

/// <summary>
/// 길드전 랭킹 정보
/// </summary>
public class GUILDWAR_RANK_INFO
{
//	ELO //float
//	승수 //int
//	패배수 //int
//	무승부수 //int
//	길드명 //TG_NAME
//	마스터명 //TG_NAME
	
	public float ELO;
	public int WinCount;
	public int LoseCount;
	public int DrawCount;
	public string GuildName;
	public string MasterName;

	public GUILDWAR_RANK_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data,ref bytePosition);
	}
	
	/// <summary>
	/// This record is filled only here, with no ToByte. It reads ELO as a float, then three ints,
	/// then two fixed-width names. GuildName's width comes from the literal in the call rather than
	/// GUILD.CHAR_GUILDNAME_NOT_NULL_SIZE, so changing that constant leaves this layout unchanged.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		ELO = TG.ByteTofloat(data, ref bytePosition);
		WinCount = TG.ByteToint(data, ref bytePosition);
		LoseCount = TG.ByteToint(data, ref bytePosition);
		DrawCount = TG.ByteToint(data, ref bytePosition);
		GuildName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, 33);
		MasterName = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, GUILD.CHAR_NAME_NOT_NULL_SIZE);

		return bytePosition;
	}

	/// <summary>
	/// Builds one name = value line per field, in the same order the fields are read.
	/// </summary>
	public override string ToString()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.AppendFormat("ELO = {0}\n", ELO);
		builder.AppendFormat("WinCount = {0}\n", WinCount);
		builder.AppendFormat("LoseCount = {0}\n", LoseCount);
		builder.AppendFormat("DrawCount = {0}\n", DrawCount);
		builder.AppendFormat("GuildName = {0}\n", GuildName);
		builder.AppendFormat("MasterName = {0}\n", MasterName);

		return builder.ToString();
	}
};

/// <summary>
/// 길드전 공격 방어 로그
/// </summary>
public class GUILDWAR_BATTLE_LOG
{
//	eidAttackUser		/*{ TG_NAME 주프리 UID }*/
//	eidAttackGuild		/*{ long 공격 길드 UID}*/
//	atkUserInfo			/*{ 공격 유저 정보 }*/
//	eidDefenceUser		/*{ 방어 { 주프리 UID }*/
//	eidDefenceGuild		/*{ long 방어 길드 UID}*/
//	nRemainTime			/*{ int 잔여시간 (초)}*/
	public long AttackUserUID;
	public long AttackGuildUID;
	public string AttackUserName;
	public long DefenceUserUID;
	public long DefenceGuildUID;
	public string DefenceUserName;

	/// <summary>
	/// Both lists are created with the object and only appended to by ByteToClass. Decoding twice
	/// into one instance therefore places the second set of entries after the first.
	/// </summary>
	public List<GUARDIAN.DEPLOY> AttackGuardiansInfo = new List<GUARDIAN.DEPLOY>();
	public List<GUARDIAN.DEPLOY> DefenceGuardiansInfo = new List<GUARDIAN.DEPLOY>();

	public int GetScore; /// int 획득점수
	public int UseCardID;


	public GUILDWAR_BATTLE_LOG(byte[] data, ref int bytePosition)
	{
		ByteToClass(data,ref bytePosition);
	}
	
	/// <summary>
	/// The layout is the attacker's two UIDs and name, an int count followed by that many
	/// GUARDIAN.DEPLOY entries, the same group for the defender, then the score and the card ID. A
	/// count of 0 or less reads no entries.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		AttackUserUID = TG.ByteToENTITY_ID(data, ref bytePosition);
		AttackGuildUID = TG.ByteToENTITY_ID(data, ref bytePosition);
		AttackUserName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

		int nCount = TG.ByteToint(data, ref bytePosition);
		for(int i = 0; i < nCount; ++i)
		{
			// Each DEPLOY is handed the same ref cursor. The defender fields are then read from
			// wherever the last attack entry leaves that cursor.
			AttackGuardiansInfo.Add(new GUARDIAN.DEPLOY(data, ref bytePosition));
		}


		DefenceUserUID = TG.ByteToENTITY_ID(data, ref bytePosition);
			DefenceGuildUID = TG.ByteToENTITY_ID(data, ref bytePosition);
			DefenceUserName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

		int nCount2 = TG.ByteToint(data, ref bytePosition);
		for(int i = 0; i < nCount2; ++i)
		{
			DefenceGuardiansInfo.Add(new GUARDIAN.DEPLOY(data, ref bytePosition));
		}

		// The card ID is read with the CLASS_ID reader after the score.
		GetScore = TG.ByteToint(data, ref bytePosition);
		UseCardID = TG.ByteToCLASS_ID(data, ref bytePosition);

		return bytePosition;
	}

	/// <summary>
	/// Dumps the attacker fields, each attacking and defending guardian by index through its own
	/// ToString, and then the score and card ID.
	/// </summary>
	public override string ToString()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		
		builder.AppendFormat("AttackUserUID = {0}\n", AttackUserUID);
		builder.AppendFormat("AttackGuildUID = {0}\n", AttackGuildUID);
		builder.AppendFormat("AttackUserName = {0}\n", AttackUserName);
		for (int i = 0; i < AttackGuardiansInfo.Count; ++i)
		{
			if (i >= AttackGuardiansInfo.Count - 1)
			{
				builder.AppendFormat("AttackGuardian {0}\n(\n{1}", i, AttackGuardiansInfo[i].ToString());
			}
			else
			{
				builder.AppendFormat("AttackGuardian {0}\n{1}\n)\n", i, AttackGuardiansInfo[i].ToString());
			}

		}

		builder.AppendFormat("DefenceUserUID = {0}\n", DefenceUserUID);
		builder.AppendFormat("DefenceGuildUID = {0}\n", DefenceGuildUID);
		builder.AppendFormat("DefenceUserName = {0}\n", DefenceUserName);
		for( int i = 0; i < DefenceGuardiansInfo.Count; ++i)
		{
			builder.AppendFormat("DefenceGuardiansInfo {0}\n {1}", i, DefenceGuardiansInfo[i].ToString());
		}
		builder.AppendFormat("GetScore = {0}\n", GetScore);
		builder.AppendFormat("UseCardID = {0}\n", UseCardID);

		return builder.ToString();
	}
};


/// <summary>
/// 길드 가입 요청 유저 정보
/// </summary>
public class REQUEST_JOIN_GUILD_USER_INFO
{
//	유저 UID
//	유저 닉네임
//	최대 케릭터 렙
//	요청 일시
//	GuardianInfo*
	public long eidUser;
	public string strrNickname;
	public int nMaxCharacterLev;
	public SYSTEMTIME timeRequestTIme;
	public int nGuardianID;
	public int nGuardianLev;
	public int nGuardianSkillLev;
	public int nGuardianAwakeLev;


	public REQUEST_JOIN_GUILD_USER_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data,ref bytePosition);
	}
	
	/// <summary>
	/// The nickname is read at the fixed width CHAR_NAME_NOT_NULL_SIZE. All four guardian fields
	/// here are read as plain ints, whereas GUILD_MEMBER_INFO reads its guardian ID with the
	/// CLASS_ID reader.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		eidUser = TG.ByteToENTITY_ID(data, ref bytePosition);
		strrNickname = TG.ByteToFixedSizeUnicodeCharArray(data, ref bytePosition, GUILD.CHAR_NAME_NOT_NULL_SIZE);
		nMaxCharacterLev = TG.ByteToint(data, ref bytePosition);
		timeRequestTIme.ByteToClass(data, ref bytePosition);
		nGuardianID = TG.ByteToint(data, ref bytePosition);
		nGuardianLev = TG.ByteToint(data, ref bytePosition);
		nGuardianSkillLev = TG.ByteToint(data, ref bytePosition);
		nGuardianAwakeLev = TG.ByteToint(data, ref bytePosition);

		return bytePosition;
	}
	
	/// <summary>
	/// Writes in ByteToClass order: the UID, the fixed-width nickname, the level, the request time,
	/// then the four guardian ints.
	/// </summary>
	public byte[] ToByte()
	{
		System.IO.MemoryStream output = new System.IO.MemoryStream();
		
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(eidUser));
		Server.MsgStruct.AddMemoryStream(output, TG.ToByteFixedSizeUnicodeCharArray(strrNickname, GUILD.CHAR_NAME_NOT_NULL_SIZE));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nMaxCharacterLev));
		Server.MsgStruct.AddMemoryStream(output, timeRequestTIme.ToByte());
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nGuardianID));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nGuardianLev));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nGuardianSkillLev));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nGuardianAwakeLev));


		return output.ToArray();
	}
};

/// <summary>
/// 길드 정보 랭킹용(길드원 정보 추가됨)
/// </summary>
public class GUILD_RANK_INFO
{
//	long eidGuild;
//	정보 동일
//	string strGuildName;
//	nGuildPoint 추가
//	int nGuildPoint;
//	길드장 닉네임 추가
//	string strMasterNickname;
	public long eidGuild;
	public string strGuildName;
	public int nGuildPoint;
	public string strMasterNickname;


	public GUILD_RANK_INFO(byte[] data, ref int bytePosition)
	{
		ByteToClass(data,ref bytePosition);
	}
	
	/// <summary>
	/// Guild points sit between the two variable-size names, and ToByte keeps that same order.
	/// Moving either field would shift every later read.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		eidGuild = TG.ByteToENTITY_ID(data, ref bytePosition);
		strGuildName = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);
		nGuildPoint = TG.ByteToint(data, ref bytePosition);
		strMasterNickname = TG.ByteToVariableSizeUnicodeString(data, ref bytePosition);

		return bytePosition;
	}
	
	/// <summary>
	/// Mirrors ByteToClass: the 8-byte UID, the variable-size name, the 4-byte points, then the
	/// variable-size master name.
	/// </summary>
	public byte[] ToByte()
	{
		System.IO.MemoryStream output = new System.IO.MemoryStream();
		
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(eidGuild));
		Server.MsgStruct.AddMemoryStream(output, TG.ToByteVariableSizeUnicodeCharArray(strGuildName));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(nGuildPoint));
		Server.MsgStruct.AddMemoryStream(output, TG.ToByteVariableSizeUnicodeCharArray(strMasterNickname));

		return output.ToArray();
	}
};

/// <summary>
/// 길드전 출전 바라기 정보
/// </summary>
public class GUILDWAR_DEPLOY
{
	//eid			공격에 사용한 바라기 eid
	//deployIndex	공격에 사용한 바아기의 deployIndex.
	public long eid;
	public int deployIndex;

	/// <summary>
	/// Builds the pair directly from values instead of from a buffer.
	/// </summary>
	public GUILDWAR_DEPLOY(long eid, int deployIndex)
	{
		this.eid = eid;
		this.deployIndex = deployIndex;
	}

	public GUILDWAR_DEPLOY(byte[] data, ref int bytePosition)
	{
		ByteToClass(data,ref bytePosition);
	}
	
	/// <summary>
	/// Reads eid and then deployIndex, the same order ToByte writes them.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		eid = TG.ByteToENTITY_ID(data, ref bytePosition);
		deployIndex = TG.ByteToint(data, ref bytePosition);

		return bytePosition;
	}

	/// <summary>
	/// Produces 12 bytes: 8 for eid, followed by 4 for deployIndex.
	/// </summary>
	public byte[] ToByte()
	{
		System.IO.MemoryStream output = new System.IO.MemoryStream();
		
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(eid));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(deployIndex));
		
		return output.ToArray();
	}
};


/// <summary>
/// 길드전 벤리스트 정보
/// </summary>
public class GUILDWAR_BEN_LIST
{
	/// <summary>
	/// Three IDs that are read with the CLASS_ID reader and written back as 4-byte ints. The
	/// default constructor sets each of them to 0.
	/// </summary>
	public int Ben1_ID;
	public int Ben2_ID;
	public int Ben3_ID;

	public GUILDWAR_BEN_LIST()
	{
		Ben1_ID = 0;
		Ben2_ID = 0;
		Ben3_ID = 0;
	}

	public GUILDWAR_BEN_LIST(byte[] data, ref int bytePosition)
	{
		ByteToClass(data,ref bytePosition);
	}
	
	/// <summary>
	/// Reads the three IDs in slot order and returns the cursor after the third.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		Ben1_ID = TG.ByteToCLASS_ID(data, ref bytePosition);
		Ben2_ID = TG.ByteToCLASS_ID(data, ref bytePosition);
		Ben3_ID = TG.ByteToCLASS_ID(data, ref bytePosition);
		
		return bytePosition;
	}
	
	/// <summary>
	/// Produces 12 bytes, three ints in slot order, matching ByteToClass.
	/// </summary>
	public byte[] ToByte()
	{
		System.IO.MemoryStream output = new System.IO.MemoryStream();
		
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(Ben1_ID));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(Ben2_ID));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(Ben3_ID));
		return output.ToArray();
	}
	
	/// <summary>
	/// Builds one line per ID in slot order.
	/// </summary>
	public override string ToString()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.AppendFormat("Ben1_ID = {0}\n", Ben1_ID);
		builder.AppendFormat("Ben2_ID = {0}\n", Ben2_ID);
		builder.AppendFormat("Ben3_ID = {0}\n", Ben3_ID);

		return builder.ToString();
	}
};


/// <summary>
/// 길드전 카드리스트 정보
/// </summary>
public class GUILDWAR_CARD_LIST
{
	/// <summary>
	/// Three card IDs that follow the same pattern as GUILDWAR_BEN_LIST: CLASS_ID reads, 4-byte int
	/// writes, and 0 after default construction.
	/// </summary>
	public int Card1_ID;
	public int Card2_ID;
	public int Card3_ID;
	
	public GUILDWAR_CARD_LIST()
	{
		Card1_ID = 0;
		Card2_ID = 0;
		Card3_ID = 0;
	}
	
	public GUILDWAR_CARD_LIST(byte[] data, ref int bytePosition)
	{
		ByteToClass(data,ref bytePosition);
	}
	
	/// <summary>
	/// Reads Card1 through Card3 in order through the shared cursor.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		Card1_ID = TG.ByteToCLASS_ID(data, ref bytePosition);
		Card2_ID = TG.ByteToCLASS_ID(data, ref bytePosition);
		Card3_ID = TG.ByteToCLASS_ID(data, ref bytePosition);
		
		return bytePosition;
	}
	
	/// <summary>
	/// Produces 12 bytes, three ints in card order, matching ByteToClass.
	/// </summary>
	public byte[] ToByte()
	{
		System.IO.MemoryStream output = new System.IO.MemoryStream();
		
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(Card1_ID));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(Card2_ID));
		Server.MsgStruct.AddMemoryStream(output, System.BitConverter.GetBytes(Card3_ID));
		return output.ToArray();
	}
	
	/// <summary>
	/// Builds one line per card ID.
	/// </summary>
	public override string ToString()
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.AppendFormat("Card1_ID = {0}\n", Card1_ID);
		builder.AppendFormat("Card2_ID = {0}\n", Card2_ID);
		builder.AppendFormat("Card3_ID = {0}\n", Card3_ID);
		
		return builder.ToString();
	}
};

/// <summary>
/// Guild constants of the server layout.
/// </summary>
public static class GUILD
{
	/// <summary>Characters of a nickname field in guild records (fixed size, NUL padded).</summary>
	public const int CHAR_NAME_NOT_NULL_SIZE = Definition.MAX_NICKNAME_WORDS;
	/// <summary>Characters of a guild name field in guild records (fixed size, NUL padded).</summary>
	public const int CHAR_GUILDNAME_NOT_NULL_SIZE = Definition.MAX_GUILDNAME_WORDS;

	/// <summary>
	/// Guild membership state (DATA_GUILD_INFO.nState, an int): 0 no guild, 1 in a guild (the
	/// creator too), 2 join requested (the state that clears nClass).
	/// </summary>
	public static class GUILD_STATE_TYPE
	{
		/// <summary>
		/// Reset assigns this code. Because 0 is not the state that clears nClass, nClass keeps the
		/// value Reset gave it.
		/// </summary>
		public const int GUILD_STATE_NOT_JOIN = 0;
		/// <summary>
		/// SetState_GuildCreate assigns this code before setting nClass to 10.
		/// </summary>
		public const int GUILD_STATE_CREATER = 1;
		/// <summary>
		/// SetState_GuildRequest assigns this code. The nState setter compares against the literal
		/// 2 rather than this constant, so changing this value alone would stop nClass from being
		/// cleared on a join request.
		/// </summary>
		public const int GUILD_STATE_JOIN_REQUEST = 2;
	}
}
