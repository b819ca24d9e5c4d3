/*
 * Shows the guild war result popup after an attack: a victory or defeat title and two attack
 * slots. Each slot holds the enemy guild name, the opponent nickname, a win or lose icon and up to
 * five stars. InitInstance must run before Init, which caches the child widgets and fills both
 * slots, either from the player's own guild member record or, for a slot with no stored attack,
 * from the score just passed in. Closing goes through the UI closer stack to MessageClose, which
 * resets battle state and loads the main menu scene.
 */
using UnityEngine;

public class GuildWarMatchResultUI : MonoBehaviour
{
    /// <summary>
    /// Set by InitInstance. OnDestroy clears it only if it still points at this object, so
    /// destroying an older popup does not wipe a newer one's registration.
    /// </summary>
    public static GuildWarMatchResultUI instance;

    private UITexture matchResultMesh;

    private UILabel m_StarTitle1;

    private UILabel m_GuildName1;

    private UILabel m_NickName1;

    private UISprite m_ResultIcon1;

    private UISprite[] m_StarIcon1 = new UISprite[5];

    private UILabel m_NotHistory1;

    private UISlicedSprite m_BgRight1;

    private UILabel m_StarTitle2;

    private UILabel m_GuildName2;

    private UILabel m_NickName2;

    private UISprite m_ResultIcon2;

    private UISprite[] m_StarIcon2 = new UISprite[5];

    private UILabel m_NotHistory2;

    private UISlicedSprite m_BgRight2;

    /// <summary>
    /// Stars earned in the attack just finished. Used for whichever slot has no stored attack name.
    /// </summary>
    private int saveGetScore;

    /// <summary>
    /// Nickname of the opponent just attacked, copied from GuildWarManager in Init.
    /// </summary>
    private string saveGetEnemyName = string.Empty;

    private GUILD_MEMBER_INFO myGuildMemberInfo;

    public bool isPopup = false;
    
    private void OnEnable()
    {
        // Registers MessageClose as this popup's close handler, keyed by instance ID so OnDisable
        // removes exactly this entry.
        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = MessageClose;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }

    private void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    void OnDestroy()
    {
        if(instance == this) instance = null;
    }
    private static void DestroyItemBox()
    {

    }

    public void InitInstance()
    {
        instance = this;
    }
    private void SettingPrefabs()
    {
        matchResultMesh = transform.FindChild("UI/SpriteMatchResultTitle").GetComponent<UITexture>();

        m_StarTitle1 = transform.FindChild("UI/Attack1/Star").GetComponent<UILabel>();
        m_GuildName1 = transform.FindChild("UI/Attack1/GuildName").GetComponent<UILabel>();
        m_NickName1 = transform.FindChild("UI/Attack1/NickName").GetComponent<UILabel>();
        m_ResultIcon1 = transform.FindChild("UI/Attack1/_Icon").GetComponent<UISprite>();
        for(int i = 0; i < 5; ++i)
            m_StarIcon1[i] = transform.FindChild(string.Format("UI/Attack1/_Star{0}", i + 1)).GetComponent<UISprite>();
        m_NotHistory1 = transform.FindChild("UI/Attack1/_NotHistory").GetComponent<UILabel>();
        m_BgRight1 = transform.FindChild("UI/Attack1/_BgRight").GetComponent<UISlicedSprite>();


        m_StarTitle2 = transform.FindChild("UI/Attack2/Star").GetComponent<UILabel>();
        m_GuildName2 = transform.FindChild("UI/Attack2/GuildName").GetComponent<UILabel>();
        m_NickName2 = transform.FindChild("UI/Attack2/NickName").GetComponent<UILabel>();
        m_ResultIcon2 = transform.FindChild("UI/Attack2/_Icon").GetComponent<UISprite>();
        for(int i = 0; i < 5; ++i)
            m_StarIcon2[i] = transform.FindChild(string.Format("UI/Attack2/_Star{0}", i + 1)).GetComponent<UISprite>();
        m_NotHistory2 = transform.FindChild("UI/Attack2/_NotHistory").GetComponent<UILabel>();
        m_BgRight2 = transform.FindChild("UI/Attack2/_BgRight").GetComponent<UISlicedSprite>();
    }
    /// <summary>
    /// Sets isPopup through the static instance rather than this, so InitInstance must have been
    /// called first. SettingPrefabs has to run before OffResultUI and ShowPoint, because both
    /// dereference the cached widgets.
    /// </summary>
    public void Init(int _GetScore)
    {
        instance.isPopup = true;

        GHGlobal.instance.isArenaMatchClear = false;
        GHGlobal.instance.isCrusaderMatchClear = false;
        // Marks the last finished match as a guild war. MessageClose sets the same three flags
        // again.
        GHGlobal.instance.isGuildWarMatchClear = true;
        saveGetScore = _GetScore;

        saveGetEnemyName = GuildWarManager.instance._enemyInfo.strNickname;
        SettingPrefabs();
        
        // Both slots start fully visible with their empty-history labels hidden. ShowPoint may
        // switch slot 2 back to its label.
        OffResultUI(1, true);
        OffResultUI(2, true);
        
        // Any positive score counts as a victory, and zero or a negative score shows the defeat
        // title. The two title textures get different widths, 347 and 240, both at height 64.
        if(0 < _GetScore)
        {
            matchResultMesh.mainTexture = TG.GetIcon("textVictory");
            matchResultMesh.transform.localScale = new Vector3(347, 64, 1);
        }
        else
        {
            matchResultMesh.mainTexture = TG.GetIcon("textDefeat");
            matchResultMesh.transform.localScale = new Vector3(240, 64, 1);
        }

        ShowPoint();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Despite the name, _on true shows every widget of the slot and hides its _NotHistory label,
    /// and false does the reverse. Attack numbers other than 1 or 2 change nothing.
    /// </summary>
    private void OffResultUI(int _attackNumber, bool _on)
    {
        switch(_attackNumber)
        {
            case 1:
                m_StarTitle1.enabled = _on;
                m_GuildName1.enabled = _on;
                m_NickName1.enabled = _on;
                m_ResultIcon1.enabled = _on;
                for(int i = 0; i < 5; ++i)
                    m_StarIcon1[i].enabled = _on;
                m_BgRight1.enabled = _on;
                m_NotHistory1.enabled = !_on;
                break;

            case 2:
                m_StarTitle2.enabled = _on;
                m_GuildName2.enabled = _on;
                m_NickName2.enabled = _on;
                m_ResultIcon2.enabled = _on;
                for(int i = 0; i < 5; ++i)
                    m_StarIcon2[i].enabled = _on;
                m_BgRight2.enabled = _on;
                m_NotHistory2.enabled = !_on;
                break;
        }
    }
    void ShowPoint()
    {
        // Looks up the current user's own guild member record, which carries the names and scores
        // of up to two stored attacks.
        myGuildMemberInfo = GuildManager.instance.MyGuildMember.Find(x => x.eidUser == GHGlobal.instance.userInfo.userUID);

        // With a stored first attack, slot 1 is filled from the record. Otherwise slot 1 shows the
        // match just played and slot 2 is switched to its empty-history label.
        if(!string.IsNullOrEmpty(myGuildMemberInfo.strGuildWarAttack1Name))
        {
            m_GuildName1.text = GuildWarManager.instance._enemyGuildInfo.strName;
            m_NickName1.text = myGuildMemberInfo.strGuildWarAttack1Name;

            if(0 < myGuildMemberInfo.nGuildWarAttackScore1)
            {
                for(int i = 0; i < 5; ++i)
                    m_StarIcon1[i].spriteName = i >= myGuildMemberInfo.nGuildWarAttackScore1 ? "iconStarLOff" : "iconStarL";
                m_ResultIcon1.spriteName = "iconVictory";
            }
            else
            {
                m_ResultIcon1.spriteName = "iconDefeat";
                for(int i = 0; i < 5; ++i)
                    m_StarIcon1[i].spriteName = "iconStarLOff";
            }
        }
        else
        {
            OffResultUI(2, false);
            m_GuildName1.text = GuildWarManager.instance._enemyGuildInfo.strName;
            m_NickName1.text = saveGetEnemyName;

            if (0 < saveGetScore)
            {
                for (int i = 0; i < 5; ++i)
                    m_StarIcon1[i].spriteName = i >= saveGetScore ? "iconStarLOff" : "iconStarL";
                m_ResultIcon1.spriteName = "iconVictory";
            }
            else
            {
                m_ResultIcon1.spriteName = "iconDefeat";
                for (int i = 0; i < 5; ++i)
                    m_StarIcon1[i].spriteName = "iconStarLOff";
            }
        }

        // Slot 2 is filled the same way. Without a stored second attack it gets the just-played
        // match, which stays hidden when slot 1 already showed it and slot 2 was turned off above.
        if (!string.IsNullOrEmpty(myGuildMemberInfo.strGuildWarAttack2Name))
        {
            m_GuildName2.text = GuildWarManager.instance._enemyGuildInfo.strName;
            m_NickName2.text = myGuildMemberInfo.strGuildWarAttack2Name;
            if (0 < myGuildMemberInfo.nGuildWarAttackScore2)
            {
                for (int i = 0; i < 5; ++i)
                    m_StarIcon2[i].spriteName = i >= myGuildMemberInfo.nGuildWarAttackScore2 ? "iconStarLOff" : "iconStarL";
                m_ResultIcon2.spriteName = "iconVictory";
            }
            else
            {
                m_ResultIcon2.spriteName = "iconDefeat";
                for (int i = 0; i < 5; ++i)
                    m_StarIcon2[i].spriteName = "iconStarLOff";
            }
        }
        else
        { 
            m_GuildName2.text = GuildWarManager.instance._enemyGuildInfo.strName;
            m_NickName2.text = saveGetEnemyName;
            if (0 < saveGetScore)
            {
                for (int i = 0; i < 5; ++i)
                    m_StarIcon2[i].spriteName = i >= saveGetScore ? "iconStarLOff" : "iconStarL";
                m_ResultIcon2.spriteName = "iconVictory";
            }
            else
            {
                m_ResultIcon2.spriteName = "iconDefeat";
                for (int i = 0; i < 5; ++i)
                    m_StarIcon2[i].spriteName = "iconStarLOff";
            }
        }

    }
    /// <summary>
    /// Invoked through the UI closer stack. Restores the guild war flags, asks the top menu to open
    /// on the guild war tab, resets battle objects, hides the popup and finally loads the main menu
    /// scene.
    /// </summary>
    void MessageClose()
    {
        GHGlobal.instance.isArenaMatchClear = false;
        GHGlobal.instance.isCrusaderMatchClear = false;
        GHGlobal.instance.isGuildWarMatchClear = true;

        isPopup = false;

        MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.GuildWar;

        // 메인화면으로 전환될 때만.
        if(MatchModeManager.instance != null)
            MatchModeManager.instance.OpenNCloseEnemyGuardianIcons(false);

        SetFirstInit();

        gameObject.SetActive(false);

        SceneLoader.LoadScene(StageKind.MenuMain);
    }
    /// <summary>
    /// Moves the first helper guardian's parent back to the local origin only when the stage, the
    /// guardian and its parent all exist. FightTime is reset only when an instance is present.
    /// </summary>
    void SetFirstInit()
    {
        if(GHStage.instance != null && GHStage.instance.helperGuardians[0] != null && GHStage.instance.helperGuardians[0].transform.parent != null)
            GHStage.instance.helperGuardians[0].transform.parent.localPosition = new Vector3(0f, 0f, 0f);

        isPopup = false;

        if (FightTime.instance != null)
        {
            FightTime.instance.SetFirstInit();
        }
    }
}
