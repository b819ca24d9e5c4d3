/*
 * A quest definition holds a type, ids, a target, a reward, a start and end time, a name and text.
 * ByteToClass reads nine ints, the two times, then the two strings, and ToByte writes them in that
 * same order. Copy and ToString cover all thirteen fields.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using Server;


public class NewQuest
{
	public int m_QuestType;
	public int m_ID;
	public int m_GroupID;
	public int m_ActionType;
	public int m_ValueID;
	public int m_ValueCount;
	public int m_RewardType;
	public int m_RewardID;
	public int m_RewardAmount;
	public string m_Name;
	public string m_Contents;
	public Time_t m_StartTime;
	public Time_t m_EndTime;

	#region CLASS_MEATHOD
	//===================================================================================
	public NewQuest() { }

	public NewQuest( byte[] data, ref int bytePosition )
	{
		ByteToClass( data, ref bytePosition );
	}
	
	/// <summary>
	/// The two variable-size strings come last, after the two Time_t values, so each time has to
	/// consume exactly its own bytes before the name is read.
	/// </summary>
	public int ByteToClass(byte[] data, ref int bytePosition)
	{
		
		m_QuestType = TG.ByteToint( data, ref bytePosition );
		m_ID = TG.ByteToint( data, ref bytePosition );
		m_GroupID = TG.ByteToint( data, ref bytePosition );
		m_ActionType = TG.ByteToint( data, ref bytePosition );
		m_ValueID = TG.ByteToint( data, ref bytePosition );
		m_ValueCount = TG.ByteToint( data, ref bytePosition );
		m_RewardType = TG.ByteToint( data, ref bytePosition );
		m_RewardID = TG.ByteToint( data, ref bytePosition );
		m_RewardAmount= TG.ByteToint( data, ref bytePosition );
		// Both times are filled through their own ByteToClass on the fields themselves rather than
		// by assignment.
		m_StartTime.ByteToClass( data, ref bytePosition);
		m_EndTime.ByteToClass( data, ref bytePosition);
		m_Name = TG.ByteToVariableSizeUnicodeString( data, ref bytePosition );
		m_Contents = TG.ByteToVariableSizeUnicodeString( data, ref bytePosition );

		return bytePosition;
	}
	
	public byte[] ToByte()
	{
		MemoryStream s = new MemoryStream();
		
		// The nine leading ints take four bytes each, 36 bytes before the start time.
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_QuestType) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_ID) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_GroupID) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_ActionType) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_ValueID) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_ValueCount) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_RewardType) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_RewardID) );
		MsgStruct.AddMemoryStream( s, BitConverter.GetBytes(m_RewardAmount) );
		MsgStruct.AddMemoryStream( s, m_StartTime.ToByte() );
		MsgStruct.AddMemoryStream( s, m_EndTime.ToByte() );
		MsgStruct.AddMemoryStream( s, TG.ToByteVariableSizeUnicodeCharArray(m_Name) );
		MsgStruct.AddMemoryStream( s, TG.ToByteVariableSizeUnicodeCharArray(m_Contents ) );

		return s.ToArray();
	}

    /// <summary>
    /// Copies every field from source; the strings end up referring to the same string objects as
    /// the source.
    /// </summary>
    public void Copy(NewQuest source)
    {
		m_QuestType = source.m_QuestType;
		m_ID = source.m_ID;
		m_GroupID = source.m_GroupID;
		m_ActionType = source.m_ActionType;
		m_ValueID = source.m_ValueID;
		m_ValueCount = source.m_ValueCount;
		m_RewardType = source.m_RewardType;
		m_RewardID = source.m_RewardID;
		m_RewardAmount = source.m_RewardAmount;
		m_Name = source.m_Name;
		m_Contents= source.m_Contents;
		m_StartTime = source.m_StartTime;
		m_EndTime = source.m_EndTime;
    }

	public override string ToString()
	{
		// The action type is printed under the label m_Type.
		return string.Format("m_QuestType : {0}, m_ID : {1}, m_GroupID : {2}, m_Type : {3}, m_ValueID : {4}, m_ValueCount : {5}, m_RewardType : {6}, m_RewardID : {7}, m_RewardAmount : {8}, m_Name : {9}, m_Contents : {10}, m_StartTime : {11}, m_EndTime : {12}",
			m_QuestType, m_ID, m_GroupID, m_ActionType, m_ValueID, m_ValueCount, m_RewardType, m_RewardID, m_RewardAmount, m_Name , m_Contents,  m_StartTime.ToString(), m_EndTime.ToString()   );
	}

	#endregion //CLASS_MEATHOD
}
