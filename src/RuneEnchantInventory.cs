/*
 * Runs the rune enchant screen, where a target rune consumes up to eight other inventory runes as
 * material and the request goes to the server. Init copies the global rune inventory into a local
 * list. StartSort then orders that list and restarts the RefreshItemList coroutine, which builds
 * one RuneItem box per eligible rune plus empty padding slots. Clicking a box calls SelectedBox,
 * which toggles the rune in selectedRuneItems and redraws the eight material icons and the
 * experience sum. MessageConfirm sends the selection; on success OnReceiveRuneEnchant updates the
 * global inventory, drops the consumed runes and rebuilds the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using static Server.MsgStruct;
using static Server.MsgStruct;

#region Single Ton

/// <summary>
/// Supplies the anchor path and prefab name for the GHSingleton base.
/// </summary>
public class RuneEnchantInventoryAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; } }
	public override string PrefabName { get { return "RuneEnchantInventory"; } }
}
#endregion

public class RuneEnchantInventory : GHSingleton<RuneEnchantInventory, RuneEnchantInventoryAttribute>
{
    /// <summary>
    /// One icon per material slot; the 8 matches the cap in SelectedBox and the loops in
    /// SettingPrefabs and RefreshMaterialRune.
    /// </summary>
    UITexture[] materialIcons = new UITexture[8];

    GameObject m_ItemBox;
    /// <summary>
    /// Static, so the spawned boxes are shared across instances and the static DestroyItemBox can
    /// tear them down; OnDestroy nulls it and SettingPrefabs recreates it.
    /// </summary>
    static BetterList<GameObject> itemBoxs;
    UIDraggableCamera uIDraggableCamera;
    UIViewport uIViewport;
    Transform cameraInitPosTr;
    Transform topLeft;
    Transform bottomRight;
    UIAnchor m_ItemBoxUIAnchor;
    Transform itemListParent;

    TextMesh runeName;
    UITexture targetRuneIcon;
    UILabel targetRuneLevel;
    UILabel targetRuneExp;
    UISprite targetRuneExpGage;
    /// <summary>
    /// Full-experience scale of the gauge, captured once so ShowTargetRuneInfo can set the x scale
    /// as a fraction of it.
    /// </summary>
    Vector3 targetRuneExpGageOriginalSize;
    TextMesh sumExp;
    TextMesh selectRuneName;
    TextMesh noselectnotice;
    UILabel selectRuneLevel;
    TextMesh stat1Name;
    TextMesh stat2Name;
    TextMesh stat3Name;

    TextMesh stat1Value;
    TextMesh stat2Value;
    TextMesh stat3Value;

    TextMesh alignText;

    GameObject btnConfirm;
    GameObject dot;

    Client.GuardianInfo guardianInfo;
    DATA_RUNE_INFO targetRuneItem;
    GlobalData.RuneInfoAttribute runeInfoAttribute;

    /// <summary>
    /// Runes chosen as material, in click order; that order decides which material icon slot shows
    /// each one.
    /// </summary>
    List<RuneItem> selectedRuneItems = new List<RuneItem>();
    /// <summary>
    /// Material icon clones made by SettingPrefabs, destroyed by DestroyTempObject before the next
    /// Init or on close.
    /// </summary>
    List<GameObject> tempGoList = new List<GameObject>();
    /// <summary>
    /// Local copy of the inventory that the comparers reorder; RefreshItemList walks it in this
    /// order.
    /// </summary>
    List<DATA_RUNE_INFO> inventoryRunes;

    /// <summary>
    /// Registers MessageClose on the global closer stack under this object's instance id, so a
    /// generic close can shut the screen; OnDisable removes it by the same id.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UIScaleTween(this.gameObject);
        GHGlobal.UICloser newUICloser = new GHGlobal.UICloser(this.gameObject.GetInstanceID());
        newUICloser.closeFn = MessageClose;
        newUICloser.tr = this.transform;
        GHGlobal.PushUiCloserStack(newUICloser);
    }

    /// <summary>
    /// Resets the selection and target so a later Init starts clean; guardianInfo is cleared here,
    /// which is why MessageClose copies it before deactivating.
    /// </summary>
    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(this.gameObject.GetInstanceID());
        DestroyItemBox();
        guardianInfo = null;
        targetRuneItem = null;
        selectedRuneItems.Clear();
        runeInfoAttribute = null;
        if (dot)
            dot.SetActive(false);
    }

    /// <summary>
    /// Clears the singleton reference only if it still points at this object, then frees the static
    /// box list so a later instance starts with a fresh one.
    /// </summary>
    void OnDestroy()
    {
        DestroyItemBox();
        if (GHSingleton<RuneEnchantInventory, RuneEnchantInventoryAttribute>.m_instance == this)
            GHSingleton<RuneEnchantInventory, RuneEnchantInventoryAttribute>.instance = null;
        if (itemBoxs != null)
        {
            itemBoxs.Release();
            itemBoxs = null;
        }
    }

    private bool isSettingPrefabs = false;
    /// <summary>
    /// References in the left list panel and the right area are looked up on every call, while this
    /// screen's own labels are cached once behind isSettingPrefabs. Eight material icon clones are
    /// made on every call, so Init runs DestroyTempObject first.
    /// </summary>
    void SettingPrefabs()
    {
        if (itemBoxs == null)
            itemBoxs = new BetterList<GameObject>();

        Transform left = GameObject.Find("MenuMainItemListUI2").transform; //왼쪽
        Transform right = GameObject.Find("MenuContentsUI2").transform; //오른쪽

        itemListParent = left.FindChild("AnchorCenter/Panel/RuneEnchantItemList");
        m_ItemBox = left.FindChild("AnchorCenter/Panel/RuneItem").gameObject;
        uIDraggableCamera = left.Find("Camera").GetComponent<UIDraggableCamera>();
        m_ItemBoxUIAnchor = left.FindChild("AnchorCenter").GetComponent<UIAnchor>();

        uIViewport = left.Find("Camera").GetComponent<UIViewport>();

        topLeft = right.FindChild("Camera/RuneEnchantItemArea/TopLeft");
        bottomRight = right.FindChild("Camera/RuneEnchantItemArea/BottomRight").transform;
        cameraInitPosTr = right.FindChild("Camera/RuneEnchantItemArea/CameraInitPos").transform;

        if (!isSettingPrefabs)
        {
            runeName = transform.FindChild("InfoGroup/TargetGroup/RuneName").GetComponent<TextMesh>();
            targetRuneIcon = transform.FindChild("InfoGroup/TargetGroup/Icon").GetComponent<UITexture>();

            targetRuneLevel = transform.FindChild("InfoGroup/TargetGroup/ExpGroup/Level").GetComponent<UILabel>();
            targetRuneExp = transform.FindChild("InfoGroup/TargetGroup/ExpGroup/exp").GetComponent<UILabel>();

            targetRuneExpGage = transform.FindChild("InfoGroup/TargetGroup/ExpGroup/expGage").GetComponent<UISprite>();
            targetRuneExpGageOriginalSize = targetRuneExpGage.transform.localScale;

            sumExp = transform.FindChild("InfoGroup/MaterialGroup/SumExp").GetComponent<TextMesh>();

            selectRuneName = transform.FindChild("SelectRuneInfoGroup/SelectRuneName").GetComponent<TextMesh>();
            noselectnotice = transform.FindChild("SelectRuneInfoGroup/NoSelectNotice").GetComponent<TextMesh>();
            selectRuneLevel = transform.FindChild("SelectRuneInfoGroup/Level").GetComponent<UILabel>();

            stat1Name = transform.FindChild("SelectRuneInfoGroup/Stat1Name").GetComponent<TextMesh>();
            stat2Name = transform.FindChild("SelectRuneInfoGroup/Stat2Name").GetComponent<TextMesh>();
            stat3Name = transform.FindChild("SelectRuneInfoGroup/Stat3Name").GetComponent<TextMesh>();

            stat1Value = transform.FindChild("SelectRuneInfoGroup/Stat1Value").GetComponent<TextMesh>();
            stat2Value = transform.FindChild("SelectRuneInfoGroup/Stat2Value").GetComponent<TextMesh>();
            stat3Value = transform.FindChild("SelectRuneInfoGroup/Stat3Value").GetComponent<TextMesh>();

            alignText = transform.FindChild("InventoryGroup/BtnAlign/AlignText").GetComponent<TextMesh>();

            isSettingPrefabs = true;
        }

        transform.FindChild("InfoGroup/TargetGroup/IconBg").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;

        GameObject gameObject;
        GameObject go1 = transform.FindChild("InfoGroup/MaterialGroup/Icon").gameObject;

        for (int i = 0; i < 8; i++)
        {
            gameObject = (GameObject)TG.Instantiate(go1);
            tempGoList.Add(gameObject);
            gameObject.transform.parent = go1.transform.parent;
            gameObject.transform.localScale = go1.transform.localScale;
            // Lays the clones out in a 4-column grid, 97 units across and 96 down; clone 5 sits
            // one column right of and one row below the template.
            gameObject.transform.localPosition = new Vector3(go1.transform.localPosition.x + (97 * (i % 4)), go1.transform.localPosition.y - (96 * (i / 4)), go1.transform.localPosition.z);
            materialIcons[i] = gameObject.AddComponent<UITexture>();
            materialIcons[i].shader = StagePropertie.AlphaTest;
        }

        btnConfirm = transform.FindChild("BtnConfirm").gameObject;

        dot = itemListParent.FindChild("Dot").gameObject;
    }

    public void Init(Client.GuardianInfo _guardianInfo = null, DATA_RUNE_INFO targetRuneItem = null)
    {
        // Removes the previous call's material icon clones before SettingPrefabs makes new ones.
        DestroyTempObject();

        // Null arguments keep the guardian and target from the last call; ShowTargetRuneInfo reads
        // targetRuneItem.cid, so some call must have supplied a target.
        if (_guardianInfo != null)
            guardianInfo = _guardianInfo;

        if (targetRuneItem != null)
        {
            this.targetRuneItem = targetRuneItem;
            runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[targetRuneItem.cid];
        }

        SettingPrefabs();
        StagePropertie.RegisteUnload(this);

        ShowTargetRuneInfo();
        ClearInfo();

        // Snapshot of the global inventory; removals after an enchant are applied to both this
        // list and the map.
        inventoryRunes = new List<DATA_RUNE_INFO>(GHGlobal.inventoryRuneUIDMap.Count);
        foreach (DATA_RUNE_INFO item in GHGlobal.inventoryRuneUIDMap.Values)
            inventoryRunes.Add(item);
        
        // Sorting by name also restarts RefreshItemList, which builds the boxes.
        StartSort(RuneInventory.SortType.Name);
    }

    void ClearInfo()
    {
        selectedRuneItems.Clear();
        RefreshMaterialRune();
    }

    void ShowTargetRuneInfo()
    {
        GlobalData.RuneInfoAttribute runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[targetRuneItem.cid];

        runeName.text = GetLoc.Get(runeInfoAttribute.Name);

        // The texture loader on the icon is switched off before a texture is assigned directly
        // from TG.GetIcon.
        targetRuneIcon.GetComponent<GHUITextureLoader>().isActive = false;
        targetRuneIcon.mainTexture = TG.GetIcon(runeInfoAttribute.IconIndex);
        targetRuneIcon.shader = StagePropertie.AlphaTest;

        targetRuneLevel.text = string.Format("Lv {0}", targetRuneItem.iLevel);

        int nextExp = StringConverter.ConvertRuneNextExp(runeInfoAttribute.RuneGrade, targetRuneItem.iLevel);
        targetRuneExp.text = string.Format("{0} / {1}", targetRuneItem.iExp, nextExp);

        // Gauge width is current experience over the next-level requirement, so 30 of 120 gives a
        // quarter of the original x scale; zero experience hides the gauge.
        targetRuneExpGage.transform.localScale = new Vector3(targetRuneExpGageOriginalSize.x * targetRuneItem.iExp / nextExp, targetRuneExpGageOriginalSize.y, targetRuneExpGageOriginalSize.z);
        targetRuneExpGage.enabled = targetRuneItem.iExp != 0;
    }


    /// <summary>
    /// Coroutine started by name from StartSort and OnReceiveRuneEnchant, each of which stops it by
    /// name first so only one build runs. It spreads box creation over frames by yielding after
    /// each box.
    /// </summary>
    IEnumerator RefreshItemList()
    {
        uIViewport.topLeft = topLeft;
        uIViewport.bottomRight = bottomRight;
        uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
        uIDraggableCamera.Press(true);

        // Slot counts come from userInfo, so building waits until it exists.
        while (GHGlobal.instance.userInfo == null)
        {
            yield return null;
        }

        DestroyItemBox();
        ClearSelectRuneInfo();
        ClearInfo();

        // Counts unequipped runes to size the grid. Within the slot limit the grid size is
        // maxHaveRuneCount; above it, 25 runes with a limit of 20 gives (25/4+1)*5 = 35.
        int itemCount = GHGlobal.inventoryRuneUIDMap.Count;
        int validItemCount = 0;

        int equipedCount = 0;

        foreach (DATA_RUNE_INFO rune in GHGlobal.inventoryRuneUIDMap.Values)
        {
            if (GHGlobal.instance.IsEquipedRune(rune.eid))
                equipedCount++;
        }

        itemCount -= equipedCount;

        int MaxRuneInventorySlotCount = GHGlobal.instance.userInfo.maxHaveRuneCount;

        if (itemCount > MaxRuneInventorySlotCount)
        {
            itemCount = (itemCount / 4 + 1) * 5;
        }
        else
        {
            itemCount = MaxRuneInventorySlotCount;
        }


        dot.SetActive(true);

        // Resets the scroll camera to its start position before filling.
        uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
        uIDraggableCamera.scale = new Vector2(0, 1);

        GlobalData.RuneInfoAttribute TargetruneInfoAttribute = GlobalData.instance.runeInfoAttributeMap[targetRuneItem.cid];

        // The first pass lists runes that share the target's attribute and the second pass lists
        // the rest, so matching material comes first; both passes skip equipped runes and the
        // target itself.
        for (int i = 0; i < inventoryRunes.Count; i++)
        {
            DATA_RUNE_INFO item = inventoryRunes[i];
            runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[item.cid];

            //속성이 다르면 패스
            if (runeInfoAttribute.RuneAttributeType != TargetruneInfoAttribute.RuneAttributeType) continue;

            if (item != null && GHGlobal.instance.IsEquipedRune(item.eid))
            {
                continue;
            }

            if (item.eid == targetRuneItem.eid)
                continue;
            // Boxes at or past the slot limit are created locked: with a limit of 20, index 19 is
            // open and index 20 is locked.
            CreateBox(validItemCount, true, item , validItemCount + 1 > MaxRuneInventorySlotCount);
            validItemCount++;

            yield return null;
        }

        for (int i = 0; i < inventoryRunes.Count; i++)
        {
            DATA_RUNE_INFO item = inventoryRunes[i];

            //속성이 같으면 패스
            if (item != null)
            {
                runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[item.cid];
                if (runeInfoAttribute.RuneAttributeType == TargetruneInfoAttribute.RuneAttributeType) continue;
            }

            if (item != null && GHGlobal.instance.IsEquipedRune(item.eid))
            {
                continue;
            }

            if (item.eid == targetRuneItem.eid)
                continue;
            CreateBox(validItemCount, true, item, validItemCount + 1 > MaxRuneInventorySlotCount);
            validItemCount++;

            yield return null;
        }

        // Pads the grid with empty boxes. The bound is inclusive, so 9 listed runes and an
        // itemCount of 20 add 12 empty boxes, for 21 in total.
        for (int i = validItemCount; i <= itemCount; i++)
        {
            CreateBox(validItemCount, true, null, validItemCount + 1 > MaxRuneInventorySlotCount);
            validItemCount++;

            yield return null;
        }

        yield return null;
    }


    /// <summary>
    /// Places box number validItemCount in a grid 4 wide with 97-unit spacing, so index 5 lands at
    /// (97, -97); the name gets a 1-based suffix.
    /// </summary>
    void CreateBox(int validItemCount, bool isDraggable, DATA_RUNE_INFO item, bool isLock)
    {
        GameObject itembox = (GameObject)TG.Instantiate(m_ItemBox);
        itemBoxs.Add(itembox);
        itembox.name = m_ItemBox.name + (validItemCount + 1);
        itembox.transform.parent = itemListParent;
        itembox.transform.localPosition = new Vector3((97) * (validItemCount % 4), (-97) * (validItemCount / 4), 0);
        itembox.transform.localScale = Vector3.one;
        RuneItem _runeItem = itembox.GetComponent<RuneItem>();
        _runeItem.init(RuneItem.RuneItemType.EnchantInventory, item, isDraggable, isLock);

        itembox.SetActive(true);
    }

    /// <summary>
    /// Static so the shared box list can be cleaned up from OnDisable, OnDestroy and
    /// RefreshItemList alike.
    /// </summary>
    static void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            foreach (GameObject box in itemBoxs)
            {
                Destroy(box);
            }
            itemBoxs.Release();
        }
    }

    #region Shop Functions

    /// <summary>
    /// Toggles a rune as material. A new pick beyond eight is ignored, and a repeat click unselects
    /// the rune. Selecting shows that rune's details; unselecting blanks the panel even if other
    /// runes remain selected. In both cases the icons and sum are redrawn.
    /// </summary>
    public void SelectedBox(RuneItem runeItem)
    {
        if (!selectedRuneItems.Contains(runeItem))
        {
            // 8개를 넘지는 않도록 한다
            if (selectedRuneItems.Count >= 8)
                return;

            selectedRuneItems.Add(runeItem);
            runeItem.IsSelectedMark(true);
            ShowSelectRuneInfo(runeItem.item);
        }
        else
        {
            selectedRuneItems.Remove(runeItem);
            runeItem.IsSelectedMark(false);
            ClearSelectRuneInfo();
        }

        RefreshMaterialRune();
    }

    /// <summary>
    /// Fills the detail panel for one rune. The base stat comes from grade, status type and level,
    /// and option values appear only when positive.
    /// </summary>
    void ShowSelectRuneInfo(DATA_RUNE_INFO runeInfo)
    {
        stat1Name.text = string.Empty;
        stat2Name.text = string.Empty;
        stat3Name.text = string.Empty;

        stat1Value.text = string.Empty;
        stat2Value.text = string.Empty;
        stat3Value.text = string.Empty;
        

        GlobalData.RuneInfoAttribute runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[runeInfo.cid];

        selectRuneName.text = GetLoc.Get(runeInfoAttribute.Name);
        noselectnotice.text = String.Empty;
        selectRuneLevel.text = string.Format("Lv {0}", runeInfo.iLevel);

        stat1Name.text = StringConverter.ConvertRuneStatus(runeInfoAttribute.RuneStatusType);
        stat2Name.text = StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType1);
        stat3Name.text = StringConverter.ConvertRuneOption(runeInfoAttribute.OptionType2);
        if(runeInfoAttribute.Value1 > 0)
            stat2Value.text = StringConverter.ConvertRuneOptionValue(runeInfoAttribute.OptionType1, runeInfoAttribute.Value1);
        if (runeInfoAttribute.Value2 > 0)
            stat3Value.text = StringConverter.ConvertRuneOptionValue(runeInfoAttribute.OptionType2, runeInfoAttribute.Value2);
        // The ability value is a fraction, shown as a whole percent, so 0.12 becomes "12%".
        stat1Value.text = string.Format("{0:n0}%", StringConverter.ConvertRuneStatusAbility(runeInfoAttribute.RuneGrade, runeInfoAttribute.RuneStatusType, runeInfo.iLevel) * 100);
    }

    void ClearSelectRuneInfo()
    {
        selectRuneName.text = string.Empty;
        noselectnotice.text = GetLoc.Get("_NoSelectNotice");
        selectRuneLevel.text = string.Empty;

        stat1Name.text = string.Empty;
        stat2Name.text = string.Empty;
        stat3Name.text = string.Empty;

        stat1Value.text = string.Empty;
        stat2Value.text = string.Empty;
        stat3Value.text = string.Empty;
    }

    #endregion

    /// <summary>
    /// Shows the selected runes' icons in slots 0 to count-1, blanks the remaining slots, then
    /// totals the feed experience.
    /// </summary>
    void RefreshMaterialRune()
    {
        GlobalData.RuneInfoAttribute runeInfoAttribute;

        for (int i = 0; i < 8; i++)
        {
            if (materialIcons[i] != null)
            {
                if (selectedRuneItems.Count > i)
                {
                    runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[selectedRuneItems[i].item.cid];

                    materialIcons[i].enabled = true;
                    materialIcons[i].mainTexture = TG.GetIcon(runeInfoAttribute.IconIndex);
                }
                else
                {
                    materialIcons[i].enabled = false;
                    materialIcons[i].mainTexture = null;
                }
            }
        }

        int sumExpCount = 0;

        foreach (RuneItem item in selectedRuneItems)
        {
            // Each material gives its grade-and-level feed experience, multiplied by 1.5 when its
            // attribute matches the target's and truncated per rune, so 33 at 1.5 adds 49.
            float exp = 1;
            runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[item.item.cid];
            GlobalData.RuneInfoAttribute TargetruneInfoAttribute = GlobalData.instance.runeInfoAttributeMap[targetRuneItem.cid];

            //속성이 같으면 1.5배
            if (runeInfoAttribute.RuneAttributeType == TargetruneInfoAttribute.RuneAttributeType)
            {
                exp = 1.5f;
            }

            sumExpCount += (int)(StringConverter.ConvertRuneFoodExp(runeInfoAttribute.RuneGrade, item.item.iLevel) * exp);
        }

        this.sumExp.text = string.Format("{0} : {1:n0}", GetLoc.Get("_경험치합계"), sumExpCount);

        // Confirm is usable only when at least one material is selected.
        SetConfirmBtn(selectedRuneItems.Count > 0);
    }

    /// <summary>
    /// Dims the button parts with UIColor.tr20 and turns off its collider, so a disabled button
    /// takes no clicks.
    /// </summary>
    private void SetConfirmBtn(bool enable)
    {
        btnConfirm.transform.FindChild("Background").GetComponent<UISprite>().color = (enable ? Color.white : UIColor.tr20);
        btnConfirm.transform.FindChild("Icon").GetComponent<UISprite>().color = (enable ? Color.white : UIColor.tr20);
        btnConfirm.transform.FindChild("Text").GetComponent<MaterialConfig>().ChangeFontColor(enable ? Color.white : UIColor.tr20);
        btnConfirm.GetComponent<Collider>().enabled = enable;
    }

    #region Message

    /// <summary>
    /// Copies the guardian before deactivating because OnDisable clears guardianInfo. RuneInventory
    /// is then reopened for that guardian on GHGlobal's coroutine runner, because this object is
    /// now inactive and cannot run coroutines.
    /// </summary>
    public void MessageClose()
    {
        DestroyTempObject();
        Client.GuardianInfo closingGuardian = guardianInfo;
        gameObject.SetActive(false);

        GHGlobal.instance.StartCoroutine(RuneInventory.instance.Init(closingGuardian));
    }

    void DestroyTempObject()
    {
        for (int i = 0; i < tempGoList.Count; i++)
        {
            if (tempGoList[i] != null)
                Destroy(tempGoList[i]);
        }
        tempGoList.Clear();
    }

    /// <summary>
    /// Sends the target's id and the material ids; the reply goes to OnReceiveRuneEnchant.
    /// </summary>
    void MessageConfirm()
    {
        List<long> enchantList_RUNE = new List<long>(8);

        foreach (RuneItem item in selectedRuneItems)
        {
            if (item != null)
            {
                enchantList_RUNE.Add(item.item.eid);
            }
        }

        ServerMessage.instance.RuneEnchant(targetRuneItem.eid, enchantList_RUNE, OnReceiveRuneEnchant);
    }

    void OnReceiveRuneEnchant(byte[] data)
    {
        // Only a result of 1 is handled; any other result leaves the screen and inventory as they
        // were.
        SMESSAGE_RESULT_ENCHANT_RUNE msg = new SMESSAGE_RESULT_ENCHANT_RUNE(data);
        if (msg.nResult == 1)
        {
            Debug.LogWarning(string.Format("todo : 룬강화된것 연출하기 {0}, {1}, {2}", msg.baseRuneEid, msg.iLevel, msg.iExp));

            // The old level is read before the map entry is overwritten, so the result popup can
            // compare before and after.
            int beforeLevel = GHGlobal.inventoryRuneUIDMap[msg.baseRuneEid].iLevel;
            GHGlobal.inventoryRuneUIDMap[msg.baseRuneEid].iLevel = msg.iLevel;
            GHGlobal.inventoryRuneUIDMap[msg.baseRuneEid].iExp = msg.iExp;

            // Consumed runes leave both the global map and the local list, so the rebuilt grid no
            // longer shows them.
            foreach (RuneItem item in selectedRuneItems) //먹은 것들 인벤에서 삭제
            {
                GHGlobal.inventoryRuneUIDMap.Remove(item.item.eid);
                inventoryRunes.Remove(item.item);
            }
            selectedRuneItems.Clear(); //선택된 인벤룬들 리셋

            RefreshMaterialRune();

            StopCoroutine("RefreshItemList");
            StartCoroutine("RefreshItemList");

            RuneEnchantResult.instance.Init(GHGlobal.inventoryRuneUIDMap[msg.baseRuneEid], beforeLevel);
        }
    }

    void MessageShowSortingButton()
    {
        RuneSortPopup.instance.Init(RuneItem.RuneItemType.EnchantInventory);
    }

    public void MessageSortGrade()
    {
        if (GHGlobal.ShowDebugLog == true)
            Debug.Log("MessageSortGrade");
        StartSort(RuneInventory.SortType.Grade);
    }

    public void MessageSortLevel()
    {
        if (GHGlobal.ShowDebugLog == true)
            Debug.Log("MessageSortLevel");
        StartSort(RuneInventory.SortType.Level);
    }

    public void MessageSortName()
    {
        if (GHGlobal.ShowDebugLog == true)
            Debug.Log("MessageSortName");
        StartSort(RuneInventory.SortType.Name);
    }

    /// <summary>
    /// Orders by attribute first and then by the chosen key, updates the sort button label, and
    /// restarts RefreshItemList.
    /// </summary>
    private void StartSort(RuneInventory.SortType sortType)
    {
        Attribute_Comparer cattribute = new Attribute_Comparer();
        inventoryRunes.Sort(cattribute);

        switch (sortType)
        {
            case RuneInventory.SortType.Grade:
                Grade_Comparer cgrade = new Grade_Comparer();
                inventoryRunes.Sort(cgrade);
                alignText.text = GetLoc.Get("등급");
                break;
            case RuneInventory.SortType.Level:
                Level_Comparer clevel = new Level_Comparer();
                inventoryRunes.Sort(clevel);
                alignText.text = GetLoc.Get("레벨");
                break;
            case RuneInventory.SortType.Name:
                Name_Comparer cname = new Name_Comparer();
                inventoryRunes.Sort(cname);
                alignText.text = GetLoc.Get("이름");
                break;
            default:
                Debug.LogWarning("Warning check sortType!");
                break;
        }

        StopCoroutine("RefreshItemList");
        StartCoroutine("RefreshItemList");
    }
    #endregion

    // 등급 비교.
    class Grade_Comparer : IComparer<DATA_RUNE_INFO>
    {
        /// <summary>
        /// Higher grade first; equal grades compare as 0.
        /// </summary>
        public int Compare(DATA_RUNE_INFO param1, DATA_RUNE_INFO param2)
        {
            GlobalData.RuneInfoAttribute runeInfoAttributeA = GlobalData.instance.runeInfoAttributeMap[param1.cid];
            GlobalData.RuneInfoAttribute runeInfoAttributeB = GlobalData.instance.runeInfoAttributeMap[param2.cid];

            int a = runeInfoAttributeA.RuneGrade;
            int b = runeInfoAttributeB.RuneGrade;

            return a == b ? 0 : a > b ? -1 : 1;
        }
    }

    // 레벨 비교.
    class Level_Comparer : IComparer<DATA_RUNE_INFO>
    {
        /// <summary>
        /// Higher level first.
        /// </summary>
        public int Compare(DATA_RUNE_INFO param1, DATA_RUNE_INFO param2)
        {
            float a = (float)param1.iLevel;
            float b = (float)param2.iLevel;
            return (a == b ? 0 : a > b ? -1 : 1);
        }
    }

    // 이름 비교.
    class Name_Comparer : IComparer<DATA_RUNE_INFO>
    {
        /// <summary>
        /// Ascending by localized name, using the string's culture-sensitive CompareTo.
        /// </summary>
        public int Compare(DATA_RUNE_INFO param1, DATA_RUNE_INFO param2)
        {
            GlobalData.RuneInfoAttribute runeInfoAttributeA = GlobalData.instance.runeInfoAttributeMap[param1.cid];
            GlobalData.RuneInfoAttribute runeInfoAttributeB = GlobalData.instance.runeInfoAttributeMap[param2.cid];

            return GetLoc.Get(runeInfoAttributeA.Name).CompareTo(GetLoc.Get(runeInfoAttributeB.Name));

        }
    }

    // 속성 비교.
    class Attribute_Comparer : IComparer<DATA_RUNE_INFO>
    {
        /// <summary>
        /// Orders by element enum value, higher value first.
        /// </summary>
        public int Compare(DATA_RUNE_INFO param1, DATA_RUNE_INFO param2)
        {
            GlobalData.RuneInfoAttribute runeInfoAttributeA = GlobalData.instance.runeInfoAttributeMap[param1.cid];
            GlobalData.RuneInfoAttribute runeInfoAttributeB = GlobalData.instance.runeInfoAttributeMap[param2.cid];

            Attackable.MonsterElement a = runeInfoAttributeA.RuneAttributeType;
            Attackable.MonsterElement b = runeInfoAttributeB.RuneAttributeType;

            return a == b ? 0 : a > b ? -1 : 1;

        }
    }
}
