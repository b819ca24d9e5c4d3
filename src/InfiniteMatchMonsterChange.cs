/*
 * Runs the panel shown before an infinite war starts. It shows the two attacking guardians as 3D
 * models with level, name and enchant value, and it offers four extra items: a revival item that
 * toggles on and off, and three stage jump items of which at most one can be chosen. Init must run
 * first. It calls InitPrefab, which caches the child objects once and starts a coroutine that
 * waits for the stage to start before filling in the item data. The chosen items are stored in
 * GHGlobal.instance, and the select-mark objects mirror that choice. The total price is worked out
 * from whichever marks are active. MessageStart checks stamina or crystals and sends the start
 * request, and a success response loads the InfiniteWar scene.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// itemBoxs and itemSelectMark are parallel arrays of four. Index 0 belongs to the revival item,
/// and indices 1 to 3 belong to StageJump_5, StageJump_10 and StageJump_15.
/// </summary>
public class InfiniteMatchMonsterChange : GHSingleton<InfiniteMatchMonsterChange, InfiniteMatchMonsterChangeAttribute> {
    /// <summary>
    /// InitPrefab replaces each slot with a new ItemBox built from the child objects, so values set
    /// in the Inspector are overwritten.
    /// </summary>
    public ItemBox[] itemBoxs = new ItemBox[4];

    /// <summary>
    /// Each entry pairs the item data with its select-mark object. The active state of that object
    /// is what GetCurrentSelectionPrice adds up.
    /// </summary>
    private InfiniteWarSellItemInfo[] itemSelectMark = new InfiniteWarSellItemInfo[4];
    /// <summary>
    /// This is the normal tip text color. The Buy methods restore it after a red "locked" message.
    /// </summary>
    private Color ColorOrigin = new Color32(167, 151, 137, 255);

    private TextMesh guardianName1;
    private UILabel guardianLevel1;
    private Transform spawnPosint1;

    private MonsterFSM guardian1;
    private GameObject enchantGroup1;
    private UILabel enchantValue1;


    private TextMesh guardianName2;
    private UILabel guardianLevel2;
    private Transform spawnPosint2;

    private MonsterFSM guardian2;
    private GameObject enchantGroup2;
    private UILabel enchantValue2;

    private UILabel buyItemPrice;
    private TextMesh itemInfo;
    private GHGlobal gHGlobal;

    private bool isInit;
    public bool IsInit {
        get {
            return isInit;
        }
    }

    /// <summary>
    /// Makes sure the child lookups and item creation in InitPrefab run only on the first call.
    /// </summary>
    bool initPrefab = false;

    /// <summary>
    /// itemInfo stays null until StagePropertie.IsStageStart becomes true and this coroutine
    /// assigns it. For each item, the coroutine waits for the bundle step to finish before it reads
    /// the icon with TG.GetIcon.
    /// </summary>
    IEnumerator CoroutineInitPrefab() {
        while (!StagePropertie.IsStageStart) {
            yield return null;
        }
        gHGlobal = GHGlobal.instance;

        itemSelectMark[0].itemInfo = GlobalData.instance.itemAttributesMap[500044];
        itemSelectMark[1].itemInfo = GlobalData.instance.itemAttributesMap[500045];
        itemSelectMark[2].itemInfo = GlobalData.instance.itemAttributesMap[500046];
        itemSelectMark[3].itemInfo = GlobalData.instance.itemAttributesMap[500047];

        for (int i = 0; i < itemBoxs.Length; i++) {
            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(itemSelectMark[i].itemInfo.IconIndex));
            itemBoxs[i].icon.mainTexture = TG.GetIcon(itemSelectMark[i].itemInfo.IconIndex);
            itemBoxs[i].itemName.text = GetLoc.Get(itemSelectMark[i].itemInfo.Name);
            itemBoxs[i].price.text = itemSelectMark[i].itemInfo.PriceBuy.ToString();
        }
    }


    /// <summary>
    /// The first call caches child references, creates the ItemBox and mark entries, and starts
    /// CoroutineInitPrefab. Every call then refreshes the localized item names and hides all select
    /// marks.
    /// </summary>
    void InitPrefab() {
        if (!initPrefab) {
            guardianLevel1 = transform.FindChild("Guardian1/Level").GetComponent<UILabel>();
            guardianName1 = transform.FindChild("Guardian1/guardianName").GetComponent<TextMesh>();
            spawnPosint1 = transform.FindChild("Guardian1/SpawnPosition");

            enchantGroup1 = transform.FindChild("Guardian1/EnchantGroup").gameObject;
            enchantValue1 = transform.FindChild("Guardian1/EnchantGroup/EnchantValue").GetComponent<UILabel>();

            guardianName2 = transform.FindChild("Guardian2/guardianName").GetComponent<TextMesh>();
            guardianLevel2 = transform.FindChild("Guardian2/Level").GetComponent<UILabel>();
            spawnPosint2 = transform.FindChild("Guardian2/SpawnPosition");

            enchantGroup2 = transform.FindChild("Guardian2/EnchantGroup").gameObject;
            enchantValue2 = transform.FindChild("Guardian2/EnchantGroup/EnchantValue").GetComponent<UILabel>();

            buyItemPrice = transform.Find("PriceBox/Price").GetComponent<UILabel>();
            buyItemPrice.text = string.Empty;

            itemInfo = transform.Find("Tip/ItemInfo").GetComponent<TextMesh>();
            itemInfo.text = string.Empty;

            // Each child named Item1 to Item4 (index i + 1) supplies the mark, the icon, a blank
            // background, the name and the price for slot i.
            for (int i = 0; i < itemSelectMark.Length; i++) {
                itemSelectMark[i] = new InfiniteWarSellItemInfo();
                var parent = transform.Find(string.Format("Item{0}", i + 1));

                itemSelectMark[i].go = parent.Find("SelectMark").gameObject;
                itemSelectMark[i].go.SetActive(false);
                itemBoxs[i] = new ItemBox();
                itemBoxs[i].icon = parent.Find("ItemIcon").GetComponent<UITexture>();
                itemBoxs[i].icon.shader = StagePropertie.AlphaTest;
                UITexture bgIcon = parent.Find("ItemIconBg").GetComponent<UITexture>();
                bgIcon.mainTexture = Resources.Load("Icon_Blank", typeof(Texture2D)) as Texture2D;
                itemBoxs[i].itemName = parent.Find("ItemName").GetComponent<TextMesh>();
                itemBoxs[i].price = parent.Find("Price").GetComponent<UILabel>();
            }

            // This is started after the loop because the coroutine writes into the mark entries
            // the loop creates.
            StartCoroutine(CoroutineInitPrefab());

            initPrefab = true;
        }

        // Entries whose item data the coroutine has not set yet are skipped, so an early call does
        // not dereference null.
        for (int i = 0; i < itemBoxs.Length; i++) {
            if (itemSelectMark[i].itemInfo == null) continue;

            itemBoxs[i].itemName.text = GetLoc.Get(itemSelectMark[i].itemInfo.Name);
        }

        for (int i = 0; i < itemSelectMark.Length; i++) {
            itemSelectMark[i].go.SetActive(false);
        }
    }

    /// <summary>
    /// Registers for unload, builds the UI, unlocks items from the best round the player has
    /// reached, and resets the global item choice so it matches the marks InitPrefab just cleared.
    /// For example, a top round of 12 makes items 1 and 2 usable and leaves item 3 gray.
    /// </summary>
    public void Init() {
        StagePropertie.RegisteUnload(this);
        isInit = true;
        InitPrefab();

        int myTopRound = GHGlobal.instance.userInfo.infiniteWarMyTopRoundRecord;
        // Useable must be set after InitPrefab, because its setter tints the icon that InitPrefab
        // assigns.
        itemBoxs[1].Useable = myTopRound >= 5;
        itemBoxs[2].Useable = myTopRound >= 10;
        itemBoxs[3].Useable = myTopRound >= 15;

        GHGlobal.instance.useGuardianRevivalItem = false;
        GHGlobal.instance.stageJumpItem = GHGlobal.StageJumpItemType.None;

        StartCoroutine(RefreshGuardianInfo());
        // Cleared so that the next begin response from the server is handled again.
        isInfiStart = false;
    }

    public void DistroyGuardian() {
        if (guardian1) {
            Destroy(guardian1.gameObject);
        }
        if (guardian2) {
            Destroy(guardian2.gameObject);
        }
    }

    /// <summary>
    /// Fills the main slot from attackGuardianUID and the sub slot from subAttackGuardianUID. A UID
    /// of 0 empties a slot: its model is destroyed and its text and enchant group are cleared.
    /// Otherwise the old model is destroyed, the guardian's bundle is awaited, and a new model is
    /// spawned. The enchant group is shown only when a GuardianParameter entry with the same
    /// guardian ID has m_PlaceInfiniteWar equal to 1.
    /// </summary>
    public IEnumerator RefreshGuardianInfo() {
        MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.InfiniteWarMonsterChange);

        Data.GuardianParameter enchantParameter = null;

        if (GHGlobal.instance.userInfo.attackGuardianUID != 0) {
            Client.GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.attackGuardianUID);
            guardianLevel1.text = string.Format("Lv {0}", guardianInfo.lev);
            guardianName1.text = GetLoc.Get(guardianInfo.monsterAttribute.Name);

            // The previous model is destroyed before waiting on the bundle, so a model spawned
            // earlier never stays beside the new one.
            if (guardian1) {
                Destroy(guardian1.gameObject);
            }

            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(guardianInfo.monsterAttribute.GuardianName));
            guardian1 = SpawnMonster(guardianInfo.monsterAttribute, spawnPosint1);

            // List Find returns null when no entry matches, which the null check below relies on.
            enchantParameter = GHGlobal.GuardianParameterList.Find(x => { return x.m_GuardianID == guardianInfo.guardianID; });

            if (enchantParameter != null && enchantParameter.m_PlaceInfiniteWar == 1) {
                enchantGroup1.SetActive(true);

                // Gives the enchant group a short upward punch each time it is shown.
                iTween.PunchPosition(enchantGroup1, new Vector3(0, 0.1f, 0), 0.5f);
                enchantValue1.text = GHGlobal.instance.GuardianEnchantValue(enchantParameter);
            } else {
                enchantGroup1.SetActive(false);
            }
        }
        else {
            if (guardian1) {
                Destroy(guardian1.gameObject);
            }

            guardianLevel1.text = string.Empty;
            guardianName1.text = string.Empty;
            enchantGroup1.SetActive(false);
        }

        // The sub slot repeats the same steps as the main slot, using its own labels, spawn point
        // and enchant group.
        if (GHGlobal.instance.userInfo.subAttackGuardianUID != 0) {
            Client.GuardianInfo guardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.subAttackGuardianUID);
            guardianName2.text = GetLoc.Get(guardianInfo.monsterAttribute.Name);
            guardianLevel2.text = string.Format("Lv {0}", guardianInfo.lev);
            if (guardian2) {
                Destroy(guardian2.gameObject);
            }

            yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(guardianInfo.monsterAttribute.GuardianName));
            guardian2 = SpawnMonster(guardianInfo.monsterAttribute, spawnPosint2);

            enchantParameter = GHGlobal.GuardianParameterList.Find(x => { return x.m_GuardianID == guardianInfo.guardianID; });

            if (enchantParameter != null && enchantParameter.m_PlaceInfiniteWar == 1) {
                enchantGroup2.SetActive(true);

                iTween.PunchPosition(enchantGroup2, new Vector3(0, 0.1f, 0), 0.5f);
                enchantValue2.text = GHGlobal.instance.GuardianEnchantValue(enchantParameter);
            } else {
                enchantGroup2.SetActive(false);
            }
        }
        else {
            if (guardian2) {
                Destroy(guardian2.gameObject);
            }

            guardianName2.text = string.Empty;
            guardianLevel2.text = string.Empty;
            enchantGroup2.SetActive(false);
        }
    }

    /// <summary>
    /// Spawns the model at the spawn point and turns it into a display model. It removes the
    /// NavMeshAgent, puts the model on the panel's layer, parents it at local zero, turns off its
    /// collider, and scales it by 50. The model's viewScale is then moved halfway toward 1: a
    /// viewScale of 2 gives 1.5 and a final scale of 75, and 0.6 gives 0.8 and a final scale of 40.
    /// </summary>
    MonsterFSM SpawnMonster(GlobalData.MonsterAttribute monsterAttribute, Transform spawnPosition) {
        MonsterFSM guardian = MenuMainCastle.RegenMonster(monsterAttribute, spawnPosition.position);
        // The agent is removed so navigation does not move the model away from its parent.
        Destroy(guardian.GetComponent<UnityEngine.NavMeshAgent>());
        NGUITools.SetLayer(guardian.gameObject, gameObject.layer);
        guardian.transform.parent = spawnPosition;
        guardian.transform.localPosition = Vector3.zero;
        guardian.GetComponent<Collider>().enabled = false;
        guardian.transform.localScale = new Vector3(50f, 50f, 50f);
        float viewScale = 1f;
        float spawmRevisionScale;
        if (guardian.viewScale > 1f) spawmRevisionScale = (guardian.viewScale - 1f) * 0.5f + 1f;
        else spawmRevisionScale = (1f - guardian.viewScale) * 0.5f + guardian.viewScale;
        guardian.transform.localScale *= viewScale * spawmRevisionScale;
        // Turns the model -30 degrees about its own up axis.
        guardian.transform.Rotate(Vector3.up, -30, Space.Self);

        return guardian;
    }

    /// <summary>
    /// Recalculates the stamina count from the current real time and writes it back to userInfo.
    /// UpdateStaminaCount also updates the last refresh time through its ref argument. Returns true
    /// when at least one stamina point is left.
    /// </summary>
    bool UseAbleIWStamina() {
        gHGlobal.userInfo.InfiniteWarStaminaCount = Server.DataType.UpdateStaminaCount(new System.DateTime(GHGlobal.GetCurrentRealTimeTicks()), 5, 30, gHGlobal.userInfo.InfiniteWarStaminaCount, ref gHGlobal.userInfo.lastRefreshInfiniteWarStaminaTime);
        return gHGlobal.userInfo.InfiniteWarStaminaCount > 0;
    }

    /// <summary>
    /// The checks run in this order: maintenance, then the same guardian in both slots (checked
    /// only when the sub slot is filled), then stamina. With stamina, the start request goes out at
    /// once without using a crystal. Without stamina, a confirm dialog lets InsufficientStamina
    /// retry the start with a crystal.
    /// </summary>
    void MessageStart() {
        if (!GHGlobal.instance.InfiniteWar) {
            MenuBtnUI.ShowMaintainance();
            return;
        }

        if (GHGlobal.instance.userInfo.subAttackGuardianUID != 0) {
            int attackGuardianID = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.attackGuardianUID).guardianID;
            int attackSubGuardianID = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.subAttackGuardianUID).guardianID;
            if (attackGuardianID == attackSubGuardianID) {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_구성오류"), GetLoc.Get("동일가디언배치시_교체문구"), Modalable.ModalType.Modal);
                return;
            }
        }

        bool useableStamina = UseAbleIWStamina();
        if (useableStamina) {
            useCrystalEnterIW = false;
            // The price sent is the total of the items whose marks are active, as worked out by
            // GetCurrentSelectionPrice.
            ServerMessage.instance.StartInfiniteWar(useCrystalEnterIW, GetCurrentSelectionPrice(), Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_BEGIN, OnReceiveInfiniteWarBegin);
        }
        else {
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(InsufficientStamina, GetLoc.Get("참가가능횟수부족"), GetLoc.Get("참가가능크리스탈"), Modalable.ModalType.Modal);

            // With no crystals left, the same dialog is switched to crystal-buy mode.
            if (GHGlobal.instance.UserCrystal <= 0) {
                ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].isBuyCrystal_Change(true);
            }
        }
    }

    /// <summary>
    /// On Yes with crystals available, this sends the start request with the crystal flag set. On
    /// Yes without crystals, it opens the crystal shortage dialog. No does nothing.
    /// </summary>
    void InsufficientStamina(ConfirmUI.QueryType query) {
        switch (query) {
            case ConfirmUI.QueryType.Yes:
                if (GHGlobal.instance.UserCrystal > 0) {
                    useCrystalEnterIW = true;
                    ServerMessage.instance.StartInfiniteWar(useCrystalEnterIW, GetCurrentSelectionPrice(), Definition.Protocol.CGNETMESSAGE_RESULT_INFINITE_WAR_BEGIN, OnReceiveInfiniteWarBegin);
                }
                else {
                    ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(CashBuyWindow.InsufficientCrystalkFn, GetLoc.Get("크리스탈 부족"), GetLoc.Get("크리스탈부족안내"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"));
                }

                break;
            case ConfirmUI.QueryType.No:
                break;
        }
    }

    /// <summary>
    /// Removes the trigger for this message, then lets ErrorDefinition show any error and stops if
    /// it did. Only nResult 1 continues. isInfiStart makes sure a repeated success response starts
    /// the war only once.
    /// </summary>
    void OnReceiveInfiniteWarBegin(byte[] receiveByte) {
        Server.MsgStruct.SMESSAGE_RESULT_INFINIT_WAR_BEGIN msg = new Server.MsgStruct.SMESSAGE_RESULT_INFINIT_WAR_BEGIN(receiveByte);
        ServerMessage.instance.RemoveTriggerMessage(msg.cmdCommand);

        if (ErrorDefinition.ShowErrorConfirmMessage(msg.nResult)) return;

        if (msg.nResult == 1) {
            if (isInfiStart) {
                return;
            }
            isInfiStart = true;

            if (useCrystalEnterIW) {
                // The local crystal count drops by one only when this entry used a crystal, as
                // recorded by the flag set before the request.
                gHGlobal.UserCrystal -= 1;
            }

            // Stamina and its refresh time come from the server response, which replaces the local
            // estimate made by UseAbleIWStamina.
            gHGlobal.userInfo.UpdateInfiniteWarStamina(msg.nUpdateStamina, TG.GetDateTimeFromSystemTime(msg.timeRefresh));
            
            
            SceneLoader.LoadScene(StageKind.InfiniteWar);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the guardian list for the main slot with its current UID, and raises the top menu
    /// camera depth to 1.
    /// </summary>
    void MessageChangeGuardian1() {
        MyGuardianList.instance.Init(GHGlobal.instance.userInfo.attackGuardianUID, MyGuardianList.ListType.Attacker);

        GameObject.Find("MenuBtnTopUI/Camera").GetComponent<Camera>().depth = 1;
    }

    /// <summary>
    /// Works like MessageChangeGuardian1, but for the sub slot.
    /// </summary>
    void MessageChangeGuardian2() {
        MyGuardianList.instance.Init(GHGlobal.instance.userInfo.subAttackGuardianUID, MyGuardianList.ListType.SubAttacker);

        GameObject.Find("MenuBtnTopUI/Camera").GetComponent<Camera>().depth = 1;
    }

    /// <summary>
    /// This is set just before each start request and read in OnReceiveInfiniteWarBegin, so it
    /// links the request to its response.
    /// </summary>
    bool useCrystalEnterIW = false;
    bool isInfiStart;

    /// <summary>
    /// Hides the panel, destroys both models, and reopens InfiniteMatchInfo. OnEnable also
    /// registers this method as the panel's close callback.
    /// </summary>
    public void MessageClose() {
        gameObject.SetActive(false);
        DistroyGuardian();

        GHSingleton<InfiniteMatchInfo, InfiniteMatchInfoAttribute>.instance.Init();
    }

    /// <summary>
    /// The Useable setter tints the icon gray when false and white when true, so icon must be set
    /// before Useable is assigned.
    /// </summary>
    [Serializable]
    public class ItemBox {
        public UITexture icon;
        public TextMesh itemName;
        public UILabel price;

        [SerializeField]
        bool useable = true;
        public bool Useable {
            set {
                useable = value;
                icon.color = !useable ? Color.gray : Color.white;
            }
            get {
                return useable;
            }
        }
    }

    public class InfiniteWarSellItemInfo {
        public GlobalData.NormalItemAttribute itemInfo;
        public GameObject go;
    }

    /// <summary>
    /// The choice lives in GHGlobal.instance, and the mark at index 0 is kept in step with it.
    /// </summary>
    bool BuyGuardianRevivalItem {
        get { return GHGlobal.instance.useGuardianRevivalItem; }
        set {
            GHGlobal.instance.useGuardianRevivalItem = value;
            itemSelectMark[0].go.SetActive(value);
        }
    }

    /// <summary>
    /// Setting the value that is already chosen clears it to None, and any other value replaces it.
    /// Marks 1 to 3 are then set so only the chosen jump item is shown. For example, setting
    /// StageJump_5 while StageJump_5 is chosen leaves None and all three marks off.
    /// </summary>
    GHGlobal.StageJumpItemType StageJumpItem {
        get { return GHGlobal.instance.stageJumpItem; }
        set {
            if (GHGlobal.instance.stageJumpItem == value) {
                GHGlobal.instance.stageJumpItem = GHGlobal.StageJumpItemType.None;
            }
            else {
                GHGlobal.instance.stageJumpItem = value;
            }

            itemSelectMark[1].go.SetActive(GHGlobal.instance.stageJumpItem == GHGlobal.StageJumpItemType.StageJump_5);
            itemSelectMark[2].go.SetActive(GHGlobal.instance.stageJumpItem == GHGlobal.StageJumpItemType.StageJump_10);
            itemSelectMark[3].go.SetActive(GHGlobal.instance.stageJumpItem == GHGlobal.StageJumpItemType.StageJump_15);
        }
    }

    /// <summary>
    /// Adds up PriceBuy for every entry whose mark is active. With the revival item at 100 and a
    /// jump item at 300, the total is 400.
    /// </summary>
    int GetCurrentSelectionPrice() {
        int currentGold = 0;
        for (int i = 0; i < itemSelectMark.Length; i++) {
            if (itemSelectMark[i].go.activeSelf) {
                currentGold += itemSelectMark[i].itemInfo.PriceBuy;
            }
        }

        return currentGold;
    }

    void RefreshItemSumPrice() {
        buyItemPrice.text = string.Format("{0}", GetCurrentSelectionPrice());
    }

    /// <summary>
    /// Checks the current total plus the extra price against UserGold. When that is too much, it
    /// writes the message in red markup and returns false.
    /// </summary>
    bool IsEnoughMoney(int priceBuy) {
        if (GetCurrentSelectionPrice() + priceBuy > GHGlobal.instance.UserGold) {
            itemInfo.text = string.Format("<color=red>{0}</color>", GetLoc.Get("골드가 부족합니다."));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gold is checked only when the revival item is being turned on. Turning it off is always
    /// allowed and lowers the total.
    /// </summary>
    void BuyItem1() {
        if (!BuyGuardianRevivalItem && !IsEnoughMoney(itemSelectMark[0].itemInfo.PriceBuy)) {
            return;
        }

        itemInfo.color = ColorOrigin;

        BuyGuardianRevivalItem = !BuyGuardianRevivalItem;
        itemInfo.text = GetLoc.Get(itemSelectMark[0].itemInfo.Explanation);
        RefreshItemSumPrice();
    }

    /// <summary>
    /// A locked item shows a red message and stops. Choosing a new jump item checks only the price
    /// difference, because the old jump item's price is already in the total and is dropped when
    /// the choice changes. For example, with a total of 300 from a jump item costing 300, choosing
    /// one that costs 200 checks 300 + (200 - 300) = 200 against gold. Choosing the same item again
    /// skips the check and clears it.
    /// </summary>
    void BuyItem2() {
        if (!itemBoxs[1].Useable) {
            itemInfo.color = Color.red;
            itemInfo.text = GetLoc.Get("5라운드이후사용가능");
            return;
        }

        itemInfo.color = ColorOrigin;

        if (StageJumpItem != GHGlobal.StageJumpItemType.StageJump_5 && !IsEnoughMoney(itemSelectMark[1].itemInfo.PriceBuy - GetPreviousSelectedStageJumpItemPrice())) {
            return;
        }

        StageJumpItem = GHGlobal.StageJumpItemType.StageJump_5;
        itemInfo.text = GetLoc.Get(itemSelectMark[1].itemInfo.Explanation);
        RefreshItemSumPrice();
    }

    /// <summary>
    /// Follows the same steps as BuyItem2, for the item unlocked at round 10.
    /// </summary>
    void BuyItem3() {
        if (!itemBoxs[2].Useable) {
            itemInfo.color = Color.red;
            itemInfo.text = GetLoc.Get("10라운드이후사용가능");
            return;
        }

        itemInfo.color = ColorOrigin;

        if (StageJumpItem != GHGlobal.StageJumpItemType.StageJump_10 && !IsEnoughMoney(itemSelectMark[2].itemInfo.PriceBuy - GetPreviousSelectedStageJumpItemPrice())) {
            return;
        }
        
        StageJumpItem = GHGlobal.StageJumpItemType.StageJump_10;
        itemInfo.text = GetLoc.Get(itemSelectMark[2].itemInfo.Explanation);
        RefreshItemSumPrice();
    }

    /// <summary>
    /// Follows the same steps as BuyItem2, for the item unlocked at round 15.
    /// </summary>
    void BuyItem4() {
        if (!itemBoxs[3].Useable) {
            itemInfo.color = Color.red;
            itemInfo.text = GetLoc.Get("15라운드이후사용가능");
            return;
        }

        itemInfo.color = ColorOrigin;

        if (StageJumpItem != GHGlobal.StageJumpItemType.StageJump_15 && !IsEnoughMoney(itemSelectMark[3].itemInfo.PriceBuy - GetPreviousSelectedStageJumpItemPrice())) {
            return;
        }
        
        StageJumpItem = GHGlobal.StageJumpItemType.StageJump_15;
        itemInfo.text = GetLoc.Get(itemSelectMark[3].itemInfo.Explanation);
        RefreshItemSumPrice();
    }

    /// <summary>
    /// Returns the price of the jump item currently chosen, or 0 when none is chosen. The Buy
    /// methods subtract this value when working out the extra cost of switching.
    /// </summary>
    int GetPreviousSelectedStageJumpItemPrice() {
        switch (StageJumpItem) {
            case GHGlobal.StageJumpItemType.None:
                return 0;
            case GHGlobal.StageJumpItemType.StageJump_5:
                return itemSelectMark[1].itemInfo.PriceBuy;
            case GHGlobal.StageJumpItemType.StageJump_10:
                return itemSelectMark[2].itemInfo.PriceBuy;
            case GHGlobal.StageJumpItemType.StageJump_15:
                return itemSelectMark[3].itemInfo.PriceBuy;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Does nothing until the stage has started. After that it plays the scale tween and pushes a
    /// closer keyed by this object's instance ID, so the shared close stack can call MessageClose.
    /// </summary>
    void OnEnable() {
        if (!StagePropertie.instance.StageStart) return;
        GHGlobal.UIScaleTween(gameObject);

        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.tr = transform;
        closer.closeFn = MessageClose;
        GHGlobal.PushUiCloserStack(closer);
    }

    /// <summary>
    /// Removes the closer by the same instance ID, so a hidden panel leaves no entry on the stack.
    /// </summary>
    void OnDisable() {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }
}
