/*
 * Each test serializes a message or record with ToByte, reads the bytes back through the byte[]
 * constructor or ByteToClass, and compares the fields. Two tests also touch shared static state:
 * the login request takes its account id from ServerMessage.M_idAccount, and reading a received
 * mail adds its icon name to GHGlobal.iconNameFromServer, which that test clears before and after.
 * The character test reads two records from one buffer with a shared position, so it also checks
 * where each record ends.
 */
using System.Collections.Generic;
using Server;
using Xunit;

namespace Game.Tests
{
	// Each message writes its fields in the order its byte[] constructor reads them (the server
	// stand-in reads the client's requests, and the client its replies, with these classes).
	public class MsgStructTests
	{
		[Fact]
		public void LoginRequest_ReadsBackEveryFieldItWrote()
		{
			// The request initializer sets no account id, so the 77 and 99 read back can only come
			// from this static.
			ServerMessage.M_idAccount = new ACCOUNT_ID { qwKey = 77, wCertify = 99 };
			var sent = new MsgStruct.SMESSAGE_REQUEST_ACCOUNT_LOGIN_WITH_UID
			{
				idRequest = 5, idLogin = new LOGIN_ID("player1"), iLoginType = 2, iVersion = 1, iOSType = 1,
				iBundleVersionCode = 12340, szDeviceModel = "model", szOperatingSystem = "os", iLanguage = 3,
				szContryCode = "KR", iIDPType = 14, szDeviceUID = "uid-1", szAuthTicket = "ticket",
			};
			byte[] bytes = sent.ToByte();
			var read = new MsgStruct.SMESSAGE_REQUEST_ACCOUNT_LOGIN_WITH_UID(bytes);

			// messageLength is never set on the sent request, so ToByte must write the total byte
			// count itself.
			Assert.Equal((uint)bytes.Length, read.messageLength);
			Assert.Equal(Definition.Protocol.CGNETMESSAGE_REQUEST_ACCOUNT_LOGIN, read.cmdCommand);
			Assert.Equal(77, read.idAccount.qwKey);
			Assert.Equal(99, read.idAccount.wCertify);
			Assert.Equal(5u, read.idRequest);
			Assert.Equal("player1", read.idLogin.strID);
			Assert.Equal(new[] { 2, 1, 1, 12340, 3, 14 }, new[] { read.iLoginType, read.iVersion, read.iOSType, read.iBundleVersionCode, read.iLanguage, read.iIDPType });
			Assert.Equal(new[] { "model", "os", "KR", "uid-1", "ticket" }, new[] { read.szDeviceModel, read.szOperatingSystem, read.szContryCode, read.szDeviceUID, read.szAuthTicket });
		}

		[Fact]
		public void SellItemRequest_ReadsBackItsList()
		{
			var sent = new MsgStruct.SMESSAGE_REQUEST_SELL_ITEM();
			sent.SellItems.Add(new SELL_ITEMS_INFO { eidItem = 1001, sItemSellCount = 3, nItemSellPrice = 50 });
			sent.SellItems.Add(new SELL_ITEMS_INFO { eidItem = 1002, sItemSellCount = 1, nItemSellPrice = 70 });
			var read = new MsgStruct.SMESSAGE_REQUEST_SELL_ITEM(sent.ToByte());

			// idPacket is compared with whatever the sent message already holds, since the test
			// never sets it.
			Assert.Equal(sent.idPacket, read.idPacket);
			// nCount is never set here, so the 2 read back must be written from the size of
			// SellItems.
			Assert.Equal(2, read.nCount);
			Assert.Equal(new[] { 1001L, 1002L }, read.SellItems.ConvertAll(s => s.eidItem));
			Assert.Equal(new short[] { 3, 1 }, read.SellItems.ConvertAll(s => s.sItemSellCount));
			Assert.Equal(new[] { 50, 70 }, read.SellItems.ConvertAll(s => s.nItemSellPrice));
		}

		[Fact]
		public void EnterStageRequest_ReadsBackMedalAndRefreshTime()
		{
			var sent = new MsgStruct.SMESSAGE_REQUEST_ENTER_STAGE { nEnterStageID = 1001, nUpdateStamina = 4, nAddMedal = 5, sUseCrystal = 1 };
			sent.timeUpdateRefresh = new SYSTEMTIME { wYear = 2024, wMonth = 5, wDay = 6 };
			var read = new MsgStruct.SMESSAGE_REQUEST_ENTER_STAGE(sent.ToByte());

			Assert.Equal(new[] { 1001, 4, 5 }, new[] { read.nEnterStageID, read.nUpdateStamina, read.nAddMedal });
			// Only year, month and day are set; the other SYSTEMTIME fields stay at their defaults
			// and are not checked.
			Assert.Equal(new ushort[] { 2024, 5, 6 }, new[] { read.timeUpdateRefresh.wYear, read.timeUpdateRefresh.wMonth, read.timeUpdateRefresh.wDay });
			Assert.Equal(1, read.sUseCrystal);
		}

		[Fact]
		public void CharacterDefaults_ReadBackTheirSelectByteAndTheNextRecord()
		{
			byte[] first = new ADD_CHARACTERINFO { cidCharacter = 1, nDefaultEtcID4 = 44, IsSelect = 1 }.ToByte();
			// The buffer is twice the first record's length, so the final position check passes
			// only if the second record serializes to that same length and each read consumes
			// exactly one record.
			byte[] bytes = new byte[first.Length * 2];
			first.CopyTo(bytes, 0);
			new ADD_CHARACTERINFO { cidCharacter = 2, sClassType = 3 }.ToByte().CopyTo(bytes, first.Length);
			int position = 0;
			var readFirst = new ADD_CHARACTERINFO();
			var readSecond = new ADD_CHARACTERINFO();
			// Both reads share position, so the second starts where the first stopped.
			readFirst.ByteToClass(bytes, ref position);
			readSecond.ByteToClass(bytes, ref position);

			Assert.Equal(new[] { 1, 44, 1 }, new[] { readFirst.cidCharacter, readFirst.nDefaultEtcID4, readFirst.IsSelect });
			Assert.Equal(new[] { 2, 3 }, new[] { readSecond.cidCharacter, readSecond.sClassType });
			Assert.Equal(bytes.Length, position);
		}

		[Fact]
		public void ReceivedMail_RegistersItsIconName()
		{
			// The mail is first parsed from a zeroed buffer; only the attachment id and icon name
			// are then set.
			var sent = new MsgStruct.SMESSAGE_RECV_MAIL(new byte[256]) { cidAttachItem = 9123, strIconIndex = "iconMailBox" };
			byte[] bytes = sent.ToByte();
			// The entry is removed first, so the lookup below can only succeed if the constructor
			// registers it. The finally block removes it again so no entry is left for other
			// tests.
			GHGlobal.iconNameFromServer.Remove(9123);
			try
			{
				var read = new MsgStruct.SMESSAGE_RECV_MAIL(bytes);

				Assert.Equal("iconMailBox", read.strIconIndex);
				Assert.Equal("iconMailBox", GHGlobal.GetGroupItemName(9123));
			}
			finally
			{
				GHGlobal.iconNameFromServer.Remove(9123);
			}
		}

		[Fact]
		public void VersionInfoResult_ReadsBackCdnVersionAndBothStrings()
		{
			var sent = new MsgStruct.SMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD
			{
				idRequest = 9, nResult = 1, iCdnVersion = 123, strNewAppRelease = "market://app", strNewHostAddress = "",
			};
			var read = new MsgStruct.SMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD(sent.ToByte());

			Assert.Equal(Definition.Protocol.CGNETMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD, read.cmdCommand);
			Assert.Equal(9u, read.idRequest);
			Assert.Equal(1, read.nResult);
			Assert.Equal(123, read.iCdnVersion);
			Assert.Equal("market://app", read.strNewAppRelease);
			// An empty host address must come back as an empty string, not null.
			Assert.Equal("", read.strNewHostAddress);
		}
	}
}
