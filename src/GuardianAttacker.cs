/*
 * Holds three guardian UI pieces. GuardianAttackerAttribute supplies the parent path, prefab name
 * and local position for the GuardianAttacker singleton. GuardianAwakeningInfo is a popup that
 * keeps one instance for menu scenes and one for stage scenes; it shows either an awakening entry
 * or a given name, explanation and level. GuardianAttacker receives a guardian UID in Init, hides
 * the menu bars and shows the buff text. It then either makes that guardian the first or second
 * attacker, both locally and through ServerMessage, or closes and restores the menus.
 */
using UnityEngine;

#region Define Attribute

public class GuardianAttackerAttribute : GHSingletonAttribute
{
	#region Methods
	
	public override string OrigianlPath
	{
		get { return MenuContentsUIMiddleAnchor; }
	}
	
	public override string PrefabName
	{
		get { return "GuardianAttacker"; }
	}
	
	public override MessageVector3 LocalPosition
	{
		get { return new Vector3(0f, -2.121925E-05f, 4.425280572f); }
	}
	
	#endregion

}

#endregion

#region GuardianAwakeningInfo
/// <summary>
/// Singleton Class : GuardianAwakeningInfo
/// </summary>
public class GuardianAwakeningInfo : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// Set by InitInstance. The instance property picks between the two according to the current
	/// game mode.
	/// </summary>
	public static GuardianAwakeningInfo menuInstance = null;
	public static GuardianAwakeningInfo stageInstance = null;	
	
	UILabel awakeningName;
	UILabel awakeningExplanation;
	UILabel awakeningLevel;
	
	bool isSetedPrefabs = false;
	#endregion
	
	#region Properties
	/// <summary>
	/// Menu and AttackMonster modes get the menu copy, and every other mode gets the stage copy.
	/// The result is null if InitInstance never ran for that scene type.
	/// </summary>
	public static GuardianAwakeningInfo instance
	{
		get
		{
			if(StagePropertie.GameMode == GHGlobal.GameMode.Menu || StagePropertie.GameMode == GHGlobal.GameMode.AttackMonster)
			{
				return menuInstance;
			}
			else 
			{
				return stageInstance;
			}
		}
	}
	
	public void InitInstance(UISceneType uiType)
	{
		switch(uiType)
		{
		case UISceneType.MenuUI:
			menuInstance = this;
			break;
		case UISceneType.StageUI:
			stageInstance = this;
			break;
		}
	}
	#endregion
	
	#region Methods
	void OnEnable()
	{            
		// The closer entry is keyed by this object's instance ID, which is the same key OnDisable
		// removes. Each enable therefore adds one entry and each disable removes it.
		var ui_closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		ui_closer.closeFn = HideAwakeningInfo;
		ui_closer.tr = transform;
		GHGlobal.PushUiCloserStack(ui_closer);

		// Each time the popup is enabled it starts squashed to 0.2 in height and grows to full
		// size over 0.3 seconds.
		transform.localScale = new Vector3(1f, 0.2f, 1f);
		iTween.ScaleTo(gameObject, new Vector3(1f, 1f, 1f), 0.3f, true);
	}
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	/// <summary>
	/// Looks the labels up only once. Both show paths call this first, so either one may be the
	/// first call made.
	/// </summary>
	void SettingPrefabs()
	{
		if(!isSetedPrefabs)
		{
			awakeningName = transform.FindChild("AwakeningName").GetComponent<UILabel>();
			awakeningExplanation = transform.FindChild("AwakeningExplanation").GetComponent<UILabel>();
			awakeningLevel = transform.FindChild("AwakeningLevel").GetComponent<UILabel>();

			isSetedPrefabs = true;
		}
	}
	
	public void ShowAwakeningInfo(GlobalData.AwakeningValue _value, int _index)
	{
		SettingPrefabs();

		StagePropertie.RegisteUnload(this);

		awakeningName.text = GetLoc.Get(_value.AwakeName);

		float value1 = _value.Value1;
		float value2 = _value.Value2;
		float value3 = _value.Value3;

		// Percent values at or below 1 are treated as fractions and scaled: 0.15 becomes 15, 25
		// stays 25, and exactly 1 becomes 100.
		if(_value.ValueType == "%")
		{
			if(value1 <= 1f)
				value1 *= 100f;
			if(value2 <= 1f)
				value2 *= 100f;
			if(value3 <= 1f)
				value3 *= 100f;
		}

		// The localised explanation serves as the format string, so it can refer to {0} through
		// {2} for the three values.
		awakeningExplanation.text = string.Format(GetLoc.Get(_value.AwakeExplanation), value1, value2, value3);

		// Cleared because this label may still hold a level written by CustomSetting.
		awakeningLevel.text = string.Empty;
		
		gameObject.SetActive(true);
	}
	
	public void HideAwakeningInfo()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows a name and explanation that are already localised, with the level when it is 0 or
	/// more (a negative level, as in the tutorial, shows none).
	/// </summary>
	public void CustomSetting(string _name, string _explanation, int _level)
	{
		SettingPrefabs();

		StagePropertie.RegisteUnload(this);

		awakeningName.text = _name;
		awakeningExplanation.text = _explanation;
		awakeningLevel.text = _level < 0 ? string.Empty : string.Format("Lv {0}", _level);

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows one extra growth (exceed) step: its name and explanation, without a level.
	/// </summary>
	public void ShowExtraGrowthInfo(GlobalData.ExceedValue _value)
	{
		CustomSetting(GetLoc.Get(_value.ExceedName), GetLoc.Get(_value.ExceedExplanation), -1);
	}

	public void HideExtraGrowthInfo()
	{
		HideAwakeningInfo();
	}
	#endregion
}

#endregion

#region GuardianAttacker

public class GuardianAttacker : GHSingleton<GuardianAttacker, GuardianAttackerAttribute>
{
	#region Variables
	TextMesh bufEffectName;
	TextMesh bufEffectString;
	GameObject btnChange1;
	GameObject btnChange2;
	Transform btnClose;

	/// <summary>
	/// The guardian offered for assignment. It is set in Init and used by both change methods and
	/// by Close.
	/// </summary>
	long readyGuardianUID;
	
	/// <summary>
	/// Layer numbers looked up from the names Pillar and Default. A model moves to the first layer
	/// when it is assigned and back to the second on Close.
	/// </summary>
	int frontLayerIndex;
	int backLayerIndex;
	#endregion
	
	#region Methods			
	void OnEnable()
	{            
		var ui_closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		ui_closer.closeFn = Close;
		ui_closer.tr = transform;
		GHGlobal.PushUiCloserStack(ui_closer);
	}
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	public void Init(long readyGuardianUID)
	{
		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log("guardianUID = " + readyGuardianUID);
		}

		bufEffectName = transform.FindChild("BufEffectName").GetComponent<TextMesh>();
		bufEffectString = transform.FindChild("BufEffectString").GetComponent<TextMesh>();
		btnChange1 = transform.FindChild("HelperGuardian1/BtnChange").gameObject;
		btnChange2 = transform.FindChild("HelperGuardian2/BtnChange").gameObject;
		btnClose = transform.FindChild("BtnClose");
		
		transform.FindChild("Ability").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;	
		
		frontLayerIndex = LayerMask.NameToLayer("Pillar");
		backLayerIndex = LayerMask.NameToLayer("Default");

		this.readyGuardianUID = readyGuardianUID;

		// Both menu bars stay hidden while this screen is open. Close turns the top bar back on
		// directly and passes MenuBtnUI to RegisteUnload.
		MenuBtnUI.instance.gameObject.SetActive(false);

		MenuBtnTopUI.instance.gameObject.SetActive(false);
		
		StagePropertie.RegisteUnload(this);
		
		// Re-shown on every Init, because either change method hides both buttons; this allows one
		// assignment per opening.
		btnChange1.SetActive(true);
		btnChange2.SetActive(true);
		
		btnChange1.transform.FindChild("Texture").GetComponent<UITexture>().shader = StagePropertie.UnlitTransparent;
		btnChange2.transform.FindChild("Texture").GetComponent<UITexture>().shader = StagePropertie.UnlitTransparent;
			
		RefreshBufEffectString();

		float btnYPosition = 0f;
		float rootScreenHeight = transform.root.GetComponent<UIRoot>().maximumHeight;
		// btnYPosition is used as the X coordinate: half the screen width in UIRoot units, minus
		// 40. With maximumHeight 640 on a 1136 by 640 screen, X is 1136 / 2 - 40 = 528 and Y is
		// 640 / 2 - 40 = 280, which places the button near the top-right corner.
		btnYPosition = (rootScreenHeight / Screen.height) * Screen.width / 2f - 40f;
		btnClose.localPosition = new Vector3(btnYPosition, rootScreenHeight / 2f - 40f, -10f);

		SubPlane.instance.Init();
	}
	
	/// <summary>
	/// 버프 텍스트 갱신
	/// </summary>
	void RefreshBufEffectString()
	{
		// When no attack guardian is set, the two labels keep their previous text.
		if(GHGlobal.instance.userInfo.attackGuardianUID != 0)
		{
			var guardian = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.attackGuardianUID);
			int starGrade = GlobalData.instance.guardianCollectRateAttributeMap[guardian.guardianID].StarGrade;

			// starGrade is 1-based, so grade 1 reads element 0. A buff multiplier of 1.15 shows as
			// 15%, and the n0 format rounds to whole numbers.
			float atkRate = (GlobalData.instance.monsterGradePassiveAttributes[starGrade - 1].GuardianAttackBuff - 1f) * 100f;
			float defRate = (GlobalData.instance.monsterGradePassiveAttributes[starGrade - 1].GuardianDefenseBuff - 1f) * 100f;

			bufEffectName.text = string.Format("<color=#b4a489>{0}{1}</color>", starGrade, GetLoc.Get("성 가디언 효과"));
			bufEffectString.text = string.Format("<color=#6cff00>{0} {1} {2:n0}%, {3} {4:n0}% {5}</color>",
				GetLoc.Get("영웅"), GetLoc.Get("공격력"), atkRate, GetLoc.Get("방어력"), defRate, GetLoc.Get("증가"));
		}
	}
	
	/// <summary>
	/// 근접 공격 수호수 변경
	/// </summary>
	void ChangeFellow()
	{
		btnChange1.SetActive(false);
		btnChange2.SetActive(false);

		// Only the main slot changes; the sub guardian UID is passed through unchanged. The buff
		// text is refreshed here because it is read from the main attack guardian, which
		// ChangeFellow2 leaves alone.
		GHGlobal.instance.SetAttackerGuardian(readyGuardianUID, GHGlobal.instance.userInfo.subAttackGuardianUID);

		ServerMessage.instance.SetMatchAttackGuardianInfo(readyGuardianUID, GHGlobal.instance.userInfo.subAttackGuardianUID);

		RefreshBufEffectString();

		// The layer is set after the reload, so it applies to the model that exists once
		// LoadDeployedGuardian has run.
		if(MenuMainCastle.instance)
			MenuMainCastle.instance.LoadDeployedGuardian();

		if(MenuMainCastle.instance.attackerGuardian1)
			NGUITools.SetLayer(MenuMainCastle.instance.attackerGuardian1.gameObject, frontLayerIndex);
	}
	
	/// <summary>
	/// 원거리 공격 수호수 변경
	/// </summary>
	void ChangeFellow2()
	{
		btnChange1.SetActive(false);
		btnChange2.SetActive(false);

		GHGlobal.instance.SetAttackerGuardian(GHGlobal.instance.userInfo.attackGuardianUID, readyGuardianUID);

		ServerMessage.instance.SetMatchAttackGuardianInfo(GHGlobal.instance.userInfo.attackGuardianUID, readyGuardianUID);
	
		if(MenuMainCastle.instance)
			MenuMainCastle.instance.LoadDeployedGuardian();

		if(MenuMainCastle.instance.attackerGuardian2)
			NGUITools.SetLayer(MenuMainCastle.instance.attackerGuardian2.gameObject, frontLayerIndex);
	}

	/// <summary>
	/// 닫기 메세지
	/// </summary>
	void MessageClose()
	{
		Close();
	}
	
	/// <summary>
	/// 닫기
	/// </summary>
	void Close()
	{
		// Moves both models back to the Default layer and restores the menus. It then reopens
		// MyGuardianList on the offered guardian, closes SubPlane if it was created, and hides
		// this screen.
		if(MenuMainCastle.instance.attackerGuardian1)
			NGUITools.SetLayer(MenuMainCastle.instance.attackerGuardian1.gameObject, backLayerIndex);

		if(MenuMainCastle.instance.attackerGuardian2)
			NGUITools.SetLayer(MenuMainCastle.instance.attackerGuardian2.gameObject, backLayerIndex);
		
		StagePropertie.RegisteUnload(MenuBtnUI.instance);

		MenuBtnTopUI.instance.gameObject.SetActive(true);
		
		MyGuardianList.instance.Init(readyGuardianUID, MyGuardianList.ListType.Normal);

		if(SubPlane.IsInitInstance)
		{
			SubPlane.instance.MessageClose();
		}
		
		gameObject.SetActive(false);
	}
	
	#endregion
}

#endregion
