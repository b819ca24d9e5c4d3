/*
 * Places the item menu singleton prefab under a middle anchor and handles its behaviour while
 * shown. Once the stage has started, enabling it pushes a closer onto the global UI closer stack,
 * keyed by this object's instance ID, and refreshes the menu button alarms. Each Message handler
 * opens a target menu and then closes this one.
 */
using UnityEngine;

public class ItemMenuAttribute : GHSingletonAttribute
{
    public override string OrigianlPath { get { return MenuContentsUIMiddleAnchor; } }
    public override string PrefabName { get { return "ItemMenu"; } }
    public override MessageVector3 LocalPosition { get { return new Vector3(0.0001286268f, -80.0052f, 0); } }
}

public class ItemMenu : GHSingleton<ItemMenu, ItemMenuAttribute>
{
    static public void SetActive(bool active)
    {
        // Hiding is skipped when no instance is initialised; showing always goes through instance.
        if (!active && !IsInitInstance)
            return;

        instance.gameObject.SetActive(active);
    }

    GameObject uICamera2;
    void OnEnable()
    {
        // Before the stage starts, no closer is pushed and the alarms are not refreshed.
        if (!StagePropertie.instance.StageStart)
            return;

        GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
        closer.closeFn = MessageClose;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack(closer);

        MenuBtnUI.instance.RefreshNewItemInventoryAlarm();
        MenuBtnUI.instance.RefreshNewItemAlarm();

        GHSingleton<AttackMonsterMenu, AttackMonsterMenuAttribute>.instance.isFullInvenCheck = false;
    }

    void OnDisable()
    {
        // Removes the closer by the same instance ID that OnEnable used to push it.
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
    }

    void MessageClose()
    {
        MenuBtnUI.CloseButton(MenuMainCastle.UIType.InventoryMenu);
    }

    void MessageItemInventory()
    {
        GHSingleton<NewInventoryUI, NewInventoryUIAttribute>.instance.UpdateSceneCharacterMesh();

        MenuBtnUI.instance.RefreshNewItemAlarm();
        MenuBtnUI.SetButton(MenuMainCastle.UIType.Inventory, false);

        MessageClose();
    }

    void MessageItemSell()
    {
        MenuBtnUI.SetButton(MenuMainCastle.UIType.ItemSell, false);

        Transform parent = GameObject.Find("MenuMainItemListUI2").transform;

        // The item sell view needs its second camera turned on before this menu closes.
        uICamera2 = parent.Find("Camera2").gameObject;
        uICamera2.SetActive(true);

        MessageClose();
    }

    void MessageGemInventory()
    {
        MenuBtnUI.instance.RefreshNewItemAlarm();
        MenuBtnUI.SetButton(MenuMainCastle.UIType.GemInventory, false);

        MessageClose();
    }
}
