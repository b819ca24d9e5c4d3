/*
 * Shows one gem inventory slot and routes clicks on it to the gem inventory screen. The owner
 * calls init to store the slot data and flags, and the visuals are built later, the first time the
 * slot becomes visible. That first OnBecameVisible finds the child objects, adds textures, and
 * applies the lock, drag and selection state. A click on a filled slot clears its "new" marker and
 * alarm entry. It then calls a different GemInventoryUI method depending on the current inventory
 * mode.
 */
using System.Collections.Generic;
using Client;
using UnityEngine;

public class GemItemBox : MonoBehaviour
{
    public UnityEngine.GameObject NewIcon
    {
        get { return newIcon; }
        set { this.newIcon = value; }
    }

    private UITexture icon;
    private UITexture bg;
    private UISprite isSelectedMark;
    private UIDragCamera uIDraggableCamera;
    public GameObject spriteBlack;

    public GameObject newIcon;

    public GemInventorySlotData item;

    private GemInventoryUI.eInvenTapType tapType;

    private bool _isLock;
    private bool _isSelected;
    private bool _isDraggable = true;

    private void OnBecameVisible()
    {
        // OnBecameVisible can fire many times, and icon doubles as the "already built" flag, so
        // setup runs once. State passed to init after that point does not reach the visuals.
        if (icon) return;

        // The Icon and BlankBox children get a UITexture added here rather than looked up, so
        // their textures are set only from code.
        icon = transform.FindChild("UI/Icon").gameObject.AddComponent<UITexture>();
        bg = transform.FindChild("UI/BlankBox").gameObject.AddComponent<UITexture>();
        isSelectedMark = transform.FindChild("UI/IsSelectedMark").GetComponent<UISprite>();
        spriteBlack = transform.FindChild("UI/SpriteBlack").gameObject;
        uIDraggableCamera = gameObject.GetComponent<UIDragCamera>();

        isSelectedMark.enabled = false;
        // A locked slot shows the black overlay at first, but only when it holds an item, because
        // the empty branch turns the overlay off again.
        spriteBlack.SetActive(_isLock);
        uIDraggableCamera.enabled = _isDraggable;
        if (item != null)
        {
            icon.enabled = true;
            icon.shader = StagePropertie.AlphaTest;
            // The icon name is the gem's IconIndex followed by the shape string derived from
            // iStyle. For example, an IconIndex of 5 and a shape string of "Round" give "5Round".
            string iconName = string.Format("{0}{1}", GlobalData.instance.gemAttributesMap[item.id].IconIndex, GlobalData.GemInfoAttribute.GetShapeFromiStyle(item.iStyle));
            icon.mainTexture = TG.GetIcon(iconName);

            bg.enabled = true;
            bg.shader = StagePropertie.AlphaTest;
            // Caches the attribute record on the slot data, so its grade can pick the background
            // texture on the next line.
            item.attribute = GlobalData.instance.gemAttributesMap[item.id];
            bg.mainTexture = GlobalData.GemInfoAttribute.LoadIconBgByGrade(item.attribute.GemGrade);
            isSelectedMark.enabled = _isSelected;
        }
        else
        {
            // An empty locked slot marks the lock with the "GuardianInventoryLock" texture instead
            // of the overlay.
            spriteBlack.SetActive(false);
            if (_isLock)
            {
                icon.mainTexture = TG.GetIcon("GuardianInventoryLock");
            }
        }
    }

    /// <summary>
    /// Only stores values and touches no components, so it can run before the slot is first
    /// visible.
    /// </summary>
    public void init(GemInventoryUI.eInvenTapType tapType, GemInventorySlotData item, bool isDraggable, bool isLock = false, bool isSelected = false)
    {
        this.item = item;
        this.tapType = tapType;
        _isDraggable = isDraggable;
        _isLock = isLock;
        _isSelected = isSelected;
    }

    /// <summary>
    /// isSelectedMark is assigned only in OnBecameVisible, so this needs the slot to have been
    /// visible once.
    /// </summary>
    public void IsSelectedMark(bool enable)
    {
        isSelectedMark.enabled = enable;
    }

    /// <summary>
    /// Empty slots ignore clicks. Compose mode marks the slot with a check sprite, while craft and
    /// default modes use the slot highlight sprite. Any other mode changes nothing beyond clearing
    /// the new marker.
    /// </summary>
    private void OnClick()
    {
        if (item == null)
            return;

        if (newIcon)
            GameObject.Destroy(newIcon);

        GHGlobal.instance.newGemAlarm.Remove(item.itemUID);

        if (GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.InvenMode == GemInventoryUI.eGemInvenMode.GemComposeMode)
        {
            isSelectedMark.spriteName = "iconCheck";
            GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.SelectedBox(this);
        }
        else if (GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.InvenMode == GemInventoryUI.eGemInvenMode.GemCraftMode)
        {
            isSelectedMark.spriteName = "selectSlot";
            GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.SelectedGemForEquip(this);
        }
        else if (GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.InvenMode == GemInventoryUI.eGemInvenMode.Default)
        {
            isSelectedMark.spriteName = "selectSlot";
            GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.SelectedBoxInfo(this);
        }
    }

    internal void SetUseable(bool useable)
    {
        // Unusable gems are tinted red and usable ones get white, which is an untinted texture.
        icon.color = useable == false ? Color.red : Color.white;
    }
}
