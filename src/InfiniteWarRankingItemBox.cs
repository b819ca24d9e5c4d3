/*
 * Fills one row of a ranking list with the rank, nickname and score from a RANK_INFO_BASE.
 * ClearData blanks the row on Start, so the row stays empty until InitItem is called.
 */
using UnityEngine;

public class InfiniteWarRankingItemBox : MonoBehaviour 
{
    public TextMesh nickName;
    public TextMesh rankingText;
    public TextMesh ratePointText;

    public UISprite bgSprite;

    public RANK_INFO_BASE rankingData;

    void Start()
    {
        ClearData();
    }

	public void InitItem( int ranking, RANK_INFO_BASE rankingData )
    {
        gameObject.SetActive(true);

        this.rankingData = rankingData;
        int rankingOrdinalIndex = ranking;
        // The ordinal suffix is concatenated into the format string itself. For rank 3 this gives
        // "{0}" plus the suffix that AddOrdinal returns for 3.
        rankingText.text = string.Format("{0}" + MonsterLeagueRankItemBox.AddOrdinal(rankingOrdinalIndex), ranking);
        nickName.text = rankingData.aNickName;
        // Adds digit grouping to the score followed by " Points".
        ratePointText.text = string.Format("{0:n0} Points", rankingData.nScore);
    }

    void OnClick()
    {
    }
	
    void ViewUserDetailInfo(byte[] receiveByte)
    {
        // Parses the raw reply bytes into the result struct and prints only its result code.
        Server.MsgStruct.SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO recvResult = new Server.MsgStruct.SMESSAGE_RESULT_ADDITIONAL_FRIEND_INFO(receiveByte);
        print(recvResult.nResult);
	}

	public void ChangeBgColor(Color bgColor)
	{
		bgSprite.color = bgColor;
	}

	internal void ClearData()
	{
		rankingText.text = string.Empty;
		nickName.text = string.Empty;
		ratePointText.text = string.Empty;
		// Also resets the background tint, which ChangeBgColor may have changed.
		bgSprite.color = Color.white;
	}
}
