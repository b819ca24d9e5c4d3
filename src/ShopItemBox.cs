/*
 * Drives one item slot that is used by the shop, lucky box, inventory and sell lists. The public
 * Init sets the drag camera and runs the coroutine Init on BundleManager. That coroutine stores
 * the slot data, lays out gem sockets for weapons and armor, waits for the icon's asset bundle,
 * then sets the icon, grade background, stack count, crystal mark and enchant label. OnClick
 * passes the stored item to the list UI that MenuMainCastle reports as current and moves the
 * shared SelectSlot outline onto this box. MessageShowItemInfo and MessageHideItemInfo work as a
 * pair: in the sell list they show a MiniItemInfo popup after a delay, then put it back where it
 * was.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopItemBox : MonoBehaviour
{
    [HideInInspector]
    public UITexture iconTexture;
    [HideInInspector]
    public UITexture iconBG;
    public UILabel count;
    [HideInInspector]
    public UILabel labelEnchant;
    [HideInInspector]
    public UISprite cashItemMark;

    public UISprite spriteBlack;
    public GameObject newIcon;

    public GameObject gemSlot;
    public UISprite gemSlot1;
    public UISprite gemSlot2;
    public UISprite gemSlot3;

    /// <summary>
    /// Set by the coroutine Init. OnClick and the info popup read it, so they depend on Init having
    /// run.
    /// </summary>
    [HideInInspector]
    public Client.InventorySlotData itemAttribute;

    /// <summary>
    /// Holds the popup's position from before this box moved it. MessageHideItemInfo restores this
    /// position.
    /// </summary>
    private Vector3 OriginIteminfoPos;

    /// <summary>
    /// Releases the two textures that Init adds to child objects the first time it runs.
    /// </summary>
    void OnDestroy()
    {
        GHGlobal.Release(iconTexture);
        GHGlobal.Release(iconBG);
    }

    void Awake()
    {
        // Gem socket sprites are cached here from fixed child paths, because Init uses them for
        // weapons and armor.
        gemSlot = transform.FindChild("GemSlot").gameObject;
        gemSlot1 = transform.FindChild("GemSlot/Slot1/GemSlot1").GetComponent<UISprite>();
        gemSlot2 = transform.FindChild("GemSlot/Slot2/GemSlot2").GetComponent<UISprite>();
        gemSlot3 = transform.FindChild("GemSlot/Slot3/GemSlot3").GetComponent<UISprite>();
    }

    internal void OnClick()
    {
        if (newIcon)
        {
            Destroy(newIcon);
        }

        // Removing the UID from the alarm list stops the item from being flagged as new again.
        GHGlobal.instance.newItemAlarm.Remove(itemAttribute.itemUID);

        Vector3 localScale = new Vector3();

        switch (MenuMainCastle.instance.currentUI)
        {
            case MenuMainCastle.UIType.Shop:
            case MenuMainCastle.UIType.LuckyBox:
                GHSingleton<ShopUI, ShopUIAttribute>.instance.SelectItem(itemAttribute, transform); localScale.Set(80f, 80f, 1f); break;
            case MenuMainCastle.UIType.Inventory:
                GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.SelectItem(itemAttribute); localScale.Set(90f, 90f, 1f); break;
            case MenuMainCastle.UIType.ItemSell:
                // The sell list returns here, so clicking in it does not move the SelectSlot
                // outline.
                GHSingleton<ItemSellUI, ItemSellUIAttribute>.instance.SelectItem(itemAttribute, transform); return;
            // An unknown UI type only logs, and only when ShowDebugLog is on. The outline is still
            // shown afterwards.
            default: if (GHGlobal.ShowDebugLog) Debug.Log("error invalid state"); break;
        }


        ShowSelectedBoxOutline(localScale);
    }

    void MessageShowItemInfo()
    {
        if (MenuMainCastle.instance.currentUI != MenuMainCastle.UIType.ItemSell) return;

        OriginIteminfoPos = MiniItemInfo.instance.transform.position;
        // The coroutine is started by name so that MessageHideItemInfo can stop it by the same
        // name. Leaving within 0.5 s cancels the popup before it appears.
        StartCoroutine("ShowItemInfo_Deley");
    }

    IEnumerator ShowItemInfo_Deley()
    {
        yield return new WaitForSeconds(0.5f);

        MiniItemInfo.instance.ShowItemInfo(itemAttribute.id, false);
        // The position is captured again after ShowItemInfo, so the hide handler restores the
        // position that ShowItemInfo left.
        OriginIteminfoPos = MiniItemInfo.instance.transform.position;
        // Subtracting the sell camera's local y makes up for list scrolling. For example, box
        // (100, -200) with camera y -400 gives x 70 and y -200+350+400-30 = 520, and z stays the
        // popup's own.
        MiniItemInfo.instance.transform.localPosition = new Vector3(transform.localPosition.x - 30, transform.localPosition.y + 350 + -GHSingleton<ItemSellUI, ItemSellUIAttribute>.instance.uICameraPos.localPosition.y - 30, OriginIteminfoPos.z);
    }

    void MessageHideItemInfo()
    {
        // The stop runs before the UI check, so a pending show is cancelled even if the current UI
        // is no longer ItemSell.
        StopCoroutine("ShowItemInfo_Deley");

        if (MenuMainCastle.instance.currentUI != MenuMainCastle.UIType.ItemSell) return;

        MiniItemInfo.instance.HideItemInfo();
        MiniItemInfo.instance.transform.position = OriginIteminfoPos;
    }

    /// <summary>
    /// Reparents the single shared SelectSlot to this box's parent, at the box's world position and
    /// layer, so it scrolls with the list. It is hidden, set to scale 88, then shown again.
    /// </summary>
    public void ShowSelectedBoxOutline(Vector3 localScale)
    {
        SelectSlot.instance.transform.position = transform.position;
        SelectSlot.instance.transform.parent = transform.parent;
        SelectSlot.instance.gameObject.layer = transform.gameObject.layer;
        SelectSlot.instance.GetComponent<UISprite>().spriteName = "selectSlot";

        SelectSlot.Show(false);
        SelectSlot.instance.transform.localScale = new Vector3(88, 88, 1);
        SelectSlot.Show(true);
    }

    /// <summary>
    /// Init for a list dragged by draggableCamera (null keeps the box's own); the fill runs as a
    /// coroutine on BundleManager, as the icon loads do.
    /// </summary>
    internal void Init(Client.InventorySlotData inventorySlotData, UIDraggableCamera draggableCamera, bool isScroll)
    {
        if (draggableCamera != null)
        {
            GetComponent<UIDragCamera>().draggableCamera = draggableCamera;
        }
        BundleManager.instance.StartCoroutine(Init(inventorySlotData, isScroll));
    }

    // True while the "IsSelectedMark" child (set by the sell list) is shown.
    public bool GetisOnOffSelectMark()
    {
        // A missing child counts as not selected.
        Transform mark = transform.Find("IsSelectedMark");
        return mark != null && mark.gameObject.activeSelf;
    }

    internal IEnumerator Init(Client.InventorySlotData inventorySlotData, bool isScroll)
    {
        // Registers this box with StagePropertie's unload list each time Init runs.
        StagePropertie.RegisteUnload(this);

        itemAttribute = inventorySlotData;

        // Dragging the list through this box only works when isScroll is true.
        GetComponent<UIDragCamera>().enabled = isScroll;
        // The icon texture component is created once and reused on later Init calls. OnDestroy
        // releases it.
        if (iconTexture == null)
        {
            iconTexture = transform.FindChild("IconTexture").gameObject.AddComponent<UITexture>();
            iconTexture.shader = StagePropertie.UnlitTransparentColored;
        }

        // Only weapons and armor touch the gem sockets. Other item types leave gemSlot in whatever
        // state it already has.
        if (itemAttribute.attribute.ItemType == Server.ITEM_TYPE.ARMOR ||
            itemAttribute.attribute.ItemType == Server.ITEM_TYPE.WEAPON)
        {
            long leftEid = itemAttribute.eidGemLeftStyle;
            long midEid = itemAttribute.eidGemMidStyle;
            long rightEid = itemAttribute.eidGemRightStyle;

            Client.GemInventorySlotData gemInfo = null;

            // The sockets are spaced by how many styles are set. Three sit at x -14, 0 and 14, two
            // at -7 and 7, and one at 0. When leftStyle is 0, gemSlot is not activated here.
            if (itemAttribute.leftStyle > 0)
            {
                gemSlot.SetActive(true);
                if (itemAttribute.midStyle > 0)
                {
                    if (itemAttribute.rightStyle > 0)
                    {
                        gemSlot1.transform.parent.transform.localPosition = new Vector3(-14, 0, 0);
                        gemSlot2.transform.parent.transform.localPosition = new Vector3(0, 0, 0);
                        gemSlot3.transform.parent.transform.localPosition = new Vector3(14, 0, 0);

                        gemSlot1.transform.parent.gameObject.SetActive(true);
                        gemSlot2.transform.parent.gameObject.SetActive(true);
                        gemSlot3.transform.parent.gameObject.SetActive(true);
                    }
                    else
                    {
                        gemSlot1.transform.parent.transform.localPosition = new Vector3(-7, 0, 0);
                        gemSlot2.transform.parent.transform.localPosition = new Vector3(7, 0, 0);

                        gemSlot1.transform.parent.gameObject.SetActive(true);
                        gemSlot2.transform.parent.gameObject.SetActive(true);
                        gemSlot3.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    gemSlot1.transform.parent.transform.localPosition = new Vector3(0, 0, 0);

                    gemSlot1.transform.parent.gameObject.SetActive(true);
                    gemSlot2.transform.parent.gameObject.SetActive(false);
                    gemSlot3.transform.parent.gameObject.SetActive(false);
                }
            }

            // Each socket shows a gem sprite only when its eid is above 0. Otherwise the sprite is
            // disabled while the socket itself stays as laid out above.
            if (leftEid > 0)
            {
                gemInfo = GHGlobal.inventoryGemUIDMap[leftEid];
                gemSlot1.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(gemInfo);
                gemSlot1.enabled = true;
            }
            else
            {
                gemSlot1.enabled = false;
            }
            if (midEid > 0)
            {
                gemInfo = GHGlobal.inventoryGemUIDMap[midEid];
                gemSlot2.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(gemInfo);
                gemSlot2.enabled = true;
            }
            else
            {
                gemSlot2.enabled = false;
            }
            if (rightEid > 0)
            {
                gemInfo = GHGlobal.inventoryGemUIDMap[rightEid];
                gemSlot3.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(gemInfo);
                gemSlot3.enabled = true;
            }
            else
            {
                gemSlot3.enabled = false;
            }
        }

        // The icon bundle must finish loading before TG.GetIcon reads the texture, so the rest of
        // the fill happens after this wait.
        yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle(inventorySlotData.attribute.IconIndex));

        iconTexture.mainTexture = TG.GetIcon(inventorySlotData.attribute.IconIndex);

        if (iconBG == null)
        {
            iconBG = transform.FindChild("IconBG").gameObject.AddComponent<UITexture>();
            iconBG.shader = StagePropertie.AlphaTest;
        }

        // Grades 2 to 5 choose rare, epic, unique or legend blanks. Any other grade, including 0
        // and 1, gets the plain blank.
        iconBG.mainTexture = LoadIconBgByGrade(inventorySlotData.attribute.Grade);

        // Counts of 1 or less show nothing, so a stack of 5 shows "5" and a single item shows no
        // number.
        count.text = inventorySlotData.count <= 1 ? string.Empty : inventorySlotData.count.ToString();

        // The crystal mark appears only for crystal-priced items in the Shop or LuckyBox views.
        if (inventorySlotData.attribute.CashType == REWARD_TYPE.eREWARD_CRYSTAL &&
            (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Shop ||
            MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.LuckyBox))
        {
            cashItemMark.enabled = true;
        }
        else
        {
            cashItemMark.enabled = false;
        }

        // The enchant label appears only in the Inventory and ItemSell views with enchantIndex
        // above 0, for example "+3". Both branches check labelEnchant for null.
        if ((MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Inventory ||
            MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.ItemSell) && inventorySlotData.enchantIndex > 0 && labelEnchant != null)
        {
            labelEnchant.text = string.Format("+{0}", inventorySlotData.enchantIndex);
            labelEnchant.enabled = true;
        }
        else if (labelEnchant != null)
        {
            labelEnchant.enabled = false;
        }
    }

    Texture LoadIconBgByGrade(int grade)
    {
        switch (grade)
        {
            case 2: return TG.GetIcon("Icon_BlankRare");
            case 3: return TG.GetIcon("Icon_BlankEpic");
            case 4: return TG.GetIcon("Icon_BlankUniq");
            case 5: return TG.GetIcon("Icon_BlankLegend");
            default: return TG.GetIcon("Icon_Blank");
        }
    }

    /// <summary>
    /// Tints the icon white when usable and red when not. iconTexture is created by Init, so Init
    /// must run first.
    /// </summary>
    internal void SetUseable(bool useable)
    {
        if (useable)
        {
            iconTexture.color = Color.white;
        }
        else
        {
            iconTexture.color = Color.red;
        }
    }
}
