/*
 * Runs the guardian menu popup, a singleton whose prefab its attribute places under
 * MenuContentsUIMiddleAnchor. Each button handler opens another guardian screen, either through
 * that screen's instance Init or through MenuBtnUI.SetButton. It then closes this menu through
 * MenuBtnUI.CloseButton. The static isOn flag is reset in Awake and set when OnEnable runs after
 * the stage has started. Only the X button clears it.
 */
using UnityEngine;

public class GuardianMenuAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return MenuContentsUIMiddleAnchor;
		}
	}
	
	public override string PrefabName
	{
		get
		{
			return "GuardianMenu";
		}
	}
}
public class GuardianMenu : GHSingleton< GuardianMenu, GuardianMenuAttribute >
{
	public static bool isOn = false;

	private void Awake()
	{
		isOn = false;
	}

	public static void SetActive( bool active )
	{
		// Closing does nothing when no instance exists, while opening uses instance without a null
		// check.
		if( active == false )
		{
			if( GuardianMenu.instance == null )
				return;
		}

		instance.gameObject.SetActive( active );
	}

	void OnEnable()
	{
		// Before the stage starts, enabling skips the tween, the closer registration, isOn and the
		// alarm refresh, but OnDisable still removes by ID.
		if (StagePropertie.instance.StageStart == false)
			return;

		GHGlobal.UIScaleTween(this.gameObject);
		// ESC키 처리를 위해 등록
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		// No closeFn is assigned here, unlike the info window.
		uiCloser.tr = transform;

		GHGlobal.PushUiCloserStack(uiCloser);

		isOn = true;

		//New 알람처리
		MenuBtnUI.instance.RefreshNewRuneAlarm();
		MenuBtnUI.instance.RefreshNewGuardianInvenAlarm();
		MenuBtnUI.instance.RefreshNewMonsterAlarm();
		// Each time the menu opens after stage start, this flag on AttackMonsterMenu is cleared.
		AttackMonsterMenu.instance.isFullInvenCheck = false;
	}

	void OnDisable()
	{
		// ESC키 처리 등록 해제
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	private void MessageGuardianInventory()
	{
		MyGuardianList.instance.Init(0, MyGuardianList.ListType.Normal);	
		CloseGuardianMenu();
	}

	private void MessageEvolution()
	{
		// 수호성 진화 열기
		MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianEvolution, false);
		CloseGuardianMenu();
	}

	private void MessageSummon()
	{
		// 수호성 소환 열기
		MenuBtnUI.SetButton(MenuMainCastle.UIType.SummonGuardian, false);	
		CloseGuardianMenu();
	}

	private void MessageGuardianSell()
	{
		GuardianSellUI.instance.Init();
		CloseGuardianMenu();
	}

	private void MessageGuardianListBook()
	{
		// 수호성 도감창 연다
		MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianBook, false);
		CloseGuardianMenu();
	}
	
	private void MessageHelpInfo()
	{
		// Deactivates itself first, then closes the menu button and switches the top menu into
		// guardian help mode.
		gameObject.SetActive(false);
		MenuBtnUI.CloseButton(MenuMainCastle.UIType.GuardianMenu);
		MenuBtnTopUI.instance.SetMode( MenuBtnTopUI.TopMenuMode.HelpInfoGuardian );
	}

	private void OpenGuardianSetup()
	{
		MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianSetup, false);
		CloseGuardianMenu();
	}

	// 합성 베이스를 선택하는
	private void SelectComposeBaseMode()
	{
		MyGuardianList.instance.Init(0, MyGuardianList.ListType.ComposeInit);
		CloseGuardianMenu();
	}

	private void MessageCloseX()
	{
		// The other handlers leave isOn set to true.
		isOn = false;
		CloseGuardianMenu();
	}

	private void CloseGuardianMenu()
	{
		MenuBtnUI.CloseButton(MenuMainCastle.UIType.GuardianMenu);
	}
}
