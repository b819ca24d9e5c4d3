/*
 * Shows the stage timer. OpenUI caches the labels once, then starts one of two coroutines. Raid
 * modes get a countdown that starts once the fight and party game are running. Other modes get an
 * elapsed mm:ss clock that runs while fighting and stores endPlayTime when the fight ends.
 * ShowTestBattleLog appends short debug text to a second label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Server;

public class StagePlayTime : MonoBehaviour 
{
	public static StagePlayTime instance;

	private UILabel playTimeLabel;
	private float playTime;
	public float endPlayTime;

	/// 인스턴스 초기화
	public void InitInstance () 
	{
		instance = this;
	}

	private bool initPrefab;

	void InitPrefab()
	{
		if(initPrefab)
		{
			return;
		}

		playTimeLabel = transform.FindChild("Label").GetComponent<UILabel>();
		testBattleLogLabel = transform.FindChild("TestBattleLogLabel").GetComponent<UILabel>();
		testBattleLogLabel.text = string.Empty;

		initPrefab = true;
	}
	/// <summary>
	/// 표시
	/// </summary>
	public void OpenUI ()
	{
		InitPrefab();
		// 로드된 모든 씬에 대해 메세지를 받도록 현재 인스턴스 등록
		StagePropertie.RegisteUnload(this, false, null); 

        if (StagePropertie.GameMode == GHGlobal.GameMode.StageRaid || StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
            StartCoroutine(ActiveStageRaidTimeLable());
        else
		    StartCoroutine(ActiveTimeLable());
	}
	
	/// <summary>
	/// 숨기기
	/// </summary>
	public void CloseUI()
	{
		this.gameObject.SetActive(false);
	}
	
	IEnumerator ActiveStageRaidTimeLable()
	{
        playTimeLabel.text = string.Format("{0:D2} : {1:D2}", 0, 0);
        
        // The countdown begins only after the fight flag is set and the party state reaches
        // Playing. Until then the label stays at 00 : 00.
        while (GHStage.IsFight == false)
            yield return null;
        
        while (PartyPlayManager.GameStatus != GameState.Playing)
            yield return null;
        
        WaitForSeconds waitTime = new WaitForSeconds(1f);

        GHTime time = new GHTime(PartyPlayManager.instance.EnterStageEndTime());

        // Refreshes once per second until the GHTime built from the stage end time reports that it
        // has expired.
        while(!time.ResetTimeCheck())
        {
            System.TimeSpan leftTime = time.GetTimeSpan();
            playTimeLabel.text = string.Format("{0:D2} : {1:D2}", leftTime.Minutes, leftTime.Seconds);
            
            yield return waitTime;
        }
	}

	/// <summary>
	/// 1초씩 증가 시킨다.
	/// </summary>
	IEnumerator ActiveTimeLable()
	{
		playTimeLabel.text = "0";
		while(GHStage.IsFight)
		{
			playTime = Time.timeSinceLevelLoad;
			
			// Elapsed time since level load, for example 125.4 s shown as 02:05.
			playTimeLabel.text = ((int)(playTime / 60)).ToString("00") +":"+ ((int)playTime % 60).ToString("00");
			
			yield return new WaitForSeconds(1.0f);
		}
		endPlayTime = Time.timeSinceLevelLoad;
		// endPlayTime is the level time when the fight ended, minus one second.
		endPlayTime -= 1;
	}
	
	private UILabel testBattleLogLabel;
	public void ShowTestBattleLog(string _str)
	{
		if (GHGlobal.ShowDebugLog)
		{
			if (testBattleLogLabel)
			{
				// Once the text is longer than 10 characters it is cleared before the next entry
				// is appended. Nothing is shown unless debug logging is on.
				if (testBattleLogLabel.text.Length > 10)
				{
					testBattleLogLabel.text = string.Empty;
				}
				
				testBattleLogLabel.text += string.Format("  {0}", _str);
			}
		}
	}
}
