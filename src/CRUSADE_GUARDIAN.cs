/*
 * A guardian record is built either from a Client.GuardianInfo plus deploy type, slot and hp, or
 * from bytes. ByteToClass and AddMemoryStream each let SYNC_INFO handle its part first, so the
 * base fields come ahead of this class's fields on the wire, and the two methods keep the same
 * order. ToByte is AddMemoryStream with a fresh stream, while a caller holding a stream can append
 * several records to it.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using Server;


public class CRUSADE_GUARDIAN : SYNC_INFO
{
	public long	eid;
	public int	cid;
	public int	nLev;
	public int	nSkillLev;
	public int	nAwakeLev;
	
	public int nEquipRuneID1;
	public int nEquipRuneLev1;
	
	public int nEquipRuneID2;
	public int nEquipRuneLev2;
	
	public int nEquipRuneID3;
	public int nEquipRuneLev3;
	
	public int nEquipRuneID4;
	public int nEquipRuneLev4;
	
	public int	type;
	public int	deployIndex;
	public float	hp;
	
	#region CLASS_MEATHOD
	//==================================================================================
	public CRUSADE_GUARDIAN() { }
	/// <summary>
	/// Sets the same fields as SetGuardianInfo, which refills an existing instance instead; lev is
	/// cast to int.
	/// </summary>
	public CRUSADE_GUARDIAN( Client.GuardianInfo _guardianInfo, int _type, int _deployIndex, float _hp )
	{
		eid		   		= _guardianInfo.itemUID;
		cid        		= _guardianInfo.guardianID;
		nLev       		= (int)_guardianInfo.lev;
		nSkillLev  		= _guardianInfo.skillLev;
		nAwakeLev  		= _guardianInfo.awakeLev;  
		nEquipRuneID1  	= _guardianInfo.RuneCid1;  
		nEquipRuneID2  	= _guardianInfo.RuneCid2;  
		nEquipRuneID3  	= _guardianInfo.RuneCid3;  
		nEquipRuneID4  	= _guardianInfo.RuneCid4;  
		nEquipRuneLev1 	= _guardianInfo.RuneLevel1;
		nEquipRuneLev2 	= _guardianInfo.RuneLevel2;
		nEquipRuneLev3 	= _guardianInfo.RuneLevel3;
		nEquipRuneLev4 	= _guardianInfo.RuneLevel4;	 
		type 			= _type;
		deployIndex		= _deployIndex;
		hp				= _hp; 
		
	}
	
	public CRUSADE_GUARDIAN( byte[] data, ref int bytePosition )
	{
		ByteToClass( data, ref bytePosition );
	}

	/// <summary>
	/// Overwrites every field declared in this class from the given guardian and deploy values; no
	/// SYNC_INFO field is assigned here.
	/// </summary>
	public void SetGuardianInfo( Client.GuardianInfo _guardianInfo, int _type, int _deployIndex, float _hp )
	{
		eid		   		= _guardianInfo.itemUID;
		cid        		= _guardianInfo.guardianID;
		nLev       		= (int)_guardianInfo.lev;
		nSkillLev  		= _guardianInfo.skillLev;
		nAwakeLev  		= _guardianInfo.awakeLev;
		nEquipRuneID1  	= _guardianInfo.RuneCid1;  
		nEquipRuneID2  	= _guardianInfo.RuneCid2;  
		nEquipRuneID3  	= _guardianInfo.RuneCid3;  
		nEquipRuneID4  	= _guardianInfo.RuneCid4;  
		nEquipRuneLev1 	= _guardianInfo.RuneLevel1;
		nEquipRuneLev2 	= _guardianInfo.RuneLevel2;
		nEquipRuneLev3 	= _guardianInfo.RuneLevel3;
		nEquipRuneLev4 	= _guardianInfo.RuneLevel4;
		type 			= _type;
		deployIndex		= _deployIndex;
		hp				= _hp;
	}

	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		base.ByteToClass( data, ref bytePosition );
		eid		   	= TG.ByteToENTITY_ID( data, ref bytePosition ); 
		cid         = TG.ByteToCLASS_ID( data, ref bytePosition );    
		nLev        = TG.ByteToint( data, ref bytePosition );   
		nSkillLev   = TG.ByteToint( data, ref bytePosition );     
		nAwakeLev   = TG.ByteToint( data, ref bytePosition );   
		// Runes are read as ID and level pairs, slot 1 to 4, matching the write order in
		// AddMemoryStream rather than the grouped order of the constructor.
		nEquipRuneID1 = TG.ByteToint( data, ref bytePosition );  
		nEquipRuneLev1= TG.ByteToint( data, ref bytePosition ); 
		nEquipRuneID2 = TG.ByteToint( data, ref bytePosition ); 
		nEquipRuneLev2= TG.ByteToint( data, ref bytePosition ); 
		nEquipRuneID3 = TG.ByteToint( data, ref bytePosition ); 
		nEquipRuneLev3= TG.ByteToint( data, ref bytePosition ); 
		nEquipRuneID4 = TG.ByteToint( data, ref bytePosition ); 
		nEquipRuneLev4= TG.ByteToint( data, ref bytePosition ); 
		type = TG.ByteToint( data, ref bytePosition); 
		deployIndex = TG.ByteToint( data, ref bytePosition);
		hp = TG.ByteTofloat ( data, ref bytePosition);
		return bytePosition;
	}
	
	public override byte[] ToByte()
	{
		// Passing null makes AddMemoryStream allocate the stream, so the array holds the base part
		// followed by this class's fields.
		return this.AddMemoryStream(null).ToArray();
	}
	
	/// <summary>
	/// Accepts null to start a new stream; otherwise it appends to the caller's stream and returns
	/// that same stream.
	/// </summary>
	public override MemoryStream AddMemoryStream( MemoryStream s )
	{
		if( s == null ) s = new MemoryStream();
		
		 base.AddMemoryStream( s );
		
		// After the base part this writes an eight-byte eid, fourteen ints and a float, 68 bytes
		// in all.
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( eid ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes (cid ));
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nLev     ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nSkillLev) );    
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nAwakeLev ) );   
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nEquipRuneID1 ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nEquipRuneLev1 ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nEquipRuneID2 ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nEquipRuneLev2 ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nEquipRuneID3 ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nEquipRuneLev3 ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nEquipRuneID4 ) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( nEquipRuneLev4 ) );	
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes ( type ) );	
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(deployIndex));
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(hp));
		return s;
	}
	
	#endregion CLASS_MEATHOD

}
