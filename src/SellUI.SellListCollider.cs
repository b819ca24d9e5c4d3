using UnityEngine;

/// <summary>
/// The drag area of the sell list: one collider over the rows the sell list fills, so a press
/// anywhere in them (between the boxes too) drags the sell-list camera.
/// </summary>
public partial class SellUI : BasicMainUI<SellUI, SellUIAttribute> {
	private void GenerateGaurdianSellListCollider(BetterList<GUARDIAN_SELL_LIST> sellList)
	{
		GenerateSellListCollider(sellList.size);
	}

	private void GenerateItemSellListCollider(BetterList<ITEM_SELL_LIST> sellList)
	{
		GenerateSellListCollider(sellList.size);
	}

	/// <summary>
	/// The grid is m_SellLimitIndex wide at a 77-unit pitch from (0, 0), as ResetSellItemListPos_TotalGold
	/// lays it out; the collider covers every row in use (one row when the list is empty).
	/// </summary>
	private void GenerateSellListCollider(int count)
	{
		int rows = Mathf.Max(1, (count + m_SellLimitIndex - 1) / m_SellLimitIndex);
		float width = 77 * m_SellLimitIndex;
		float height = 77 * rows;

		BoxCollider boxCollider = itemListSell.GetComponent<BoxCollider>();
		if (boxCollider == null)
		{
			boxCollider = itemListSell.gameObject.AddComponent<BoxCollider>();
		}
		boxCollider.center = new Vector3(width / 2 - 38.5f, -(height / 2 - 38.5f), 0);
		boxCollider.size = new Vector3(width, height, 0);

		UIDragCamera dragCamera = itemListSell.GetComponent<UIDragCamera>();
		if (dragCamera == null)
		{
			dragCamera = itemListSell.gameObject.AddComponent<UIDragCamera>();
		}
		dragCamera.draggableCamera = uIDraggableCamera2;
	}
}
