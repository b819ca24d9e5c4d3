/*
 * Shows a pause popup during a tower match. Init, when allowed by isAbleOpen, freezes time, fills
 * in the floor's boss icon, name and title, and packs the boss abilities into up to four skill
 * boxes. MessageContinue resumes the game. MessageGiveUp asks for confirmation, and GiveUpStageCB,
 * on yes, resumes time, closes the popup and kills the selected player. pauseState blocks
 * continuing while that confirmation is open, and sendGiveup, cleared on stage unload, makes a
 * later give-up just close the popup.
 */
using System;
using UnityEngine;

public class TowerMatchPause : MonoBehaviour
{
	private enum PauseState
	{
		Default,
		Giveup
	}

	/// <summary>
	/// References to one skill box's child widgets, built once in InitPrefab.
	/// </summary>
	public class UnderPrisonBossSkillBoxUI
	{
		public GameObject motherObject;
		public UISprite backGround;
		public UITexture skillIcon;
		public UILabel skillName;
		public UILabel skillExplanation;
		
		public UnderPrisonBossSkillBoxUI(GameObject _obj, UISprite _bg, UITexture _tex, UILabel _name, UILabel _explanation)
		{
			this.motherObject = _obj;
			this.backGround = _bg;
			this.skillIcon = _tex;
			this.skillName = _name;
			this.skillExplanation = _explanation;
		}
	}

	private const int BOSS_SKILL_NUMBER = 4;

	public static TowerMatchPause instance = null;

	private UnderPrisonBossSkillBoxUI[] skillbox = new UnderPrisonBossSkillBoxUI[BOSS_SKILL_NUMBER];
	private UITexture m_BossIcon = null;
	private UILabel m_BossName = null;
	private UILabel m_Title = null;

	private GameObject m_notSkillBox;
	
	private bool isAbleOpen = false;
	private PauseState pauseState = PauseState.Default;

	private bool sendGiveup = false;

	public void InitInstance () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

    /// <summary>
    /// The closer-stack action is MessageContinue, so closing the popup goes through the same
    /// give-up check.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
		GHGlobal.PushUiCloserStack (new GHGlobal.UICloser(gameObject.GetInstanceID()) {
			closeFn = MessageContinue,
			tr = transform
		});
    }
	void OnDisable () {
		GHGlobal.RemoveUiCloseStack (gameObject.GetInstanceID());
	}

	/// <summary>
	/// Skill boxes and the boss icon are built only while still null, so repeated Init calls add
	/// each UITexture component only once.
	/// </summary>
	void InitPrefab () {
		for (int i = 0; i < BOSS_SKILL_NUMBER; i++) {
			if (skillbox[i] == null) {
				string skillBoxName = string.Format("SkillBox/SkillBox{0}/", i);
				GameObject _skillBoxGameObj = transform.Find (skillBoxName).gameObject;
				UITexture _skillIcon = transform.Find (skillBoxName + "SkillIcon").gameObject.AddComponent<UITexture> ();
				UILabel _skillName = transform.Find (skillBoxName + "SkillName").GetComponent<UILabel> ();
				UILabel _skillExplanation = transform.Find (skillBoxName + "SkillExplanation").GetComponent<UILabel>();
				UISprite _skillBg = transform.Find (skillBoxName + "PauseLeftBG").GetComponent<UISprite> ();
				skillbox [i] = new UnderPrisonBossSkillBoxUI (_skillBoxGameObj, _skillBg, _skillIcon, _skillName, _skillExplanation);
			}
		}
		m_notSkillBox = transform.Find ("SkillBox/NotSkillBox").gameObject;

		if (m_BossIcon == null) {
			m_BossIcon = transform.Find ("BossBox/BossIcon").gameObject.AddComponent<UITexture>();
		}
		m_BossName = transform.Find ("BossBox/BossName").GetComponent<UILabel>();
		m_Title = transform.Find ("BossBox/Title").GetComponent<UILabel>();
	}

	public void SetIsAbleOpenTrue () {
		isAbleOpen = true;
	}

	public void SetIsAbleOpenFalse () {
		isAbleOpen = false;
	}

	/// <summary>
	/// Without SetIsAbleOpenTrue first, Init only resets the current menu and opens nothing.
	/// </summary>
	public void Init () {
		if (isAbleOpen == false) {
			UIManager.instance.SetCurrentMenu (UIManager.MenuType.None);
			return;
		}

		StagePropertie.RegisteUnload(this);

		InitPrefab ();
		// Time scale 0 freezes the match while the popup is up, and each closing path sets it back
		// to 1.
		GHGlobal.TimeScale = 0f;
		for (int i = 0; i < UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo.Count; i++) {
			if (UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo[i] == null)
				continue;
			GlobalData.TowerMonsterInfo mInfo = UnderPrisonManager.instance.floorMonstersInfo.AllMonsterInfo [i];
			// Only the first index-0 boss found in either map is shown, and the regular monster
			// map is tried first. A boss in neither map is skipped and the search continues.
			if (mInfo.isBoss == true && mInfo.index == 0) {
				bool isRaidBoss = false;
				if (GlobalData.instance.monsterAttributeMap.ContainsKey (mInfo.monsterID) == false) {
					if (GlobalData.instance.raidBossAttributeMap.ContainsKey (mInfo.monsterID) == false) {
						continue;	
					} else
						isRaidBoss = true;
				}
				if (isRaidBoss == false) {
					m_BossIcon.mainTexture = TG.GetIcon (GlobalData.instance.monsterAttributeMap [mInfo.monsterID].IconIndex);
					m_BossIcon.shader = UITexture.UnlitTransparentColored;
					m_BossName.text = GetLoc.Get (GlobalData.instance.monsterAttributeMap [mInfo.monsterID].Name);
				} else {
					m_BossIcon.mainTexture = TG.GetIcon (GlobalData.instance.raidBossAttributeMap [mInfo.monsterID].IconIndex);
					m_BossIcon.shader = UITexture.UnlitTransparentColored;
					m_BossName.text = GetLoc.Get(GlobalData.instance.raidBossAttributeMap[mInfo.monsterID].Name);
				}
				break;
			}
		}

		// The localized explanation is a format string that receives the floor's StageOrder as
		// {0}.
		m_Title.text = string.Format(GetLoc.Get(UnderPrisonManager.instance.floorInfo.StageExplanation), UnderPrisonManager.instance.floorInfo.StageOrder);

		// All four boxes are hidden first. With no first ability, only the no-skill box is shown.
		if (UnderPrisonManager.instance.floorInfo.BossAbility1_type == GlobalData.TowerAbilityName.None) {
			m_notSkillBox.SetActive (true);
			skillbox [0].motherObject.SetActive (false);
			skillbox [1].motherObject.SetActive (false);
			skillbox [2].motherObject.SetActive (false);
			skillbox [3].motherObject.SetActive (false);
		} else {
			m_notSkillBox.SetActive (false);
			skillbox [0].motherObject.SetActive (false);
			skillbox [1].motherObject.SetActive (false);
			skillbox [2].motherObject.SetActive (false);
			skillbox [3].motherObject.SetActive (false);
			// activeIndex packs usable abilities into consecutive boxes. If only slots 1 and 3
			// have a named value, boxes 0 and 1 show them and boxes 2 and 3 stay hidden.
			int activeIndex = 0;
			for (int i = 0; i < skillbox.Length; i++) {
				GlobalData.TowerAbilityName _name = GlobalData.TowerAbilityName.None;
				int _index = 0;
				switch (i) {
				case 0: _name = UnderPrisonManager.instance.floorInfo.BossAbility1_type; _index = UnderPrisonManager.instance.floorInfo.BossAbility1_index; break;
				case 1: _name = UnderPrisonManager.instance.floorInfo.BossAbility2_type; _index = UnderPrisonManager.instance.floorInfo.BossAbility2_index; break;
				case 2: _name = UnderPrisonManager.instance.floorInfo.BossAbility3_type; _index = UnderPrisonManager.instance.floorInfo.BossAbility3_index; break;
				case 3: _name = UnderPrisonManager.instance.floorInfo.BossAbility4_type; _index = UnderPrisonManager.instance.floorInfo.BossAbility4_index; break;
				default: break;
				}
				GlobalData.TowerBossAbilityValue _attValue = GlobalData.instance.GetTowerAbiltyOption (_name, _index);


				if (_attValue != null) {
					if (string.IsNullOrEmpty(_attValue.AbilityName))
						continue;
					
					SetAbilityIcon (skillbox [activeIndex], _name, _index);
					skillbox [activeIndex].motherObject.SetActive (true);
					activeIndex++;
				} else {
					continue;
				}
			}
		}

		pauseState = PauseState.Default;
	}
	
	void SetAbilityIcon (UnderPrisonBossSkillBoxUI _boxUI, GlobalData.TowerAbilityName _name, int _index) {
		if (_boxUI == null)
			return;
		
		GlobalData.TowerBossAbilityValue _attValue = GlobalData.instance.GetTowerAbiltyOption (_name, _index);
		
		if (_attValue != null) {
			_boxUI.backGround.enabled = true;

			_boxUI.skillIcon.mainTexture = TG.GetIcon(_attValue.AbilityIcon);
			_boxUI.skillName.text = GetLoc.Get(_attValue.AbilityName);
			
			float val1 = _attValue.Value1;
			float val2 = _attValue.Value2;
			float val3 = _attValue.Value3;
			float limitVal = 3f;
			
			// Percent values of 3 or less are taken as fractions and scaled, so 0.25 shows as 25
			// while 12 stays 12. The three values fill {0} to {2} of the localized explanation.
			if (_attValue.ValueType == "%") {
				if (val1 <= limitVal)
					val1 *= 100;
				if (val2 <= limitVal)
					val2 *= 100;
				if (val3 <= limitVal)
					val3 *= 100;
			}
			
			string AbilityExp = string.Format (GetLoc.Get (_attValue.AbilityExplanation), val1, val2, val3);
			_boxUI.skillExplanation.text = AbilityExp;
		} else {
			_boxUI.backGround.enabled = false;
			_boxUI.skillIcon.enabled = false;
			_boxUI.skillName.text = string.Empty;
			_boxUI.skillExplanation.text = string.Empty;
		}
	}	

	void MessageGameSetting () {
		GHSingleton<NewOptionGV, NewOptionGVAttribute>.instance.ShowOptionUI ();
	}

	/// <summary>
	/// Ignored while the give-up confirmation is open, so the closer stack cannot resume the game
	/// underneath it.
	/// </summary>
	public void MessageContinue () {
		if (pauseState == PauseState.Giveup)
			return;

		GHGlobal.TimeScale = 1f;
		UIManager.instance.SetCurrentMenu (UIManager.MenuType.None);
		gameObject.SetActive (false);
	}
	
	void MessageGiveUp () {
		// After a confirmed give-up, this button only resumes time and closes the popup until the
		// stage unloads.
		if (sendGiveup) {
			GHGlobal.TimeScale = 1f;
			UIManager.instance.SetCurrentMenu (UIManager.MenuType.None);
			gameObject.SetActive (false);
			return;
		}
		
		// Set before the dialog shows, so MessageContinue stays blocked until GiveUpStageCB
		// answers.
		pauseState = PauseState.Giveup;

		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI (GiveUpStageCB,
		                                             GetLoc.Get ("포기"),
                                                     GetLoc.Get("메시지_포기하기"),
                                                     Modalable.ModalType.Modal,
		                                             GetLoc.Get ("확인"), GetLoc.Get ("취소"), true);
	}
	
	void GiveUpStageCB (ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			// AI result UI is stopped for the auto-controlled selected player and for each network
			// actor before the death.
			if (GHGlobal.AutoControlMode && Player.SelectPlayer)
				Player.SelectPlayer.StopAiResultUI();
			
			foreach (var player in Player.NetworkPlayer.Values)
			{
				if (player.IsNetworkActor)
					player.StopAiResultUI();
			}
			
			sendGiveup = true;
			// The unload callback clears sendGiveup, so the next stage starts with give-up
			// available again.
			StagePropertie.OnUnLoadExcuteOnlyOnce.Add(() => sendGiveup = false);
			// Time is restored and the popup closed before the player is set to Die and BeginDie
			// runs.
			GHGlobal.TimeScale = 1f;
			UIManager.instance.SetCurrentMenu(UIManager.MenuType.None);
			gameObject.SetActive(false);
			
			if (Player.SelectPlayer)
			{
				Player.SelectPlayer.state = Attackable.State.Die;
				Player.SelectPlayer.BeginDie();
			}
		}
		else
		{
			// Any answer other than Yes returns to Default, letting MessageContinue work again.
			pauseState = PauseState.Default;
		}
	}
}
