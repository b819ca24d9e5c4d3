/*
 * Holds five integers for a server data record and converts them to and from bytes. ByteToClass
 * reads ServerID, StageOrder, ClientDataID, GroupReward and FriendMedalAmount in that order and
 * advances the shared read position. ToByte writes the same fields in the same order with
 * BitConverter, so both methods must list the fields alike for a round trip.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Data
{
	[System.Serializable]
	public class UNDER_PRISON_INFO_HEAD
	{
		public int ServerID = 0;
		public int StageOrder = 0;
		public int ClientDataID = 0;
		public int GroupReward;
		public int FriendMedalAmount;

		public UNDER_PRISON_INFO_HEAD() {}
		public UNDER_PRISON_INFO_HEAD(byte[] data, ref int bytePosition) {
			ByteToClass(data, ref bytePosition);
		}
		
		// ========================================================================
		// arrByte을 클래스로 반환
		//========================================================================
		public int ByteToClass(byte[] data, ref int bytePosition) {
			ServerID = TG.ByteToint(data, ref bytePosition);
			StageOrder = TG.ByteToint(data, ref bytePosition);
			ClientDataID = TG.ByteToint(data, ref bytePosition);
			GroupReward = TG.ByteToint(data, ref bytePosition);
			FriendMedalAmount = TG.ByteToint(data, ref bytePosition);
				return bytePosition;
		}

		
		//========================================================================
		// 클래스를 바이트로 반환
		//========================================================================
		public byte[] ToByte() {
			MemoryStream byteArr = new MemoryStream();
				
			Server.MsgStruct.AddMemoryStream(byteArr, BitConverter.GetBytes(ServerID));
			Server.MsgStruct.AddMemoryStream(byteArr, BitConverter.GetBytes(StageOrder));
			Server.MsgStruct.AddMemoryStream(byteArr, BitConverter.GetBytes(ClientDataID));
			Server.MsgStruct.AddMemoryStream(byteArr, BitConverter.GetBytes(GroupReward));
			Server.MsgStruct.AddMemoryStream(byteArr, BitConverter.GetBytes(FriendMedalAmount));

			return byteArr.ToArray();
		}
	}
}
