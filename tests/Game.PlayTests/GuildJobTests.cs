/*
 * Each test drives a GameSession from the main menu into the guild window and checks the result on
 * both sides. It first seeds records in game.Server (account gold and level, guild members,
 * points, skill stamps), then clicks UI object paths built from the path constants below. Each
 * step waits with RunUntil until game.Screen() shows an expected line, and afterwards asserts on
 * both the server records and the client singletons GuildManager and GHGlobal. JoinDawnguard and
 * OpenGuildWindow supply the common setup, and their order matters: seeding comes first and login
 * second. A few tests change a server record while a confirm dialog is open, so the client acts on
 * a list the server no longer matches.
 */
using Xunit;

namespace Game.Tests
{
	// The guild jobs from the main menu against the server stand-in (Guild.cs; the account file's
	// six guilds, the account in none).
	public class GuildJobTests
	{
		/// <summary>
		/// Prefix of the main menu's bottom button bar; BtnGuild under it opens the guild window in
		/// these tests.
		/// </summary>
		const string Bottom = "MenuUI/MenuBtnUI/Camera/Panel/BottomAnchor/";
		/// <summary>
		/// Prefix of the guild window, whose NoGuild, FindGuild, GuildInfo, GuildMember,
		/// GuildManagement, GuildSkill and Tab children are the panels the tests move between.
		/// </summary>
		const string Window = "MenuContentsUI/Camera/Panel/MiddleAnchor/GuildWindow/";
		/// <summary>
		/// Rows of the guild list, named GuildListItem0 upward; one page fills at most
		/// GuildListItem0 to GuildListItem4.
		/// </summary>
		const string Rows = "MenuUI/MenuMainItemListUI/AnchorCenter/PanelIgnoreRaycast/GuildListItemList/";
		/// <summary>
		/// ConfirmUI under this prefix asks a yes/no question; OnlyConfirmUI shows a message with a
		/// single ConfirmButton.
		/// </summary>
		const string Dialogs = "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor/";

		// A level 16 hero with 250,000 gold creates "Nightfall" (CREATE_GUILD) and lands on the new
		// guild's info and members (GUILD_INFO, GUILD_MEMBER_LIST) as its master.
		[Fact]
		public void Guild_Create() => GameSession.Run(game =>
		{
			// The account record is edited before ReachMainMenu, so the client starts the session
			// with level 16 and 250,000 gold.
			GameServer.Account account = game.Server.Account;
			account.characters[0].level = 16;
			account.gold = 250000;
			game.ReachMainMenu();
			game.Click(Bottom + "BtnGuild");
			game.Wait(30);
			// BtnMakeGuild lives on the NoGuild panel, which the window shows while the account
			// belongs to no guild.
			game.Click(Window + "NoGuild/BtnMakeGuild");
			game.Wait(15);
			game.Input(Window + "NoGuild/MakeGuildWindow/MakeGuildName", "Nightfall");
			game.Click(Window + "NoGuild/MakeGuildWindow/BtnMake");
			// The name goes through a yes/no dialog before anything is sent; every RunUntil
			// failure message is the full screen text, to show what appeared instead.
			Assert.True(game.RunUntil(() => game.Screen().Contains("ConfirmUI/LabelDescription  \"Create the guild Nightfall?\""), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			// The hero's nickname in the member list marks the end of the chain of create, info
			// and member list replies.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "GuildMember/GuildMemberItem/Nickname  \"Hunter\""), 300), game.Screen());
			GameServer.Guild guild = game.Server.Guilds.Find(g => g.name == "Nightfall");
			Assert.NotNull(guild);
			// Assert.Single fails unless the new guild holds exactly one record, and returns that
			// record, which must be the account's.
			Assert.Equal(account.accountKey, Assert.Single(guild.members).eid);
			// 250,000 going down to 50,000 means creating a guild cost 200,000 gold, and the
			// client's UserGold matches the server figure.
			Assert.Equal(50000, account.gold);
			Assert.Equal(50000, GHGlobal.instance.UserGold);
			// The client's guild id must be the id the server gave the new guild, and the master
			// check must pass.
			Assert.Equal(guild.eid, GuildManager.instance.UserGuildInfo.eidGuild);
			Assert.True(GuildManager.instance.isGuildMaster());
			Assert.Equal(16, GHGlobal.instance.userInfo.MaxLevel);
			string screen = game.Screen();
			Assert.Contains(Dialogs + "OnlyConfirmUI/LabelDescription  \"Your guild has been created.\"", screen);
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/GuildName/GuildName  \"Nightfall\"", screen);
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/GuildMaster/GuildMaster  \"Hunter\"", screen);
			// A new guild is level 1 and holds 1 of its 20 member places.
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/Member/MemberCount  \"1/20\"", screen);
		});

		// The list pages five guilds at a time (FIND_GUILD), a one-letter search is refused without
		// a request, "dawn" finds two; Dawnguard is asked to join (REQUEST_JOIN_GUILD) and the
		// request cancelled (CANCEL_REQUEST_JOIN_GUILD). The level 1 heroes may not create a guild.
		[Fact]
		public void Guild_FindJoinCancel() => GameSession.Run(game =>
		{
			// Nothing is seeded here, so the account stays guildless at its starting level 1.
			long key = game.Server.Account.accountKey;
			GameServer.Guild dawnguard = game.Server.Guilds.Find(g => g.name == "Dawnguard");
			// Six guilds at five a page make two pages; GuildListItem4 is the fifth and last row
			// of page one.
			OpenGuildWindow(game, Window + "FindGuild/PageText  \"1 / 2\"");
			Assert.Contains(Rows + "GuildListItem4/GuildName  \"Moonwatch\"", game.Screen());
			Assert.Equal(1, GHGlobal.instance.userInfo.MaxLevel);
			// At level 1 the create button's collider is disabled, so a click cannot reach it;
			// GameObject.Find only finds active objects, so the window must already be open here.
			Assert.False(UnityEngine.GameObject.Find("GuildWindow").transform.FindChild("NoGuild/BtnMakeGuild").GetComponent<UnityEngine.Collider>().enabled);
			game.Click(Window + "FindGuild/BtnNext");
			// Page two holds only the sixth guild, so no GuildListItem1 row exists.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "FindGuild/PageText  \"2 / 2\""), 300), game.Screen());
			Assert.Contains(Rows + "GuildListItem0/GuildName  \"DawnRiders\"", game.Screen());
			Assert.DoesNotContain(Rows + "GuildListItem1/", game.Screen());

			// A single letter is under the two-to-ten character range that the refusal message
			// states.
			game.Input(Window + "FindGuild/FindGuildName", "d");
			game.Click(Window + "FindGuild/BtnFind");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Enter 2 to 10 characters."), 60), game.Screen());
			// The page text still reads 2 / 2, which shows the list was not reloaded by the
			// refused search.
			Assert.Contains(Window + "FindGuild/PageText  \"2 / 2\"", game.Screen());
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			game.Input(Window + "FindGuild/FindGuildName", "dawn");
			game.Click(Window + "FindGuild/BtnFind");
			// "dawn" matches Dawnguard and DawnRiders despite the capital letter, and both fit on
			// one page.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "FindGuild/PageText  \"1 / 1\""), 300), game.Screen());
			Assert.Contains(Rows + "GuildListItem0/GuildName  \"Dawnguard\"", game.Screen());
			// The list writes the member count with spaces ("1 / 20"), unlike the info panel's
			// "1/20".
			Assert.Contains(Rows + "GuildListItem0/MemberCount/MemberCount  \"1 / 20\"", game.Screen());
			Assert.Contains(Rows + "GuildListItem1/GuildName  \"DawnRiders\"", game.Screen());
			game.Wait(15);

			// The same button sends both the join and the cancel request; its label, Join or
			// Cancel Request, tells which one it will send.
			game.Click(Rows + "GuildListItem0/BtnJoinGuild");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Ask to join Dawnguard?"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Rows + "GuildListItem0/BtnJoinGuild/Text  \"Cancel Request\""), 300), game.Screen());
			// On the server a join request is a member record of class REQUEST, and the client's
			// guild state becomes ApplyJoin.
			Assert.Contains(dawnguard.members, m => m.eid == key && m.guildClass == (int)GUILD_CLASS.REQUEST);
			Assert.Equal((int)GUILD_STATE_KIND.ApplyJoin, GuildManager.instance.UserGuildInfo.nState);
			Assert.Contains("Your request to join was sent.", game.Screen());
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			game.Wait(15);

			game.Click(Rows + "GuildListItem0/BtnJoinGuild");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Cancel your request to join Dawnguard?"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Rows + "GuildListItem0/BtnJoinGuild/Text  \"Join\""), 300), game.Screen());
			// Cancelling deletes the record instead of changing its class, and the client's guild
			// id returns to 0.
			Assert.DoesNotContain(dawnguard.members, m => m.eid == key);
			Assert.Equal(0L, GuildManager.instance.UserGuildInfo.eidGuild);
		});

		// The account, a member of Dawnguard, sees its info (GUILD_INFO, GUILD_MEMBER_LIST: Bram's
		// join request is no member) and the buffs by level, and leaves it (UNJOIN_GUILD); the window goes back to the guild list.
		[Fact]
		public void Guild_InfoAndLeave() => GameSession.Run(game =>
		{
			// JoinDawnguard runs before any login, so the client starts the session already a
			// member.
			GameServer.Guild dawnguard = JoinDawnguard(game);
			// This record leaves guildClass at the field's default; the 2/20 below counts only
			// Aria and the account, so the record is neither listed nor counted.
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = 9002, nickName = "Bram" });
			OpenGuildWindow(game, Window + "GuildInfo/MyGuildInfo/GuildName/GuildName  \"Dawnguard\"");
			string screen = game.Screen();
			Assert.Contains(Window + "GuildMember/GuildMemberItem/Nickname  \"Aria\"", screen);
			Assert.DoesNotContain("Nickname  \"Bram\"", screen);
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/GuildMaster/GuildMaster  \"Aria\"", screen);
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/Member/MemberCount  \"2/20\"", screen);
			// Dawnguard starts with 400 points; the donation, attendance and skill tests derive
			// their figures from it.
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/Point/GuildPoint  \"400\"", screen);
			// A plain member gets no management tab. The trailing newline matches the object's own
			// line and not a child path.
			Assert.DoesNotContain(Window + "Tab/TabGuildManagement\n", screen);
			// No attendance has been ticked today at this point; the attendance test expects true
			// after its tick.
			Assert.False(GuildInfo.IsAttendCompleteToDay());

			game.Click(Window + "GuildInfo/MyGuildInfo/BtnAboutGuildLevel");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Buffs by level"), 60), game.Screen());
			// The screen text writes the label's line break as a backslash followed by n, and only
			// the label's beginning is checked.
			Assert.Contains("OnlyConfirmUI/LabelDescription  \"Guild Lv 1\\nMembers up to 20, 5% more experience,5% more gold,Guardians have 10% more health for a day,", game.Screen());
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");

			game.Click(Window + "GuildInfo/MyGuildInfo/BtnLeaveGuild");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Leave the guild?"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("You left the guild."), 300), game.Screen());
			// Three records before (Aria, Bram, the account) and two after: only the account's
			// record was removed.
			Assert.Equal(2, dawnguard.members.Count);
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			// Once the message is dismissed the window falls back to the NoGuild panel with its
			// create button.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "NoGuild/BtnMakeGuild\n"), 300), game.Screen());
			Assert.Equal(0L, GuildManager.instance.UserGuildInfo.eidGuild);
		});

		// A member gives 1,250 gold (GUILD_POINT_DONATION): 12 guild points; 5,000 more than the
		// gold held is refused by the window without a request.
		[Fact]
		public void Guild_Donate() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = JoinDawnguard(game);
			GameServer.Account account = game.Server.Account;
			// The gold is set before login so that the client also holds 3,000.
			account.gold = 3000;
			OpenGuildWindow(game, Window + "GuildInfo/MyGuildInfo/Point/GuildPoint  \"400\"");
			int gold = account.gold;
			game.Click(Window + "GuildInfo/MyGuildInfo/BtnDonation");
			game.Wait(15);
			// Asking 3,000 + 5,000 = 8,000 against 3,000 held is refused by the window, and the
			// server gold is unchanged. Donate is declared further down, which C# allows for class
			// constants.
			game.Input(Donate + "InputUI", (gold + 5000).ToString());
			game.Click(Donate + "BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("You do not have enough gold."), 60), game.Screen());
			Assert.Equal(gold, account.gold);
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			game.Input(Donate + "InputUI", "1250");
			game.Click(Donate + "BtnConfirm");
			// The message ends with the remaining gold, here 3,000 - 1,250 = 1,750.
			Assert.True(game.RunUntil(() => game.Screen().Contains("You gave 1250 gold. Gold left: " + (gold - 1250)), 300), game.Screen());
			Assert.Equal(gold - 1250, account.gold);
			// 1,250 gold adds 12 points, taking 400 to 412, and the info panel shows the new
			// total.
			Assert.Equal(412, dawnguard.point);
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/Point/GuildPoint  \"412\"", game.Screen());
		});

		// A sub-master of Dawnguard opens the management tab (a sub-master's or master's only) and
		// accepts Bram's join request (ALLOW_JOIN_GUILD): he becomes a member.
		[Fact]
		public void Guild_ApproveJoinRequest() => GameSession.Run(game =>
		{
			// OPERATE is the sub-master class, enough to see the management tab.
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.OPERATE);
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = 9002, nickName = "Bram" });
			// The tab is clicked as soon as its object shows; the request rows under Requests are
			// waited for next.
			OpenGuildWindow(game, Window + "Tab/TabGuildManagement\n", "TabGuildManagement");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Requests + "GuildManagementItem0/PlayerName  \"Bram\""), 300), game.Screen());
			// Before the accept, the management panel counts 2 of 20 and leaves the pending
			// request out.
			Assert.Contains(Window + "GuildManagement/GuildManagement/Member/MemberCount  \"2/20\"", game.Screen());
			game.Wait(15);
			game.Click(Requests + "GuildManagementItem0/BtnAccept");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Accept Bram into the guild?"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The player joined the guild."), 300), game.Screen());
			// Accepting changes the class of the existing record to MEMBER rather than adding a
			// record. The request row disappears and the count becomes 3/20.
			Assert.Equal((int)GUILD_CLASS.MEMBER, dawnguard.members.Find(m => m.eid == 9002).guildClass);
			Assert.DoesNotContain(Requests + "GuildManagementItem0/", game.Screen());
			Assert.Contains(Window + "GuildManagement/GuildManagement/Member/MemberCount  \"3/20\"", game.Screen());
		});

		/// <summary>
		/// Join-request rows of the management tab.
		/// </summary>
		const string Requests = "MenuUI/MenuMainItemListUI/AnchorCenter/Panel/GuildManagementItemList/";

		// A sub-master of Dawnguard with 8,500 points raises it to level 2 (GUILD_LEVELUP) for the
		// 3,000 points level 2 needs: 25 members a guild; level 3 is offered next.
		[Fact]
		public void Guild_LevelUp() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.OPERATE);
			// Set before login; the screen writes 8,500 with a thousands separator.
			dawnguard.point = 8500;
			OpenGuildWindow(game, Window + "GuildInfo/MyGuildInfo/Point/GuildPoint  \"8,500\"");
			game.Click(Window + "GuildInfo/MyGuildInfo/BtnGuildLevelUp");
			// info1_right shows the level the level-up window offers next.
			Assert.True(game.RunUntil(() => game.Screen().Contains(LevelUp + "info1_right  \"Lv2\""), 60), game.Screen());
			game.Click(LevelUp + "BtnConfirm");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The guild reached level 2."), 300), game.Screen());
			Assert.Equal(2, dawnguard.level);
			// Level 2 costs 3,000 points: 8,500 - 3,000 = 5,500.
			Assert.Equal(5500, dawnguard.point);
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/Level/GuildLevel  \"Lv2\"", game.Screen());
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/Point/GuildPoint  \"5,500\"", game.Screen());
			// Level 2 raises the member cap from 20 to 25.
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/Member/MemberCount  \"2/25\"", game.Screen());
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			// Opening the level-up window again now offers level 3.
			game.Click(Window + "GuildInfo/MyGuildInfo/BtnGuildLevelUp");
			Assert.True(game.RunUntil(() => game.Screen().Contains(LevelUp + "info1_right  \"Lv3\""), 60), game.Screen());
		});

		/// <summary>
		/// Prefix of the level-up window, which opens on a separate UI root from the guild window.
		/// </summary>
		const string LevelUp = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildLevelUp/";

		// A sub-master of Dawnguard (400 points) cannot raise it to level 2 (3,000 points); uses the
		// guardian attack skill (GUILD_SKILL_INFO, GUILD_SKILL_USE) for 100 points: it runs for a day and
		// cannot be used again meanwhile.
		[Fact]
		public void Guild_UseSkill() => GameSession.Run(game =>
		{
			// Dawnguard keeps its starting 400 points, under the 3,000 that level 2 needs.
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.OPERATE);
			OpenGuildWindow(game, Window + "GuildInfo/MyGuildInfo/GuildName/GuildName  \"Dawnguard\"");
			game.Click(Window + "GuildInfo/MyGuildInfo/BtnGuildLevelUp");
			// With too few points a message opens instead of the level-up window.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Dialogs + "OnlyConfirmUI/LabelDescription  \"Not enough guild points.\\n3000 needed\""), 60), game.Screen());
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			game.Click(Window + "Tab/TabGuildSkill");
			// ActiveItem2 is the guardian attack row in the active skill list.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Skills + "ActiveItem2/SkillName  \"Guardian Attack\""), 300), game.Screen());
			// A locked skill's text (GuildSkillItem.cs:282; every skill opens at level 1 here) has a key with '=' in it.
			Assert.Equal("Usable from guild level <color=#ffff00>{0}</color>", GetLoc.Get("길드 레벨<color=#ffff00>{0}</color>부터 사용가능"));
			game.Wait(15);
			game.Click(Skills + "ActiveItem2/BtnUse");
			// The confirm window states the 100-point cost before anything is sent.
			Assert.True(game.RunUntil(() => game.Screen().Contains("GuildSkillUseConfirm/Point  \"Cost: 100 guild points\""), 60), game.Screen());
			game.Click("MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildSkillUseConfirm/BtnConfirm");
			// The wait is on the server record itself (400 - 100 = 300) and has its own failure
			// text.
			Assert.True(game.RunUntil(() => dawnguard.point == 300, 300), "the skill was not used:\n" + game.Screen());
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "GuildSkill/Point/GuildPoint  \"300\""), 300), game.Screen());
			// The use time is stamped from the current clock, so it falls within the last minute.
			Assert.True(System.DateTime.Now - dawnguard.skillUse[(int)GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_ATK] < System.TimeSpan.FromMinutes(1));
			string screen = game.Screen();
			// While the skill runs, its use button is gone but ActiveItem1's remains.
			Assert.DoesNotContain(Skills + "ActiveItem2/BtnUse\n", screen);
			Assert.Contains(Skills + "ActiveItem1/BtnUse\n", screen);
			Assert.Contains(Window + "GuildSkill/ActiveSkill/count  \"1 / 4\"", screen);
		});

		// A sub-master mails the guild (GUILD_MAIL_INFO, GUILD_MAIL_SEND): one of the day's five.
		[Fact]
		public void Guild_Mail() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.OPERATE);
			OpenGuildWindow(game, Window + "GuildInfo/MyGuildInfo/GuildName/GuildName  \"Dawnguard\"");
			game.Click(Window + "GuildInfo/GuildMail");
			// The mail window first reads the day's allowance, all five unused.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Mail + "MailSendCount  \"5 of 5 mails left today\""), 300), game.Screen());
			game.Input(Mail + "WriteGroup/InputContents", "Raid at nine tonight");
			game.Click(Mail + "WriteGroup/BtnSend");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The mail was sent to the guild."), 300), game.Screen());
			// The sender's record counts mails sent today, now one, and the window shows four
			// left.
			Assert.Equal(1, dawnguard.members.Find(m => m.nickName == "Hunter").mailCount);
			Assert.Contains(Mail + "MailSendCount  \"4 of 5 mails left today\"", game.Screen());
		});

		// A member of Dawnguard ticks the day's attendance (GUILD_ATTENDANCE): the guild gets its 100
		// points, and the box takes no second tick that day.
		[Fact]
		public void Guild_Attendance() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = JoinDawnguard(game);
			// The attendance counter starts at 0 for today.
			OpenGuildWindow(game, Window + "GuildInfo/Info/GuildAttend/GuildAttend  \"0\"");
			game.Wait(15);
			// Clicking the checkbox sends the attendance.
			game.Click(Window + "GuildInfo/Info/BtnGuildAttend/Checkbox");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Window + "GuildInfo/Info/GuildAttend/GuildAttend  \"1\""), 300), game.Screen());
			// Only the date part is compared, so the time of day of the tick does not matter.
			Assert.Equal(System.DateTime.Now.Date, dawnguard.members.Find(m => m.nickName == "Hunter").attendance.Date);
			// One tick adds 100 points: 400 + 100 = 500.
			Assert.Equal(500, dawnguard.point);
			Assert.Contains(Window + "GuildInfo/MyGuildInfo/Point/GuildPoint  \"500\"", game.Screen());
			Assert.True(GuildInfo.IsAttendCompleteToDay());
			// A second tick on the same day leaves the points at 500 after the 30 wait.
			game.Click(Window + "GuildInfo/Info/BtnGuildAttend/Checkbox");
			game.Wait(30);
			Assert.Equal(500, dawnguard.point);
		});

		// A sub-master of Dawnguard writes a new notice (SET_GUILD_NOTICE).
		[Fact]
		public void Guild_EditNotice() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.OPERATE);
			// The notice starts as the guild's stored text.
			OpenGuildWindow(game, Window + "GuildInfo/Notice/NoticeTextScale/NoticeText  \"Attend every day!\"");
			// Input on the edit button both enters the text and sends it; no confirm dialog
			// follows.
			game.Input(Window + "GuildInfo/Notice/BtnEditNotice", "Raid at nine tonight");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The guild notice was changed."), 300), game.Screen());
			Assert.Equal("Raid at nine tonight", dawnguard.notice);
			Assert.Contains(Window + "GuildInfo/Notice/NoticeTextScale/NoticeText  \"Raid at nine tonight\"", game.Screen());
		});

		// The master of Dawnguard makes Aria, a member, the third sub-master (GUILD_CLASS_CHANGE) from
		// the class list of the management tab; a fourth (Bram) is refused without a request.
		[Fact]
		public void Guild_ChangeClass() => GameSession.Run(game =>
		{
			// MASTER makes the account the guild's master; Aria's record is lowered to MEMBER just
			// below.
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.MASTER);
			GameServer.GuildMemberRecord aria = dawnguard.members.Find(m => m.nickName == "Aria");
			aria.guildClass = (int)GUILD_CLASS.MEMBER;
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = 9002, nickName = "Bram", guildClass = (int)GUILD_CLASS.MEMBER });
			// Cleo and Dara are already sub-masters, so Aria would be the third and Bram the
			// fourth.
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = 9003, nickName = "Cleo", guildClass = (int)GUILD_CLASS.OPERATE });
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = 9011, nickName = "Dara", guildClass = (int)GUILD_CLASS.OPERATE });
			game.Server.Account.friends.Add(new GameServer.Friend { eid = 9011, nickName = "Dara", partnerGuardian = 800001, partnerGuardianLevel = 4 });
			OpenGuildWindow(game, Window + "Tab/TabGuildManagement\n", "TabGuildManagement");
			// The expected indices put the master at Item1, the two sub-masters next, Aria at
			// Item4 and Bram at Item5.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Members + "GuildChangeClassItem4/PlayerName  \"Aria\""), 300), game.Screen());
			// Normal opens the class dropdown, and its item2 entry is Sub-master.
			game.Click(Members + "GuildChangeClassItem4/ClassChange/Normal");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Members + "GuildChangeClassItem4/ClassChange/DropdownList/item2/StaticText  \"Sub-master\""), 60), game.Screen());
			game.Click(Members + "GuildChangeClassItem4/ClassChange/DropdownList/item2");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Make Aria Sub-master?"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Aria is now Sub-master."), 300), game.Screen());
			Assert.Equal((int)GUILD_CLASS.OPERATE, aria.guildClass);
			game.Wait(15);
			game.Click(Dialogs + "OnlyConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Members + "GuildChangeClassItem5/PlayerName  \"Bram\""), 300), game.Screen());
			game.Wait(15);
			game.Click(Members + "GuildChangeClassItem5/ClassChange/Normal");
			game.Wait(15);
			game.Click(Members + "GuildChangeClassItem5/ClassChange/DropdownList/item2");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Make Bram Sub-master?"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			// The fourth sub-master is refused on the client within 60. After the 30 wait Bram's
			// server record is still MEMBER.
			Assert.True(game.RunUntil(() => game.Screen().Contains("A guild has at most 3 sub-masters."), 60), game.Screen());
			game.Wait(30);
			Assert.Equal((int)GUILD_CLASS.MEMBER, dawnguard.members.Find(m => m.nickName == "Bram").guildClass);
		});

		// The master of Dawnguard makes Aria the third sub-master, but a third one came in on the
		// server after the list was read: the server's refusal shows and Aria stays a member.
		[Fact]
		public void Guild_ChangeClassRefused() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.MASTER);
			dawnguard.members.Find(m => m.nickName == "Aria").guildClass = (int)GUILD_CLASS.MEMBER;
			// Only Bram and Cleo are sub-masters, so the client lets Aria through as a third.
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = 9002, nickName = "Bram", guildClass = (int)GUILD_CLASS.OPERATE });
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = 9003, nickName = "Cleo", guildClass = (int)GUILD_CLASS.OPERATE });
			OpenGuildWindow(game, Window + "Tab/TabGuildManagement\n", "TabGuildManagement");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Members + "GuildChangeClassItem4/PlayerName  \"Aria\""), 300), game.Screen());
			game.Click(Members + "GuildChangeClassItem4/ClassChange/Normal");
			game.Wait(15);
			game.Click(Members + "GuildChangeClassItem4/ClassChange/DropdownList/item2");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Make Aria Sub-master?"), 60), game.Screen());
			// Gale is added while the confirm dialog is open, giving the server three sub-masters
			// before the request arrives.
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = 9020, nickName = "Gale", guildClass = (int)GUILD_CLASS.OPERATE });
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			// The text matches the client's own check, but here it comes back from the server,
			// hence the longer wait.
			Assert.True(game.RunUntil(() => game.Screen().Contains("A guild has at most 3 sub-masters."), 300), game.Screen());
			Assert.DoesNotContain("Aria is now Sub-master.", game.Screen());
			// The client's member list keeps Aria as a normal member after the refusal.
			Assert.Equal((int)GUILD_MEMBER_CLASS.GUILD_MEMBER_CLASS_NORMAL, GuildManager.instance.MyGuildMember.Find(m => m.strNickname == "Aria").nGuildMemberClass);
		});

		/// <summary>
		/// Rows of the class list in the management tab; each carries a ClassChange dropdown and,
		/// for others than the master, a ButtonDelete.
		/// </summary>
		const string Members = "MenuUI/MenuMainItemListUI/AnchorCenter/PanelIgnoreRaycast/GuildChangeClassItemList/";

		// The master of Dawnguard expels Aria, a member, from the class list (UNJOIN_GUILD with her
		// id); his own row has no expel button.
		[Fact]
		public void Guild_ExpelMember() => GameSession.Run(game =>
		{
			// With only the master and Aria, her row is Item2.
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.MASTER);
			dawnguard.members.Find(m => m.nickName == "Aria").guildClass = (int)GUILD_CLASS.MEMBER;
			OpenGuildWindow(game, Window + "Tab/TabGuildManagement\n", "TabGuildManagement");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Members + "GuildChangeClassItem2/PlayerName  \"Aria\""), 300), game.Screen());
			// Item1 is the master's own row, which has no ButtonDelete.
			Assert.DoesNotContain(Members + "GuildChangeClassItem1/ClassChange/ButtonDelete\n", game.Screen());
			System.DateTime login = System.DateTime.Now.AddHours(-3);	// Aria's last play: the file's 06:00 against its 09:00
			// The date is built from year, month and day without zero padding.
			Assert.Contains(Members + "GuildChangeClassItem2/LastestPlayTime  \"" + login.Year + "-" + login.Month + "-" + login.Day + "\"", game.Screen());
			game.Click(Members + "GuildChangeClassItem2/ClassChange/ButtonDelete");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Expel Aria from the guild?"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Aria was expelled from the guild."), 300), game.Screen());
			// Expelling removes Aria's record; the client count drops to 1 and her row disappears.
			Assert.DoesNotContain(dawnguard.members, m => m.nickName == "Aria");
			Assert.Equal(1, GuildManager.instance.MyGuildInfo.nNowMemberCount);
			Assert.DoesNotContain(Members + "GuildChangeClassItem2/", game.Screen());
			Assert.Contains(Window + "GuildManagement/GuildManagement/Member/MemberCount  \"1/20\"", game.Screen());
		});

		// Aria left Dawnguard after its master read the list: the server refuses her expulsion, the
		// refusal shows and her row and the member count stay.
		[Fact]
		public void Guild_ExpelRefused() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.MASTER);
			// The reference is kept so the same record can be removed from the server while the
			// dialog is open.
			GameServer.GuildMemberRecord aria = dawnguard.members.Find(m => m.nickName == "Aria");
			aria.guildClass = (int)GUILD_CLASS.MEMBER;
			OpenGuildWindow(game, Window + "Tab/TabGuildManagement\n", "TabGuildManagement");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Members + "GuildChangeClassItem2/PlayerName  \"Aria\""), 300), game.Screen());
			game.Click(Members + "GuildChangeClassItem2/ClassChange/ButtonDelete");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Expel Aria from the guild?"), 60), game.Screen());
			// Removing her record after the dialog opened makes the server reject the expulsion.
			dawnguard.members.Remove(aria);
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The server refused the request."), 300), game.Screen());
			// On the refusal neither the client's member count nor the row changes.
			Assert.Equal(2, GuildManager.instance.MyGuildInfo.nNowMemberCount);
			Assert.Contains(Members + "GuildChangeClassItem2/PlayerName  \"Aria\"", game.Screen());
		});

		// A sub-master of Dawnguard refuses Bram's join request (REFUSE_JOIN_GUILD): it goes.
		[Fact]
		public void Guild_RefuseJoinRequest() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.OPERATE);
			// The request record leaves guildClass at its default, as in the info test.
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = 9002, nickName = "Bram" });
			OpenGuildWindow(game, Window + "Tab/TabGuildManagement\n", "TabGuildManagement");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Requests + "GuildManagementItem0/PlayerName  \"Bram\""), 300), game.Screen());
			game.Click(Requests + "GuildManagementItem0/ButtonDelete");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Refuse Bram's request to join?"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("The request was refused."), 300), game.Screen());
			// Refusing deletes the request record entirely, where accepting only changes its
			// class.
			Assert.DoesNotContain(dawnguard.members, m => m.eid == 9002);
			Assert.DoesNotContain(Requests + "GuildManagementItem0/", game.Screen());
		});

		// A sub-master of Dawnguard puts the running guardian attack skill on auto
		// (GUILD_SKILL_IS_AUTO); when its day is over, the next GUILD_SKILL_INFO uses it again for
		// 100 points.
		[Fact]
		public void Guild_SkillAuto() => GameSession.Run(game =>
		{
			GameServer.Guild dawnguard = JoinDawnguard(game, GUILD_CLASS.OPERATE);
			// Index of the guardian attack in the guild's per-skill arrays skillUse and skillAuto.
			int attack = (int)GUILD_SKILL_TYPE.GUILD_SKILL_TYPE_G_ATK;
			// Used 23 hours ago, the skill is still within its day and shows as running.
			dawnguard.skillUse[attack] = System.DateTime.Now.AddHours(-23);
			OpenGuildWindow(game, Window + "GuildInfo/MyGuildInfo/GuildName/GuildName  \"Dawnguard\"", "TabGuildSkill");
			// BtnAuto shows for the running skill; its Effect child, absent before the click,
			// marks auto as on.
			Assert.True(game.RunUntil(() => game.Screen().Contains(Skills + "ActiveItem2/BtnAuto\n"), 300), game.Screen());
			Assert.DoesNotContain(Skills + "ActiveItem2/BtnAuto/Effect\n", game.Screen());
			game.Click(Skills + "ActiveItem2/BtnAuto");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Skills + "ActiveItem2/BtnAuto/Effect\n"), 300), game.Screen());
			// The server stores the auto setting as 1.
			Assert.Equal(1, dawnguard.skillAuto[attack]);

			// One day and one minute ago, so the skill's day is over.
			dawnguard.skillUse[attack] = System.DateTime.Now.AddDays(-1).AddMinutes(-1);
			// Switching to the info tab and back makes the skill tab ask again; with auto on, the
			// reply spends 100 points, from 400 to 300.
			game.Click(Window + "Tab/TabGuildInfo");
			game.Wait(30);
			game.Click(Window + "Tab/TabGuildSkill");
			Assert.True(game.RunUntil(() => dawnguard.point == 300, 300), "the skill was not used again:\n" + game.Screen());
			// The use stamp is fresh again.
			Assert.True(System.DateTime.Now - dawnguard.skillUse[attack] < System.TimeSpan.FromMinutes(1));
		});

		// From the guild list a guildless player opens Dawnguard's window (GUILD_INFO,
		// GUILD_MEMBER_LIST of that guild) and asks to join from there (REQUEST_JOIN_GUILD).
		[Fact]
		public void Guild_OtherGuildWindow() => GameSession.Run(game =>
		{
			// No JoinDawnguard here, so the account is guildless, the guild list shows, and
			// Dawnguard is its first row.
			GameServer.Guild dawnguard = game.Server.Guilds.Find(g => g.name == "Dawnguard");
			OpenGuildWindow(game, Rows + "GuildListItem0/GuildName  \"Dawnguard\"");
			// Clicking the row itself, not its join button, opens the OtherGuildWindow panel.
			game.Click(Rows + "GuildListItem0");
			Assert.True(game.RunUntil(() => game.Screen().Contains(Other + "MyGuildInfo/GuildMaster/GuildMaster  \"Aria\""), 300), game.Screen());
			string screen = game.Screen();
			Assert.Contains(Other + "MyGuildInfo/GuildName/GuildName  \"Dawnguard\"", screen);
			Assert.Contains(Other + "MyGuildInfo/Member/MemberCount  \"1/20\"", screen);
			Assert.Contains(Other + "Notice/NoticeTextScale/NoticeText  \"Attend every day!\"", screen);
			// This window's member rows sit under a different list prefix from the account's own
			// guild members.
			Assert.Contains("MenuUI/MenuMainItemListUI/AnchorCenter/Panel/GuildMemberItemList/GuildMemberItem0/Nickname  \"Aria\"", screen);
			game.Click(Other + "BtnJoin");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Ask to join Dawnguard?"), 60), game.Screen());
			game.Click(Dialogs + "ConfirmUI/ConfirmButton");
			Assert.True(game.RunUntil(() => game.Screen().Contains("Your request to join was sent."), 300), game.Screen());
			Assert.Contains(dawnguard.members, m => m.eid == game.Server.Account.accountKey && m.guildClass == (int)GUILD_CLASS.REQUEST);
			Assert.Equal((int)GUILD_STATE_KIND.ApplyJoin, GuildManager.instance.UserGuildInfo.nState);
			// After the request is sent, the window hides its join button.
			Assert.DoesNotContain(Other + "BtnJoin\n", game.Screen());
		});

		/// <summary>
		/// Other and Skills are built on Window; one C# constant may use another.
		/// </summary>
		const string Other = Window + "OtherGuildWindow/";
		const string Mail = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildMailUI/";
		const string Donate = "MenuContentsUI2/Camera/Panel/MiddleAnchor/GuildDonate/";
		const string Skills = Window + "GuildSkill/ActiveSkills/";

		// Before the login: the account joins Dawnguard (a member unless told).
		static GameServer.Guild JoinDawnguard(GameSession game, GUILD_CLASS guildClass = GUILD_CLASS.MEMBER)
		{
			// List.Find returns null when no guild has the name; the account file's data includes
			// Dawnguard.
			GameServer.Guild dawnguard = game.Server.Guilds.Find(g => g.name == "Dawnguard");
			// Callers run this before OpenGuildWindow, which logs in, so the client reads the
			// membership at login.
			dawnguard.members.Add(new GameServer.GuildMemberRecord { eid = game.Server.Account.accountKey, nickName = "Hunter", guildClass = (int)guildClass });
			return dawnguard;
		}

		// From the main menu the guild window, until it shows that; then the tab, if one is told.
		static void OpenGuildWindow(GameSession game, string shown, string tab = null)
		{
			// The login happens here, so a caller's seeding must come earlier, except changes
			// meant to race an open dialog.
			game.ReachMainMenu();
			game.Click(Bottom + "BtnGuild");
			Assert.True(game.RunUntil(() => game.Screen().Contains(shown), 300), game.Screen());
			// The tab is clicked without waiting for its content; the callers wait for the tab's
			// rows themselves.
			if (tab != null)
				game.Click(Window + "Tab/" + tab);
		}
	}
}
