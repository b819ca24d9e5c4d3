/*
 * Shows the party play give-up prompt with a countdown to the stage end time. OpenUI does nothing
 * while the defeat UI is active, and otherwise restarts the timer coroutine. The timer shows 00 :
 * 00 until the game is playing, then updates once a second until ResetTimeCheck reports true.
 * Giving up asks for confirmation, closes the UI and sends an exit-room request; the reply
 * callback ends the raid and loads the PartyPlay menu.
 */
using UnityEngine;
using System.Collections;

public class PartyPlayGiveUpUIAttribute : GHSingletonAttribute
{
    public override string PrefabName 
    { 
        get 
        { 
            return "PartyPlayGiveUpUI";
        } 
    }

    public override string OrigianlPath 
    { 
        get 
        { 
            return "StageUIRoot/Camera/NoneStaticPanel/MiddleAnchor";
        } 
    }

    public override MessageVector3 LocalPosition 
    { 
        get 
        { 
            return (MessageVector3)new Vector3(0f, 0f, -200f); 
        } 
    } // local position  
}

public class PartyPlayGiveUpUI : BasicMainUI<PartyPlayGiveUpUI, PartyPlayGiveUpUIAttribute>
{
    UILabel _lblLeftTime = null;
    GHTime  _LeftTime = null;
    #region Prefab
    bool isSettingPrefabs = false;
	void SettingPrefabs()
    {
        if(isSettingPrefabs == true)
            return;

        _lblLeftTime = this.transform.FindChild("Main/lblLeftTime").GetComponent<UILabel>();
        
        isSettingPrefabs = false;    
    }
    #endregion

    public void OpenUI()
    {
        if(PartyPlayDefeatUI.IsActive) return;
		
        UIOpen(OPTION.UICloser, MessageCancleBtn);
        SettingPrefabs();

        // Coroutines started by string can only be stopped by string, so stopping by name first
        // prevents a reopen from running two timers at once.
        this.StopCoroutine("LeftTimerStart");
        this.StartCoroutine("LeftTimerStart");
    }

    IEnumerator LeftTimerStart()
    {
        _lblLeftTime.text = string.Format("{0:D2} : {1:D2}", 0, 0);

        while (PartyPlayManager.GameStatus != GameState.Playing)
        {
            yield return null;
        }
        
        WaitForSeconds waitTime = new WaitForSeconds(1f);

        _LeftTime = new GHTime(PartyPlayManager.instance.EnterStageEndTime());
        
        while(_LeftTime.ResetTimeCheck() == false)
        {
            System.TimeSpan leftTime = _LeftTime.GetTimeSpan();
            // Only the Minutes and Seconds components are shown, so hours drop out; for example,
            // 1h 2m 5s displays as "02 : 05".
            _lblLeftTime.text = string.Format("{0:D2} : {1:D2}", leftTime.Minutes, leftTime.Seconds);
            yield return waitTime;
        }
    }

    public void MessageCancleBtn()
    {
        UIClose();
    }

    void MessageGiveUPBtn()
    {        
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(GiveUP, GetLoc.Get("포기하기"), GetLoc.Get("메시지_포기하기"), Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"));
    }

    void GiveUP(ConfirmUI.QueryType quaryType)
    {
        // Only No aborts; any other answer proceeds to give up.
        if(quaryType == ConfirmUI.QueryType.No)
            return;

        UIClose();              
		PartyPlayManager.instance.SendExitRoom(
            delegate()
            {
				PartyPlayManager.instance.OnEndStageRaid();
                MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.PartyPlay;
                SceneLoader.LoadScene(global::StageKind.MenuMain);
            }
        );

    }

    protected override bool Clear ()
    {
        return true;
    }
}
