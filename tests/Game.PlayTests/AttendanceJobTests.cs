using Client;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The attendance job run from the start, as a player reaches it.
	public class AttendanceJobTests
	{
		const string NoticeClose = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/NoticePopup/PopupIncludeText/bottom/BtnClose";
		const string DayOne = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/AttendEvent/Days7/item1/Value";

		// A returning player's first login of the day shows the attendance window; its confirm
		// reports the check-in, the server counts day 1 and mails the day's gift (100 gold), and
		// the game takes the server's count and the new mail.
		[Fact]
		public void Attendance_ConfirmCountsTheDayAndMailsTheGift() => GameSession.Run(game =>
		{
			Assert.True(game.RunUntil(() => GameSession.InMainMenu && (GameObject.Find(NoticeClose) != null || GameObject.Find(DayOne) != null), 3000), "neither the notices nor the attendance window opened:\n" + game.Screen());
			// The day's notices come first; the attendance window follows when they are closed.
			for (int i = 0; i < 5 && GameObject.Find(NoticeClose) != null; i++)
			{
				game.Click(NoticeClose);
				game.Wait(15);
			}
			Assert.True(game.RunUntil(() => game.Screen().Contains(DayOne + "  \"100\""), 300), "the attendance window did not open:\n" + game.Screen());
			string screen = game.Screen();
			Assert.Contains("AttendEvent/Days7/item7/itemName  \"Crystals\"", screen);
			int mails = game.Server.Account.mails.Count;

			game.Click("MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/AttendEvent/BtnConfirm");

			Assert.True(game.RunUntil(() => GHGlobal.instance.userInfo.nContinueLoginDayCount == 1, 300), "no attendance reply");
			Assert.True(game.RunUntil(() => !GHGlobal.instance.ingWaitAttendEventUI, 300), "the attendance window stayed");
			Assert.Equal(1, game.Server.Account.continueLoginDay);
			Assert.Equal(mails + 1, game.Server.Account.mails.Count);
			Assert.Equal(100, game.Server.Account.mails[^1].rewardInfo);
			// The gift mail is pushed (SEND_MAILINFO): the game holds it and the Mail button shows the badge.
			Assert.True(game.RunUntil(() => MailManager.instance.FindMail(game.Server.Account.mails[^1].eid) != null, 300), "the gift mail did not reach the game");
			Assert.True(game.RunUntil(() => game.Screen().Contains("TopRightAnchor/BtnMail/TagNewIcon"), 300), game.Screen());
		});
	}
}
