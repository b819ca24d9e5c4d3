/*
 * Drives the attack menu panel, a singleton placed under the middle UI anchor with the offset
 * given by AttackMonsterMenuAttribute, offering stage play, party play and boss raid. ShowMenu
 * must run first: it caches the entry buttons through SettingPrefabs, then locks boss raid below
 * max level 15 and party play below 5. Starting a stage first checks the item, guardian and gem
 * inventories, and offers extend, sell or upgrade choices instead when one is full. While enabled,
 * the panel sits on the global UI closer stack, so a close request returns to the home menu.
 */
using UnityEngine;
using System;

using Server;

public class AttackMonsterMenuAttribute : GHSingletonAttribute
{
    // 경로.
    public override string OrigianlPath
    {
        get
        {
            return GHSingletonAttribute.MenuContentsUIMiddleAnchor;
        }
    }

    // 프리팹 이름.
    public override string PrefabName
    {
        get
        {
            return "AttackMonsterMenu";
        }
    }

    // 원점 오프셋.
    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0.0001192093f, 0.0001599789f, -50.0032f);
        }
    }
}

public class AttackMonsterMenu : GHSingleton<AttackMonsterMenu, AttackMonsterMenuAttribute>
{
    #region Manage Data

    GameObject m_EnterBossRaid;
    GameObject m_BossRaidImage;
    GameObject m_BossRaidImage_Lock;
    UILabel m_BossRaidEnterLevel;

    GameObject m_EnterPartyPlay;
    GameObject m_PartyPlayImage;
    GameObject m_PartyPlayImage_Lock;
    UILabel m_PartyPlayEnterLevel;

    /// <summary>
    /// Guards SettingPrefabs so the child lookups happen only once.
    /// </summary>
    bool IsSettingPrefabs;
    #endregion

    public bool isFullInvenCheck = false;

    #region System



    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        // Keyed by this object's instance ID so that OnDisable removes exactly this entry.
        GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
        uiCloser.closeFn = new GHGlobal.ReturnVoidFn(MenuBtnTopUI.instance.MessageHome);
        uiCloser.tr = transform;
        GHGlobal.PushUiCloserStack(uiCloser);
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    void SettingPrefabs()
    {
        if (!IsSettingPrefabs)
        {
            m_EnterBossRaid = transform.FindChild("EnterBossRaid").gameObject;
            m_BossRaidImage = transform.FindChild("EnterBossRaid/MainImage").gameObject;
            m_BossRaidImage_Lock = transform.FindChild("EnterBossRaid/MainImage_Lock").gameObject;
            m_BossRaidEnterLevel = transform.FindChild("EnterBossRaid/MainImage_Lock/EnterLevel").GetComponent<UILabel>();

            m_EnterPartyPlay = transform.FindChild("EnterPartyPlay").gameObject;
            m_PartyPlayImage = transform.FindChild("EnterPartyPlay/MainImage").gameObject;
            m_PartyPlayImage_Lock = transform.FindChild("EnterPartyPlay/MainImage_Lock").gameObject;
            m_PartyPlayEnterLevel = transform.FindChild("EnterPartyPlay/MainImage_Lock/EnterLevel").GetComponent<UILabel>();

            IsSettingPrefabs = true;
        }
    }
    #endregion


    #region Instance

    // 메뉴 보이기.
    public void ShowMenu()
    {
        StagePropertie.RegisteUnload(this);

        SettingPrefabs();

        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.AttackMonsterMenu);

        // With MaxLevel 10, boss raid is locked and shows Lv 15, while party play is open.
        var isOpenBossRaid = (GHGlobal.instance.userInfo.MaxLevel >= 15) ? true : false;

        BossRaidActive(isOpenBossRaid);

        var isOpenPartyPlay = (GHGlobal.instance.userInfo.MaxLevel >= 5) ? true : false;

        PartyPlayActive(isOpenPartyPlay);

        isFullInvenCheck = true;
    }
    #region Instance


    /// <summary>
    /// Locking disables the entry's collider so it can't be pressed, and swaps the main image for
    /// the lock image showing the required level.
    /// </summary>
    void BossRaidActive(bool isActive)
    {
        m_EnterBossRaid.GetComponent<Collider>().enabled = isActive;
        m_BossRaidImage.SetActive(isActive);
        m_BossRaidImage_Lock.SetActive(!isActive);

        if (!isActive)
        {
            string strLevel = "Lv " + 15.ToString();
            m_BossRaidEnterLevel.text = strLevel;
        }
    }

    void PartyPlayActive(bool isActive)
    {
        m_EnterPartyPlay.GetComponent<Collider>().enabled = isActive;
        m_PartyPlayImage.SetActive(isActive);
        m_PartyPlayImage_Lock.SetActive(!isActive);

        if (!isActive)
        {
            string strLevel = "Lv " + 5.ToString();
            m_PartyPlayEnterLevel.text = strLevel;
        }
    }
    #endregion

    #endregion

    #region Messages

    // ====== Stage ======

    public void MeesageStartStage()
    {
        // Each inventory counts as full once its count reaches the maximum, e.g. 100 items with a
        // limit of 100. Only the first full one, in the order item, guardian, gem, gets a dialog,
        // and the menu stays open in that case.
        var isFullItem = (GHGlobal.instance.userInfo.maxHaveItemCount <= GHGlobal.instance.GetInventoryHaveItemCount());
        var isFullGuardian = (GHGlobal.instance.userInfo.maxHaveGuardianCount <= GHGlobal.instance.guardianInfoMap.Count);
        var isFullGem = (GHGlobal.instance.userInfo.maxHaveGemCount <= GHGlobal.instance.GetInventoryHaveGemCount());
        if (isFullItem)
        {
            multipleChoice.instance.Init2Button(GetLoc.Get("뽑기_타이틀_아이템인벤부족"), GetLoc.Get("뽑기_인벤부족"), GetLoc.Get("_확장"), "iconExtendSlot", ExtendItemInventory, GetLoc.Get("판매 하기"), "iconSell", SellItem);
            return;
        }
        else if (isFullGuardian)
        {
            multipleChoice.instance.Init3Button(GetLoc.Get("뽑기_타이틀_가디언인벤부족"), GetLoc.Get("뽑기_가디언인벤부족"), GetLoc.Get("_확장"), "iconExtendSlot", ExtendGuardianInventory, GetLoc.Get("강화 하기"), "iconUpgradeGuardian", EnchantGuardian, GetLoc.Get("판매 하기"), "iconDeleteGuardian", SellGuardian);
            return;
        }
        else if (isFullGem)
        {
            multipleChoice.instance.Init2Button(GetLoc.Get("뽑기_타이틀_보석인벤부족"), GetLoc.Get("뽑기_보석인벤부족"), GetLoc.Get("_확장"), "iconExtendSlot", ExtendGemInventory, GetLoc.Get("보석함"), "Icon_GemMenu", UpgradeGem);
            return;
        }

        SceneLoader.LoadScene(StageKind.SelectStage);
        MessageClose();
    }

    // ====== Party Play ======
    public void MeesageStartPartyPlay()
    {
        // When party play is switched off globally, a maintenance notice is shown instead of
        // entering the lobby.
        if (GHGlobal.instance.PartyPlay == false)
        {
            MenuBtnUI.ShowMaintainance();
            MessageClose();
            return;
        }

        // The top menu switches to party play inside the callback handed to SendEnterLobby, not
        // here.
        PartyPlayManager.instance.SendEnterLobby(() => MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.PartyPlay));
        MessageClose();
    }

    #region Boss Raid

    public void MessageMatchBossRaid()
    {
        // 보스레이드에 처음 들어왔을 때 보스레이드에 대한 튜토리얼.
        int isStudy = PlayerPrefs.GetInt(string.Format("isStudyedBossRaid{0}", GHGlobal.UserUID), 0);
        // The flag is stored per user: the first visit shows the explanation and sets it to 1, so
        // later visits skip it.
        if (isStudy == 0)
        {
            ExplanationWindow.instance.Init(GetLoc.Get("BossRaidInfo_NotFoundBoss"));
            PlayerPrefs.SetInt(string.Format("isStudyedBossRaid{0}", GHGlobal.UserUID), 1);
            MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.BossRaidInfo);
        }
        else
        {
            // Later visits show the boss raid notice only outside a tutorial and when coming from
            // the title scene; the scene name is lowercased first, so its case doesn't matter.
            var tmpPrevScene = SceneLoader.instance.PreviousSceneName.ToLower();
            if (TutorialProcess.instance == null && tmpPrevScene == "menutitle")
            {
                NoticePopup.instance.Init(NoticePlaceType.BossRaid);
            }
            MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.BossRaidInfo);
        }
        MessageClose();
    }
    #endregion



    /// <summary>
    /// Hides the panel; OnDisable then drops its closer entry.
    /// </summary>
    public void MessageClose()
    {
        transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// These handlers take the chosen button's string to match the callbacks given to Init2Button
    /// and Init3Button.
    /// </summary>
    private void ExtendItemInventory(string selectBtn)
    {
        NewInventoryUI.instance.MessageExtend();
    }
    private void ExtendGemInventory(string selectBtn)
    {
        GemInventoryUI.instance.MessageExtend();
    }

    private void SellItem(string selectBtn)
    {
        MenuBtnUI.SetButton(MenuMainCastle.UIType.ItemSell, false);
    }

    private void ExtendGuardianInventory(string selectBtn)
    {
        MyGuardianList.instance.MessageExtend();
    }

    private void EnchantGuardian(string selectBtn)
    {
        gameObject.SetActive(false);
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MainMenu);
        MyGuardianList.instance.Init(0, MyGuardianList.ListType.ComposeInit);
    }
    private void UpgradeGem(string selectBtn)
    {
        gameObject.SetActive(false);
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MainMenu);
        GemInventoryUI.instance.Init();
    }

    private void SellGuardian(string selectBtn)
    {
        CrusaderModeManager.instance.CrusadeFormationInit(GuardianSellUI.instance.Init);
    }
    #endregion
}
