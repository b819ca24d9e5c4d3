using Xunit;

namespace Game.Tests
{
	// The friends, mail and chat jobs from the main menu, with the server stand-in's account
	// (account.json: the players Aria, Bram and Cleo, Bram's friend request, three mails).
	public class SocialJobTests
	{
		const string Friend = "MenuContentsUI/Camera/Panel/MiddleAnchor/Friend/";
		const string Mail = "MenuContentsUI/Camera/Panel/MiddleAnchor/Mail/";
		const string Rows = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/";
		const string Dialogs = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/";
		const string Chat = "ChattingUIRoot/ChattingUI/Camera/Panel/";

		// Friends: Aria is found by name and asked (FIND_USER, FRIEND_REQUEST); Bram's request is
		// accepted (FRIEND_ANSWER), his home visited (DETAIL_FRIEND_INFO) and he is deleted (DELETE_FRIEND).
		[Fact]
		public void Friends_FindRequestAcceptVisitDelete() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			GameServer.Account account = game.Server.Account;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnFriend");
			game.Wait(30);
			game.Click(Friend + "TabFind");
			// The player's own name is not looked up.
			game.Input(Friend + "FindFriend/InputNickName", "Hunter");
			game.Click(Friend + "FindFriend/BtnAddFriend");
			Assert.True(game.RunUntil(() => game.Screen().Contains("You cannot search for yourself."), 300), game.Screen());
			Assert.DoesNotContain(Dialogs + "AddFriendWindow/", game.Screen());
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			game.Wait(30);
			game.Input(Friend + "FindFriend/InputNickName", "Aria");
			game.Click(Friend + "FindFriend/BtnAddFriend");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Dialogs + "AddFriendWindow/FriendNickName  \"Aria\""), 300), "Aria was not found:\n" + game.Screen());
			game.Click(Dialogs + "AddFriendWindow/BtnConfirm");
			Assert.True(game.RunUntil(() => account.sentFriendRequests.Contains(9001), 300), "no request went to Aria");
			Assert.True(game.RunUntil(() => game.Screen().Contains("A friend request was sent to Aria."), 300), game.Screen());
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");

			game.Click(Friend + "TabRequest");
			game.Wait(30);
			game.Click(Rows + "FriendListItemBoxList/FriendListItemBox/ButtonChallenge");
			Assert.True(game.RunUntil(() => GHGlobal.instance.friendInfos.Exists(f => f.userNickName == "Bram"), 300), "Bram did not become a friend");
			Assert.Contains(account.friends, f => f.nickName == "Bram");
			Assert.DoesNotContain(account.friendRequests, f => f.nickName == "Bram");
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			game.Click(Friend + "TabList");
			game.Wait(30);
			Assert.Contains(" 1 / 30", game.Screen());

			// A visit (DETAIL_FRIEND_INFO) shows Bram's hero in the castle and his name on the top bar.
			game.Click(Rows + "FriendListItemBoxList/FriendListItemBox/ButtonView");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Profile/UserName  \"Bram\""), 300), game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains("MenuSpawnPoints/Player1/Level  \"Lv 12\""), 300), game.Screen());
			game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/BtnBack");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Profile/UserName  \"Hunter\""), 300), game.Screen());
			game.Wait(30);

			game.Click(Rows + "FriendListItemBoxList/FriendListItemBox/BtnDelete");
			game.Wait(15);
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => account.friends.Count == 0, 300), "Bram was not deleted");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Bram is no longer your friend."), 300), game.Screen());
			Assert.Empty(GHGlobal.instance.friendInfos);
		});

		// Friends at start: a friend the server holds (Cleo) is listed after login (FRIEND_LIST).
		[Fact]
		public void Friends_ListedAtStart() => GameSession.Run(game =>
		{
			game.Server.Account.friends.Add(new GameServer.Friend { eid = 9003, nickName = "Cleo", level = 31, partnerGuardian = 800001, partnerGuardianLevel = 8 });
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnFriend");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Rows + "FriendListItemBoxList/FriendListItemBox/PlayerName  \"Cleo\""), 300), game.Screen());
			Assert.Contains(" 1 / 30", game.Screen());
		});

		// Friends, Facebook: the find tab shows the invite rewards of the language's "Facebook" code
		// row (300, English) and, from FACEBOOK_FRIEND_LIST, the 12 friends invited (the 10 box
		// checked). The Facebook tab asks to log in; the Facebook stand-in refuses, so no list comes.
		// With each other language picked in the options, the find tab shows its language's rewards.
		[Fact]
		public void Facebook_InviteRewardsThenTheLoginIsRefused() => GameSession.Run(game =>
		{
			const string Rewards = Friend + "FindFriend/InviteReward/";
			for (ulong id = 1; id <= 12; id++)
				game.Server.Account.invitedFacebookFriends.Add(100000000 + id);
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnFriend");
			game.Wait(30);
			game.Click(Friend + "TabFind");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Rewards + "FriendCountSocial/FriendCountSocial  \"Facebook friends invited: 12\""), 300), game.Screen());
			Assert.Contains(Rewards + "invite10box/InviteRewardText  \"50 Gold\"", game.Screen());
			Assert.Contains(Rewards + "invite10box/Check\n", game.Screen());
			Assert.DoesNotContain(Rewards + "invite20box/Check\n", game.Screen());

			game.Click(Friend + "TabFacebookFriend");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Dialogs + "ConfirmUI/TextTitle  \"Community\""), 300), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => GHFacebookManager.isFaceBookInit && GHFacebookManager.instance.isEndFaceBookLogin, 300), "the Facebook login did not end");
			game.Wait(30);
			Assert.False(global::FB.IsLoggedIn);
			Assert.Empty(GHFacebookManager.instance.facebookFriendInfoList);
			Assert.DoesNotContain(Rows + "FriendListItemBoxList/FriendListItemBox", game.Screen());

			const string Options = "MenuContentsUI/Camera/Panel/MiddleAnchor/NewOptionGV/";
			string[] languages = { "Japanese", "ChineseS", "ChineseT", "Thai", "Korean" };
			string[] rewards = { "50ゴールド\"\n", "50金币\"\n", "50金幣\"\n", "50 โกลด์\"\n", "골드 50\"\n" };
			string[] invited = { "招待したFacebookの友達: 12", "已邀请的Facebook好友：12", "已邀請的Facebook好友：12", "เชิญเพื่อน Facebook แล้ว: 12", "초대한 페이스북 친구: 12" };
			using (LogTee log = new LogTee())
				for (int i = 0; i < languages.Length; i++)
				{
					game.Click("MenuBtnTopUI/Camera/Panel/TopAnchor/Menu/BtnOption");
					Assert.True(game.RunUntil(() => NewOptionGV.IsActive, 60), "the options did not open");
					game.Click(Options + "Taps/Normal/Image");
					game.Click(Options + "NormalUI/RightBot/BtnLanguage");
					game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/SelectLanguageWindow/Btn" + languages[i]);
					game.Click(Options + "BtnClose");
					game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnFriend");
					game.Wait(30);
					game.Click(Friend + "TabFind");
					Assert.True(game.RunUntil(() => game.Screen().Contains(Rewards + "FriendCountSocial/FriendCountSocial  \"" + invited[i] + "\""), 300), game.Screen());
					Assert.Contains(Rewards + "invite10box/InviteRewardText  \"" + rewards[i], game.Screen());
					Assert.DoesNotContain("Error: L 1059", log.Text);
				}
		});

		// Mail: the button shows the new-mail badge; the gold mail is received (RECV_ITEM_IN_MAIL), Aria's mail is read (READ_MAIL) and
		// answered (SEND_MAIL), the item, rune and gem mails are taken with receive all (TAP_ALL_GET_MAIL_ITEM) and
		// the read mail is deleted (DELETE_MAIL).
		[Fact]
		public void Mail_ReceiveReadReplyReceiveAllDelete() => GameSession.Run(game =>
		{
			GameServer.Account account = game.Server.Account;
			System.DateTime older = account.mails.Find(m => m.eid == 403).sendTime.AddHours(-1);
			account.mails.Add(new GameServer.Mail { eid = 406, type = 1, rewardType = (int)REWARD_TYPE.eREWARD_RUNE, attachItem = 920101, rewardInfo = 1, sendTime = older });
			account.mails.Add(new GameServer.Mail { eid = 407, type = 1, rewardType = (int)REWARD_TYPE.eREWARD_GEM, attachItem = 850101, rewardInfo = 1, sendTime = older });
			game.ReachMainMenu();
			int gold = account.gold;
			int items = account.items.Count, runes = account.runes.Count, gems = account.gems.Count;
			int mails = MailManager.instance.GetMails().Count;
			Assert.True(game.RunUntil(() => game.Screen().Contains("TopRightAnchor/BtnMail/TagNewIcon"), 300), "no new-mail badge:\n" + game.Screen());
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnMail");
			game.Wait(30);
			game.Click(Mail + "MailTypeTaps/TabGoldList");
			game.Wait(15);
			Assert.Contains("PlayerName  \"Gold from Operator\"", game.Screen());
			game.Click(Rows + "ReceiveMailBoxList/ReceiveMailBox(Clone)0");
			Assert.True(game.RunUntil(() => account.gold > gold, 300), "no gold was received");
			// The reply carries the amount (500), which the game adds: both sides hold the same gold.
			Assert.True(game.RunUntil(() => GHGlobal.instance.UserGold == account.gold, 60), "the game holds " + GHGlobal.instance.UserGold + " gold, the server " + account.gold);
			Assert.True(game.RunUntil(() => MailManager.instance.GetMails().Count == mails - 1, 300), "the gold mail stayed");
			game.Click(Dialogs + "RewardListInfoUI/BtnClose");

			// A mail without a receiver is not sent; the receiver is picked from the friends.
			game.Click(Mail + "MailTypeTaps/TabWrite");
			Assert.Contains(Mail + "WriteGroup/InputReceiver/Label  \"Choose a receiver\"", game.Screen());
			game.Click(Mail + "WriteGroup/InputReceiver");
			Assert.True(game.RunUntil(() => game.Screen().Contains("SelectFriend/Title  \"Friends\""), 60), game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/SelectFriend/BtnClose");
			game.Click(Mail + "WriteGroup/BtnSend");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Choose who gets the mail."), 300), game.Screen());
			Assert.Equal(0, account.sendMailCount);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");

			game.Click(Mail + "MailTypeTaps/TabOtherList");
			game.Wait(15);
			game.Click(Rows + "ReceiveMailBoxList/ReceiveMailBox(Clone)1");
			Assert.True(game.RunUntil(() => game.Screen().Contains("ViewMail/Content  \"Hello hunter!\""), 300), game.Screen());
			Assert.True(game.RunUntil(() => account.mails.Find(m => m.eid == 403).read == 1, 300), "the mail was not read");
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ViewMail/BtnReply");
			game.Input(Mail + "WriteGroup/InputContents", "Thanks Aria");
			game.Click(Mail + "WriteGroup/BtnSend");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Mail sent to Aria."), 300), game.Screen());
			Assert.Equal(1, account.sendMailCount);
			Assert.Equal(1, GHGlobal.instance.userInfo.SendMailCnt);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");

			game.Click(Mail + "MailTypeTaps/TabOtherList");
			game.Wait(15);
			game.Click(Mail + "ListGroup/BtnGetAll");
			Assert.True(game.RunUntil(() => account.items.Count == items + 1, 300), "the item mail was not received");
			Assert.Contains(account.items, i => i.cid == 500005 && i.count == 3);
			Assert.True(game.RunUntil(() => MailManager.instance.FindMail(402) == null, 300), "the item mail stayed");
			// The rune and the gem are the account's and listed in their boxes (RuneBox_General, GemBox_General).
			Assert.Equal(runes + 1, account.runes.Count);
			Assert.Equal(gems + 1, account.gems.Count);
			Assert.True(GHGlobal.inventoryRuneUIDMap.ContainsKey(account.runes[runes].eid));
			Assert.True(GHGlobal.inventoryGemUIDMap.ContainsKey(account.gems[gems].eid));
			Assert.Contains("/ReceiveItemBox/RuneBox_General(Clone)/UI/RuneIcon", game.Screen());
			Assert.Contains("/ReceiveItemBox/GemBox_General(Clone)/UI/GemIcon", game.Screen());
			Assert.Empty(game.Exceptions);
			// Aria's mail has nothing to receive and stays; read, it goes with "Delete read" (DELETE_MAIL).
			Assert.NotNull(MailManager.instance.FindMail(403));
			Assert.Contains(account.mails, m => m.eid == 403);
			game.Wait(30);
			game.Click(Dialogs + "RewardListInfoUI/BtnClose");
			game.Wait(30);
			game.Click(Mail + "ListGroup/BtnDeleteRead");
			game.Wait(15);
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => !account.mails.Exists(m => m.eid == 403), 300), "Aria's mail was not deleted");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The mail was deleted."), 300), game.Screen());
			Assert.Null(MailManager.instance.FindMail(403));
		});

		// Mail: Aria's mail, read, is deleted from its view (DELETE_MAIL), but the server no longer
		// holds it: the server's refusal shows and the mail stays in the game.
		[Fact]
		public void Mail_DeleteRefused() => GameSession.Run(game =>
		{
			game.ReachMainMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnMail");
			game.Wait(30);
			game.Click(Mail + "MailTypeTaps/TabOtherList");
			game.Wait(15);
			game.Click(Rows + "ReceiveMailBoxList/ReceiveMailBox(Clone)1");
			Assert.True(game.RunUntil(() => game.Screen().Contains("ViewMail/Content  \"Hello hunter!\""), 300), game.Screen());
			game.Server.Account.mails.RemoveAll(m => m.eid == 403);
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/ViewMail/BtnDelete");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The server refused the request."), 300), game.Screen());
			Assert.DoesNotContain("The mail was deleted.", game.Screen());
			Assert.NotNull(MailManager.instance.FindMail(403));
		});

		// Mail, a group item: touching the group mail lists the items of its group to choose from
		// (GROUPITEM_LIST); the enchant stones chosen and confirmed (SELECT_GROUPITEM) go into the
		// account, three of them, and the mail goes.
		[Fact]
		public void Mail_ChooseOneItemOfAGroup() => GameSession.Run(game =>
		{
			const string Choices = "MenuUI/MenuMainItemListUI2/AnchorCenter/Panel/GroupSelectItemList/";
			const string Window = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GroupSelectItem/";
			GameServer.Account account = game.Server.Account;
			account.mails.Add(new GameServer.Mail { eid = 404, type = 1, rewardType = (int)REWARD_TYPE.eREWARD_GROUPITEM, attachItem = 600001, rewardInfo = 1,
				sendTime = System.DateTime.Now.AddMinutes(-5), text = "Choose one" });
			game.ReachMainMenu();
			int items = account.items.Count;
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/TopRightAnchor/BtnMail");
			game.Wait(30);
			game.Click(Mail + "MailTypeTaps/TabOtherList");
			game.Wait(15);
			game.Click(Rows + "ReceiveMailBoxList/ReceiveMailBox(Clone)0");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Choices + "GroupSelectItem_1"), 300), "no group to choose from:\n" + game.Screen());
			// Confirming before a choice sends nothing.
			game.Click(Window + "SelectCompleteBtn");
			game.Wait(15);
			Assert.Equal(items, account.items.Count);
			Assert.Contains(account.mails, m => m.eid == 404);

			game.Click(Choices + "GroupSelectItem_1");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "ItemInfo/lblItemName  \"Enchant stone\""), 300), game.Screen());
			game.Click(Window + "SelectCompleteBtn");
			Assert.True(game.RunUntil(() => account.items.Count == items + 1, 300), "nothing was received:\n" + game.Screen());
			Assert.Contains(account.items, i => i.cid == 500005 && i.count == 3);
			Assert.DoesNotContain(account.mails, m => m.eid == 404);
			Assert.True(game.RunUntil(() => MailManager.instance.FindMail(404) == null, 300), "the group mail stayed");
		});

		// Chat, as a member of Dawnguard (guild 10001): the chat box enters the public room and the
		// guild's room once each (game ENTER_CHANNEL, then the chat server); a typed line goes to the
		// public room with the sender's name, and after choosing the guild channel to the guild room;
		// the public channel is chosen again and room 5 entered by its number.
		[Fact]
		public void Chat_EntersTheRoomsAndSendsTheLines() => GameSession.Run(game =>
		{
			game.Server.Guilds.Find(g => g.name == "Dawnguard").members.Add(new GameServer.GuildMemberRecord { eid = game.Server.Account.accountKey, nickName = "Hunter", guildClass = (int)GUILD_CLASS.MEMBER });
			using (LogTee log = new LogTee())
			{
				// The rooms may be entered at the login already, when the login data is in before the game server's socket is ready.
				game.ReachMainMenu();
				game.Click(Chat + "BottomAnchor/ChatBtn");
				Assert.True(game.RunUntil(() => game.Screen().Contains("You are in chat room 0."), 900), "the chat channel was not entered:\n" + game.Screen());
				Assert.True(game.RunUntil(() => log.Text.Contains("[Chat]     channel 10001 entered: 1"), 300), "the guild room was not entered");
				game.Input(Chat + "BottomLeftAnchor/UI/ChatInput", "Hello hunters");
				game.Wait(30);
				Assert.Contains("Hunter : Hello hunters", game.Screen());
				Assert.Contains("[Chat]     channel 0, type 0: 'Hunter : Hello hunters'", log.Text);

				game.Click(Chat + "BottomLeftAnchor/UI/ChangeChannel");
				game.Click("ChattingUIRoot/ChattingUI/KindListCamera/Panel/BottomLeftAnchor/KindListPanel/BtnChannelGuild");
				Assert.Contains(Chat + "BottomLeftAnchor/UI/ChangeChannel/Text  \"Guild\"", game.Screen());
				game.Input(Chat + "BottomLeftAnchor/UI/ChatInput", "Hello guild");
				game.Wait(30);
				Assert.Contains("[Chat]     channel 10001, type 0: 'Hunter : Hello guild'", log.Text);
				Assert.Equal(2, log.Text.Split("[Chat] <- CGNETMESSAGE_REQUEST_ENTER_CHANNEL").Length - 1);

				// Back to the public channel, then into room 5 by its number.
				game.Click(Chat + "BottomLeftAnchor/UI/ChangeChannel");
				game.Click("ChattingUIRoot/ChattingUI/KindListCamera/Panel/BottomLeftAnchor/KindListPanel/BtnChannelNormal");
				Assert.Contains(Chat + "BottomLeftAnchor/UI/ChangeChannel/Text  \"Public\"", game.Screen());
				game.Click(Chat + "BottomLeftAnchor/UI/ChatUpperBar");
				game.Input("ChattingUIRoot/ChattingUI/ChannelInputCamera/Panel/TopAnchor/ChannelInput/ChannelInput", "5");
				game.Click("ChattingUIRoot/ChattingUI/ChannelInputCamera/Panel/TopAnchor/ChannelInput/BtnConfirm");
				Assert.True(game.RunUntil(() => game.Screen().Contains("You are in chat room 5."), 300), game.Screen());
				Assert.Contains(Chat + "BottomLeftAnchor/UI/ChatUpperBar/Text  \"Room 5\"", game.Screen());
			}
			game.Click(Chat + "BottomLeftAnchor/UI/CheckBoxGuild");
			Assert.Contains("Guild chat off.", game.Screen());
		});
	}
}
