/*
 * Holds the static UIManager instance and the current menu state, and handles button messages for
 * chat, guardian stance and guardian swap. Awake registers SceneStart with StagePropertie's
 * repeated scene-start callbacks, which reset the menu to None. OnDestroy unregisters it.
 * SetCurrentMenu also tells MenuBtnTopUI which top menu to open next for Menu and SelectMap.
 */
using UnityEngine;
using System;

public class UIManager : MonoBehaviour {

    public static UIManager instance = null;
    public GameObject btnEnd;

    /// <summary>
    /// Start passes whatever value this holds by then through SetCurrentMenu.
    /// </summary>
    private MenuType currentMenu = MenuType.None;

	/// <summary>
	/// Cached so SceneStart can detect, through Unity's null comparison for destroyed objects, that
	/// this manager is gone and unregister itself.
	/// </summary>
	private GameObject m_go = null;

    public enum MenuType
    {
        None,
        Menu,
        SelectMap,
        Option,
        GiveUp,
        GuardianRevive,
    }

    void Awake()
    {
        instance = this;
		m_go = gameObject;
        StagePropertie.OnStartSceneExecuteRepeat.Add(SceneStart);
    }

    void OnDestroy()
    {
        // Clears the static reference only if no newer UIManager has replaced it.
        if(instance == this) instance = null;
        StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
    }

    void Start()
    {
        SetCurrentMenu(currentMenu);
    }
    public void SceneStart()
    {
		if(m_go == null)
		{
			StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
			return;
		}
		
        currentMenu = MenuType.None;
    }

    public void SetCurrentMenu(MenuType menuType)
    {
        currentMenu = menuType;

        // Other menu types only record the value and leave MenuBtnTopUI.NextMenuUI unchanged.
        switch (menuType)
        {
            case MenuType.Menu:
                MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MainMenu;
                break;
            case MenuType.SelectMap:
                MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MenuAttackMonster;
                break;
        }

        if (GHGlobal.ShowDebugLog)
            Debug.LogWarning("currentMenu = " + currentMenu);
    }

    public MenuType GetCurrentMenu()
    {
        return currentMenu;
    }

    /// <summary>
    /// Opens the chat box unless a guard applies. Before tutorial step index 2600, a localized
    /// system notice is posted to chat instead. It also stays closed in Normal mode while the live
    /// show menu is up, in MonsterArena during a result popup, and in BossRaid after game over.
    /// </summary>
    void MessageChatOn()
    {
        if (TutorialProcess.instance != null && TutorialProcess.instance.currentStep.Index < 2600)
        {
            ChattingUI.AddChatMessage(string.Format("[{0}]{1}[-]", UIColor.chatSystem, GetLoc.Get ("튜토리얼중_채팅비활성알림")),
                Server.MessageType.GameNotice);
            return;
        }
        if(StagePropertie.GameMode == GHGlobal.GameMode.Normal && GHMenu.instance.Get_isLiveShowMenu()) {
            return;
        }
        
        if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena && MatchResultUI.instance && MatchResultUI.instance.isPopup)
        {
            return;
        }

        if(StagePropertie.GameMode == GHGlobal.GameMode.BossRaid && BossRaidWarManager.instance &&
            BossRaidWarManager.instance.IsGameOver)
        {
            return;
        }
        ChattingUI.instance.MessageChattingBoxOn();
    }

    UISprite gatherIcon;
    void MessageGather()
    {

        // Cached on first use and depends on this exact child hierarchy.
        if (gatherIcon == null)
            
            gatherIcon = transform.Find("Camera/NoneStaticPanel/TopLeftAnchor/BtnGather/Background").GetComponent<UISprite>();

        // Toggles between FreeFight and FollowPlayer. The sprite becomes btnFight after switching
        // to FollowPlayer and btnGather after switching to FreeFight.
        switch (MonsterFSM.sg_MonsterStance)
        {
            case MonsterFSM.MonsterStanceType.FreeFight:
                MonsterFSM.sg_MonsterStance = MonsterFSM.MonsterStanceType.FollowPlayer;
                gatherIcon.spriteName = "btnFight";
                break;
            case MonsterFSM.MonsterStanceType.FollowPlayer:
                MonsterFSM.sg_MonsterStance = MonsterFSM.MonsterStanceType.FreeFight;
                gatherIcon.spriteName = "btnGather";
                break;

            default:
                Debug.LogWarning(string.Format("Invalid Type {0}", MonsterFSM.sg_MonsterStance));
                break;

        }
        Debug.LogWarning(string.Format("MonsterFSM.monsterStance :: {0}", MonsterFSM.sg_MonsterStance));
        // The stance is applied to the user's guardians even when the default case left it
        // unchanged.
        MonsterFSM.ChangeUserGuardianStance(MonsterFSM.sg_MonsterStance);

    }

    void MessageSwap()
    {
        if (StagePropertie.GameMode == GHGlobal.GameMode.BossRaid && BossRaidWarManager.instance != null)
            BossRaidWarManager.instance.SwapUserGuardian();
    }

  
}
