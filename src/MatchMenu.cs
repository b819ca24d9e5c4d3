/*
 * Builds a match-mode selection menu whose three entries unlock by the player's highest level
 * reached. The attribute subclass tells the singleton base which prefab to load, which anchor to
 * use and what local offset to apply. ShowMenu caches child references once, optionally opens a
 * notice banner, switches the top bar mode, and then locks or unlocks each entry by comparing
 * MaxLevel to 5, 10 and 15. Picking an entry hands off to another UI and deactivates this object,
 * and OnDisable then removes the closer entry that OnEnable pushed.
 */
using UnityEngine;

public class MatchMenuAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUIMiddleAnchor;
        }
    }

    public override string PrefabName
    {
        get
        {
            return "MatchMenu";
        }
    }

    /// <summary>
    /// Places the menu at z = -50 relative to its anchor, converted to the MessageVector3 type the
    /// base class expects.
    /// </summary>
    public override MessageVector3 LocalPosition
    {
        get
        {
            return (MessageVector3)new Vector3(0, 0, -50);
        }
    }
}

public class MatchMenu : GHSingleton<MatchMenu, MatchMenuAttribute>
{
    private GameObject m_EnterInfinite;
    private GameObject m_InfiniteImage;
    private GameObject m_InfiniteImage_Lock;
    private UILabel m_InfiniteEnterLevel;

    private GameObject m_EnterArena;
    private GameObject m_ArenaImage;
    private GameObject m_ArenaImage_Lock;
    private UILabel m_ArenaEnterLevel;

    private GameObject m_EnterColosseum;
    private GameObject m_ColosseumImage;
    private GameObject m_ColosseumImage_Lock;
    private UILabel m_ColosseumEnterLevel;

    /// <summary>
    /// Guards SettingPrefabs so the child lookups run only once per instance; later calls reuse the
    /// cached references.
    /// </summary>
    private bool IsSettingPrefabs;

    //===========================================================
    //		함수
    //===========================================================
    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        // The closer is keyed by this object's instance ID so OnDisable can remove the same entry.
        // closeFn is assigned only when the top bar singleton exists.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        if (MenuBtnTopUI.instance != null)
        {
            uiCloser.closeFn = MenuBtnTopUI.instance.MessageHome;
        }

        uiCloser.tr = this.transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }
    
    void SettingPrefabs()
    {
        // Each FindChild path must match the prefab hierarchy; a missing child makes the
        // .gameObject or GetComponent access throw a NullReferenceException.
        if (IsSettingPrefabs == false)
        {
            //======================================== Infinite Dungeon ======================================
            m_EnterInfinite = transform.FindChild("EnterInfinite").gameObject;

            m_InfiniteImage = transform.FindChild("EnterInfinite/MainImage").gameObject;
            m_InfiniteImage_Lock = transform.FindChild("EnterInfinite/MainImage_Lock").gameObject;

            m_InfiniteEnterLevel = transform.FindChild("EnterInfinite/MainImage_Lock/EnterLevel").GetComponent<UILabel>();

            //======================================== Arena ======================================
            m_EnterArena = transform.FindChild("EnterArena").gameObject;

            m_ArenaImage = transform.FindChild("EnterArena/MainImage").gameObject;
            m_ArenaImage_Lock = transform.FindChild("EnterArena/MainImage_Lock").gameObject;

            m_ArenaEnterLevel = transform.FindChild("EnterArena/MainImage_Lock/EnterLevel").GetComponent<UILabel>();

            //======================================== Colosseum ======================================
            m_EnterColosseum = transform.FindChild("EnterColosseum").gameObject;

            m_ColosseumImage = transform.FindChild("EnterColosseum/MainImage").gameObject;
            m_ColosseumImage_Lock = transform.FindChild("EnterColosseum/MainImage_Lock").gameObject;

            m_ColosseumEnterLevel = transform.FindChild("EnterColosseum/MainImage_Lock/EnterLevel").GetComponent<UILabel>();

            IsSettingPrefabs = true;
        }
    }

    public void ShowMenu(bool enableBanner = false)
    {
        StagePropertie.RegisteUnload(this, false, null);
        // SettingPrefabs must run before the three Active methods, because they dereference the
        // cached fields.
        SettingPrefabs();
        // The banner appears only outside the tutorial and only when the caller requests it.
        if (TutorialProcess.instance == null)
        {
            if (enableBanner == true)
                NoticePopup.instance.Init(Server.NoticePlaceType.Match);
        }

        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MatchMenu);

        // Example: with MaxLevel 12, Arena (10) and Infinite (5) unlock, while Colosseum (15)
        // stays locked and shows "Lv 15". The same numbers are hard-coded in the label text of
        // each Active method, so a changed threshold must be edited in both places.
        bool condition_Arena = (GHGlobal.instance.userInfo.MaxLevel >= 10);
        bool condition_Colosseum = (GHGlobal.instance.userInfo.MaxLevel >= 15);
        bool condition_Infinite = (GHGlobal.instance.userInfo.MaxLevel >= 5);

        ArenaActive(condition_Arena);
        ColosseumActive(condition_Colosseum);
        InfiniteDungeonActive(condition_Infinite);
    }

    private void ArenaActive(bool isActive)
    {
        // Disabling the collider blocks clicks on a locked entry. The level label is written only
        // when the entry is locked; an unlocked entry keeps its old text, which is hidden under
        // the inactive lock image.
        m_EnterArena.GetComponent<Collider>().enabled = isActive;
        m_ArenaImage.SetActive(isActive);
        m_ArenaImage_Lock.SetActive(!isActive);
        if (isActive == false)
        {
            m_ArenaEnterLevel.text = "Lv " + 10.ToString();
        }
    }

    private void ColosseumActive(bool isActive)
    {
        m_EnterColosseum.GetComponent<Collider>().enabled = isActive;
        m_ColosseumImage.SetActive(isActive);
        m_ColosseumImage_Lock.SetActive(!isActive);
        if (isActive == false)
        {
            m_ColosseumEnterLevel.text = "Lv " + 15.ToString();
        }
    }

    private void InfiniteDungeonActive(bool isActive)
    {
        m_EnterInfinite.GetComponent<Collider>().enabled = isActive;
        m_InfiniteImage.SetActive(isActive);
        m_InfiniteImage_Lock.SetActive(!isActive);
        if (isActive == false)
        {
            m_InfiniteEnterLevel.text = "Lv " + 5.ToString();
        }
    }

    //=================================================================
    //		메시지
    //=================================================================
    internal void MessageMatchInfinite()
    {
        // The previous scene name is lower-cased so the comparison ignores case. The banner opens
        // only when the player came from "menutitle" and no tutorial is running.
        string prevSceneName = SceneLoader.instance.PreviousSceneName.ToLower();
        if (TutorialProcess.instance == null)
        {
            if (prevSceneName == "menutitle")
                NoticePopup.instance.Init(Server.NoticePlaceType.InfiniteWar);
        }

        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.InfiniteWar);
        MessageClose();
    }

    internal void MessageMatchArena()
    {
        string prevSceneName = SceneLoader.instance.PreviousSceneName.ToLower();
        if (TutorialProcess.instance == null)
        {
			if(prevSceneName == "menutitle")
            	NoticePopup.instance.Init(Server.NoticePlaceType.Arena);
        }

        // Unlike the other two entries, no top-bar mode is set here; the arena flow starts through
        // LeagueInfo.Init before this menu closes.
        LeagueInfo.instance.Init();
        MessageClose();
    }

    internal void MessageMatchColosseum()
    {
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.Crusader);
        MessageClose();
    }

    public void MessageClose()
    {
        // Deactivating the object triggers OnDisable, which removes this menu's closer from the
        // stack.
        this.gameObject.SetActive(false);
    }
}
