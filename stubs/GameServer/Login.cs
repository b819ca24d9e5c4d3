// Stand-in for the game's login server: version check (CDN version), account login, account
// creation for a new player, and the hand-over to the game server (REQUEST_ENTER_USER).
using System;
using System.IO;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	// The login and game servers speak the Server.MsgStruct heads, not the battle server's global ones.
	using SMESSAGE_HEAD = Server.MsgStruct.SMESSAGE_HEAD;
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	public partial class ServerStandIn
	{
		/// <summary>
		/// One handler per protocol the client sends on the login socket
		/// (ServerMessage.OnReceiveMainThreadLoginServer is the client's side).
		/// </summary>
		bool DispatchLogin(Connection connection, Definition.Protocol protocol, byte[] frame)
		{
			switch (protocol)
			{
				case Definition.Protocol.CGNETMESSAGE_REQUEST_CLIENT_VERSION_INFO_HEAD:
					OnClientVersionInfo(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ACCOUNT_LOGIN:
					OnAccountLogin(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_REQUEST_ACCOUNT_CREATE:
					OnAccountCreate(connection, frame);
					return true;
				case Definition.Protocol.CGNETMESSAGE_HEART_BEAT_TO_SERVER:
					// The client's answer to HEART_BEAT_TO_CLIENT; nothing to answer.
					return true;
			}
			return false;
		}

		/// <summary>
		/// Answers the CDN version; both strings stay empty (no forced update, no other host), so the
		/// client goes on to download bundles and log in.
		/// </summary>
		void OnClientVersionInfo(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CLIENT_VERSION_INFO request = new SMESSAGE_REQUEST_CLIENT_VERSION_INFO(frame);
			string source;
			int cdnVersion = ReadCdnVersion(out source);
			Console.WriteLine("[Login]    client version {0}, OS {1}, SNO {2}, new user {3}, {4}; CDN version {5} from {6}",
				request.iClientVersion, request.iOSType, request.qSNO, request.bNewUser, request.strIdentifier, cdnVersion, source);

			SMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD result = new SMESSAGE_RESULT_CLIENT_VERSION_INFO_HEAD();
			AnswerTo(result, request, 1);
			result.iCdnVersion = cdnVersion;
			result.strNewAppRelease = string.Empty;
			result.strNewHostAddress = string.Empty;
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The CDN version of the bundles in assets/: the client fetches
		/// "&lt;base&gt;&lt;cdnVersion&gt;/android/bundleControlFile.txt", so a control file in a folder
		/// "&lt;number&gt;/android" gives that number; a control file elsewhere gives its first line
		/// (the bundle-set version). Without one, settings.cdnVersion of the account file.
		/// </summary>
		int ReadCdnVersion(out string source)
		{
			string assets = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
			if (string.IsNullOrEmpty(assets))
			{
				assets = FindAssetsFolder();
			}
			if (assets != null && Directory.Exists(assets))
			{
				foreach (string file in Directory.EnumerateFiles(assets, "*", SearchOption.AllDirectories))
				{
					if (!string.Equals(Path.GetFileName(file), BundleManager.versionFileName, StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					int version;
					DirectoryInfo folder = new DirectoryInfo(Path.GetDirectoryName(file));
					if (string.Equals(folder.Name, "android", StringComparison.OrdinalIgnoreCase) && folder.Parent != null && int.TryParse(folder.Parent.Name, out version))
					{
						source = file + " (folder)";
						return version;
					}
					string[] lines = File.ReadAllLines(file);
					if (lines.Length > 0 && int.TryParse(lines[0].Trim(), out version))
					{
						source = file + " (first line)";
						return version;
					}
				}
			}
			source = "settings.cdnVersion in " + accountPath;
			return data.settings.cdnVersion;
		}

		/// <summary>
		/// The repository's assets/ folder: the first parent of the program's folder that holds
		/// Game.slnx.
		/// </summary>
		static string FindAssetsFolder()
		{
			DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory);
			while (folder != null)
			{
				if (File.Exists(Path.Combine(folder.FullName, "Game.slnx")))
				{
					return Path.Combine(folder.FullName, "assets");
				}
				folder = folder.Parent;
			}
			return null;
		}

		/// <summary>
		/// With an account: the full login result, then REQUEST_ENTER_USER. Without one:
		/// ERROR_REASON_NOACCOUNT_INFO, and the client asks for a nickname (ACCOUNT_CREATE).
		/// </summary>
		void OnAccountLogin(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ACCOUNT_LOGIN_WITH_UID request = new SMESSAGE_REQUEST_ACCOUNT_LOGIN_WITH_UID(frame);
			Console.WriteLine("[Login]    login id {0}, type {1}, IDP {2}, version {3}, bundle {4}, language {5}, country {6}, device {7}",
				request.idLogin.strID, request.iLoginType, request.iIDPType, request.iVersion, request.iBundleVersionCode, request.iLanguage, request.szContryCode, request.szDeviceUID);

			Account account = data.account;
			if (account == null)
			{
				SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD noAccount = new SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD();
				AnswerTo(noAccount, request, (int)ERROR_REASON.ERROR_REASON_NOACCOUNT_INFO);
				noAccount.serverTime = AccountRecords.Time(DateTime.Now);
				FillEnableContents(noAccount);
				Console.WriteLine("[Login]    no account yet: ERROR_REASON_NOACCOUNT_INFO");
				connection.Send(noAccount.ToByte());
				return;
			}

			account.loginId = request.idLogin.strID;
			account.bundleVersionCode = request.iBundleVersionCode;
			SendLoginResult(connection, request);
			SendEnterUser(connection);
		}

		/// <summary>
		/// Creates the account from the new-account template with the chosen class and nickname and
		/// the tutorial's item: RESULT_ACCOUNT_CREATE, then (as after a login) the full login result and
		/// REQUEST_ENTER_USER. An empty nickname or an existing account is refused with
		/// ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnAccountCreate(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_ACCOUNT_CREATE_HEAD request = new SMESSAGE_REQUEST_ACCOUNT_CREATE_HEAD(frame);
			Console.WriteLine("[Login]    create login id {0}, class {1}, nickname \"{2}\"", request.idLogin.strID, request.iCharacterType, request.nickName);

			SMESSAGE_RESULT_ACCOUNT_CREATE result = new SMESSAGE_RESULT_ACCOUNT_CREATE();
			if (data.account != null || string.IsNullOrWhiteSpace(request.nickName))
			{
				AnswerTo(result, request, (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
				Console.WriteLine("[Login]    refused: {0}", data.account != null ? "the account exists" : "empty nickname");
				connection.Send(result.ToByte());
				return;
			}

			CreateAccount(request.idLogin.strID, request.nickName, request.iCharacterType);
			AddItem(data.account, TutorialItemCid, 1);

			AnswerTo(result, request, 1);
			connection.Send(result.ToByte());
			SendLoginResult(connection, request);
			SendEnterUser(connection);
		}

		/// <summary>
		/// Makes the account from the new-account template with the class and nickname, one
		/// character per class type of the settings, and holds it as the server's account.
		/// </summary>
		void CreateAccount(string loginId, string nickName, int startCharType)
		{
			Account account = data.CopyOfNewAccount();
			// The key fits an int: the client keeps the opener of its own boss raid as one (SharedBossInfo.Init).
			account.accountKey = account.accountKey != 0 ? account.accountKey : 1 + (DateTime.Now.Ticks & 0x3FFFFFFF);
			account.certify = account.certify != 0 ? account.certify : new Random().Next(1, int.MaxValue);
			account.loginId = loginId;
			account.nickName = nickName;
			account.startCharType = startCharType;
			// The day before today, so the first attendance (day 1) is offered on the first day.
			account.recentLogin = DateTime.Now.AddDays(-1);
			foreach (int classType in data.settings.classTypes)
			{
				if (account.FindCharacter(classType) == null)
				{
					account.characters.Add(new Character { classType = classType });
				}
			}
			foreach (Character character in account.characters)
			{
				if (character.eid == 0)
				{
					character.eid = account.NewEid();
				}
			}
			data.account = account;
			UseAccountId();
		}

		void FillEnableContents(SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD head)
		{
			for (int i = 0; i < head.enableContentsList.Length; ++i)
			{
				head.enableContentsList[i] = i < data.settings.enableContents.Length ? data.settings.enableContents[i] : 0;
			}
		}

		void SendLoginResult(Connection connection, SMESSAGE_REQUEST request)
		{
			Account account = data.account;
			Console.WriteLine("[Login]    account {0} \"{1}\": {2} characters, {3} items, {4} guardians, {5} runes, {6} gems, gold {7}, crystal {8}",
				account.accountKey, account.nickName, account.characters.Count, account.items.Count, account.guardians.Count, account.runes.Count, account.gems.Count, account.gold, account.crystal);
			SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD head = new SMESSAGE_RESULT_ACCOUNT_LOGIN_HEAD();
			AnswerTo(head, request, 1);
			FillEnableContents(head);
			connection.Send(AccountRecords.LoginResult(head, account, DateTime.Now));
			// The waiting popups come with the login result, not with check-in. The client asks again
			// after the next scene load whether it showed a popup or dropped it in a load
			// (ServerMessage.LoginServer.cs:820, EtceteraUtil.cs:17, SceneLoader.cs:293), so a resent popup would
			// show twice: each is used up once sent and must come where no load runs. That is before
			// REQUEST_ENTER_USER; check-in races the menu load that the title starts two frames after
			// the game server connects (TitleScene.cs:58-71).
			SendPopupMessages(connection, request);
		}

		/// <summary>
		/// REQUEST_ENTER_USER: the 6-byte head, then the game server's host name as a variable-size
		/// ASCII string (read at offset 6 by the client, which connects it on GAME_SERVER_PORT).
		/// </summary>
		void SendEnterUser(Connection connection)
		{
			SMESSAGE_HEAD head = new SMESSAGE_HEAD(Definition.Protocol.CGNETMESSAGE_REQUEST_ENTER_USER);
			Console.WriteLine("[Login]    game server host {0}", gameServerHost);
			connection.Send(Frame(head.ToByte(), VariableSizeAscii(gameServerHost)));
		}
	}
}
