/*
 * Fills one leaderboard row from a RANK_INFO_BASE entry, showing the rank with an English ordinal
 * suffix, the nickname, and either the total or the weekly score. Rows with a negative score get a
 * reduced display and are not activated. For weekly non-guild rows, InitItemWeek adds a click
 * handler that runs ViewRankerDetailInfo. That method requests the ranker's details by the stored
 * eidUser and hands the reply to the ranker home screens through the static rankerData.
 */
using static Definition;
using static Server.MsgStruct;
using UnityEngine;

public class MonsterLeagueRankItemBox : MonoBehaviour {

    public TextMesh nickName;
    public TextMesh rankingText;
    public TextMesh ratePointText;

    public RANK_INFO_BASE rankingData;
    public UISprite bg;

    public long eidUser; // 유저 고유 key( db, server, client의 통신 packet에 인식하게 하는 data) 용도

    public static SMESSAGE_RESULT_RANK_DETAILINFO rankerData;

    static ServerMessage.CallBackFn rankerCallBackFunciton = null;

    /// <summary>
    /// Returns only the suffix, because a custom numeric format with no digit placeholders outputs
    /// just its literal letters. The caller puts the number in front through "{0}". Teens are
    /// checked first, so 112 gives "th" but 22 gives "nd".
    /// </summary>
    public static string AddOrdinal(int num)
    {
        if (num <= 0) return num.ToString();

        switch (num % 100)
        {
            case 11:
            case 12:
            case 13:
                return num.ToString("th");
        }

        switch (num % 10)
        {
            case 1:
                return num.ToString("st");
            case 2:
                return num.ToString("nd");
            case 3:
                return num.ToString("rd");
            default:
                return num.ToString("th");
        }
    }
    public void InitItem(int ranking, RANK_INFO_BASE rankingData)
    {
        // A negative score skips activation and does not store rankingData or eidUser, so the row
        // keeps the eidUser from any earlier fill.
        if (rankingData.nScore < 0) // rankingData.nScore == -1 즉 이상한 1등이 하나 생성 되는걸 없앰
        {
            Debug.LogWarning( string.Format("ranking = {0}, {1}", ranking, rankingData.nScore));
            rankingText.text = string.Format(GetLoc.Get("_RankText"), ranking);
            nickName.text = rankingData.aNickName;
            ratePointText.text = string.Empty;
            return;
        }
        gameObject.SetActive(true);
        

        this.rankingData = rankingData;

        int ordinal = ranking;
        // For ranking 3, the format becomes "{0}rd" and the text becomes "3rd".
        rankingText.text = string.Format("{0}" + AddOrdinal(ordinal), ranking);
        nickName.text = rankingData.aNickName;
        ratePointText.text = string.Format("<color=#6cff00>{0:n0}</color><color=#a39080> {1}</color>", rankingData.nScore, GetLoc.Get("_BPoint"));

        // The key kept here is the one ViewRankerDetailInfo sends when the row is clicked.
        eidUser = rankingData.eidUser;
    
    }

    public void InitItemWeek(int ranking, RANK_INFO_BASE rankingData, bool isGuild)
    {
        if (rankingData.nScoreWeek < 0) // rankingData.nScore == -1 즉 이상한 1등이 하나 생성 되는걸 없앰
        {
            Debug.LogWarning(string.Format("ranking = {0}, {1}", ranking, rankingData.nScoreWeek));
            rankingText.text = string.Format(GetLoc.Get("_RankText"), ranking);
            nickName.text = rankingData.aNickName;
            ratePointText.text = string.Empty;
            return;
        }
        gameObject.SetActive(true);

        this.rankingData = rankingData;

        int ordinal = ranking;
        rankingText.text = string.Format("{0}" + AddOrdinal(ordinal), ranking);
        nickName.text = rankingData.aNickName;
        ratePointText.text = string.Format("<color=#6cff00>{0:n0}</color><color=#a39080> {1}</color>", rankingData.nScoreWeek, GetLoc.Get("_BPoint"));

        eidUser = rankingData.eidUser;
        // Guild rows get no click handler, so they never open ranker details.
        if(!isGuild)
        {
            var rankBoxBtn = gameObject.AddComponent<GHButtonMessage>();
            rankBoxBtn.target = gameObject;
            // The button calls this method by name on the target object, so renaming
            // ViewRankerDetailInfo breaks the click.
            rankBoxBtn.functionName = string.Format("ViewRankerDetailInfo");
            rankBoxBtn.trigger = UIButtonMessage.Trigger.OnClick;
        }
    }


    void ViewRankerDetailInfo()
    {
        SMESSAGE_REQUEST_RANK_DETAILINFO request = new SMESSAGE_REQUEST_RANK_DETAILINFO();
        request.UserUID = eidUser; // 유저 고유 키

        ServerMessage.instance.SendToServer(request,
        Definition.Protocol.CGNETMESSAGE_RESULT_RANK_DETAILINFO,
        (byte[] rByte) =>
        {
            SMESSAGE_RESULT_RANK_DETAILINFO rMsg = new SMESSAGE_RESULT_RANK_DETAILINFO(rByte);
            rankerData = rMsg;
            // Both screens read the same reply that was just stored in the static rankerData.
            GHSingleton<RankerHome, RankerHomeAttribute>.instance.Init(rankerData);
            MenuBtnTopUI.instance.SetRankerProfile(rankerData);
            return;
        },
        true,
        true
        );
	// The top menu switches right after sending and does not wait for the reply to arrive.
	MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.RankerHome);
	MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.RankerHome;
    }

    internal void ClearData()
    {
        rankingText.text = string.Empty;
        nickName.text = string.Empty;
        ratePointText.text = string.Empty;
        // Only the texts and background are reset; rankingData and eidUser keep their last values.
        bg.color = Color.white;
    }
}
