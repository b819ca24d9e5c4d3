/*
 * Slot for one rune in a rune inventory. It looks up its child UI parts once, when first visible,
 * then draws the rune's icon or, for an empty locked slot, a lock image. init should run before
 * the slot first becomes visible, because OnBecameVisible reads the item, lock and drag values
 * init stores. Clicking a filled slot removes its new-item marker and passes the slot to the
 * inventory singleton that matches its type.
 */
using UnityEngine;

public class RuneItem : MonoBehaviour
{

    private UITexture icon;
    private UISprite isSelectedMark;
    private UIDragCamera uIDraggableCamera;
    private GameObject spriteBlack;

    public enum RuneItemType
    {
        DefaultInventory,
        EnchantInventory
    }

    public DATA_RUNE_INFO item = null;

    private GameObject newIcon;

    public GameObject NewIcon
    {
        get { return newIcon; }
        set { newIcon = value; }
    }

    private RuneItemType runeItemType;

    private bool _isLock;
    private bool _isDraggable = true;

    void OnBecameVisible()
    {
        // A set icon means the children were already looked up, so later visibility events skip
        // all setup, including the icon refresh.
        if (icon) return;

        // A new UITexture is added to the Icon child rather than fetched.
        icon = transform.FindChild("UI/Icon").gameObject.AddComponent<UITexture>();
        isSelectedMark = transform.FindChild("UI/IsSelectedMark").GetComponent<UISprite>();
        spriteBlack = transform.FindChild("UI/SpriteBlack").gameObject;
        uIDraggableCamera = gameObject.GetComponent<UIDragCamera>();

        isSelectedMark.enabled = false;
        
        spriteBlack.SetActive(_isLock);
        uIDraggableCamera.enabled = _isDraggable;

        if (item != null)
        {
            // For equipped runes this block only writes debug logs and does not change how the
            // slot is drawn.
            if (GHGlobal.instance.IsEquipedRune(item.eid))
            {
                {
                    if(!GlobalData.instance.runeInfoAttributeMap.ContainsKey(item.cid) && GHGlobal.ShowDebugLog)
                    {
                        Debug.Log(item.cid);
                    }


                    GlobalData.RuneInfoAttribute runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[item.cid];

                    if (GHGlobal.ShowDebugLog)
                    {
                        Debug.Log(string.Format("{0}, {1}, {2}", item.eid, item.cid, runeInfoAttribute.Name));
                    }
                }
            }

            icon.enabled = true;
            icon.shader = StagePropertie.AlphaTest;
            icon.mainTexture = TG.GetIcon( GlobalData.instance.runeInfoAttributeMap[ item.cid ].IconIndex );
        }
        else
        {
            // An empty slot always hides the dark overlay, even when locked; a locked empty slot
            // shows the lock icon instead.
            spriteBlack.SetActive(false);


            if (_isLock == true)
            {
                icon.mainTexture = TG.GetIcon("GuardianInventoryLock");
            }

            return;
        }
    }

    /// <summary>
    /// Only stores values; OnBecameVisible applies them the first time the slot becomes visible.
    /// </summary>
    public void init(RuneItemType runeItemType, DATA_RUNE_INFO item = null, bool isDraggable = true, bool isLock = false)
    {
        this.item = item;
        this.runeItemType = runeItemType;
        _isDraggable = isDraggable;
        _isLock = isLock;
    }

    /// <summary>
    /// Relies on OnBecameVisible having already cached the mark sprite.
    /// </summary>
    public void IsSelectedMark(bool enable)
    {
        isSelectedMark.enabled = enable;
    }

    void OnClick()
    {
        // Clicks on empty slots are ignored.
        if (item == null) return;

        if (newIcon)
        {
            Destroy(newIcon);
        }

        if (runeItemType == RuneItemType.DefaultInventory)
        {
            // The mark sprite depends on the inventory: a slot frame for the default inventory and
            // a check icon for enchanting.
            isSelectedMark.spriteName = "selectSlot";
            GHSingleton<RuneInventory, RuneInventoryAttribute>.instance.SelectedBox(this);
        }
        else if (runeItemType == RuneItemType.EnchantInventory)
        {
            isSelectedMark.spriteName = "iconCheck";
            GHSingleton<RuneEnchantInventory, RuneEnchantInventoryAttribute>.instance.SelectedBox(this);
        }
        else
        {
            Debug.LogWarning("Error check runeItemType!");
        }
    }
}
