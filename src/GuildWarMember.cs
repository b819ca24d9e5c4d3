/*
 * Shows one guild war member's defending guardians, from our guild or the enemy guild depending on
 * GuildWarInfo.instance.isEnemyWindow; for the enemy it also shows the guild's three cards with
 * used marks. Init stores the given member info and guardians as the enemy's in GuildWarManager,
 * caches the child objects, builds card slots and guardian boxes, and then shows the window.
 * MessageAttack gates an attack on schedule state, enemy defence score and saved defenders before
 * opening the attacker panel. AttackStart sends the enter-attack request, and only its callback
 * loads the battle. Disabling the window destroys the created boxes and card textures, so every
 * Init rebuilds them.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Passed as the attribute type to GHSingleton. Returns the menu anchor path constant and the
/// prefab name GuildWarMember.
/// </summary>
public class GuildWarMemberAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; } }
    public override string PrefabName { get { return "GuildWarMember"; } }
}
public class GuildWarMember : GHSingleton<GuildWarMember, GuildWarMemberAttribute>
{
    GameObject m_OurGuildMember;
    GameObject m_EnemyGuildMember;
    GameObject m_GuildWarAttack;

    /// <summary>
    /// One anchor per guardian slot. CreateGuardianList places the i-th defender at the i-th
    /// anchor, so at most five defenders fit.
    /// </summary>
    Transform[] ourGuardianboxPosition = new Transform[5];
    Transform[] enemyGuardianboxPosition = new Transform[5];

    /// <summary>
    /// Card slots 0-2 follow the enemy's Card1, Card2 and Card3 IDs. The UITexture components are
    /// added in SettingPrefab and destroyed in DestroyItemBox.
    /// </summary>
    UITexture[] m_CardTexture = new UITexture[3];
    UISprite[] m_UsedCardSprite = new UISprite[3];

    /// <summary>
    /// Guardian boxes created for the shown member, kept so DestroyItemBox can destroy them when
    /// the window is disabled.
    /// </summary>
    private BetterList<GuardianBox_General> boxList = new BetterList<GuardianBox_General>();

    TextMesh ourUserName;
    TextMesh enemyUserName;

    /// <summary>
    /// Set after the first SettingPrefab so the child transforms are looked up once. The card
    /// textures are still rebuilt on every call.
    /// </summary>
    bool isSettingPrefab;

    string numberText = string.Empty;
    public List<GUILDWAR_GUARDIAN> defenderList;
    /// <summary>
    /// Kept from Init and handed to GuildWarInfo.isAfterStarPos once the server accepts an attack.
    /// </summary>
    Vector3 starAnimStartPos = new Vector3();
    /// <summary>
    /// Maps each enemy card ID to its attribute entry. Rebuilt on every CreateCardList.
    /// </summary>
    Dictionary<int, GlobalData.GuildWarCardAttribute> selectedCardMap = new Dictionary<int, GlobalData.GuildWarCardAttribute>();

    void OnEnable()
    {
        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = MessageClose;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);
    }
    /// <summary>
    /// Destroys this member's boxes and card textures before dropping the closer entry, so the next
    /// Init starts from an empty box list.
    /// </summary>
    void OnDisable()
    {
        DestroyItemBox();
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }
    void SettingPrefab()
    {
        if(isSettingPrefab == false)
        {
            m_OurGuildMember = transform.FindChild("OurGuildMember").gameObject;
            m_EnemyGuildMember = transform.FindChild("EnemyGuildMember").gameObject;
            m_GuildWarAttack = transform.FindChild("GuildWarAttack").gameObject;
            
            ourGuardianboxPosition[0] = m_OurGuildMember.transform.FindChild("GuardianBoxPosition/Position0");
            ourGuardianboxPosition[1] = m_OurGuildMember.transform.FindChild("GuardianBoxPosition/Position1");
            ourGuardianboxPosition[2] = m_OurGuildMember.transform.FindChild("GuardianBoxPosition/Position2");
            ourGuardianboxPosition[3] = m_OurGuildMember.transform.FindChild("GuardianBoxPosition/Position3");
            ourGuardianboxPosition[4] = m_OurGuildMember.transform.FindChild("GuardianBoxPosition/Position4");

            enemyGuardianboxPosition[0] = m_EnemyGuildMember.transform.FindChild("GuardianBoxPosition/Position0");
            enemyGuardianboxPosition[1] = m_EnemyGuildMember.transform.FindChild("GuardianBoxPosition/Position1");
            enemyGuardianboxPosition[2] = m_EnemyGuildMember.transform.FindChild("GuardianBoxPosition/Position2");
            enemyGuardianboxPosition[3] = m_EnemyGuildMember.transform.FindChild("GuardianBoxPosition/Position3");
            enemyGuardianboxPosition[4] = m_EnemyGuildMember.transform.FindChild("GuardianBoxPosition/Position4");

            ourUserName = m_OurGuildMember.transform.FindChild("ID").GetComponent<TextMesh>();
            enemyUserName = m_EnemyGuildMember.transform.FindChild("ID").GetComponent<TextMesh>();
        }
        // Added outside the guard because DestroyItemBox destroys these components on every
        // disable, so each Init needs fresh ones.
        m_CardTexture[0] = m_EnemyGuildMember.transform.FindChild("CardBoxPosition/Position0").gameObject.AddComponent<UITexture>();
        m_CardTexture[1] = m_EnemyGuildMember.transform.FindChild("CardBoxPosition/Position1").gameObject.AddComponent<UITexture>();
        m_CardTexture[2] = m_EnemyGuildMember.transform.FindChild("CardBoxPosition/Position2").gameObject.AddComponent<UITexture>();
        
        m_UsedCardSprite[0] = m_EnemyGuildMember.transform.FindChild("CardBoxPosition/UsedCard0").gameObject.GetComponent<UISprite>();
        m_UsedCardSprite[1] = m_EnemyGuildMember.transform.FindChild("CardBoxPosition/UsedCard1").gameObject.GetComponent<UISprite>();
        m_UsedCardSprite[2] = m_EnemyGuildMember.transform.FindChild("CardBoxPosition/UsedCard2").gameObject.GetComponent<UISprite>();
        isSettingPrefab = true;
    }
    /// <summary>
    /// Order matters here. Enemy data is written to GuildWarManager first because
    /// CreateGuardianList and CreateCardList read it. SettingPrefab must run before either of them
    /// touches the cached objects. Cards are built only for an enemy window.
    /// </summary>
    public void Init(List<GUILDWAR_GUARDIAN> _guardianList, string _numberText, GUILD_MEMBER_INFO _info, Vector3 _centerPos)
    {
        starAnimStartPos = _centerPos;
        GuildWarManager.instance._enemyInfo = _info;
        GuildWarManager.instance._EnemyGuardianInfos = _guardianList;
        numberText = _numberText;

        var guildWarAttackTr = transform.FindChild("GuildWarAttack");

        GameObject defender = TG.ActiveFalse(guildWarAttackTr, "GuildWarDefender");
        defender.GetComponent<GuildWarDefender>().InitInstance(GuildWarDefender.GuildWarDefenderUIType.Attacker);

        defenderList = new List<GUILDWAR_GUARDIAN>();
        defenderList = _guardianList;

        SettingPrefab();

        if(GuildWarInfo.instance.isEnemyWindow)
        {
            m_EnemyGuildMember.SetActive(true);
            CreateCardList();
        }
        else
            m_OurGuildMember.SetActive(true);
        

        CreateGuardianList();

        Debug.Log(string.Format("_info.nGuildWarUseCard_bit = {0}", _info.nGuildWarUseCard_bit));

        gameObject.SetActive(true);
    }
    public void OpenMemberWindow()
    {
        if (GuildWarInfo.instance.isEnemyWindow)
            m_EnemyGuildMember.SetActive(true);
        else
            m_OurGuildMember.SetActive(true);
        m_GuildWarAttack.SetActive(false);
    }
    /// <summary>
    /// Picks our or the enemy's anchors and name label from the same isEnemyWindow flag Init used,
    /// then creates one box per defender at the matching anchor.
    /// </summary>
    void CreateGuardianList()
    {
        Transform[] boxPosition = new Transform[5];
        TextMesh userName = new TextMesh();
        if (GuildWarInfo.instance.isEnemyWindow)
        {
            boxPosition = enemyGuardianboxPosition;
            userName = enemyUserName;
        }
        else
        {
            boxPosition = ourGuardianboxPosition;
            userName = ourUserName;
        }

        for (int i = 0; i < defenderList.Count; ++i)
        {
            GuardianBox_General item = GHGlobal.instance.CreateGuardianBoxGeneral_GuildwarDefenderInfo(boxPosition[i], new Vector3(0, 0, -5f), defenderList[i], false, false);
            boxList.Add(item);
        }        

        // The label is numberText, a dot and the enemy nickname; for example, 3 and ABC give "3.
        // ABC".
        userName.text = string.Format("{0}. {1}", numberText, GuildWarManager.instance._enemyInfo.strNickname);
    }

    /// <summary>
    /// Clears all three slots first, so a card ID with no matching attribute leaves its thumbnail
    /// hidden.
    /// </summary>
    void CreateCardList()
    {
        selectedCardMap.Clear();
        m_CardTexture[0].mainTexture = null;
        m_CardTexture[1].mainTexture = null;
        m_CardTexture[2].mainTexture = null;
        m_CardTexture[0].enabled = false;
        m_CardTexture[1].enabled = false;
        m_CardTexture[2].enabled = false;
        
        int size = GlobalData.instance.guildWarCardAttributes.Length;
        // Each table entry is compared against the three card IDs in order. The else-if chain adds
        // an entry at most once, under the first ID it matches.
        for(int i = 0; i < size; i++)
        {
            if(GlobalData.instance.guildWarCardAttributes[i].CardID == GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card1_ID)
                selectedCardMap.Add(GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card1_ID, GlobalData.instance.guildWarCardAttributes[i]);
            else if(GlobalData.instance.guildWarCardAttributes[i].CardID == GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card2_ID)
                selectedCardMap.Add(GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card2_ID, GlobalData.instance.guildWarCardAttributes[i]);
            else if(GlobalData.instance.guildWarCardAttributes[i].CardID == GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card3_ID)
                selectedCardMap.Add(GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card3_ID, GlobalData.instance.guildWarCardAttributes[i]);
        }
        int index = 0;
        // A key equal to Card2_ID goes to slot 1, and a key matching neither Card1_ID nor Card2_ID
        // falls to slot 2. The dictionary's order does not matter because the slot comes from the
        // key.
        foreach(var item in selectedCardMap)
        {
            // The slot follows the card number, not the position in the attribute table.
            index = item.Key == GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card1_ID ? 0
                : (item.Key == GuildWarManager.instance._enemyGuildWarMatchInfo.CardList.Card2_ID ? 1 : 2);
            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_CardTexture[index], item.Value.CardThumIcon));
            // 카드가 쓰여졌는데 적의 카드를 조사하러 들어가는 경우.
            // 데이터가 꼬일수 있다.
            bool isUsedCard = false;
            // Slot 0 checks the first-card use flag, slot 1 the second and slot 2 the third. A
            // used card hides its thumbnail and shows the used-card sprite instead.
            switch(index)
            {
                case 0:
                    if (GuildWarManager.instance._enemyInfo.IsFirstCardUse())
                        isUsedCard = true;
                    break;
                case 1:
                    if (GuildWarManager.instance._enemyInfo.IsSecondCardUse())
                        isUsedCard = true;
                    break;
                case 2:
                    if (GuildWarManager.instance._enemyInfo.IsThirdCardUse())
                        isUsedCard = true;
                    break;
            }
            m_CardTexture[index].enabled = !isUsedCard;
            m_UsedCardSprite[index].enabled = isUsedCard;
            index++;
        }
    }

    /// <summary>
    /// Hides the three panels and then the window itself. Deactivating the window runs OnDisable,
    /// which destroys the boxes and removes the closer entry.
    /// </summary>
    void fnClose()
    {
        if (m_EnemyGuildMember.activeInHierarchy)
            m_EnemyGuildMember.SetActive(false);
        if (m_OurGuildMember.activeInHierarchy)
            m_OurGuildMember.SetActive(false);
        if (m_GuildWarAttack.activeInHierarchy)
            m_GuildWarAttack.SetActive(false);

        gameObject.SetActive(false);
    }
    void MessageCloseDefenderBox()
    {
        GuildWarDefender.instance.CloseFn();
    }
    /// <summary>
    /// Close handler registered with the UI closer stack in OnEnable.
    /// </summary>
    public void MessageClose()
    {
        fnClose();
    }
    /// <summary>
    /// Three checks run in order, and each failure shows a confirm dialog and stops. The schedule
    /// must be in the battle state, the enemy's defence score must be below 5 (4 passes, 5 is
    /// refused), and the user must have at least one saved defender under their own ID.
    /// </summary>
    void MessageAttack()
    {
        if(GuildWarManager.instance.guildwarScheduleState != GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarDontPlayCondition_Title"), GetLoc.Get("_GuildWarDontPlayTime_Explanation"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }
        if(GuildWarManager.instance._enemyInfo.nGuildWarDefenceScore >= 5)
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarDontPlayCondition_Title"), GetLoc.Get("_GuildWarDontPlayDontHavePoint_Explanation"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
            return;
        }

        // 저장된 용병이 있을때만 통과
        bool isPassed = true;
        if(GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(GHGlobal.instance.userInfo.userUID))
        {
            if(GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GHGlobal.instance.userInfo.userUID].Count <= 0)
                isPassed = false;
        }
        else
            isPassed = false;

        // On success the attacker defender panel is initialised and both member panels are hidden,
        // while this window itself stays active.
        if(isPassed)
        {
            GuildWarDefender.attackerInstance.Init();

            if (m_EnemyGuildMember.activeInHierarchy)
                m_EnemyGuildMember.SetActive(false);
            if (m_OurGuildMember.activeInHierarchy)
                m_OurGuildMember.SetActive(false);
        }
        else
        {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarDontPlayCondition_Title"), GetLoc.Get("_GuildWarDontPlayCondition_Explanation"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
        }
    }

    /// <summary>
    /// Sends the enter-attack request. The battle is loaded only from the server callback, not
    /// here.
    /// </summary>
    public void AttackStart()
    {
        // Cleared so an earlier attack's card is not kept while waiting. The callback sets it from
        // the server's cidOpponentCard.
        GuildWarManager.instance._enemyCurrentCard = null;

        // The same list object as _OurGuardianInfos, so the eidUser change below is written into
        // the manager's data.
        List<GUILDWAR_GUARDIAN> tempGuardianList = GuildWarManager.instance._OurGuardianInfos;

        for(int i = 0; i < tempGuardianList.Count; ++i)
        {
            // The guardian whose eid matches the selected mercenary's item UID is tagged with that
            // mercenary owner's user ID before sending.
            if(tempGuardianList[i].eid == GHGlobal.instance.userInfo.selectedGuildWarMercenary.itemUID)
                tempGuardianList[i].eidUser = GHGlobal.instance.userInfo.selectedGuildWarMercenaryUserID;
        }

        ServerMessage.instance.GuildWarEnterAttack(GuildWarManager.instance._enemyGuildWarMatchInfo.GuildUID,
            GuildWarManager.instance._enemyInfo.eidUser, tempGuardianList, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_ENTER_ATTACK, (datas) =>
            {
                Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_ENTER_ATTACK packet = new Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_ENTER_ATTACK(datas);

                // A mismatch between the client's and the server's opponent is only logged, and
                // the battle still loads.
                if(GuildWarManager.instance._enemyGuildWarMatchInfo.GuildUID != packet.eidOpponentGuild)
                    Debug.LogError(string.Format("공격 대상 GuildUID C {0}, S {1}", GuildWarManager.instance._enemyGuildWarMatchInfo.GuildUID, packet.eidOpponentGuild));
                if(GuildWarManager.instance._enemyInfo.eidUser != packet.eidOpponentUser)
                    Debug.LogError(string.Format("공격 대상 GuildUID C {0}, S {1}", GuildWarManager.instance._enemyInfo.eidUser, packet.eidOpponentUser));

                GuildWarManager.instance._enemyCurrentCard = GuildWarManager.instance.GetGuildWarCardAttributeFromID(packet.cidOpponentCard);

                // Tells GuildWarInfo that a battle follows and where this member was picked,
                // before the guild war battle player is loaded.
                GuildWarInfo.isAfterBattle = true;
                GuildWarInfo.isAfterStarPos = starAnimStartPos;
                GHGlobal.instance.LoadDCGuildWarPlayer();                
            });
    }
    /// <summary>
    /// Skips boxes already destroyed, then empties the list with Release. The card UITextures are
    /// destroyed too, which is why SettingPrefab adds new ones.
    /// </summary>
    public void DestroyItemBox()
    {
        if (boxList != null)
        {
            foreach (GuardianBox_General item in boxList)
            {
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }
            boxList.Release();
        }
        for(int i = 0; i < m_CardTexture.Length; i++)
            Destroy(m_CardTexture[i]);
    }
}
