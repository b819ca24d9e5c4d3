/*
 * Defines a gem sort popup as a GHSingleton whose attribute supplies the parent path, prefab name
 * and a local position. Each sort handler asks GemInventoryUI to re-sort and then hides the popup,
 * so one choice closes it. MessageClose hides it without sorting.
 */
using UnityEngine;

public class GemSortPopupAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
    }

    public override string PrefabName
    {
        get { return "GemSortPopup"; }
    }

    public override MessageVector3 LocalPosition
    {
        get
        {
            return new Vector3(0.0001597404f, 0.0001597404f, -1480.624f);
        }
    }
}

public class GemSortPopup : GHSingleton<GemSortPopup, GemSortPopupAttribute>
{
    public void Init()
    {
        // Init sets its own local position, which differs from the value the attribute returns.
        transform.localPosition = new Vector3(-5,-42,-1480);
        StagePropertie.RegisteUnload(this);
    }

    /// <summary>
    /// These handlers are private and not called in this class. Each one forwards to the matching
    /// GemInventoryUI sort before it deactivates the popup.
    /// </summary>
    private void MessageSortGradeHigh()
    {
        GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.MessageSortGradeHigh();
        gameObject.SetActive(false);
    }
    private void MessageSortGradeLow()
    {
        GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.MessageSortGradeLow();
        gameObject.SetActive(false);
    }
    private void MessageSortObtain()
    {
        GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.MessageSortObtain();
        gameObject.SetActive(false);
    }

    private void MessageSortAttribute()
    {
        GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.MessageSortAttribute();
        gameObject.SetActive(false);
    }
    
    public void MessageClose()
    {
        gameObject.SetActive(false);
    }
}
