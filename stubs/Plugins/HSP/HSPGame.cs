// Stand-in for the HSP platform SDK's game records (HSPGame, HSPGameLog, HSPGameMail, HSPAchievement, HSPWebClient): handle-backed records the
// native side would fill; the stand-in keeps none of them.
using System.Collections.Generic;

public class HSPGame
{
	public interface HSPLoadGamesCB { void OnGamesLoad(List<HSPGame> gameList, HSPResult result); }

	private readonly int handle;

	public HSPGame(int handle)
	{
		this.handle = handle;
	}
}

public class HSPGameLog
{
	public interface HSPLoadGameLogsCB { void OnGameLogsLoad(List<HSPGameLog> gameLogList, HSPResult result); }

	private readonly int handle;

	public HSPGameLog(int handle)
	{
		this.handle = handle;
	}
}

public class HSPGameMail
{
	public interface HSPLoadGameMailsForPageCB { void OnGameMailsLoad(List<HSPGameMail> gameMailList, int remainCount, HSPResult result); }
	public interface HSPQueryNewGameMailCountCB { void OnGameMailCountReceive(int newGameMailCount, HSPResult result); }
	public interface HSPSendGameMailCB { void OnGameMailSend(HSPGameMail gameMail, HSPResult result); }
	public interface HSPRemoveGameMailCB { void OnGameMailRemove(HSPResult result); }
	public interface HSPModifyGameMailCB { void OnGameMailModify(HSPResult result); }

	private readonly int handle;

	public HSPGameMail(int handle)
	{
		this.handle = handle;
	}
}

public class HSPAchievement
{
	public interface HSPLoadAchievementsCB { void OnAchievementsLoad(List<HSPAchievement> achievementList, int totalScore, int totalCount, int totalAchievedScore, int totalAchievedCount, HSPResult result); }
	public interface HSPLoadAchievedInfoCB { void OnAchievedInfoLoad(int totalAchievedScore, int totalAchievedCount, HSPResult result); }
	public interface HSPReportAchievementCB { void OnAchievementReport(HSPResult result); }

	private readonly int handle;

	public HSPAchievement(int handle)
	{
		this.handle = handle;
	}
}

public class HSPWebClient
{
	public interface HSPWebClientCB { void OnResult(string responseString, HSPResult result); }
}
