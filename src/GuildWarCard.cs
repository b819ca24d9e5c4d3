/*
 * Runs the guild war card selection screen for defensive tactics. It builds one list box for every
 * card attribute in GlobalData and lets the user toggle up to maxCardCount cards in
 * selectedCardMap. It shows the chosen cards' names, icons and total cost, and sends the selection
 * to the server. Init must run first: SettingPrefab looks up the UI objects, SetCamera aims the
 * viewport, CreateCard builds the list, and InitCard preloads the saved deck. The map's
 * enumeration order decides which of the three slots each card fills, both on screen and in the
 * message sent.
 */
using UnityEngine;
using System.Collections.Generic;
using static Definition;

public class GuildWarCard : MonoBehaviour {
    /// <summary>
    /// SetCard enforces this limit. The label and icon arrays have a separate fixed size of 3, so
    /// the two must stay equal.
    /// </summary>
    public const int maxCardCount = 3;
    /// <summary>
    /// Only InitInstance sets this. OnDestroy clears it only while it still points at this object,
    /// so a newer instance is not cleared by an older one being destroyed.
    /// </summary>
    public static GuildWarCard instance;

    public enum CardAffectType {
        /// <summary>
        /// 타워
        /// </summary>
        Tower,      //타워

        /// <summary>
        /// 소환
        /// </summary>
        Summon,     //소환

        /// <summary>
        /// 고정 피해
	    /// </summary>
        FixedDamage,        //고정 피해

        /// <summary>
        /// 무적
	    /// </summary>
        Invincible,     //무적

        /// <summary>
        /// 시작시 스킬 쿨타임
	    /// </summary>
        StartCoolTime,      //시작시 스킬 쿨타임

        /// <summary>
        /// 3속성
	    /// </summary>
        Change3Elemental,           //3속성

        /// <summary>
        /// 2속성
	    /// </summary>
        Change2Elemental,           //2속성

        /// <summary>
        /// 포인트 감소
	    /// </summary>
        DecreasePoint,      // 포인트 감소

        /// <summary>
        /// 시간 제한
	    /// </summary>
        DecreasePlayTime,       // 시간 제한
    }

    public enum CardApplyTarget {
        /// <summary>
        /// 모든 플레이어
        /// </summary>
        All = 0,

        /// <summary>
        /// 아군 플레이어
        /// </summary>
        AllyAll = 1,	

        /// <summary>
        /// 적군 플레이어
        /// </summary>
        EnemyAll = 2,	
    }

    #region Prefab
    private Transform menuMainItemListUI2;
    private Transform menuContentsUI2;

    private Transform m_ItemListParent;
    private GameObject m_ItemBox;
    private UIDraggableCamera m_uiDraggableCamera;
    private UIViewport m_uiViewport;
    private UIAnchor m_ItemBoxUIAnchor;
    private Transform m_CameraInitPosTr;
    private Transform m_TopLeft;
    private Transform m_BottomRight;

    private UILabel[] m_cardExplanation = new UILabel[3];
    private UITexture[] m_cardIcon = new UITexture[3];
    private GameObject m_BtnConfirm;
    private UILabel m_GuildPoint;
    #endregion
    /// <summary>
    /// Keyed by CardID, so a card can be selected only once. Slot 1, 2 and 3 are the first, second
    /// and third entries in enumeration order.
    /// </summary>
    private Dictionary<int, GlobalData.GuildWarCardAttribute> selectedCardMap = new Dictionary<int, GlobalData.GuildWarCardAttribute>();
    /// <summary>
    /// ShowSelectedCard recomputes this as the sum of the selected cards' CardCost, and
    /// MessageConfirm reads it.
    /// </summary>
    private int guildPoint;

    public BetterList<GuildWarCardListBox> cardListBoxList = new BetterList<GuildWarCardListBox>();

    public void InitInstance() {
        instance = this;
    }

    void OnDisable()
    {
        // Closing the screen destroys the generated list boxes and icon components, so the next
        // Init rebuilds everything from scratch.
        DestroyItemBox();
    }

    void OnDestroy()
    {
        if(instance == this)
        {
            instance = null;
        }
    }

    #region item box 생성, 삭제

    /// <summary>
    /// 아이템 박스 삭제
    /// </summary>
    void DestroyItemBox()
    {
        if (cardListBoxList != null) {
            foreach (GuildWarCardListBox box in cardListBoxList) {
                Destroy(box.gameObject);
            }
            cardListBoxList.Clear();
        }

        // Relies on SettingPrefab having filled both arrays; otherwise the text assignment hits a
        // null entry.
        for (int i = 0; i < m_cardIcon.Length; i++) {
            m_cardExplanation[i].text = string.Empty;
            // Destroying the UITexture component removes only the component, not its GameObject.
            // This is why SettingPrefab adds a new one with AddComponent on every Init.
            Destroy(m_cardIcon[i]);
        }
    }
    #endregion

    /// <summary>
    /// 씬안에 있는 프리팹 세팅
    /// </summary>
    private void SettingPrefab()
    {
        // Cleared first so InitCard can Add the saved cards again without a duplicate key
        // exception on a repeated Init.
        selectedCardMap.Clear();

        menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
        m_ItemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarCardItemList");
        m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarCardItem").gameObject;
        m_uiDraggableCamera = menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
        m_uiViewport = menuMainItemListUI2.Find("Camera").GetComponent<UIViewport>();
        m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

        menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
        m_TopLeft = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/CardGroup/TopLeft");
        m_BottomRight = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/CardGroup/BottomRight").transform;
        m_CameraInitPosTr = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/CardGroup/CameraInitPos").transform;


        m_cardExplanation[0] = transform.FindChild("CardGroup/Card1/Explanation").GetComponent<UILabel>();
        m_cardExplanation[1] = transform.FindChild("CardGroup/Card2/Explanation").GetComponent<UILabel>();
        m_cardExplanation[2] = transform.FindChild("CardGroup/Card3/Explanation").GetComponent<UILabel>();
        m_cardIcon[0] = transform.FindChild("CardGroup/Card1/CardIcon").gameObject.AddComponent<UITexture>();
        m_cardIcon[1] = transform.FindChild("CardGroup/Card2/CardIcon").gameObject.AddComponent<UITexture>();
        m_cardIcon[2] = transform.FindChild("CardGroup/Card3/CardIcon").gameObject.AddComponent<UITexture>();

        m_GuildPoint = transform.FindChild("InfoGroup/_GuildPoint").GetComponent<UILabel>();
        m_BtnConfirm = transform.FindChild("BtnConfirm").gameObject;

        // Only managers get the confirm button. For everyone else it is hidden and the selection
        // is never sent.
        if (!GuildWarInfo.instance.isManager)
            m_BtnConfirm.SetActive(false);
    }

    public void SetCamera()
    {
        m_uiViewport.topLeft = m_TopLeft;
        m_uiViewport.bottomRight = m_BottomRight;
        m_uiViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_uiDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
        // A zero y scale limits dragging to the horizontal axis, matching the single row that
        // CreateCard lays out.
        m_uiDraggableCamera.scale = new Vector2(1.0f, 0.0f);
        m_uiDraggableCamera.Press(true);
    }

    public void Init()
    {
        // This order matters. SetCamera and CreateCard use fields that SettingPrefab fills, and
        // InitCard highlights boxes that CreateCard created.
        GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.Card;
        SettingPrefab();
        SetCamera();
        CreateCard();
        InitCard();
        this.gameObject.SetActive(true);
    }

    private void InitCard()
    {
        // Without match info nothing is preselected, and the slots stay as DestroyItemBox left
        // them.
        if (GuildWarManager.instance._ourGuildWarMatchInfo == null) return;

        // Walks the attribute table and matches each entry against the three saved IDs. The map is
        // therefore filled in table order, not in Card1, Card2, Card3 order, and a saved ID not
        // found in the table is dropped.
        for (int i = 0; i < GlobalData.instance.guildWarCardAttributes.Length; i++) {
            if (GlobalData.instance.guildWarCardAttributes[i].CardID == GuildWarManager.instance._ourGuildWarMatchInfo.CardList.Card1_ID) {
                selectedCardMap.Add(GuildWarManager.instance._ourGuildWarMatchInfo.CardList.Card1_ID,
                    GlobalData.instance.guildWarCardAttributes[i]);
            } else if (GlobalData.instance.guildWarCardAttributes[i].CardID == GuildWarManager.instance._ourGuildWarMatchInfo.CardList.Card2_ID) {
                selectedCardMap.Add(GuildWarManager.instance._ourGuildWarMatchInfo.CardList.Card2_ID,
                    GlobalData.instance.guildWarCardAttributes[i]);
            } else if (GlobalData.instance.guildWarCardAttributes[i].CardID == GuildWarManager.instance._ourGuildWarMatchInfo.CardList.Card3_ID) {
                selectedCardMap.Add(GuildWarManager.instance._ourGuildWarMatchInfo.CardList.Card3_ID,
                    GlobalData.instance.guildWarCardAttributes[i]);
            }
        }

        ShowSelectedCard();
    }

    private void CreateCard()
    {
        //218,-435일 때가 0
        float interval = 218f;
        // Boxes sit at x = 218 * i - 435. For example, i = 0 gives -435 and i = 2 gives 1.
        float basePos = -435f;
        for (int i = 0; i < GlobalData.instance.guildWarCardAttributes.Length; i++) {
            GameObject item = (GameObject)TG.Instantiate(m_ItemBox);
            item.name = m_ItemBox.name + i;
            item.transform.parent = m_ItemListParent;
            item.transform.localPosition = new Vector3((interval * (float)i) + basePos, 0, 0);
            item.transform.localScale = Vector3.one;
            item.SetActive(true);
            GuildWarCardListBox box = item.GetComponent<GuildWarCardListBox>();
            box.Init(GlobalData.instance.guildWarCardAttributes[i]);
            cardListBoxList.Add(box);
        }
    }

    private void MessageConfirm()
    {
        // Compares the guild's points with the total from the last ShowSelectedCard. If it is
        // short, an error dialog is shown and nothing is sent.
        if (GuildManager.instance.MyGuildInfo.nGuildPoint < (guildPoint)) {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("길드 포인트"), GetLoc.Get("ERROR_REASON_GBR_NOT_ENOUGH_GUILD_POINT"),
                Modalable.ModalType.Modal, string.Empty, string.Empty, true);
        } else {
            SendCardDataToServer();
        }
    }

    private void MessageClose()
    {
        GuildWarDefensiveTactics.instance.CloseFn();
    }


    public void CloseFn()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 서버에 데이터 전송
    /// </summary>
    private void SendCardDataToServer()
    {
        // With no card selected, the screen closes through GuildWarDefensiveTactics instead of
        // sending an empty list.
        if (selectedCardMap.Count <= 0) {
            MessageClose();
            return;
        }

        GUILDWAR_CARD_LIST CardList = new GUILDWAR_CARD_LIST();

        // The counter starts at 1 and the map holds at most three entries, so each card lands in
        // one slot. Slots with no card keep the default value of a new GUILDWAR_CARD_LIST.
        int i = 1;
        foreach (var deck in selectedCardMap) {
            if (i == 1) {
                CardList.Card1_ID = deck.Key;
            } else if (i == 2) {
                CardList.Card2_ID = deck.Key;
            } else if (i == 3) {
                CardList.Card3_ID = deck.Key;
            }
            i++;
        }

        // The reply bytes are ignored. On success a notice is shown and the local match info takes
        // the sent list, so the next InitCard preselects the same deck.
        ServerMessage.instance.GuildWarSetCardList(CardList, Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_CARD_LIST, (byte[] datas) => {
            ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarCardDeploy_Title"), GetLoc.Get("_GuildWarCardDeploy_Explanation"),
                    Modalable.ModalType.Modal, string.Empty, string.Empty, true);

            if(GuildWarManager.instance._ourGuildWarMatchInfo != null)
            {
                GuildWarManager.instance._ourGuildWarMatchInfo.CardList = CardList;
            }
        });
    }

    public void SetCard(GlobalData.GuildWarCardAttribute _attribute)
    {
        // Acts as a toggle: selecting a card that is already chosen removes it.
        if (selectedCardMap.ContainsKey(_attribute.CardID)) {
            selectedCardMap.Remove(_attribute.CardID);
            ShowSelectedCard();
        } else {
            // A card beyond the limit is ignored without any message, and the display is not
            // refreshed.
            if (selectedCardMap.Count >= GuildWarCard.maxCardCount) return;

            if (!selectedCardMap.ContainsKey(_attribute.CardID)) {
                selectedCardMap.Add(_attribute.CardID, _attribute);
            }
            ShowSelectedCard();
        }
    }

    private void ShowSelectedCard()
    {
        List<int> listCardId = new List<int>();

        // All three slots are cleared before refilling. Without this, a removed card would stay
        // visible in the last slot.
        m_cardExplanation[0].text = string.Empty;
        m_cardExplanation[1].text = string.Empty;
        m_cardExplanation[2].text = string.Empty;
        m_cardIcon[0].mainTexture = null;
        m_cardIcon[1].mainTexture = null;
        m_cardIcon[2].mainTexture = null;

        m_cardIcon[0].enabled = false;
        m_cardIcon[1].enabled = false;
        m_cardIcon[2].enabled = false;

        m_GuildPoint.text = string.Empty;

        int i = 0;
        guildPoint = 0;
        foreach (var card in selectedCardMap) {
            m_cardExplanation[i].text = GetLoc.Get(card.Value.CardName);
            // The icon loads through a coroutine run on BundleManager, so it appears after this
            // method returns.
            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_cardIcon[i], card.Value.CardThumIcon, null, true));
            // Costs add up across the selection; for example, cards costing 100 and 250 give 350.
            guildPoint += card.Value.CardCost;
            i++;

            listCardId.Add(card.Value.CardID);
        }

        // The total is colored red when it exceeds the guild's points and white otherwise, using
        // NGUI color tags. The n0 format adds thousands separators, so 1500 shows as 1,500.
        if (GuildManager.instance.MyGuildInfo.nGuildPoint < guildPoint) {
            m_GuildPoint.text = string.Format("[ff0000]{0:n0}[-]", guildPoint);
        } else {
            m_GuildPoint.text = string.Format("[ffffff]{0:n0}[-]", guildPoint);
        }


        if (cardListBoxList != null) {

            // Every list box is redrawn, which both highlights the selected cards and removes the
            // highlight from deselected ones.
            foreach (GuildWarCardListBox box in cardListBoxList) {

                if (listCardId.Contains(box.cardAttribute.CardID)) {
                    box.SelectedBox(true);
                }
                else {
                    box.SelectedBox(false);
                }
            }
        }
    }

    private void MessageCard1()
    {
        // Finds the first entry in the same enumeration order ShowSelectedCard uses for slot 1,
        // then passes it to SetCard, which removes it because it is already selected. An empty map
        // does nothing.
        int i = 0;
        foreach (GlobalData.GuildWarCardAttribute attri in selectedCardMap.Values) {
            if (i == 0 && attri != null) {
                SetCard(attri);
                break;
            }
            i++;
        }
    }

    //슬롯 2 명령어
    private void MessageCard2()
    {
        // Same as MessageCard1 for the second entry; with fewer than two cards selected, nothing
        // happens.
        int i = 0;
        foreach (GlobalData.GuildWarCardAttribute attri in selectedCardMap.Values) {
            if (i == 1 && attri != null) {
                SetCard(attri);
                break;
            }
            i++;
        }
    }

    //슬롯3 명령어
    private void MessageCard3()
    {
        // Same as MessageCard1 for the third entry; with fewer than three cards selected, nothing
        // happens.
        int i = 0;
        foreach (GlobalData.GuildWarCardAttribute attri in selectedCardMap.Values) {
            if (i == 2 && attri != null) {
                SetCard(attri);
                break;
            }
            i++;
        }

    }
}
