/*
 * One cell in the boss raid point shop grid. init binds it to an inventory slot, shows the item
 * icon and bundle count (or an empty cell for a null slot), and turns drag scrolling on or off. A
 * click on a filled cell reports it to the BossRaidPointShop singleton as the current selection,
 * and IsSelectedMark shows or hides its highlight.
 */
using UnityEngine;

public class RaidPointShopItem : MonoBehaviour {

	private UITexture icon;
	private UISprite isSelectedMark;
	private UILabel count;
	private UIDragCamera uIDraggableCamera;

	[HideInInspector]
	public Client.InventorySlotData inventorySlotData;

	[HideInInspector]
	public Client.GuardianInfo guardianInfo;
	
	
	public void init(Client.InventorySlotData inventorySlotData,  bool isDraggable = true)
	{
        this.inventorySlotData = inventorySlotData;

		icon = transform.FindChild("UI/Icon").gameObject.AddComponent<UITexture>();
		isSelectedMark = transform.FindChild ("UI/IsSelectedMark").GetComponent<UISprite>();

		count = transform.FindChild ("UI/Count").GetComponent<UILabel>();
		uIDraggableCamera = gameObject.GetComponent<UIDragCamera>();
		// The highlight starts hidden; init has to run before IsSelectedMark, which uses the
		// cached sprite.
		isSelectedMark.enabled = false;

		uIDraggableCamera.enabled = isDraggable;
	
		
		if(inventorySlotData != null)
		{
			icon.enabled = true;
			
			icon.shader = StagePropertie.AlphaTest;
			icon.mainTexture = TG.GetIcon(inventorySlotData.attribute.IconIndex);
		
			// A count of zero or less shows no number.
			if (inventorySlotData.attribute.BundleCount > 0)
			{
				count.text = inventorySlotData.attribute.BundleCount.ToString();
			}
			else
			{
                count.text = string.Empty;
			}
		}
		else
		{
			icon.enabled = false;
            count.text = string.Empty;
		}
	}

	

	void OnClick()
	{
        if( inventorySlotData == null )
            return;

        GHSingleton<BossRaidPointShop, BossRaidPointShopAttribute>.instance.CurrentSelectBox(this);
	}

	public void IsSelectedMark( bool isEnable )
	{
		isSelectedMark.enabled = isEnable;
	}
}
