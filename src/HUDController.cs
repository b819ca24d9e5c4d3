/*
 * Controls the battle HUD. On first use it caches every child UI component, the screen pad, the
 * per-class character button groups and the potion buttons. SetSelectCharacterButton enables the
 * pad unless auto control is on, and enables only the button group of the selected class, with
 * none in menu mode; it then refreshes skill buttons and potion visibility. Hide disables all
 * cached labels, sprites and colliders and deactivates textures, and VisibleToggle switches
 * between these two. buttonMap is static, filled from the serialized buttons array and cleared on
 * destroy.
 */
using UnityEngine;
using System.Collections.Generic;

using Server;

public class HUDController : MonoBehaviour
{
	public static HUDController instance;
	
	UISprite[] sprites;
	UITexture[] uitextures;
	Collider[] colliders;
	UILabel[] labels;
	[SerializeField]
	private CharacterButtonType[] buttons = new CharacterButtonType[ClassType.LastClassIndex.GetHashCode()];

    public UISprite[] joyPadSprites;

	/// <summary>
	/// Static, so it outlives any instance; OnDestroy clears it and InitPrefab refills it, with a
	/// later entry for the same class replacing an earlier one.
	/// </summary>
	public static Dictionary<ClassType, CharacterButtonType> buttonMap = new Dictionary<ClassType, CharacterButtonType>();

	GHScreenPad gHScreenPad;

	UseItemButton btnHpPotion;
	UseItemButton btnMpPotion;

	[System.Serializable]
	public class CharacterButtonType
	{
		public ClassType classType;
		public GameObject buttons;
		[HideInInspector]
		public Collider[] btnColliders;
		[HideInInspector]
		public UISprite[] uISprites;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}

		buttonMap.Clear();
	}

	public void InitInstance()
	{
		HUDController.instance = this;
	}

	public void HideMoveStick()
	{
		gHScreenPad.joypad.enabled = false;
		gHScreenPad.joypadBG.enabled = false;
		gHScreenPad.enabled = false;
	}

    bool initPrefab = false;
	public void Hide()
	{
        InitPrefab();

		bool visible = false;

		gHScreenPad.enabled = visible;

		foreach (var uilabels in labels)
		{
			uilabels.enabled = visible;
		}
		foreach (var uisprites in sprites)
		{
			uisprites.enabled = visible;
		}
		foreach (var uitxtures in uitextures)
		{
			uitxtures.gameObject.SetActive(visible);
		}
		foreach (var colli in colliders)
		{
			colli.enabled = visible;
		}
	}
	
	bool visible = true;
	public static void SetSelectCharacterButton()
	{

        if (TutorialProcess.instance && TutorialProcess.instance.currentStep.Index == 1900)
        {
            return; // 튜토리얼 기초전투에서 사용하지 않음..
        }
		
		ClassType selectype = GHGlobal.SelectPlayerType;

		// In monster arena outside a fight, or with no instance, the method returns before
		// touching any button.
		if ((StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && !GHStage.IsFight) || instance == null)
		{
			return;
		}

		GHStage.instance.previousClickTargetType = ClickTargetType.Player;

        instance.InitPrefab();

		instance.gHScreenPad.enabled = !GHGlobal.AutoControlMode;

        foreach (var b in instance.joyPadSprites)
        {
            b.enabled = !GHGlobal.AutoControlMode;
        }

		foreach (var btnPlayerCharacter in buttonMap.Values)
		{
			// Each group is enabled only when its class equals the selected type, so at most the
			// selected class's colliders and sprites end up on.
			bool SelectPlayerChachter = btnPlayerCharacter.classType == selectype;
			if(StagePropertie.GameMode == GHGlobal.GameMode.Menu)
			{
				//초기 화면에서 버튼 안뜨게 설정.
				SelectPlayerChachter = false;
			}
			
			foreach (var coll in btnPlayerCharacter.btnColliders)
			{
				coll.enabled = SelectPlayerChachter;
			}
			foreach (var uisprite in btnPlayerCharacter.uISprites)
			{
				uisprite.enabled = SelectPlayerChachter;
			}
		}

		if (Player.SelectPlayer && Player.SelectPlayer.playerAttackBase)
		{
			// 회피기에 따른 버튼 활성화 ON
			Player.SelectPlayer.playerAttackBase.RefreshSkillButtonEnable(true);
		}
		instance.ShopPotionButton();
	}

    private void InitPrefab()
    {
        if (!initPrefab)
        {
			sprites = GetComponentsInChildren<UISprite>(true);
			uitextures = GetComponentsInChildren<UITexture>(true);
			colliders = GetComponentsInChildren<Collider>(true);
			labels = GetComponentsInChildren<UILabel>(true);

			GHScreenPad[] sp = GetComponentsInChildren<GHScreenPad>(true);
			// The first pad found, inactive ones included, is the one Hide, HideMoveStick and
			// SetSelectCharacterButton toggle.
			gHScreenPad = sp[0];
			gHScreenPad.InitInstance();
			foreach (var btn in buttons)
			{
				btn.btnColliders = btn.buttons.GetComponentsInChildren<Collider>(true);
				btn.uISprites = btn.buttons.GetComponentsInChildren<UISprite>(true);

				buttonMap[btn.classType] = btn;
			}

			btnHpPotion = transform.FindChild("BottomRight/BtnHpPotion").GetComponent<UseItemButton>();
			btnMpPotion = transform.FindChild("BottomRight/BtnMpPotion").GetComponent<UseItemButton>();

			// The pad at BottomLeft/virtualPad gets InitInstance and SceneStart here but is not
			// kept in a field.
			GHScreenPad gHScreenPad_ = transform.FindChild("BottomLeft/virtualPad").GetComponent<GHScreenPad>();
			gHScreenPad_.InitInstance();
			gHScreenPad_.SceneStart();

            initPrefab = true;
        }
    }

	private void ShopPotionButton()
	{
        InitPrefab();

		// In these five modes both potion buttons are closed; in any other mode the HUD object is
		// activated and both are opened.
		if (StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar ||
			StagePropertie.GameMode == GHGlobal.GameMode.BossRaid ||
			StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon ||
			StagePropertie.GameMode == GHGlobal.GameMode.StageRaid ||
			StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss)
		{
			btnHpPotion.CloseUI();
			btnMpPotion.CloseUI();
		}
		else
		{
			this.gameObject.SetActive(true);
			btnHpPotion.OpenUI();
			btnMpPotion.OpenUI();
		}
	}


	public void VisibleToggle()
	{
        InitPrefab();
		// visible starts true, so the first toggle hides the HUD and the second shows it again.
		visible = !visible;

		if (visible)
		{
			SetSelectCharacterButton();
		}
		else
		{
			Hide();
		}
	}

	/// <summary>
	/// Searches buttonMap values in order and returns null when no group has that class; it calls
	/// InitPrefab on instance, so instance must already be set.
	/// </summary>
	internal static CharacterButtonType GetButton(ClassType classType)
	{
		instance.InitPrefab();

		foreach (var btnPlayerCharacter in buttonMap.Values)
		{
			if (btnPlayerCharacter.classType == classType)
			{
				return btnPlayerCharacter;
			}
		}
		return null;
	}

    public void OpenUI()
    {
		StagePropertie.RegisteUnload(this, false);
    }

    public void CloseUI()
    {
        instance.Hide();
    }

	/// <summary>
	/// Reads the serialized buttons array directly, so this works before InitPrefab; it activates
	/// only the group whose class equals activeType.
	/// </summary>
	internal static void SetActiveButton(ClassType activeType)
	{
		for (int i = 0; i < instance.buttons.Length; i++)
		{
			instance.buttons[i].buttons.gameObject.SetActive(activeType == instance.buttons[i].classType);
		}
	}
}
