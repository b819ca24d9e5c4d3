using UnityEngine;

/// <summary>
/// The item list part of the shop window (ShopUI's "UI/ItemShop").
/// </summary>
public class ItemShop : MonoBehaviour
{
	public static ItemShop instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Rebuilds the shop's item lists.
	/// </summary>
	public void UpdateItemList()
	{
		if (ShopUI.IsInitInstance)
		{
			ShopUI.instance.RefreshUI();
		}
	}

	/// <summary>
	/// Hides the item info shown for the previously clicked item.
	/// </summary>
	public void HideCurrentItem()
	{
		if (ShopItemInfoWindow.instance != null)
		{
			ShopItemInfoWindow.instance.gameObject.SetActive(false);
		}
	}
}
