/*
 * Pauses a boss raid by setting the global time scale to zero and showing a menu with the
 * remaining fight time, a way to resume or give up, and controls for the auto-skill mode and the
 * HP and SP potion thresholds. Init has to run first: it caches the label and slider references,
 * reads the saved mode and thresholds into fields, and starts the timer coroutine. The slider
 * callbacks change only the fields and labels. The values go back to GHGlobal and the player when
 * the menu is left by continuing or giving up. A pause state stops the menu from resuming while
 * the give-up confirmation is open.
 */
using UnityEngine;
using System.Collections;

public class RaidPauseUI : MonoBehaviour
{
	/// <summary>
	/// Set by InitInstance and cleared in OnDestroy, so other code reaches the live menu or sees
	/// null once it is destroyed.
	/// </summary>
	public static RaidPauseUI instance = null;
    private enum PauseState
    {
        Default = 0,
        Giveup,
    }

    /// <summary>
    /// Giveup while the confirmation dialog is open; MessageContinue refuses to close the menu in
    /// that state.
    /// </summary>
    PauseState puaseState;
    /// <summary>
    /// Becomes true once a give-up is confirmed and is reset by the unload action registered in
    /// GiveUpStageCB; while it is true, another give-up request only closes the menu.
    /// </summary>
    bool sendGiveup;

    int nSelectAutoMode;
    StageOption.SelectAutoMode selectAutoMode;

    TextMesh autoSkillText;

    UILabel autoHPValue;
    UILabel autoSPValue;
    UISlider autoHPUseBar;
    UISlider autoSPUseBar;

    /// <summary>
    /// Slider positions from 0 to 1; they are multiplied by StageOption.maxAutoPotionValue only for
    /// the percent labels.
    /// </summary>
    float autoUseHPValue = 0;
    float autoUseSPValue = 0;


    public void InitInstance()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
    public void Init()
	{
		// A finished raid is never paused, so the time scale and the menu are left untouched.
		if( BossRaidWarManager.instance.IsGameOver  == true )
		{
			if( GHGlobal.ShowDebugLog == true )
				print("BossRaidWarManager.instance.IsGameOver");
			return;
		}
		
		// Freezes scaled time; the timer coroutine still updates because yield return null waits
		// one frame whatever the time scale.
		GHGlobal.TimeScale = 0;
        puaseState = PauseState.Default;
        gameObject.SetActive(true);
        // References are cached before SettingSkillOption and LoadAutoUseValue, which write to
        // them.
        SettingAutoSkillPrefab();
        SettingSkillOption();
        LoadAutoUseValue();

        StagePropertie.RegisteUnload( this );

        StartCoroutine( RemainTimeCo() );
    }

    IEnumerator RemainTimeCo()
    {
        UILabel remainTime = transform.FindChild( "RemainTime" ).GetComponent<UILabel>();

        // Refreshes the label every frame while the menu is visible and ends once it is hidden.
        while( gameObject.activeSelf == true )
        {
            remainTime.text = RaidBossStateUI.instance.GetFightTime();

            yield return null;
        }
    }

    //계속하기
	public void MessageContinue()
	{
        // The auto-skill popup is closed first so it does not stay open over the resumed game.
        if( AutoSkillSelectPopup.instance != null  )
            AutoSkillSelectPopup.instance.MessageClose();

        // Saved before the state check, so slider changes persist even when the resume is refused.
        SaveAutoUseValue();

        // Ignored while the give-up confirmation is pending, which leaves the game paused.
        if ( puaseState == PauseState.Giveup )
            return;

        if( GHGlobal.ShowDebugLog == true )
            Debug.Log("MessageContinue :: Time.timeScale = 1");
		GHGlobal.TimeScale = 1;
		UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
        gameObject.SetActive (false);
    }

    //포기
    void MessageGiveUp()
    {
        SaveAutoUseValue();

        // After a confirmed give-up, a repeat request only unpauses and hides the menu instead of
        // asking again.
        if( sendGiveup )
        {
            if( GHGlobal.ShowDebugLog == true )
                Debug.Log("MessageGiveUp :: Time.timeScale = 1");

            GHGlobal.TimeScale = 1;
            UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
            gameObject.SetActive (false);
            return;
        }

        puaseState = PauseState.Giveup;
        // The answer arrives in GiveUpStageCB.
        ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(GiveUpStageCB, GetLoc.Get("포기"), GetLoc.Get("메시지_포기하기"), Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"));
    }
    void GiveUpStageCB(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            sendGiveup = true;
            // The flag is cleared once on stage unload, so the next stage starts without it.
            StagePropertie.OnUnLoadExcuteOnlyOnce.Add( ()=>{ sendGiveup=false;} );

            // AI result UI is stopped for the local player only in auto mode, and for every
            // network actor in any mode.
            if( GHGlobal.AutoControlMode == true && Player.SelectPlayer != null )
                Player.SelectPlayer.StopAiResultUI();

            foreach( var action in Player.NetworkPlayer.Values )
            {
                if( action.IsNetworkActor)
                    action.StopAiResultUI();
            }

            if( GHGlobal.ShowDebugLog == true )
                Debug.Log("GiveUpStageCB :: Time.timeScale = 1");

            // Unpauses and hides the menu before the local player is forced into the die state.
            GHGlobal.TimeScale = 1;
            UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
            gameObject.SetActive(false);

            if( Player.SelectPlayer != null )
            {
                //죽어라
                // 컨트롤 못하게 하고
                Player.SelectPlayer.state = Attackable.State.Die;
                Player.SelectPlayer.BeginDie();
            }
        }
        else
        {
            // Cancelling returns to Default so that Continue works again.
            puaseState = PauseState.Default;
        }
    }

    void SettingAutoSkillPrefab()
    {
        autoSkillText = transform.FindChild("AutoSkill/BtnAutoSkill/AutoSkillText").GetComponent<TextMesh>();
        autoHPValue = transform.FindChild("AutoHPUse/AutoHPValue").GetComponent<UILabel>();
        autoSPValue = transform.FindChild("AutoSPUse/AutoSPValue").GetComponent<UILabel>();
        autoHPUseBar = transform.FindChild("AutoHPUse/AutoHPUseBar").GetComponent<UISlider>();
        autoSPUseBar = transform.FindChild("AutoSPUse/AutoSPUseBar").GetComponent<UISlider>();
    }

    void SettingSkillOption()
    {
        // The stored int is matched against the enum values; a value that matches none of them
        // leaves selectAutoMode unchanged.
        nSelectAutoMode = GHGlobal.instance.GetAutoModeValue();

        switch( nSelectAutoMode )
        {
        case (int)StageOption.SelectAutoMode.None:
            selectAutoMode = StageOption.SelectAutoMode.None;
            break;
        case (int)StageOption.SelectAutoMode.Hunter:
            selectAutoMode = StageOption.SelectAutoMode.Hunter; 
            break;
        case (int)StageOption.SelectAutoMode.Guardian:
            selectAutoMode = StageOption.SelectAutoMode.Guardian; 
            break;
        case (int)StageOption.SelectAutoMode.All:
            selectAutoMode = StageOption.SelectAutoMode.All; 
            break;
        }

        SelectSkill(selectAutoMode);
    }

    public void SelectSkill( StageOption.SelectAutoMode _selectAutoMode = StageOption.SelectAutoMode.All )
    {
        selectAutoMode = _selectAutoMode;

        // The choice is stored before the null check, so it persists even when the label has not
        // been cached yet.
        GHGlobal.instance.SetAutoModeValue( (int)selectAutoMode );

        if( autoSkillText == null )
            return;

        // 텍스트값 변경
        switch(selectAutoMode)
        {
        case StageOption.SelectAutoMode.None:
            autoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text1");
            break;
        case StageOption.SelectAutoMode.Hunter:
            autoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text2");
            break;
        case StageOption.SelectAutoMode.Guardian:
            autoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text3");
            break;
        case StageOption.SelectAutoMode.All:
            autoSkillText.text = GetLoc.Get("AutoSkillSelectPopup_text4");
            break;
        }
    }

    void MessageAutoSkill()
    {
        // Opens the selection popup on the current mode.
        AutoSkillSelectPopup.instance.Init( selectAutoMode );
    }

    void LoadAutoUseValue()
    {
        autoUseHPValue = GHGlobal.instance.GetAutoModeHPPotionValue();
        autoUseSPValue = GHGlobal.instance.GetAutoModeSPPotionValue();

        if( autoHPUseBar != null )
        {
            autoHPUseBar.sliderValue = autoUseHPValue;
            autoSPUseBar.sliderValue = autoUseSPValue;
        }

        if( autoHPValue != null )
        {
            // Labels show the scaled percent truncated to an int; for example, a value of 0.5 with
            // a maximum of 0.8 reads 40 %.
            autoHPValue.text = string.Format( "{0} %", (int)(autoUseHPValue * StageOption.maxAutoPotionValue * 100));
            autoSPValue.text = string.Format( "{0} %", (int)(autoUseSPValue * StageOption.maxAutoPotionValue * 100));
        }
    }

    void SaveAutoUseValue()
    {
        GHGlobal.instance.SetAutoModeHPPotionValue( autoUseHPValue );
        GHGlobal.instance.SetAutoModeSPPotionValue( autoUseSPValue );

        // The player re-reads the saved thresholds, but only when a local player exists.
        if( Player.SelectPlayer != null )
        {
            Player.SelectPlayer.SetHPPotionDrinkPercent();
            Player.SelectPlayer.SetMPPotionDrinkPercent();   
        }
    }

    void OnAutoHPUse( float _value )
    {
        autoUseHPValue = _value;

        // At the slider end the label shows the maximum percent directly.
        if( _value != 1f )
        {
            autoHPValue.text = string.Format( "{0} %", (int)(autoUseHPValue * StageOption.maxAutoPotionValue * 100));
        }
        else
        {
            autoHPValue.text = string.Format( "{0} %", (int)(StageOption.maxAutoPotionValue * 100));
        }
            
    }

    void OnAutoSPUse( float _value )
    {
        autoUseSPValue = _value;

        if( _value != 1f )
        {
            autoSPValue.text = string.Format( "{0} %", (int)(autoUseSPValue * StageOption.maxAutoPotionValue * 100));
        }
        else
        {
            autoSPValue.text = string.Format( "{0} %", (int)(StageOption.maxAutoPotionValue * 100));
        }
    }
}
