/*
 * Runs the in-game options window: control toggles, sound volumes, auto-skill mode and the HP/SP
 * auto-potion thresholds. Init caches child widgets once, restores the auto-skill mode from
 * GHGlobal, and activates the object. Activation triggers OnEnable, which indexes those cached
 * widgets, so Init must have run before the object is first enabled. OnEnable also registers a
 * closer and copies the current GHGlobal settings into the widgets. Toggle and volume handlers
 * write to GHGlobal at once. Potion slider values stay in fields until MessageClose saves them,
 * and an outline change is applied to characters only on close.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StageOption : MonoBehaviour 
{
	public static StageOption instance;

	/// <summary>
	/// 인게임 옵션 타입
	/// </summary>
	enum InGameOptionType
	{
		/// <summary>
		/// Values double as indices into the four-element checkboxs array.
		/// </summary>
		FixPad = 0,
		OutLine = 1,
		PauseInChatting = 2,
		StageClearVibrate = 3,
	}

	/// <summary>
	/// Declaration order matches the integers 0 to 3 that Init reads and SelectSkill stores.
	/// </summary>
	public enum SelectAutoMode
	{
		None,
		Hunter,
		Guardian,
		All,
	}

	UICheckbox[] checkboxs;				// 체크 박스 모음
	UISlider bgSound;					// 배경음편 설정(~ ~ ~ ○- ~  ~)
	UISlider effectSound;				// 효과음 설정 (~ ~ ~ ○- ~  ~)
	private TextMesh autoSkillText;		// 자동 스킬 이름
	/// <summary>
	/// Outline setting captured in OnEnable. MessageClose compares against it to decide whether
	/// materials must change.
	/// </summary>
	bool originalOutLineOption;			// 오리진 아웃라인 옵션
    

    // -------------------
    private UILabel autoHPValue;
    private UILabel autoSPValue;
    private UISlider autoHPUseBar;
    private UISlider autoSPUseBar;

    private SelectAutoMode selectAutoMode = SelectAutoMode.None;
    private GameObject StageOptionObj;

    /// <summary>
    /// Returns false until SettingPrefabs has cached the object, and false while it is inactive.
    /// </summary>
    public bool Live_StageOptionObj()
    {
        if (StageOptionObj && StageOptionObj.activeSelf)
            return true;

        return false;
    }

	private bool isSettingPrefabs;

	//하프 물약 마실 수치
	public static float halfAutoPotionDrinkPercent = 0.715f;

	//최종 물약 마실 수치
	public static float maxAutoPotionValue = 0.701f;

	/// <summary>
	/// 인스턴스 초기화
	/// </summary>
	public void InitInstance()
	{
		instance = this;
	}
#region LoacTest

	void OnDestroy()
	{
		instance = null;
	}

	void OnDisable()
	{
		GHGlobal.instance.uICloserStack.Remove(gameObject.GetInstanceID());
	}

	void OnEnable()
	{
		// The closer is keyed by this object's instance ID, which is also the key that OnDisable
		// removes, and it closes the window through MessageClose.
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());

		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);

		checkboxs[(int)InGameOptionType.FixPad].isChecked = GHGlobal.instance.FixPad;
		checkboxs[(int)InGameOptionType.OutLine].isChecked = GHGlobal.instance.EnableOutLine;
        checkboxs[(int)InGameOptionType.PauseInChatting].isChecked = GHGlobal.instance.PauseInChatting;
        checkboxs[(int)InGameOptionType.StageClearVibrate].isChecked = GHGlobal.instance.StageClearVibrate;

		originalOutLineOption = GHGlobal.instance.EnableOutLine;

		effectSound.sliderValue = GHGlobal.instance.EffectSoundVolume;
		bgSound.sliderValue = GHGlobal.instance.BGSoundVolume;

        LoadAutoUseValue();
	}

    void LoadAutoUseValue()
    {
        // Called both from SettingPrefabs and from OnEnable. The null checks cover calls made
        // before the widgets are cached. The SP widgets are assumed to exist whenever their HP
        // counterparts do.
        autoUseHPValue = GHGlobal.instance.GetAutoModeHPPotionValue();
        autoUseSPValue = GHGlobal.instance.GetAutoModeSPPotionValue();

        if (autoHPUseBar != null)
        {
            autoHPUseBar.sliderValue = autoUseHPValue;
            autoSPUseBar.sliderValue = autoUseSPValue;
        }

        if (autoHPValue != null)
        {
            autoHPValue.text = string.Format("{0} %", (int)(autoUseHPValue * StageOption.maxAutoPotionValue * 100));
            autoSPValue.text = string.Format("{0} %", (int)(autoUseSPValue * StageOption.maxAutoPotionValue * 100));
        }
    }

    void SaveAutoUseValue()
    {
        GHGlobal.instance.SetAutoModeHPPotionValue(autoUseHPValue);
        GHGlobal.instance.SetAutoModeSPPotionValue(autoUseSPValue);

        //플레이어가 생성되어있다면 값을 갱신해준다.
        if (Player.SelectPlayer != null)
        {
            Player.SelectPlayer.SetHPPotionDrinkPercent();
            Player.SelectPlayer.SetMPPotionDrinkPercent();
        }
        
    }
    

	void SettingPrefabs()
	{
		StageOptionObj = gameObject;
			
		// Filled in InGameOptionType order so OnEnable can index by the enum.
		checkboxs = new UICheckbox[4];
		checkboxs[(int)InGameOptionType.FixPad] = transform.Find("FixPadCheckBox").GetComponent<UICheckbox>();
		checkboxs[(int)InGameOptionType.OutLine] = transform.Find("OutLineCheckBox").GetComponent<UICheckbox>();
		checkboxs[(int)InGameOptionType.PauseInChatting] = transform.Find("PauseInChatting").GetComponent<UICheckbox>();
		checkboxs[(int)InGameOptionType.StageClearVibrate] = transform.Find("ClearPush").GetComponent<UICheckbox>();

		autoSkillText = transform.FindChild("SkillAutoListBox/BtnAutoSkill/AutoSkillText").GetComponent<TextMesh>();
		
		effectSound = transform.Find("SliderEffectSound").GetComponent<UISlider>();
		
		bgSound = transform.Find("SliderBgSound").GetComponent<UISlider>();

        autoHPValue = transform.FindChild("AutoHPUse/AutoHPValue").GetComponent<UILabel>();
        autoSPValue = transform.FindChild("AutoSPUse/AutoSPValue").GetComponent<UILabel>();

        autoHPUseBar = transform.FindChild("AutoHPUse/AutoHPUseBar").GetComponent<UISlider>();
        autoSPUseBar = transform.FindChild("AutoSPUse/AutoSPUseBar").GetComponent<UISlider>();

        LoadAutoUseValue();
	}
	/// <summary>
	/// Ui 초기화
	/// </summary>
	public void Init ()
	{
		if (!isSettingPrefabs)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}

		// Values outside 0 to 3 keep the current selectAutoMode, which starts as None.
		int autoModeValue = GHGlobal.instance.GetAutoModeValue();
		switch (autoModeValue)
		{
			case 0: selectAutoMode = StageOption.SelectAutoMode.None; break;
			case 1: selectAutoMode = StageOption.SelectAutoMode.Hunter; break;
			case 2: selectAutoMode = StageOption.SelectAutoMode.Guardian; break;
			case 3: selectAutoMode = StageOption.SelectAutoMode.All; break;
		}

        // SelectSkill writes the mode back to GHGlobal and updates the label.
        SelectSkill(selectAutoMode);

		// 로드된 모든 씬에 대해 메세지를 받도록 현재 인스턴스 등록
		StagePropertie.RegisteUnload(this, false, null); 
		gameObject.SetActive(true);
	}
#endregion 
#region MessageListener
	/// <summary>
	/// 픽스패드 설정 조정 호출 함수
	/// </summary>
	/// <param name="isChecked">체크 박스 활성 여부</param>
	void MessageFixpadToggle (bool isChecked)
	{
		GHGlobal.instance.FixPad = isChecked;
		
		// The move pad is switched immediately, but only if one is registered and alive.
		if(GHScreenPad.screenPads.ContainsKey(GHScreenPad.GHScreenPadType.movePad))
		{
			GHScreenPad pad = GHScreenPad.screenPads[GHScreenPad.GHScreenPadType.movePad];
			
			if(pad)
			{
				pad.ChangeMode(GHGlobal.instance.FixPad);
			}
		}
	}

	/// <summary>
	/// 아웃 라인 설정 조정 호출 함수
	/// </summary>
	/// <param name="isChecked">체크 박스 활성 여부</param>
	void MessageOutLineToggle (bool isChecked)
	{
		// Only stored here. Materials are switched in MessageClose.
		GHGlobal.instance.EnableOutLine = isChecked;
	}

	/// <summary>
	/// 옵션창 닫기
	/// </summary>
	public void MessageClose ()
	{
		// Potion values are saved first. Deactivating the object then runs OnDisable, which pops
		// the closer, before the menu state resets and the auto-skill popup is hidden.
		SaveAutoUseValue();

        gameObject.SetActive(false);

        UIManager.instance.SetCurrentMenu(UIManager.MenuType.Menu);

		// Example: opened with outline on and toggled off, the values differ, so materials are
		// rebuilt. Toggled twice, they match and nothing is rebuilt.
		if(originalOutLineOption != GHGlobal.instance.EnableOutLine)
		{
			ChangeOutline(GHGlobal.instance.EnableOutLine);
		}

        if(AutoSkillSelectPopup.instance)
            AutoSkillSelectPopup.instance.gameObject.SetActive(false);
	}

	/// <summary>
	/// 자동 스킬 설정 팝업 보기
	/// </summary>
	void MessageAutoSkill ()
	{
        // Opens the auto-skill popup with the current mode. AutoSkillSelectPopup.instance must
        // exist here, because, unlike MessageClose, this does not check for null.
        AutoSkillSelectPopup.instance.Init(selectAutoMode);
	}

    
	//채팅 일시 정지 기능
	void MessagePauseInChatting (bool isChecked)
	{
		GHGlobal.instance.PauseInChatting = isChecked;
	}

    //던전 시작시 or 스테이지 완료 팝업 뜰때 진동
    void MessageClearPush( bool isChecked )
    {
        GHGlobal.instance.StageClearVibrate = isChecked;
    }
#endregion
#region Local Method

	/// <summary>
	/// 아웃라인 활성 여부 설정
	/// </summary>
	/// <param name="enableOutline">아웃라인 활성 여부</param>
	void ChangeOutline (bool enableOutline)
	{
		// Calls ChangeOutlineMaterial on every monster in MonsterFSM.monsters and every player in
		// Player.AllPlayers.
		foreach (MonsterFSM monster in MonsterFSM.monsters)
		{
			monster.ChangeOutlineMaterial();
		}
		
		foreach (Player player in Player.AllPlayers)
		{
			player.ChangeOutlineMaterial();
		}
	}
#endregion
#region ToggleEvent

    //자동 스킬 설정 변경시 호출
    public void SelectSkill(StageOption.SelectAutoMode _selectAutoMode = StageOption.SelectAutoMode.All)
    {
        selectAutoMode = _selectAutoMode;
		GHGlobal.instance.SetAutoModeValue((int)selectAutoMode);

        // Before SettingPrefabs the label is missing. The mode is still saved to GHGlobal.
        if (autoSkillText == null)
            return;

        switch (selectAutoMode)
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

	/// <summary>
	/// 음악 볼륨 조정시 호출 된다
	/// </summary>
	/// <param name="value">볼륨값</param>
	void OnBgSoundSliderChange (float value)
	{
		GHGlobal.instance.BGSoundVolume = value;

		// Each slider change searches the scene for every AudioVolumeController and tells it to
		// reread the global volume.
		AudioVolumeController[] audioVolumeControllers = (AudioVolumeController[])FindObjectsOfType(typeof(AudioVolumeController)); 
		foreach(AudioVolumeController audioVolumeController in audioVolumeControllers)
		{
			audioVolumeController.ChangeBgmGlobalVolume();
		}
	}

	/// <summary>
	/// 효과음 볼륨 조정시 호출 된다
	/// </summary>
	/// <param name="value">볼륨값</param>
	void OnEffectSoundSliderChange (float value)
	{
		GHGlobal.instance.EffectSoundVolume = value;
		AudioVolumeController[] audioVolumeControllers = (AudioVolumeController[])FindObjectsOfType(typeof(AudioVolumeController)); 
		foreach(AudioVolumeController audioVolumeController in audioVolumeControllers)
		{
			audioVolumeController.ChangeEffectGlobalVolume();
		}
	}

    /// <summary>
    /// Slider positions from 0 to 1, held between LoadAutoUseValue and SaveAutoUseValue.
    /// </summary>
    float autoUseHPValue;
    float autoUseSPValue;

    void OnAutoHPUse(float _value)
    {
        autoUseHPValue = _value;

        // At a full slider the cap is shown directly as (int)(0.701 × 100) = 70 %. Otherwise the
        // value is scaled, so 0.25 shows 17 %.
        if (_value != 1.0f)
        {
            autoHPValue.text =
                string.Format("{0} %", (int)(autoUseHPValue * StageOption.maxAutoPotionValue * 100f));
        }
        else
        {
            autoHPValue.text = string.Format("{0} %", (int)(StageOption.maxAutoPotionValue * 100));
        }
    }

    void OnAutoSPUse(float _value)
    {
        autoUseSPValue = _value;
        
        // Same display rule as OnAutoHPUse, applied to the SP label.
        if (_value != 1.0f)
        {
            autoSPValue.text =
                string.Format("{0} %", (int)(autoUseSPValue * StageOption.maxAutoPotionValue * 100f));
        }
        else
        {
            autoSPValue.text = string.Format("{0} %", (int)(StageOption.maxAutoPotionValue * 100));
        }
    }
#endregion
}
