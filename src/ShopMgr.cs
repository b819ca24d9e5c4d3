/*
 * Scene root for the shop. Awake and Start forward to the OnAwake and OnStart overrides, and the
 * first ShopMgr to wake becomes instance. RefreshUI updates the item shop list, the training state
 * and the avatar, but only while the object is active in the hierarchy.
 */
using UnityEngine;

public class ShopMgr : MenuChracterSceneRoot
{
    public static ShopMgr instance;

    public GameObject m_ItemData;

    public ClassifyItemData m_ClassifyItemData;

    bool excuteAwake;

    void Awake()
    {
        OnAwake();
    }

    protected override void OnAwake()
    {
        // The flag lets OnAwake run its body once, even if it is called again after Awake.
        if (excuteAwake == true) return;
        excuteAwake = true;

        base.OnAwake();
        if (instance == null)
        { 
            instance = this;
        }

        if (null == m_ClassifyItemData)
        {
            UnityEngine.Debug.LogWarning("m_ClassifyItemData컴포넌트 못찾음");   
        }
    }

    // Use this for initialization
    void Start()
    {
        OnStart();
    }

    protected override void OnStart()
    {
        base.OnStart();

        SortClassifySaleItems();

        InventoryAvata.RefreshUI();
    }

    void SortClassifySaleItems()
    {
    }

    public override void RefreshUI()
    {
        if (!gameObject.activeInHierarchy) return;
        ItemShop.instance.UpdateItemList();
        TrainingCharacterStateUI.RefreshUI();
        InventoryAvata.RefreshUI();
    }
}
