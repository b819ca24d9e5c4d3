using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The friends and chat jobs from the main menu, with the server stand-in's account.
	public class SocialJobTests
	{
		const string Friend = "MenuContentsUI/Camera/Panel/MiddleAnchor/Friend";
		const string Chat = "ChattingUIRoot/ChattingUI/Camera/Panel";

		static GameSession ToMenu()
		{
			GameSession game = GameSession.Start();
			Assert.True(game.RunUntil(() => GameSession.InMainMenu && MenuBtnUI.instance != null, 3000), "the main menu was not reached");
			game.Wait(60);
			if (GHSingleton<AttendEvent, AttendEventAttribute>.IsActive)
				game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/AttendEvent/BtnConfirm");
			Assert.True(game.RunUntil(() => !GHGlobal.instance.ingWaitAttendEventUI, 600), "the attendance window stayed");
			game.Wait(30);
			return game;
		}

		// Bram's request (account.json) is accepted on the request tab: he is a friend on both sides.
		[Fact]
		public void FriendRequest_AcceptMakesTheSenderAFriend()
		{
			GameSession game = ToMenu();
			game.Click("MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/BtnFriend");
			game.Wait(30);
			game.Click(Friend + "/TabRequest");
			game.Wait(30);
			game.Click("MenuUI/MenuMainItemListUI/AnchorCenter/Panel/FriendListItemBoxList/FriendListItemBox/ButtonChallenge");

			Assert.True(game.RunUntil(() => GHGlobal.instance.friendInfos.Exists(f => f.userNickName == "Bram"), 300), "Bram did not become a friend");
			Assert.Contains(game.Server.Account.friends, f => f.nickName == "Bram");
			Assert.DoesNotContain(game.Server.Account.friendRequests, f => f.nickName == "Bram");
			game.Click(Friend + "/TabList");
			game.Wait(30);
			Assert.Contains(" 1 / 30", game.Screen());
		}

		// The chat box enters the public channel through the game server's answer and the chat
		// server, and a typed line goes out with the sender's name.
		[Fact]
		public void Chat_EntersTheChannelAndSendsTheLine()
		{
			GameSession game = ToMenu();
			game.Click(Chat + "/BottomAnchor/ChatBtn");
			Assert.True(game.RunUntil(() => game.Screen().Contains("ChattingUI_채팅방입장"), 300), "the chat channel was not entered");
			game.Input(Chat + "/BottomLeftAnchor/UI/ChatInput", "Hello hunters");
			game.Wait(30);

			Assert.Contains("Hunter : Hello hunters", game.Screen());
		}
	}
}
