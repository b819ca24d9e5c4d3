/*
 * Fills a dropped-item UI slot with an icon and a grade background. One Init overload handles gems
 * and one handles normal items; both go through SettingPrefab, which adds UITexture components to
 * the DropItemIcon and DropItemBg children, and then ShowItemInfo. Textures load asynchronously
 * through BundleManager coroutines. MessageShowItemInfo opens the mini info panel for equipment
 * and soul stones only.
 */
using UnityEngine;
using Client;

public class DropItemBox : MonoBehaviour
{
    public enum ItemType
    {
        EquipItem,
        SoulStone,
        GemItem,
    }

    GlobalData.GemInfoAttribute gemInfo;
    GlobalData.NormalItemAttribute itemInfo;

    GemInventorySlotData gemInventorySlotData;

    UITexture m_DropItemIcon;
    UITexture m_DropItemGradeBG;

    ItemType uiItemType;

    void SettingPrefab()
    {
        m_DropItemIcon = transform.FindChild("DropItemIcon").gameObject.AddComponent<UITexture>();
        m_DropItemGradeBG = transform.FindChild("DropItemBg").gameObject.AddComponent<UITexture>();
    }

    public void Init(GlobalData.GemInfoAttribute _gemInfo, int _number)
    {
        uiItemType = ItemType.GemItem;
        SettingPrefab();

        gemInfo = _gemInfo;
        string iconName = string.Empty;
        string itemName = string.Empty;
        string gradeName = string.Empty;

        gemInventorySlotData = null;

        // Random.Range with int arguments excludes the upper bound, so the gem style is 1 or 2.
        int iStyle = Random.Range(1, 3);

        gemInventorySlotData = new GemInventorySlotData(GlobalData.instance.gemAttributesMap[gemInfo.ID], gemInfo.ID, iStyle, 0, 0, 0);

        string aAndBorC = string.Empty;

        // _number 0, 1 or 2 appends A, B or C to the gem's IconIndex, e.g. IconIndex 12 with
        // _number 1 gives "12B"; any other value adds no suffix.
        switch(_number)
        {
            //보석이 3개가 획득되어졌을 경우
            case 0:
                aAndBorC = "A";
                break;
            case 1:
                aAndBorC = "B";
                break;
            case 2:
                aAndBorC = "C";
                break;
        }

        iconName = string.Format("{0}{1}", GlobalData.instance.gemAttributesMap[gemInfo.ID].IconIndex, aAndBorC);

        // PartsType 0 formats weapon shape names into the localized name and 1 formats armor shape
        // names; other values leave itemName empty.
        if (_gemInfo.PartsType == 0)
        {
            itemName = string.Format(GetLoc.Get(gemInfo.Name), GlobalData.GemInfoAttribute.GetShapeNameFromiStyleWeaponGem(gemInventorySlotData.iStyle));
        }
        else if (_gemInfo.PartsType == 1)
        {
            itemName = string.Format(GetLoc.Get(gemInfo.Name), GlobalData.GemInfoAttribute.GetShapeNameFromiStyleArmorGem(gemInventorySlotData.iStyle));
        }

        gradeName = GlobalData.GemInfoAttribute.LoadIconNameBgByGrade(gemInfo.GemGrade);

        ShowItemInfo(iconName, itemName, gradeName);
    }

    public void Init(GlobalData.NormalItemAttribute _itemInfo)
    {
        // SOUL_STONE gets its own UI type; every other item type is treated as equipment.
        switch (_itemInfo.ItemType)
        {
            case Server.ITEM_TYPE.SOUL_STONE:
                uiItemType = ItemType.SoulStone;
            break;

            default:
                uiItemType = ItemType.EquipItem;
                break;
        }

        SettingPrefab();

        itemInfo = _itemInfo;
        string iconName = itemInfo.IconIndex;
        string itemName = GetLoc.Get(itemInfo.Name);
        string gradeName = GHGlobal.LoadIconBgByGrade(itemInfo.Grade);

        ShowItemInfo(iconName, itemName, gradeName);
    }

    void ShowItemInfo(string _iconName, string _itemName, string _gradeName)
    {
        BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_DropItemIcon, _iconName, null));

        // Non-soul-stone items load the grade background; otherwise it is hidden when no gem info
        // is set (the soul-stone case) and loaded for gems.
        if (itemInfo != null && itemInfo.ItemType != Server.ITEM_TYPE.SOUL_STONE)
        {
            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_DropItemGradeBG, _gradeName, null));
        }
        else if (gemInfo == null)
        {
            m_DropItemGradeBG.gameObject.SetActive(false);
        }
        else
        {
            BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(m_DropItemGradeBG, _gradeName, null));
        }
    }


    void OnClick()
    {
    }

    void MessageShowItemInfo()
    {
        // Gems open no info panel; equipment and soul stones open it by item Id.
        switch (uiItemType)
        {
            case ItemType.EquipItem:
            case ItemType.SoulStone:
                MiniItemInfo.instance.ShowItemInfo(itemInfo.Id, true, 0, null);
            break;

            case ItemType.GemItem:
            break;
        }
    }

    void MessageCloseItemInfo()
    {
        MiniItemInfo.instance.HideItemInfo();
    }
}
