using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Rules of the friends, mail and chat jobs: the mail alarm and mail expiry (MailManager,
	// MailInfo), the receiver name wrap of the mail form, the guild channel numbers and the
	// width of the latest chat line.
	public class SocialTests
	{
		static MAIL_INFO Mail(long eid, short type, DateTime sent, int read)
		{
			MAIL_INFO mail = new MAIL_INFO();
			mail.eid = eid;
			mail.sType = type;
			mail.nIsRead = read;
			mail.nRewardType = (int)REWARD_TYPE.eREWARD_GOLD;
			mail.dtSendTime.wYear = (ushort)sent.Year;
			mail.dtSendTime.wMonth = (ushort)sent.Month;
			mail.dtSendTime.wDay = (ushort)sent.Day;
			mail.dtSendTime.wHour = (ushort)sent.Hour;
			mail.dtSendTime.wMinute = (ushort)sent.Minute;
			mail.dtSendTime.wSecond = (ushort)sent.Second;
			mail.strContentsText = string.Empty;
			mail.strNickName = string.Empty;
			return mail;
		}

		// The mail alarms as NewAlarmManager keeps them for the device: a count, then per mail its
		// id and whether it has been seen.
		static List<long> SavedMailAlarms()
		{
			List<long> alarms = new List<long>();
			string saved = PlayerPrefs.GetString("NewAlarmMail" + GHGlobal.UserDeviceUID);
			if (string.IsNullOrEmpty(saved))
			{
				return alarms;
			}
			byte[] bytes = Convert.FromBase64String(saved);
			int count = BitConverter.ToInt32(bytes, 0);
			for (int i = 0; i < count; ++i)
			{
				alarms.Add(BitConverter.ToInt64(bytes, 4 + 9 * i));
			}
			return alarms;
		}

		static void UseGlobal()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			if (GHGlobal.instance == null)
			{
				GHGlobal.instance = new GameObject("GHGlobal").AddComponent<GHGlobal>();
			}
		}

		// An unread mail raises the mail alarm while it is kept: types 0 (from a player) and 24 for 30
		// days after sending, every other type for 3. A read mail raises none.
		[Theory]
		[InlineData((short)1, 2, 0, true)]
		[InlineData((short)1, 4, 0, false)]
		[InlineData((short)0, 20, 0, true)]
		[InlineData((short)24, 29, 0, true)]
		[InlineData((short)24, 31, 0, false)]
		[InlineData((short)1, 0, 1, false)]
		public void SetMails_AlarmsUnreadMailsThatAreStillKept(short type, int daysAgo, int read, bool alarmed)
		{
			UseGlobal();
			MailManager.instance.ClearCachedMail();
			long eid = 7000 + type * 100 + daysAgo * 2 + read;

			MailManager.instance.SetMails(new List<MAIL_INFO> { Mail(eid, type, DateTime.Now.AddDays(-daysAgo), read) });

			Assert.NotNull(MailManager.instance.FindMail(eid));
			Assert.Equal(alarmed, SavedMailAlarms().Contains(eid));
			Assert.Equal(!alarmed && read == 0, MailManager.instance.FindMail(eid).IsOutOfDate());
		}

		// The same mail listed twice keeps the first copy (and its read state).
		[Fact]
		public void AddMail_RefusesAMailAlreadyHeld()
		{
			UseGlobal();
			MailManager.instance.ClearCachedMail();
			MailManager.instance.SetMails(new List<MAIL_INFO> { Mail(8001, 1, DateTime.Now, 0) });
			MailManager.instance.FindMail(8001).isRead = 1;

			Assert.False(MailManager.instance.AddMail(new MailInfo(Mail(8001, 1, DateTime.Now, 0))));
			MailManager.instance.SetMails(new List<MAIL_INFO> { Mail(8001, 1, DateTime.Now, 0) });
			Assert.Equal(1, MailManager.instance.FindMail(8001).isRead);
		}

		// Each mail goes to the tab of its attachment: gold, crystals (bought, free or mileage),
		// medals, summon tickets; anything else (an item that is no ticket, no attachment) to Other.
		[Theory]
		[InlineData(REWARD_TYPE.eREWARD_GOLD, MailUI.MailTapType.Gold)]
		[InlineData(REWARD_TYPE.eREWARD_CRYSTAL, MailUI.MailTapType.Crystal)]
		[InlineData(REWARD_TYPE.eREWARD_CRYSTAL_PAY, MailUI.MailTapType.Crystal)]
		[InlineData(REWARD_TYPE.eREWARD_MILEAGE, MailUI.MailTapType.Crystal)]
		[InlineData(REWARD_TYPE.eREWARD_MEDAL, MailUI.MailTapType.Medal)]
		[InlineData(REWARD_TYPE.eREWARD_TICKET_GUARDIAN, MailUI.MailTapType.SummonTicket)]
		[InlineData(REWARD_TYPE.eREWARD_ITEM, MailUI.MailTapType.Other)]
		[InlineData(REWARD_TYPE.eREWARD_NONE, MailUI.MailTapType.Other)]
		public void GetRewardMailFilterType_PutsEachMailInItsAttachmentsTab(REWARD_TYPE reward, MailUI.MailTapType tab)
		{
			if (GlobalData.instance == null)
			{
				GlobalData.instance = new GameObject("GlobalData").AddComponent<GlobalData>();
			}
			var go = new GameObject("Mail");
			MailUI mail = go.AddComponent<MailUI>();
			MethodInfo filter = typeof(MailUI).GetMethod("GetRewardMailFilterType", BindingFlags.Instance | BindingFlags.NonPublic);

			Assert.Equal(tab, (MailUI.MailTapType)filter.Invoke(mail, new object[] { reward, 0 }));
			UnityEngine.Object.DestroyImmediate(go);
		}

		// The mail form's receiver text breaks after 15 characters; each later break lands 16
		// characters after the one before.
		[Theory]
		[InlineData("abcdefghij", "abcdefghij")]
		[InlineData("abcdefghijklmno", "abcdefghijklmno\n")]
		[InlineData("abcdefghijklmnopqrst", "abcdefghijklmno\npqrst")]
		[InlineData("0123456789abcdefghijklmnopqrstuvwxyzABCD", "0123456789abcde\nfghijklmnopqrstu\nvwxyzABCD")]
		public void OnMessageInput_WrapsTheReceiverAt15(string input, string shown)
		{
			var form = new GameObject("SendMailContentsInput");
			var label = new GameObject("Label");
			label.transform.parent = form.transform;
			TextMesh text = label.AddComponent<TextMesh>();
			form.AddComponent<SendMailContentsInput>();

			form.SendMessage("OnMessageInput", input);

			Assert.Equal(shown, text.text);
			UnityEngine.Object.DestroyImmediate(form);
		}

		// Rooms from ServerMessage.StartGuildChannel (10000) up are guild rooms.
		[Theory]
		[InlineData(0, ChannelTypeEnum.Normal)]
		[InlineData(9999, ChannelTypeEnum.Normal)]
		[InlineData(10000, ChannelTypeEnum.Guild)]
		[InlineData(12345, ChannelTypeEnum.Guild)]
		public void GetChatType_GuildRoomsStartAt10000(int room, ChannelTypeEnum type)
		{
			Assert.Equal(type, ChattingUI.GetChatType(room));
		}

		// The latest-line background is sized by the characters outside <...> tags.
		[Theory]
		[InlineData("hunter : hi", 11)]
		[InlineData("a<b>c", 2)]
		[InlineData("<color=#ff0000>hi</color>", 2)]
		[InlineData("", 0)]
		public void OnlyTextLenth_CountsTextOutsideTags(string line, int length)
		{
			var go = new GameObject("ChattingUI");
			ChattingUI chat = go.AddComponent<ChattingUI>();
			MethodInfo onlyTextLenth = typeof(ChattingUI).GetMethod("OnlyTextLenth", BindingFlags.Instance | BindingFlags.NonPublic);

			Assert.Equal(length, (int)onlyTextLenth.Invoke(chat, new object[] { line }));
			UnityEngine.Object.DestroyImmediate(go);
		}

		// The friend window's tabs are switched by the code table: only "ON" in any of its three
		// spellings turns one on; another value, an empty one or no row at all keeps it off.
		[Theory]
		[InlineData("ON", true)]
		[InlineData("On", true)]
		[InlineData("on", true)]
		[InlineData("oN", false)]
		[InlineData("OFF", false)]
		[InlineData("", false)]
		[InlineData(null, false)]
		public void GetCodeTableOnOff_OnlyOnTurnsATabOn(string value, bool on)
		{
			PropertyInfo codes = typeof(CodeMGR).GetProperty("m_codeTableGroup");
			object saved = codes.GetValue(null);
			Dictionary<string, CodeItem> facebook = new Dictionary<string, CodeItem>();
			if (value != null)
			{
				CodeItem item = (CodeItem)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(CodeItem));
				item.m_GroupCode = "Facebook";
				item.m_Code = "zFindFriend";
				item.m_Value = new List<string> { value };
				facebook[item.m_Code] = item;
			}
			codes.SetValue(null, new Dictionary<string, Dictionary<string, CodeItem>> { { "Facebook", facebook } });
			try
			{
				Assert.Equal(on, GHGlobal.GetCodeTableOnOff("Facebook", "zFindFriend", 0));
			}
			finally
			{
				codes.SetValue(null, saved);
			}
		}

		// The invite rewards of the friend window are the code row of the language's number
		// (FriendListUI.CheckInvitedSocialFriend); a language without one reads Korean's.
		[Theory]
		[InlineData("Korean", "100")]
		[InlineData("Japanese", "200")]
		[InlineData("English", "300")]
		[InlineData("Thai", "600")]
		[InlineData("German", "100")]
		public void GetCountryCode_NamesTheLanguagesCodeRow(string language, string code)
		{
			Assert.Equal(code, GHGlobal.GetCountryCode(language));
		}
	}

}
