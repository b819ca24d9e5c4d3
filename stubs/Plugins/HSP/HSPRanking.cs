// Stand-in for the HSP platform SDK's rankings (HSPRanking, HSPScore): no ranking is kept; loads and queries call back with empty results and a
// reported score is accepted.
using System;
using System.Collections.Generic;

public class HSPRanking : IDisposable
{
	public enum HSPRankingScope
	{
		HSP_RANKINGSCOPE_ALL,
	}

	public enum HSPRankingPeriod
	{
		HSP_RANKINGPERIOD_TOTAL,
	}

	public interface HSPLoadRankingsCB
	{
		void OnRankingsLoad(List<HSPRanking> rankingList, int repFactor, HSPRankingPeriod repPeriod, HSPResult result);
	}

	public interface HSPLoadRankingCB
	{
		void OnRankingLoad(HSPRanking ranking, HSPResult result);
	}

	public interface HSPReportRankingCB
	{
		void OnRankingReport(HSPResult result);
	}

	public interface HSPQueryScoresCB
	{
		void OnScoresReceive(List<HSPScore> scoreList, HSPResult result);
	}

	public interface HSPQueryScoresByScopeCB
	{
		void OnScoresReceive(HSPScore mostNearMemberNoScore, List<HSPScore> scoreList, HSPResult result);
	}

	public interface HSPQueryScoresAroundMemberNoCB
	{
		void OnScoresReceive(List<HSPScore> scoreList, HSPResult result);
	}

	private readonly int handle;
	private readonly int factor;

	public HSPRanking(int handle) : this(handle, 0)
	{
	}

	private HSPRanking(int handle, int factor)
	{
		this.handle = handle;
		this.factor = factor;
	}

	public static void LoadRankings(int gameNo, HSPLoadRankingsCB callback)
	{
		if (callback != null)
			callback.OnRankingsLoad(new List<HSPRanking>(), 0, HSPRankingPeriod.HSP_RANKINGPERIOD_TOTAL, HSPResult.Success());
	}

	/// <summary>The ranking the factor names, with no scores in it.</summary>
	public static void LoadRanking(int gameNo, int factor, HSPLoadRankingCB callback)
	{
		if (callback != null)
			callback.OnRankingLoad(new HSPRanking(0, factor), HSPResult.Success());
	}

	public static void ReportRankingScore(double score, int factor, string extraData, HSPReportRankingCB callback)
	{
		if (callback != null)
			callback.OnRankingReport(HSPResult.Success());
	}

	public int GetFactor() { return factor; }
	public string GetName() { return string.Empty; }
	public string GetUnit() { return string.Empty; }

	public void QueryScoresByScope(HSPRankingScope scope, HSPRankingPeriod period, int index, int count, HSPQueryScoresByScopeCB callback)
	{
		if (callback != null)
			callback.OnScoresReceive(new HSPScore(0), new List<HSPScore>(), HSPResult.Success());
	}

	public void QueryPreviousScoresByScope(HSPRankingScope scope, HSPRankingPeriod period, int index, int count, HSPQueryScoresByScopeCB callback)
	{
		QueryScoresByScope(scope, period, index, count, callback);
	}

	public void QueryScoresAroundMemberNo(long memberNo, HSPRankingPeriod period, int index, int count, HSPQueryScoresAroundMemberNoCB callback)
	{
		if (callback != null)
			callback.OnScoresReceive(new List<HSPScore>(), HSPResult.Success());
	}

	public void QueryPreviousScoresAroundMemberNo(long memberNo, HSPRankingPeriod period, int index, int count, HSPQueryScoresAroundMemberNoCB callback)
	{
		QueryScoresAroundMemberNo(memberNo, period, index, count, callback);
	}

	public void Dispose()
	{
	}
}

/// <summary>A score in a ranking; the stand-in keeps none, so a score reads as ungraded and zero.</summary>
public class HSPScore : IDisposable
{
	private readonly int handle;

	public HSPScore(int handle)
	{
		this.handle = handle;
	}

	public long GetMemberNo() { return 0; }
	public int GetGrade() { return 0; }
	public double GetScore() { return 0; }

	public void Dispose()
	{
	}
}
