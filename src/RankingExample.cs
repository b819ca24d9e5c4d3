/*
 * Drives a test screen for ranking calls. OnGUI draws a scrolling column of buttons and text
 * fields on the left and a text area on the right. Each button passes the field values to an
 * HSPRanking call and names this object as the callback. Each callback overwrites textString with
 * the formatted result and, on success, appends the returned values, so the text area shows only
 * the latest reply. A ranking must be loaded first: OnRankingLoad stores it in loadedRanking, and
 * both score queries run on that object. The component starts disabled and hands control back to
 * the HSPExample component on Escape or the back button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/************************************************************************
 * RankingExample                                                       *
 *   The code to query a ranking of HANOI                               *
 ***********************************************************************/
public class RankingExample : MonoBehaviour,
			       HSPRanking.HSPLoadRankingsCB,
			       HSPRanking.HSPLoadRankingCB,
			       HSPRanking.HSPQueryScoresByScopeCB,
			       HSPRanking.HSPQueryScoresAroundMemberNoCB,
			       HSPRanking.HSPReportRankingCB {
    /// <summary>
    /// Set only by a successful OnRankingLoad and null until then, which is what the two query
    /// blocks check before calling into it.
    /// </summary>
    private HSPRanking loadedRanking;
    private Vector2 scrollPosition = Vector2.zero;
    /// <summary>
    /// Text shown in the right-hand area; each callback replaces it rather than adding to earlier
    /// replies.
    /// </summary>
    private string textString = String.Empty;
    /// <summary>
    /// Raw text-field contents, kept as strings because the GUI text fields edit strings; they
    /// become numbers only when a button is pressed, and the isPrev fields must be exactly "N" or
    /// "Y" to have any effect.
    /// </summary>
    private string scoreForReport = "0";
    private string factorForReport = "0";
    private string factorForLoadRanking = "0";
    private string indexForQueryScore1 = "1";
    private string countForQueryScore1 = "10";
    private string isPrev1 = "N";
    private string indexForQueryScore2 = "1";
    private string countForQueryScore2 = "10";
    private string isPrev2 = "N";

    /// <summary>
    /// Starts disabled so that OnGUI and Update do not run until another component sets enabled to
    /// true.
    /// </summary>
    void Awake() {
        enabled = false;
    }

    /// <summary>
    /// Escape switches screens by enabling the HSPExample component on the same GameObject and
    /// disabling this one, so only one of them draws at a time.
    /// </summary>
    void Update() {
       if ( Input.GetKeyDown(KeyCode.Escape) ) {
	       GetComponent<HSPExample>().enabled = true;
	       enabled = false;
       }
    }

    void OnGUI() {
	    HSPGUI.PresetGUI();
	    GUILayout.Space(10);
	    GUILayout.BeginHorizontal();
	    GUILayout.BeginVertical();

	    // Dragging the first touch moves the scroll view by hand: the touch's vertical delta is
	    // added to scrollPosition before BeginScrollView reads it.
	    if (Input.touchCount > 0){
		
		Touch touch = Input.GetTouch(0);
		    
		if(touch.phase == TouchPhase.Moved){	
		    scrollPosition.y+= Input.GetTouch(0).deltaPosition.y;
		}
	    }
		
	    // The Begin and End layout calls must stay paired in this order, and the scroll view is
	    // closed before the text area column is opened.
	    scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
	    if (HSPGUI.Button("Back to main")) {
		GetComponent<HSPExample>().enabled = true;
		enabled = false;
	    }

	    GUILayout.Space(10);
	    GUILayout.BeginVertical("Box");
	    if (HSPGUI.Button("Load\n ranking info")) {
		HSPRanking.LoadRankings(HSPCore.GetInstance().GetGameNo(),
					this);
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    HSPGUI.LabelAndTextField("Factor", ref factorForLoadRanking);
	    if (HSPGUI.Button("Load\n ranking")) {
		// Only emptiness is checked; any other non-numeric text reaches Convert.ToInt32, which
		// throws FormatException.
		if (!String.IsNullOrEmpty(factorForLoadRanking)) {
		    HSPRanking.LoadRanking(HSPCore.GetInstance().GetGameNo(),
					   Convert.ToInt32(factorForLoadRanking),
					   this);
		}
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    HSPGUI.LabelAndTextField("Score", ref scoreForReport);
	    HSPGUI.LabelAndTextField("Factor", ref factorForReport);
	    if (HSPGUI.Button("Report\n ranking score")) {
		// Both fields must be non-empty. The score is parsed as a double, so "12.5" is accepted,
		// but the factor must be a whole number.
		if (!String.IsNullOrEmpty(scoreForReport) && !String.IsNullOrEmpty(factorForReport)) {
		    HSPRanking.ReportRankingScore(Convert.ToDouble(scoreForReport),
						  Convert.ToInt32(factorForReport),
						  String.Empty,
						  this);
		}
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    HSPGUI.LabelAndTextField("Index", ref indexForQueryScore1);
	    HSPGUI.LabelAndTextField("Count", ref countForQueryScore1);
	    HSPGUI.LabelAndTextField("Is previous?(Y/N)", ref isPrev1);
	    if (HSPGUI.Button("Query\n score with all")) {
		// If no ranking has been loaded, the button only writes a hint into the text area.
		if (loadedRanking != null) {
		    if (!String.IsNullOrEmpty(indexForQueryScore1) && !String.IsNullOrEmpty(countForQueryScore1)) {
			// The match is case-sensitive: "N" asks for current scores and "Y" for previous ones.
			// Any other value, such as "y" or "yes", sends nothing and shows no message.
			if (isPrev1 == "N") {
			    loadedRanking.QueryScoresByScope(HSPRanking.HSPRankingScope.HSP_RANKINGSCOPE_ALL,
							     HSPRanking.HSPRankingPeriod.HSP_RANKINGPERIOD_TOTAL,
							     Convert.ToInt32(indexForQueryScore1),
							     Convert.ToInt32(countForQueryScore1),
							     this);
			} else if (isPrev1 == "Y") {
			    loadedRanking.QueryPreviousScoresByScope(HSPRanking.HSPRankingScope.HSP_RANKINGSCOPE_ALL,
								     HSPRanking.HSPRankingPeriod.HSP_RANKINGPERIOD_TOTAL,
								     Convert.ToInt32(indexForQueryScore1),
								     Convert.ToInt32(countForQueryScore1),
								     this);
			}
		    }
		} else {
		    textString = "LoadRanking must be called.";
		}
	    }
	    GUILayout.EndVertical();

	    GUILayout.BeginVertical("Box");
	    HSPGUI.LabelAndTextField("Index", ref indexForQueryScore2);
	    HSPGUI.LabelAndTextField("Count", ref countForQueryScore2);
	    HSPGUI.LabelAndTextField("Is previous?(Y/N)", ref isPrev2);
	    if (HSPGUI.Button("Query score\n with around")) {
		if (loadedRanking != null) {
		    if (!String.IsNullOrEmpty(indexForQueryScore2) && !String.IsNullOrEmpty(countForQueryScore2)) {
			if (isPrev2 == "N") {
			    // Asks for scores around the current member number from HSPCore, passing the Index
			    // and Count fields as entered.
			    loadedRanking.QueryScoresAroundMemberNo(HSPCore.GetInstance().GetMemberNo(),
								    HSPRanking.HSPRankingPeriod.HSP_RANKINGPERIOD_TOTAL,
								    Convert.ToInt32(indexForQueryScore2),
								    Convert.ToInt32(countForQueryScore2),
								    this);
			} else if (isPrev2 == "Y") {
			    loadedRanking.QueryPreviousScoresAroundMemberNo(HSPCore.GetInstance().GetMemberNo(),
									    HSPRanking.HSPRankingPeriod.HSP_RANKINGPERIOD_TOTAL,
									    Convert.ToInt32(indexForQueryScore2),
									    Convert.ToInt32(countForQueryScore2),
									    this);
			}
		    }
		} else {
		    textString = "LoadRanking must be called.";
		}
	    }
	    GUILayout.EndVertical();

	    GUILayout.EndScrollView();
	    GUILayout.EndVertical();
	    GUILayout.BeginVertical();
	    // Reserves half the screen width for the result text beside the menu column.
	    Rect rFrame = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
	    GUI.TextArea(rFrame, textString);
	    GUILayout.EndVertical();
	    GUILayout.EndHorizontal();
	    HSPGUI.RestoreGUI();
    }

    /// <summary>
    /// Prints the result status, then the representing factor, the representing period and the
    /// ranking count, then one block per ranking. Each ranking is disposed right after its values
    /// are read, so none of these objects can be used afterwards.
    /// </summary>
    public void OnRankingsLoad(
			       List<HSPRanking> rankings,
			       int repFactor,
			       HSPRanking.HSPRankingPeriod repPeriod,
			       HSPResult result
			       ) {
	    textString = HSPExampleUtil.GetDisplayHSPResult(result);
	    if (result.IsSuccess()) {
		textString += HSPExampleUtil.GetDisplayCallbackResult("Representing ranking factor", repFactor);
		textString += HSPExampleUtil.GetDisplayCallbackResult("Representing ranking period", repPeriod);
		textString += HSPExampleUtil.GetDisplayCallbackResult("Total count", rankings.Count);
		foreach (HSPRanking ranking in rankings) {
		    textString += HSPExampleUtil.GetDisplayCallbackResult("Factor", ranking.GetFactor());
		    textString += HSPExampleUtil.GetDisplayCallbackResult("Name", ranking.GetName());
		    textString += HSPExampleUtil.GetDisplayCallbackResult("Unit", ranking.GetUnit());
		    textString += "\n";
		    ranking.Dispose();
		}
	    }
    }

    public void OnRankingReport(HSPResult result) {
	    textString = HSPExampleUtil.GetDisplayHSPResult(result);
    }

    /// <summary>
    /// On success, keeps the ranking for later score queries, replacing any earlier one, and shows
    /// its factor, name and unit.
    /// </summary>
    public void OnRankingLoad(
			      HSPRanking ranking,
			      HSPResult result
			      ) {
	    textString = HSPExampleUtil.GetDisplayHSPResult(result);
	    if (result.IsSuccess()) {
		loadedRanking = ranking;
		textString += HSPExampleUtil.GetDisplayCallbackResult("Factor", ranking.GetFactor());
		textString += HSPExampleUtil.GetDisplayCallbackResult("Name", ranking.GetName());
		textString += HSPExampleUtil.GetDisplayCallbackResult("Unit", ranking.GetUnit());
	    }
    }

    /// <summary>
    /// Score reply that puts the caller's own grade and score ahead of the list. Each listed score
    /// is disposed after it is displayed, and myScore is disposed after the success check whether
    /// or not the call succeeded.
    /// </summary>
    public void OnScoresReceive(
				HSPScore myScore,
				List<HSPScore> scores,
				HSPResult result
				) {
	    textString = HSPExampleUtil.GetDisplayHSPResult(result);
	    if (result.IsSuccess()) {
		textString += HSPExampleUtil.GetDisplayCallbackResult("My grade", myScore.GetGrade());
		textString += HSPExampleUtil.GetDisplayCallbackResult("My score", myScore.GetScore());
		foreach (HSPScore score in scores) {
		    textString += HSPExampleUtil.GetDisplayCallbackResult("Grade", score.GetGrade());
		    textString += HSPExampleUtil.GetDisplayCallbackResult("Score", score.GetScore());
		    textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", score.GetMemberNo());
		    textString += "\n";
		    score.Dispose();
		}
	    }
	    myScore.Dispose();
    }

    /// <summary>
    /// Score reply with no own-score entry; on success it prints the grade, score and member number
    /// of each entry, then disposes that entry.
    /// </summary>
    public void OnScoresReceive(
				List<HSPScore> scores,
				HSPResult result
				) {
	    textString = HSPExampleUtil.GetDisplayHSPResult(result);
	    if (result.IsSuccess()) {
		foreach (HSPScore score in scores) {
		    textString += HSPExampleUtil.GetDisplayCallbackResult("Grade", score.GetGrade());
		    textString += HSPExampleUtil.GetDisplayCallbackResult("Score", score.GetScore());
		    textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", score.GetMemberNo());
		    textString += "\n";
		    score.Dispose();
		}
	    }
    }
}
