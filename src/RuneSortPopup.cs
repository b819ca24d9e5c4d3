/*
 * One sort popup serves both rune inventories. Init records which inventory opened it and places
 * the popup for that inventory. Each sort message forwards to the matching inventory singleton and
 * then hides the popup. MessageClose only hides it.
 */
using UnityEngine;

/// <summary>
/// Supplies the parent path, prefab name and local position for the popup singleton.
/// </summary>
public class RuneSortPopupAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; } }
	public override string PrefabName { get { return "RuneSortPopup"; } }
	public override MessageVector3 LocalPosition { get { return (MessageVector3)new Vector3( 0.0001016855f, 0f, -1480.528f ); } }
}
public class RuneSortPopup : GHSingleton< RuneSortPopup, RuneSortPopupAttribute >
{
	RuneItem.RuneItemType runeItemType;

    public void Init(RuneItem.RuneItemType runeItemType)
	{
		//정렬 팝업이 하나라서 들어온 스크립트에 맞게 위치값을 바꾼다.
		//내 인벤은 가운데 정렬 팝업이 나오고 에파짐승팝업은 오른쪽으로 보여진다.
		//그래서 렌더큐도 적용하지 않는다.
		this.runeItemType = runeItemType;

		// The default inventory puts the popup at x 0; any other type shifts it to x -15 at the
		// same depth.
		if( runeItemType == RuneItem.RuneItemType.DefaultInventory )
			transform.localPosition = new Vector3( 0f, 0f, -1480f );
		else
			transform.localPosition = new Vector3( -15f, 0f, -1480f );
		
		StagePropertie.RegisteUnload( this );
	}

	void MessageSortGrade()
	{
		// Any type other than DefaultInventory routes to the enchant inventory, so the else branch
		// covers EnchantInventory.
		if( runeItemType == RuneItem.RuneItemType.DefaultInventory )
			GHSingleton<RuneInventory,RuneInventoryAttribute>.instance.MessageSortGrade();
		else
			GHSingleton<RuneEnchantInventory, RuneEnchantInventoryAttribute>.instance.MessageSortGrade();

        gameObject.SetActive(false);
	}
	void MessageSortLevel()
	{
		if( runeItemType == RuneItem.RuneItemType.DefaultInventory )
			GHSingleton<RuneInventory, RuneInventoryAttribute>.instance.MessageSortLevel();
		else
			GHSingleton<RuneEnchantInventory, RuneEnchantInventoryAttribute>.instance.MessageSortLevel();

        gameObject.SetActive(false);
	}
    void MessageSortName()
    {
        if (runeItemType == RuneItem.RuneItemType.DefaultInventory)
            GHSingleton<RuneInventory, RuneInventoryAttribute>.instance.MessageSortName();
        else
            GHSingleton<RuneEnchantInventory, RuneEnchantInventoryAttribute>.instance.MessageSortName();

        gameObject.SetActive(false);
    }

	public void MessageClose()
    {
        gameObject.SetActive(false);
	}
}
