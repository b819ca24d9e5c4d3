/*
 * Defines record classes for table and message data: guardian collection info, a day/group/hour
 * header, stage events, gacha rows, a gacha main record extending SGachaMain with two lists, and a
 * boss raid monster entry. Each byte-backed class has a constructor that fills its fields through
 * ByteToClass, reading from a byte array with a bytePosition passed by ref. Its ToByte writes the
 * same fields in the same order with BitConverter.GetBytes into a MemoryStream through
 * Server.MsgStruct.AddMemoryStream. Because the cursor is shared by ref, records can be read back
 * to back from one buffer, as CGachaMain does for its counted lists.
 */
using UnityEngine;

using System;
using System.IO;
using System.Collections.Generic;

namespace Data
{
	/************************************************************************/
	/* 
	가디언 수집 정보 테이블
	*/
	/************************************************************************/
	public class GUARDIAN_COLLECT_INFO
	{
		/// <summary>
		/// ToByte emits 42 bytes: four 4-byte ints, four 4-byte floats and five 2-byte shorts, in
		/// declaration order.
		/// </summary>
		public int	cid;
		public int  nBaseID;
		public short sAreaLev;
		public short sStartLev;
		public short sStarGrade;
		public float fDungeonCollectRate;
		public float fRandomEvolutionRate;
		public float fPointGachaGradeRate;
		public float fCashGachaGradeRate;
		public int	nPassiveID;
		public int	nActiveID;
		public short sMaxAwakeLev;
		public short sMaxLev;



		/// <summary>
		/// ByteToClass passes the caller's bytePosition by ref to every reader, so whatever advance
		/// they make carries back to whoever constructs the next record.
		/// </summary>
		public GUARDIAN_COLLECT_INFO(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}

		/// <summary>
		/// Field order here must match ToByte: moving one line changes how every later byte of the
		/// record, and of records after it, is read.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			cid						= TG.ByteToint(data, ref bytePosition);
			nBaseID					= TG.ByteToint(data, ref bytePosition);
			sAreaLev				= TG.ByteToshort(data, ref bytePosition);
			sStartLev				= TG.ByteToshort(data, ref bytePosition);
			sStarGrade				= TG.ByteToshort(data, ref bytePosition);
			fDungeonCollectRate		= TG.ByteTofloat(data, ref bytePosition);
			fRandomEvolutionRate	= TG.ByteTofloat(data, ref bytePosition);
			fPointGachaGradeRate	= TG.ByteTofloat(data, ref bytePosition);
			fCashGachaGradeRate		= TG.ByteTofloat(data, ref bytePosition);
			nPassiveID				= TG.ByteToint(data, ref bytePosition);
			nActiveID				= TG.ByteToint(data, ref bytePosition);
			sMaxAwakeLev			= TG.ByteToshort(data, ref bytePosition);
			sMaxLev					= TG.ByteToshort(data, ref bytePosition);

			// The returned cursor repeats the ref value; the constructor ignores it and relies on
			// the ref parameter.
			return bytePosition;
		}
		public byte[] ToByte()
		{
			// A fresh stream per call; ToArray returns only the bytes actually written.
			MemoryStream strmOn = new MemoryStream();

			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(cid));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(nBaseID));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(sAreaLev));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(sStartLev));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(sStarGrade));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(fDungeonCollectRate));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(fRandomEvolutionRate));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(fPointGachaGradeRate));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(fCashGachaGradeRate));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(nPassiveID));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(nActiveID));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(sMaxAwakeLev));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(sMaxLev));

			return strmOn.ToArray();
		}
	}



	public class _GUERRILLA_DUNGEON_INFO_HEAD
	{
		/// <summary>
		/// Three 16-bit fields, 6 bytes in ToByte.
		/// </summary>
		public Int16		nDayOfWeek;
		public Int16		nStartGroup;
		public Int16		nTimeStartHour;

		/// <summary>
		/// Leaves every field at 0, for records built in code rather than read from bytes.
		/// </summary>
		public _GUERRILLA_DUNGEON_INFO_HEAD()
		{
		}

		public _GUERRILLA_DUNGEON_INFO_HEAD(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}
	
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			nDayOfWeek = TG.ByteToshort(data, ref bytePosition);
			nStartGroup = TG.ByteToshort(data, ref bytePosition);
			nTimeStartHour = TG.ByteToshort(data, ref bytePosition);
			return bytePosition;
		}
	
		public byte[] ToByte()
		{
			MemoryStream strmOn = new MemoryStream();

			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(nDayOfWeek));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(nStartGroup));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(nTimeStartHour));

			return strmOn.ToArray();
		}
	}



	public class DUNGEON_EVENT
	{

		/// <summary>
		/// Same 6-byte, three-short layout as the header above, in stage, day, event order.
		/// </summary>
		public Int16			nStageNumber;		// NOT NULL,
		public Int16			nDayOfWeek;			// NOT NULL,
		public Int16			nEventType;			// NOT NULL
	
		public DUNGEON_EVENT()
		{
		}
	
		/// <summary>
		/// Builds an event directly from values without touching a buffer.
		/// </summary>
		public DUNGEON_EVENT( Int16 _nStageNumber, Int16 _nDayOfWeek, Int16 _nEventType)
		{	
			nStageNumber	= _nStageNumber;
			nDayOfWeek		= _nDayOfWeek;
			nEventType		= _nEventType;
		}

		public DUNGEON_EVENT(byte[] data, ref int bytePosition)
		{	
			ByteToClass(data, ref bytePosition);
		}
	
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			nStageNumber	= TG.ByteToshort(data, ref bytePosition);
			nDayOfWeek		= TG.ByteToshort(data, ref bytePosition);
			nEventType		= TG.ByteToshort(data, ref bytePosition);
			return bytePosition;
		}

		public byte[] ToByte()
		{
			MemoryStream strmOn = new MemoryStream();

			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(nStageNumber));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(nDayOfWeek));
			Server.MsgStruct.AddMemoryStream(strmOn, BitConverter.GetBytes(nEventType));

			return strmOn.ToArray();
		}
	}



	public class GachaGacha
	{
	
		/// <summary>
		/// ToByte emits 64 bytes: two 8-byte ids, ten 4-byte floats and two 4-byte ints.
		/// </summary>
		public Int64			m_UID;						// NOT NULL , [AUTO_INCREMENT]
		public Int64			m_GachaUID;					// NOT NULL ,
		public float			m_GuardianStar3;
		public float			m_GuardianStar4;
		public float			m_GuardianStar5;
		public float			m_GuardianStar6;
		public float			m_GuardianStar7;
		public float			m_ItemGrade1;
		public float			m_ItemGrade2;
		public float			m_ItemGrade3;
		public float			m_ItemGrade4;
		public float			m_ItemGrade5;
		public Int32			m_IsDelete;
		public Int32			m_RunOrder;
	
	
		public GachaGacha(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}
	
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			m_UID = TG.ByteTo__int64(data, ref bytePosition);
			m_GachaUID = TG.ByteTo__int64(data, ref bytePosition);
			m_GuardianStar3				= TG.ByteTofloat( data, ref bytePosition );
			m_GuardianStar4				= TG.ByteTofloat( data, ref bytePosition );
			m_GuardianStar5				= TG.ByteTofloat( data, ref bytePosition );
			m_GuardianStar6				= TG.ByteTofloat( data, ref bytePosition );
			m_GuardianStar7				= TG.ByteTofloat( data, ref bytePosition );
			m_ItemGrade1				= TG.ByteTofloat( data, ref bytePosition );
			m_ItemGrade2				= TG.ByteTofloat( data, ref bytePosition );
			m_ItemGrade3				= TG.ByteTofloat( data, ref bytePosition );
			m_ItemGrade4				= TG.ByteTofloat( data, ref bytePosition );
			m_ItemGrade5				= TG.ByteTofloat( data, ref bytePosition );
			// ByteToLONG results are stored in Int32 fields, and ToByte writes them back as 4-byte
			// Int32 values.
			m_IsDelete					= TG.ByteToLONG( data, ref bytePosition );
			m_RunOrder					= TG.ByteToLONG( data, ref bytePosition );

			return bytePosition;
		}
	
		public byte[] ToByte()
		{
			MemoryStream strmOn = new MemoryStream();

			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_UID ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_GachaUID ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_GuardianStar3 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_GuardianStar4 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_GuardianStar5 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_GuardianStar6 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_GuardianStar7 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_ItemGrade1 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_ItemGrade2 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_ItemGrade3 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_ItemGrade4 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_ItemGrade5 ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_IsDelete ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_RunOrder ) );

			return strmOn.ToArray();
		}
	}

	public class GachaCustom
	{
	
		/// <summary>
		/// 24 bytes in ToByte: two longs, an int and a float.
		/// </summary>
		public Int64			m_UID;						// NOT NULL , [AUTO_INCREMENT]
		public Int64			m_GachaUID;					// NOT NULL ,
		public Int32			m_ObjectID;
		public float			m_Probability;
	
	
		public GachaCustom(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}
	
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			m_UID = TG.ByteTo__int64(data, ref bytePosition);
			m_GachaUID = TG.ByteTo__int64(data, ref bytePosition);
			m_ObjectID					= TG.ByteToLONG( data, ref bytePosition );
			m_Probability				= TG.ByteTofloat( data, ref bytePosition );
	
			return bytePosition;
		}
	
		public byte[] ToByte()
		{
			MemoryStream strmOn = new MemoryStream();

			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_UID ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_GachaUID ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_ObjectID ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_Probability ) );

			return strmOn.ToArray();
		}
	}

	public class GachaBonusItem
	{
	
		/// <summary>
		/// 32 bytes in ToByte: two longs, three ints and a float.
		/// </summary>
		public Int64			m_UID;						// NOT NULL , [AUTO_INCREMENT]
		public Int64			m_GachaUID;					// NOT NULL ,
		public Int32			m_RewardType;
		public Int32			m_RewardCid;
		public Int32			m_RewardAdditionalInfo;
		public float			m_Rate;
	
	
		public GachaBonusItem(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}
	
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			m_UID = TG.ByteTo__int64(data, ref bytePosition);
			m_GachaUID = TG.ByteTo__int64(data, ref bytePosition);
			m_RewardType				= TG.ByteToLONG( data, ref bytePosition );
			m_RewardCid					= TG.ByteToLONG( data, ref bytePosition );
			m_RewardAdditionalInfo		= TG.ByteToLONG( data, ref bytePosition );
			m_Rate						= TG.ByteTofloat( data, ref bytePosition );

			return bytePosition;
		}
	
		public byte[] ToByte()
		{
			MemoryStream strmOn = new MemoryStream();

			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_UID ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_GachaUID ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_RewardType ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_RewardCid ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_RewardAdditionalInfo ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_Rate ) );

			return strmOn.ToArray();
		}
	}

	public class GachaFowarding
	{
	
		/// <summary>
		/// 32 bytes in ToByte: two longs, two ints, then a third long.
		/// </summary>
		public Int64			m_UID;						// NOT NULL , [AUTO_INCREMENT]
		public Int64			m_GachaUID;					// NOT NULL ,
		public Int32			m_CumulativeCount;
		public Int32			m_IsApplyMore;
		public Int64			m_FowardingGachaUID;
	
	
		public GachaFowarding(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}
	
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			m_UID = TG.ByteTo__int64(data, ref bytePosition);
			m_GachaUID = TG.ByteTo__int64(data, ref bytePosition);
			m_CumulativeCount			= TG.ByteToLONG( data, ref bytePosition );
			m_IsApplyMore				= TG.ByteToLONG( data, ref bytePosition );
			// The third 64-bit value follows the two ints, so its read sits last rather than with
			// the other ids.
			m_FowardingGachaUID = TG.ByteTo__int64(data, ref bytePosition);
	
			return bytePosition;
		}
	
		public byte[] ToByte()
		{
			MemoryStream strmOn = new MemoryStream();

			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_UID ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_GachaUID ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_CumulativeCount ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_IsApplyMore ) );
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( m_FowardingGachaUID ) );

			return strmOn.ToArray();
		}
	}

	/// <summary>
	/// The base SGachaMain part comes first in the buffer, followed by two counted lists.
	/// </summary>
	public class CGachaMain : SGachaMain
	{
	
		/// <summary>
		/// The lists are created before the constructor runs ByteToClass, so reading appends into
		/// empty lists. Calling ByteToClass again on the same object appends more rows instead of
		/// replacing them.
		/// </summary>
		public List<GachaBonusItem>				m_vectorBonusItem = new List<GachaBonusItem>();
		public List<GachaFowarding>				m_vectorFowarding = new List<GachaFowarding>();
	
		public CGachaMain(byte[] data, ref int bytePosition)
		{
			ByteToClass(data, ref bytePosition);
		}
	
		/// <summary>
		/// Declared without override or new, so it hides the base ByteToClass. The constructor
		/// reaches this version, while a call through an SGachaMain reference reaches only the base
		/// one.
		/// </summary>
		public int ByteToClass(byte[] data, ref int bytePosition)
		{
			// Base fields are read first so the list counts follow them in the buffer.
			base.ByteToClass(data, ref bytePosition);

			// Each list is a count followed by that many records; a count of zero or less reads
			// none. Example: count 2 reads two GachaBonusItem rows, which their ToByte writes as
			// 64 bytes.
			int nCount = TG.ByteToint(data, ref bytePosition);
			for(int i=0 ; i<nCount ; i++)
			{
				m_vectorBonusItem.Add(new GachaBonusItem(data, ref bytePosition));
			}

			nCount = TG.ByteToint(data, ref bytePosition);
			for(int i=0 ; i<nCount ; i++)
			{
				m_vectorFowarding.Add(new GachaFowarding(data, ref bytePosition));
			}

			return bytePosition;
		}

		/// <summary>
		/// Mirrors ByteToClass: base bytes, bonus count and rows, then forwarding count and rows.
		/// Example: two bonus items and no forwarding rows add 4 + 2 x 32 + 4 = 72 bytes after the
		/// base part.
		/// </summary>
		public override byte[] ToByte()
		{
			MemoryStream strmOn = new MemoryStream();

			Server.MsgStruct.AddMemoryStream( strmOn, base.ToByte() );

			// Holding the count as Int32 makes GetBytes write a 4-byte count.
			Int32 totalNum = m_vectorBonusItem.Count;
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( totalNum ) );
			for (int i = 0; i < totalNum; ++i)
			{
				Server.MsgStruct.AddMemoryStream( strmOn, m_vectorBonusItem[i].ToByte() );
			}
			totalNum = m_vectorFowarding.Count;
			Server.MsgStruct.AddMemoryStream( strmOn, BitConverter.GetBytes( totalNum ) );
			for (int i = 0; i < totalNum; ++i)
			{
				Server.MsgStruct.AddMemoryStream( strmOn, m_vectorFowarding[i].ToByte() );
			}
			
			return strmOn.ToArray();
		}
	}

	//특정 몬스터에 대한 정보를 저장하는 클래스
	public class CBossRaidMonsterInfo
	{
		/// <summary>
		/// Plain in-memory entry with no ByteToClass or ToByte; values come from the constructor or
		/// direct field writes.
		/// </summary>
		public int m_Monster_ID;		//몬스터 종류 CID
		public int m_Monster_Lev;		//몬스터 레벨 
		public int m_Monster_SpawnIndex;//몬스터 스폰 구간 
		public int m_Monster_RegenTime; //몬스터 리젠 시간
		public int m_Monster_MaxRegenCount; //몬스터 최대 리젠 수

		/// <summary>
		/// Parameters are stored as given, in field order, with no checks.
		/// </summary>
		public CBossRaidMonsterInfo( int Monster_ID, int Monster_Lev,int Monster_SpawnIndex,
			int Monster_RegenTime, int Monster_MaxRegenCount)
		{
			m_Monster_ID			 = Monster_ID;		
			m_Monster_Lev			 = Monster_Lev;
			m_Monster_SpawnIndex	= Monster_SpawnIndex;
			m_Monster_RegenTime		= Monster_RegenTime;
			m_Monster_MaxRegenCount = Monster_MaxRegenCount;
		}
	}
}
