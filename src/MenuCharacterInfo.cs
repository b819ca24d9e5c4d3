/*
 * Shows and hides a character stat panel over the menu castle. Init finds the three child UI
 * objects and hides them, so it must run before any other method. MessageClick opens the panel and
 * calls RefreshInfo, which moves the player object onto the Pillar layer and fills in the stats.
 * MessageClose undoes each step and puts the player back on the Default layer. While the panel is
 * open, the ZoomInButton collider stays disabled, and that is what marks the panel as open.
 */
using Server;
using UnityEngine;

public class MenuCharacterInfoAttribute : GHSingletonAttribute
{
    public override string PrefabName { get { return "MenuCharacterInfo"; } }
    public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUIMiddleAnchor; } }
}

public class MenuCharacterInfo : GHSingleton<MenuCharacterInfo, MenuCharacterInfoAttribute>
{
	//프리팹 UI들.
	GameObject statUI;
	GameObject bgSprite ;
	GameObject changeButton;

	Collider zoomInCollider;
    public bool isOn;

	/// <summary>
	/// Looks up the children by name, so a renamed child in the prefab makes FindChild return null
	/// and the .gameObject access fails.
	/// </summary>
	public void Init()
	{
		statUI = transform.FindChild("StateUI").gameObject;
		bgSprite = transform.FindChild("BgSprite").gameObject;
		changeButton = transform.FindChild("ChangeButton").gameObject;

		changeButton.SetActive(false);
		statUI.SetActive(false);
		bgSprite.SetActive(false);
		StagePropertie.RegisteUnload(this, false);

	}

	//가디언 보기 버튼 누르면
	public void MessageClick()
	{
        // Clicks are ignored while a guild war is open, when there is no stage instance, or before
        // the stage has started.
        if (GuildWarInfo.isOpenedGuildWar) return;
        if (StagePropertie.instance == null) return;
        if (!StagePropertie.instance.StageStart) return;    
        isOn = true;
        // The collider is fetched once, on the first click that passes the guards, and kept for
        // later calls.
        if (zoomInCollider == null)
			zoomInCollider = transform.Find("ZoomInButton").GetComponent<Collider>();

		// A disabled collider means the panel is already open, so a repeated click returns here
		// without running the setup again.
		if (! zoomInCollider.enabled)
			return;

		zoomInCollider.enabled = false;

		statUI.SetActive(true);
		bgSprite.SetActive(true);

		//subPlane 다시 초기화(초기화만이 목적)
		GHSingleton<SubPlane, SubPlaneAttribute>.instance.Init();

		changeButton.SetActive(true);

		//정보 갱신
		RefreshInfo();	
	}

	/// <summary>
	/// Moves the player object onto the Pillar layer and then fills the state UI, choosing the
	/// player's own data or a visited friend's data.
	/// </summary>
	public void RefreshInfo()
	{
		//레이어 처리.
		if (MenuMainCastle.instance.playerObject != null)
		{			
			int newPillarLayer = LayerMask.NameToLayer("Pillar");
			NGUITools.SetLayer(MenuMainCastle.instance.playerObject, newPillarLayer);
		}

		//스테이트 정보 갱신.
		TrainingCharacterStateUI state = transform.FindChild("StateUI").GetComponent<TrainingCharacterStateUI>();
		// With no friend visit, the static RefreshUI shows the player's own stats. Otherwise the
		// friend's class and level select an attribute entry; for example, a level 10 friend reads
		// playerAttributeMap[10] under that class, and the friend's exp and equipped items are
		// passed along with it.
		if (MenuMainCastle.instance.CurrentVisitFriendInfo == null)
		{
			TrainingCharacterStateUI.RefreshUI();
		}
		else
		{
			ClassType cl = (ClassType)MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.sCharacterType;
			int level = MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.sCharacterLev;

			GlobalData.PlayerAttribute pl = GlobalData.instance.playerDataMap[cl].playerAttributeMap[level];
			state.RefreshText(cl, pl, true, 
                MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.sCharacterExp,
                MenuMainCastle.instance.CurrentVisitFriendInfo.friendAdditoryInfo.equipItems
                );
		}
	}

	public void MessageChange()
	{
		MenuBtnUI.SetButton(MenuMainCastle.UIType.Hero, false);
	}

	/// <summary>
	/// Does nothing before the stage starts. zoomInCollider is set only in MessageClick, so closing
	/// expects a click to have come first.
	/// </summary>
	public void MessageClose()
	{
        if (!StagePropertie.IsStageStart) return;
		Debug.LogWarning("블랙판 안보이게하기.");

        isOn = false;

		zoomInCollider.enabled = true;
		statUI.SetActive(false);
		bgSprite.SetActive(false);

		GHSingleton<SubPlane, SubPlaneAttribute>.instance.MessageClose();

		changeButton.SetActive(false);

		//레이어 처리.
		if (MenuMainCastle.instance && MenuMainCastle.instance.playerObject)
		{
			int oldPillarLayer = LayerMask.NameToLayer("Default");
			NGUITools.SetLayer(MenuMainCastle.instance.playerObject, oldPillarLayer);
		}
			
	}


}
