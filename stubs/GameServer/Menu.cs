// Stand-in for the game's game server: the main menu's own messages (the notice list, server popup
// texts, choosing the start hunter, upgrading a hero skill, the review page, the maintenance notices page). Skill prices, study levels and grade
// counts come from the game's table in assets/GlobalData.json, the file the client reads too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Server;
using static Server.MsgStruct;

namespace GameServer
{
	// The login and game servers speak the Server.MsgStruct heads, not the battle server's global ones.
	using SMESSAGE_REQUEST = Server.MsgStruct.SMESSAGE_REQUEST;

	public partial class ServerStandIn
	{
		/// <summary>
		/// The account's notices, one per RESULT_NOTICE_LIST (nResult 1), then the end of the list
		/// (nResult 10), after which GHGlobal.TakeNoticeList keeps them and opens NoticePopup when
		/// one is for the main menu (place 0). Sent with check-in and when the client asks.
		/// </summary>
		void SendNotices(Connection connection, SMESSAGE_REQUEST request)
		{
			foreach (Notice notice in data.account == null ? new List<Notice>() : data.account.notices)
			{
				SMESSAGE_RESULT_NOTICE_HEAD head = new SMESSAGE_RESULT_NOTICE_HEAD();
				AnswerTo(head, request, 1);
				int position = 0;
				NOTICE record = new NOTICE(new byte[BlankSize], ref position);
				record.eid = notice.eid;
				record.timeStart = AccountRecords.Time(notice.start);
				record.dtEndDate = AccountRecords.Time(notice.end);
				record.nPlace = notice.place;
				record.nListOrder = notice.listOrder;
				record.strTitle = notice.title;
				record.strContents = notice.contents;
				record.strBannerURL = notice.bannerURL;
				record.strWebURL = notice.webURL;
				record.strText = notice.text;
				connection.Send(Frame(head.ToByte(), record.ToByte()));
				Console.WriteLine("[Game]     notice {0} (place {1}): {2}", notice.eid, notice.place, notice.title);
			}
			SMESSAGE_RESULT_NOTICE_HEAD end = new SMESSAGE_RESULT_NOTICE_HEAD();
			AnswerTo(end, request, 10);
			connection.Send(end.ToByte());
		}

		/// <summary>
		/// Each waiting popup text once as POPUP_MESSAGE ("$" a new line); nothing when none waits.
		/// Sent with the login result (Login.cs) and when the client asks after a scene load.
		/// </summary>
		void SendPopupMessages(Connection connection, SMESSAGE_REQUEST request)
		{
			if (data.account == null)
			{
				return;
			}
			foreach (string text in data.account.popupMessages)
			{
				SMESSAGE_POPUP_MESSAGE popup = new SMESSAGE_POPUP_MESSAGE(Definition.Protocol.CGNETMESSAGE_POPUP_MESSAGE);
				AnswerTo(popup, request, 1);
				popup.strMessage = text;
				connection.Send(popup.ToByte());
				Console.WriteLine("[{0}]     popup: {1}", connection.kind, text);
			}
			data.account.popupMessages.Clear();
		}

		/// <summary>
		/// Makes sStartClassType the start hunter (ChangeCharacter, SelectHunter). The account must
		/// hold a character of that class, and a named select character must be the account's; else
		/// ERROR_REASON_INVALID_DATA, which the client shows without changing its start class.
		/// </summary>
		void OnChangeSelectCharacter(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER request = new SMESSAGE_REQUEST_CHANGE_SELECT_CHARACTER(frame);
			SMESSAGE_RESULT_INT_GAME result = new SMESSAGE_RESULT_INT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_CHANGE_SELECT_CHARACTER);
			result.idPacket = request.idPacket;
			Account account = data.account;
			Character start = account == null ? null : account.FindCharacter(request.sStartClassType);
			Character select = account == null ? null : account.characters.Find(c => c.eid == request.eidCharacterSelect);
			if (start == null || (request.eidCharacterSelect != 0 && select == null))
			{
				result.nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;
				Console.WriteLine("[Game]     no character of class {0} (select {1}): refused", request.sStartClassType, request.eidCharacterSelect);
			}
			else
			{
				account.startCharType = request.sStartClassType;
				result.nResult = 1;
				Console.WriteLine("[Game]     start hunter: class {0} (select {1}, unselect {2})", account.startCharType, request.eidCharacterSelect, request.eidCharacterUnselect);
			}
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// Raises skill sSkillIndex (skill id minus the class's first skill id) of class sClassType
		/// to sGrade with the checks of SkillBox.MessageUpgrade: the next grade only, within the
		/// table, the prerequisite skill learned, the character's level at least the grade's study
		/// level, and the gold for its price, which is taken. Anything else: ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnUpgradeSkill(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_UPGRADE_SKILL_CLIENT request = new SMESSAGE_REQUEST_UPGRADE_SKILL_CLIENT(frame);
			SMESSAGE_RESULT_INT_GAME result = new SMESSAGE_RESULT_INT_GAME(Definition.Protocol.CGNETMESSAGE_RESULT_UPGRADE_SKILL);
			result.idPacket = request.idPacket;
			result.nResult = (int)ERROR_REASON.ERROR_REASON_INVALID_DATA;

			Account account = data.account;
			Character character = account == null ? null : account.FindCharacter(request.sClassType);
			int skillId = Server.DataType.GetClassSkillIDStartIndex((ClassType)request.sClassType) + request.sSkillIndex;
			List<JsonElement> grades = SkillGrades(request.sClassType, skillId);
			string refusal = null;
			if (character == null)
				refusal = "no character of that class";
			else if (request.sSkillIndex < 0 || request.sGrade != SkillGrade(character, request.sSkillIndex) + 1)
				refusal = "not the next grade";
			else if (request.sGrade >= grades.Count)
				refusal = "past the top grade";
			else if (PrerequisiteSkill(skillId) != 0 && SkillGrade(character, PrerequisiteSkill(skillId) - (skillId - request.sSkillIndex)) == 0)
				refusal = "prerequisite skill " + PrerequisiteSkill(skillId) + " not learned";
			else if (character.level < Field(grades[request.sGrade], "studyLv"))
				refusal = "level " + character.level + " below " + Field(grades[request.sGrade], "studyLv");
			else if (account.gold < Field(grades[request.sGrade], "consumeGold"))
				refusal = "gold " + account.gold + " below " + Field(grades[request.sGrade], "consumeGold");

			if (refusal != null)
			{
				Console.WriteLine("[Game]     skill {0} grade {1}: {2}: refused", skillId, request.sGrade, refusal);
			}
			else
			{
				int price = Field(grades[request.sGrade], "consumeGold");
				while (character.skillGrade.Count <= request.sSkillIndex)
				{
					character.skillGrade.Add(0);
				}
				character.skillGrade[request.sSkillIndex] = request.sGrade;
				account.gold -= price;
				result.nResult = 1;
				Console.WriteLine("[Game]     skill {0} of class {1}: grade {2}, gold -{3} = {4}", skillId, request.sClassType, request.sGrade, price, account.gold);
			}
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The store page the review answer opens (StagePropertie.OnResultAppReviewURL): the settings'
		/// page for the client's OS type (1, the Android build); none known: ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnAppReviewURL(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_APP_REVIEW_URL request = new SMESSAGE_REQUEST_APP_REVIEW_URL(frame);
			SMESSAGE_RESULT_APP_REVIEW_URL result = Blank<SMESSAGE_RESULT_APP_REVIEW_URL>(Definition.Protocol.CGNETMESSAGE_RESULT_APP_REVIEW_URL);
			string url;
			bool known = data.settings.appReviewURLs.TryGetValue(request.iOSType, out url);
			AnswerTo(result, request, known ? 1 : (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			result.appReviewURL = known ? url : string.Empty;
			Console.WriteLine("[Game]     review page for OS type {0}: {1}", request.iOSType, result.appReviewURL);
			connection.Send(result.ToByte());
		}

		/// <summary>
		/// The notices page the maintenance notice opens (GHGlobal.OpenMaintainanceURL); none set:
		/// ERROR_REASON_INVALID_DATA.
		/// </summary>
		void OnMaintainanceURL(Connection connection, byte[] frame)
		{
			SMESSAGE_REQUEST_MAINTAINANCE_URL request = new SMESSAGE_REQUEST_MAINTAINANCE_URL(frame);
			SMESSAGE_RESULT_MAINTAINANCE_URL result = Blank<SMESSAGE_RESULT_MAINTAINANCE_URL>(Definition.Protocol.CGNETMESSAGE_RESULT_MAINTAINANCE_URL);
			bool known = !string.IsNullOrEmpty(data.settings.maintainanceURL);
			AnswerTo(result, request, known ? 1 : (int)ERROR_REASON.ERROR_REASON_INVALID_DATA);
			result.appMaintainanceURL = known ? data.settings.maintainanceURL : string.Empty;
			Console.WriteLine("[Game]     maintenance notices page: {0}", result.appMaintainanceURL);
			connection.Send(result.ToByte());
		}

		static int Field(JsonElement row, string name)
		{
			JsonElement value;
			return row.TryGetProperty(name, out value) ? value.GetInt32() : 0;
		}

		static int SkillGrade(Character character, int skillIndex)
		{
			return skillIndex >= 0 && skillIndex < character.skillGrade.Count ? character.skillGrade[skillIndex] : 0;
		}

		/// <summary>
		/// The skills SkillBox.MessageUpgrade lets be learned only after another: 511011 after
		/// 511005, 512010 after 512005; 0 for the rest.
		/// </summary>
		static int PrerequisiteSkill(int skillId)
		{
			switch (skillId)
			{
				case 511011: return 511005;
				case 512010: return 512005;
				default: return 0;
			}
		}

		/// <summary>
		/// The rows of skill skillId in the class's playerSkillAttributes, in table order (index =
		/// grade, 0 the unlearned one), as GlobalData.InitMap groups them.
		/// </summary>
		static List<JsonElement> SkillGrades(int classType, int skillId)
		{
			List<JsonElement> rows = new List<JsonElement>();
			string assets = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
			if (string.IsNullOrEmpty(assets))
			{
				assets = FindAssetsFolder();
			}
			string path = assets == null ? null : Path.Combine(assets, "GlobalData.json");
			if (path == null || !File.Exists(path))
			{
				return rows;
			}
			JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (JsonDocument table = JsonDocument.Parse(File.ReadAllText(path), options))
			{
				string className = ((ClassType)classType).ToString();
				foreach (JsonElement playerData in table.RootElement.GetProperty("fields").GetProperty("playerData").EnumerateArray())
				{
					if (playerData.GetProperty("classType").GetString() != className)
						continue;
					foreach (JsonElement skill in playerData.GetProperty("playerSkillAttributes").EnumerateArray())
					{
						if (skill.GetProperty("id").GetInt32() == skillId)
							rows.Add(skill.Clone());
					}
				}
			}
			return rows;
		}
	}
}
