/*
 * Pauses a window-dungeon stage by setting the global time scale to 0, and lets the player resume,
 * give up, or change auto-play options while paused. Init reads the stored auto-skill mode and the
 * HP and SP auto-potion slider values from GHGlobal into the UI. The slider handlers only update
 * the cached values and labels. MessageContinue writes them back and pushes them to the selected
 * player. Giving up opens a modal confirm whose Yes callback closes the window and kills the
 * selected player, and sendGiveup stays set until the stage unloads.
 */
using System.Collections;
using UnityEngine;
using Server;


public class WindowDungeonPause : MonoBehaviour
{
	public static WindowDungeonPause instance;

	enum PauseState
	{
		Default,
		Giveup,
	}
	/// <summary>
	/// Set to Giveup while the give-up confirm is open so MessageContinue cannot unpause underneath
	/// it; the No answer sets it back to Default.
	/// </summary>
	PauseState puaseState = PauseState.Default;
	/// <summary>
	/// Set when the give-up is confirmed and cleared by a one-shot unload handler, so a second
	/// MessageGiveUp in the same stage closes the window directly instead of opening the confirm
	/// again.
	/// </summary>
	bool sendGiveup = false;

	/// <summary>
	/// Stored integer form of the mode; SettingSkillOption maps 0 to 3 onto None, Hunter, Guardian
	/// and All.
	/// </summary>
	int nSelectAutoMode = 0;
	StageOption.SelectAutoMode selectAutoMode = StageOption.SelectAutoMode.None;
	
	TextMesh autoSkillText = null;
	UILabel autoHPValue = null;
	UILabel autoSPValue = null;

	UISlider autoHPUseBar = null;
	UISlider autoSPUseBar = null;
	
	/// <summary>
	/// Slider positions in the 0..1 range; the label shows value × StageOption.maxAutoPotionValue ×
	/// 100 as a whole percentage.
	/// </summary>
	float autoUseHPValue = 0.0f;
	float autoUseSPValue = 0.0f;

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
		// An already finished dungeon returns here, so time is not frozen and the UI is not
		// filled.
		if (WindowDungeonManager.instance.GetIsGameOverWhereWindowdungeon())
		{
			if(GHGlobal.ShowDebugLog)		print("WindowDungeonManager.instance.IsGameOver");
			return;
		}
		
		GHGlobal.TimeScale = 0f;
		puaseState = PauseState.Default;

		// Must run before SettingSkillOption and LoadAutoUseValue, which write into the components
		// found here.
		SettingAutoSkillPrefab();
		SettingSkillOption();

		LoadAutoUseValue();

		StagePropertie.RegisteUnload(this, false, null);
	}

	IEnumerator RemainTimeCo()
	{
		while(gameObject.activeSelf)		
			yield return null;
	}

	public void MessageContinue()
	{
		// Saving comes before the Giveup check, so slider changes persist even when the window
		// stays open behind the confirm.
		SaveAutoUseValue();

		if (puaseState == PauseState.Giveup)			
			return;

		GHGlobal.TimeScale = 1f;
		UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
		gameObject.SetActive(false);
	}

	public void MessageGiveUp()
	{
		StagePropertie.prevStagePropertieInfo.isSetThisPropertieInfo = false;

		if (sendGiveup)
		{
		 	//이미 생명력 0이라면 하단의 confirmui가 뜰 조건은 되지 않기때문에 일단 홈으로 보냄
		 	GHGlobal.TimeScale = 1f;
			UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
			gameObject.SetActive(false);
			return;
		}
		
		puaseState = PauseState.Giveup;
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(GiveUpStageCB, GetLoc.Get("포기"), GetLoc.Get("메시지_포기하기"), Modalable.ModalType.Modal, GetLoc.Get("확인"), GetLoc.Get("취소"), true);
	}

	void GiveUpStageCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			sendGiveup = true;
			// One-shot unload handler, so the next stage starts with sendGiveup cleared.
			StagePropertie.OnUnLoadExcuteOnlyOnce.Add(delegate {
				sendGiveup = false;
			});

			if (GHGlobal.AutoControlMode && Player.SelectPlayer)
			{
				Player.SelectPlayer.StopAiResultUI();
			}

			// Network actors also get StopAiResultUI, not only the local player.
			foreach (Player player in Player.NetworkPlayer.Values)
			{
				if(player.IsNetworkActor)	player.StopAiResultUI();
			}

			GHGlobal.TimeScale = 1f;
			UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);		
			gameObject.SetActive(false);

			//HP가 이미 0이었을 경우, 아래 문구로 넘어오면서 감지하기 때문에 플레이어 사망처리됨.
			if(Player.SelectPlayer)
			{
				// Forcing the Die state and BeginDie turns the confirmed give-up into a death of
				// the selected player.
				Player.SelectPlayer.state = Attackable.State.Die;
				Player.SelectPlayer.BeginDie();
			}
		}
		else
		{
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

	/// AutoSkill =============
	void SettingSkillOption()
	{
		nSelectAutoMode = GHGlobal.instance.GetAutoModeValue();

		// Any value outside 0..3 leaves selectAutoMode at its previous value.
		switch (nSelectAutoMode)
		{
		case 0: selectAutoMode = StageOption.SelectAutoMode.None; break;
		case 1: selectAutoMode = StageOption.SelectAutoMode.Hunter; break;
		case 2: selectAutoMode = StageOption.SelectAutoMode.Guardian; break;
		case 3: selectAutoMode = StageOption.SelectAutoMode.All; break;
		}

		SelectSkill(selectAutoMode);
	}
	
	/// <summary>
	/// The label is set per mode and the enum's integer value is stored back. Reading it again in
	/// SettingSkillOption only restores the same mode if the enum values are 0..3 in that order.
	/// With no argument the mode is All.
	/// </summary>
	public void SelectSkill(StageOption.SelectAutoMode _selectAutoMode = StageOption.SelectAutoMode.All)
	{
		selectAutoMode = _selectAutoMode;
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

		GHGlobal.instance.SetAutoModeValue((int)selectAutoMode);
	}
	
	void MessageAutoSkill()
	{
		AutoSkillSelectPopup.instance.Init(selectAutoMode);
	}
	
	
	/// AutoUse ==============
	void LoadAutoUseValue()
	{
		autoUseHPValue = GHGlobal.instance.GetAutoModeHPPotionValue();
		autoUseSPValue = GHGlobal.instance.GetAutoModeSPPotionValue();
		
		// Only the HP widgets are null-checked; the SP widgets are assigned alongside them in
		// SettingAutoSkillPrefab.
		if(autoHPUseBar != null)
		{
			autoHPUseBar.sliderValue = autoUseHPValue;
			autoSPUseBar.sliderValue = autoUseSPValue;
		}
		
		if(autoHPValue != null)
		{
			// Example: slider 0.5 with a maxAutoPotionValue of 0.8 gives (int)(0.5 × 0.8 × 100) =
			// "40 %".
			autoHPValue.text = string.Format("{0} %", (int)(autoUseHPValue * StageOption.maxAutoPotionValue * 100) );
			autoSPValue.text = string.Format("{0} %", (int)(autoUseSPValue * StageOption.maxAutoPotionValue * 100) );
		}
	}
	
	void SaveAutoUseValue()
	{
		GHGlobal.instance.SetAutoModeHPPotionValue(autoUseHPValue);
		GHGlobal.instance.SetAutoModeSPPotionValue(autoUseSPValue);
		
		// With no selected player, the values are still stored in GHGlobal but no live player is
		// updated.
		if(Player.SelectPlayer != null)
		{
			Player.SelectPlayer.SetHPPotionDrinkPercent();
			Player.SelectPlayer.SetMPPotionDrinkPercent();
		}
	}
	
	void OnAutoHPUse(float _value)
	{
		autoUseHPValue = _value;
		
		// At exactly 1 the label shows the maximum percentage directly; below 1 it uses the same
		// formula as LoadAutoUseValue.
		if(_value != 1f)
			autoHPValue.text = string.Format("{0} %", (int)(autoUseHPValue * StageOption.maxAutoPotionValue * 100) );
		else
			autoHPValue.text = string.Format("{0} %", (int)(StageOption.maxAutoPotionValue * 100) );
	}
	
	void OnAutoSPUse(float _value)
	{
		autoUseSPValue = _value;
		
		if(_value != 1f)
			autoSPValue.text = string.Format("{0} %", (int)(autoUseSPValue * StageOption.maxAutoPotionValue * 100) );
		else
			autoSPValue.text = string.Format("{0} %", (int)(StageOption.maxAutoPotionValue * 100) );
	}
}
