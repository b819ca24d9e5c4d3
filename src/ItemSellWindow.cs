/*
 * Shows a confirmation dialog for selling either an inventory item stack or a rune, and sends the
 * sale to the server. One of the two Init overloads fills the dialog and picks its layout; for
 * stacks the slider drives sellCount and the shown total through OnValueChange. Confirming runs
 * SellItem, which is blocked by sendSellItem until the window is enabled again. The server reply
 * callbacks add the gold, update the client inventory maps and equipment, hide the window and open
 * a completion notice whose close refreshes the shop or inventory screen.
 */
using UnityEngine;
using Server;
using System.Collections.Generic;
using static Definition;

/// <summary>
/// Supplies the parent path, prefab name and local position that the GHSingleton base uses to place
/// this window's prefab.
/// </summary>
public class ItemSellWindowAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get { return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor"; }
	}

	public override string PrefabName
	{
		get { return "ItemSellWindow"; }
	}

	public override MessageVector3 LocalPosition
	{
		get { return (MessageVector3)new Vector3(-0.0001363754f, 0.0001517534f, -1446.099f); }
	}
}

[AddComponentMenu("Scripts/UI/New/GHSingleton/ItemSellWindow")]
public class ItemSellWindow : GHSingleton<ItemSellWindow, ItemSellWindowAttribute>
{
	public UITexture itemIcon;
	public UITexture itemIconBG;

	UISlider slider;
	TextMesh sliderCount;
	/// <summary>
	/// Number of units chosen for a stack sale; OnValueChange keeps it at 1 or more, and the result
	/// callback compares it with the slot count to decide between removing the slot and reducing
	/// its count.
	/// </summary>
	short sellCount;
	TextMesh itemName;
	UILabel price;
	TextMesh grade;
	UILabel labelEnchant;
	Transform cancelButton;
	Transform confirmButton;
	Transform bGSprite;
	TextMesh Title;
	private bool isSingleItem;
	private GameObject m_CashTypeIcon;
	/// <summary>
	/// Same child object as the price label, so hiding it also hides the price text.
	/// </summary>
	private GameObject m_TextSellMoneyValue;		//중앙 판매가격
	private GameObject m_Description;
	private SellType sellType;
	private SellUIType sellUIType;
	/// <summary>
	/// Item attribute and slot data are set only by the inventory Init; the rune Init leaves them
	/// from any earlier item sale.
	/// </summary>
	private GlobalData.NormalItemAttribute item;
	private Client.InventorySlotData inventorySlotData;
	private bool initPrefabs;
	private GlobalData.RuneInfoAttribute runeInfoAttribute;
	private DATA_RUNE_INFO runeItem;
	public float limitWaitTime = 10.0f;

	/// <summary>
	/// Set by the first SellItem call so repeated confirms send only one request; OnEnable clears
	/// it for the next opening.
	/// </summary>
	private bool sendSellItem = false;

	void OnDestroy()
	{
		// Clears the singleton reference only if it still points at this object, so destroying a
		// second copy leaves the live one registered.
		if (m_instance == this)
		{
			instance = null;
		}
		GHGlobal.Release(this.itemIcon);
		GHGlobal.Release(this.itemIconBG);
	}
	
	/// <summary>
	/// Looks up the child widgets once, on the first Init; both Init overloads call it before
	/// touching any widget.
	/// </summary>
	void InitPrefabs()
	{
		if (this.initPrefabs == false)
		{
			this.itemIcon = this.transform.FindChild("ItemIcon").GetComponent<UITexture>();
			this.itemIconBG = this.transform.FindChild("ItemIconBG").GetComponent<UITexture>();
			this.slider = this.transform.FindChild("Slider").GetComponent<UISlider>();
			this.sliderCount = this.transform.FindChild("sliderCount").GetComponent<TextMesh>();
			this.itemName = this.transform.FindChild("ItemName").GetComponent<TextMesh>();
			this.price = this.transform.FindChild("TextSellMoneyValue").GetComponent<UILabel>();
			this.grade = this.transform.FindChild("Grade").GetComponent<TextMesh>();
			this.labelEnchant = this.transform.FindChild("LabelEnchant").GetComponent<UILabel>();
			this.cancelButton = this.transform.FindChild("CancelButton");
			this.confirmButton = this.transform.FindChild("ConfirmButton");
			this.bGSprite = this.transform.FindChild("BG");
			this.Title = this.transform.FindChild("Title").GetComponent<TextMesh>();

			this.m_CashTypeIcon = this.transform.FindChild ("CashTypeIcon").gameObject;
			this.m_TextSellMoneyValue = this.transform.FindChild("TextSellMoneyValue").gameObject;
			this.m_Description = this.transform.FindChild( "Description" ).gameObject;

			this.initPrefabs = true;
		}
	}
	
	/// <summary>
	/// Each time the window appears it plays the scale tween and pushes a closer keyed by its
	/// instance id, so a global close action calls MessageCancle and hides it.
	/// </summary>
	void OnEnable()
	{
		this.sendSellItem = false;

		GHGlobal.UIScaleTween(gameObject);
		GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		closer.closeFn = MessageCancle;
		closer.tr = transform;
		GHGlobal.PushUiCloserStack(closer);
	}

	/// <summary>
	/// Removes the closer by the same instance id on any deactivation, including the ones done by
	/// the sale callbacks.
	/// </summary>
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	/// <summary>
	/// Turns the slider position into a unit count by ceiling val times the step count. With 5
	/// steps, 0.5 gives ceil(2.5) = 3 and 1.0 gives 5; 0 would give 0, which is raised to 1 so a
	/// sale never has zero units. The price label shows the unit price times that count.
	/// </summary>
	void OnValueChange(float val)
	{
		if (GHGlobal.ShowDebugLog)
			Debug.Log(string.Format("val = {0}, sellCount={1}", val, this.sellCount));
		
		this.sellCount = (short)Mathf.Ceil(val * this.slider.numberOfSteps);

		if (this.sellCount == 0)
		{
			this.sellCount = 1;
		}
		this.sliderCount.text = string.Format( "{0:n0}", this.sellCount );
		this.price.text = string.Format( "{0:n0}", (this.item.PriceSell * this.sellCount) );
	}
	
	private enum SellType
	{
		Item,
		Rune
	}

	[HideInInspector]
	public enum SellUIType
	{
		Inventory,
		MultipleSell
	}

	/// <summary>
	/// Fills the dialog for an inventory slot. It first resets the standard confirm layout every
	/// time, because a previous MultipleSell call moves the icon and name and hides the price
	/// parts.
	/// </summary>
	public void Init(Client.InventorySlotData inventorySlotData, SellUIType Type)
	{
		StagePropertie.RegisteUnload(this);

		InitPrefabs();
		this.sellType = SellType.Item;
		this.inventorySlotData = inventorySlotData;
		this.item = inventorySlotData.attribute;
		MenuChracterSceneRoot.currentActiveWindow = gameObject;
		sellUIType = Type;
		grade.gameObject.SetActive(true);
		m_CashTypeIcon.SetActive (true);
		m_TextSellMoneyValue.SetActive (true);
		m_Description.SetActive (true);
		//진행 도중 다중판매-> 일반판매 위치가 변경되는 문제 수정
		Title.text = GetLoc.Get("_판매확인");
		itemIcon.transform.localPosition = new Vector3(-194, 32, -20);
		itemIconBG.transform.localPosition = new Vector3(-194, 32, -15);
		itemName.transform.localPosition = new Vector3(-135, 73, -15.2f);
		itemName.transform.localScale = new Vector3(10, 10, 1);
		itemName.anchor = TextAnchor.UpperLeft;
		itemName.alignment = TextAlignment.Left;
		
		// Stacks of more than one get the slider and the taller layout with lower buttons; a
		// single item hides the slider and is always sold as one unit.
		if(inventorySlotData.count > 1)
		{

			slider.gameObject.SetActive(true);
			sliderCount.gameObject.SetActive(true);
			isSingleItem = false;

			// Caps the steps at 999 so one sale covers at most 999 units: a stack of 1500 gets 999
			// steps, and a full slider gives ceil(1 × 999) = 999.
			if(inventorySlotData.count < 1000)
			{
				slider.numberOfSteps = inventorySlotData.count;
			}
			else
			{
				slider.numberOfSteps = 999;
			}
			
			// Starting at 0 and running OnValueChange directly sets sellCount to 1 and fills the
			// count and price labels before any drag.
			slider.sliderValue = 0f;
			slider.onValueChange = OnValueChange;
			
			OnValueChange(slider.sliderValue);

			//다중판매 추가 정보
			if(sellUIType == SellUIType.MultipleSell)
			{
				grade.gameObject.SetActive(false);
				m_CashTypeIcon.SetActive (false);
				m_TextSellMoneyValue.SetActive (false);
				m_Description.SetActive (false);
				Title.text = GetLoc.Get("_수량선택");
				itemIcon.transform.localPosition = new Vector3(5, 32,-8.65f);
				itemIconBG.transform.localPosition = new Vector3(5, 32, -5.3f);
				itemName.transform.localPosition = new Vector3(10, -18, -15.2f);
				itemName.transform.localScale = new Vector3(8, 8, 1);
				itemName.anchor = TextAnchor.UpperCenter;
				itemName.alignment = TextAlignment.Center;
			}
			
			this.grade.text = GetLoc.Get(GlobalData.NormalItemAttribute.GradeToString(this.item));
			
			this.cancelButton.localPosition = new Vector3(-112, -176, -1);
			this.confirmButton.localPosition = new Vector3(112, -176, -1);
			
			this.bGSprite.localScale = new Vector3(547, 388, 1);
		}
		else
		{
			this.slider.gameObject.SetActive(false);
			this.sliderCount.gameObject.SetActive(false);
			this.isSingleItem = true;
			
			this.grade.text =	GetLoc.Get(GlobalData.NormalItemAttribute.GradeToString(this.item));
			
			this.cancelButton.localPosition = new Vector3(-112, -92, -1);
			this.confirmButton.localPosition = new Vector3(112, -92, -1);
			
			this.bGSprite.localScale = new Vector3(547, 305, 1);
		}
		
		// Icons load through coroutines on BundleManager, so their textures can appear after Init
		// returns.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.itemIcon, this.item.IconIndex, StagePropertie.AlphaTest));
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.itemIconBG, GHGlobal.LoadIconBgByGrade(this.item.Grade), StagePropertie.AlphaTest));

		this.itemName.text 			= string.Format("{0}", GetLoc.Get(item.Name) );

		// Shows one unit's price without thousands separators, replacing the text OnValueChange
		// set; the total appears once the slider moves.
		this.price.text = item.PriceSell.ToString();
		// A nonzero enchant level shows as a plus sign and the number, for example 3 becomes "+3";
		// zero leaves the label empty.
		labelEnchant.text = ( inventorySlotData.enchantIndex != 0 ) ? string.Format("+{0}", inventorySlotData.enchantIndex) : string.Empty;
	}

	/// <summary>
	/// Fills the dialog for one rune using the single-item layout. The attribute comes from
	/// runeInfoAttributeMap by the rune's cid, and the price is derived from the rune grade and its
	/// level.
	/// </summary>
	public void Init( DATA_RUNE_INFO _runeItem )
	{
		InitPrefabs();
		this.runeItem = _runeItem;

		this.sellType = SellType.Rune;
		this.runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[this.runeItem.cid];

		grade.gameObject.SetActive(true);

        this.m_CashTypeIcon.SetActive(true);

        this.m_TextSellMoneyValue.SetActive(true);

        this.m_Description.SetActive(true);

        StagePropertie.RegisteUnload(this);

        slider.gameObject.SetActive(false);
		sliderCount.gameObject.SetActive(false);
		
		cancelButton.localPosition		= new Vector3(-112, -92, -1);
		confirmButton.localPosition		= new Vector3(112, -92, -1);

		itemIcon.transform.localPosition = new Vector3(-194, 32, -8.65f);
		itemIconBG.transform.localPosition = new Vector3(-194, 32, -5.3f);
		itemName.transform.localPosition = new Vector3(-135, 73, -15.2f);
		itemName.anchor = TextAnchor.UpperLeft;
		itemName.alignment = TextAlignment.Left;
		itemName.transform.localScale = new Vector3(10, 10, 1);
		
		bGSprite.localScale = new Vector3(547, 305, 1);
		Title.text = GetLoc.Get("_판매확인");
		itemName.text 			= string.Format(GetLoc.Get("ItemSellWindow_판매"), GetLoc.Get(runeInfoAttribute.Name) );
		price.text 			= string.Format( "{0:n0}", StringConverter.ConvertRuneSellPrice( runeInfoAttribute.RuneGrade, runeItem.iLevel ) );
		labelEnchant.text 	= string.Empty;
		grade.text			= StringConverter.ConvertRuneGrade( this.runeInfoAttribute.RuneGrade );
		
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.itemIcon, this.runeInfoAttribute.IconIndex, StagePropertie.AlphaTest));
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.itemIconBG, "Icon_Blank", StagePropertie.AlphaTest));
	}

	private void MessageCancle()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The first call after enabling sends the sale; later calls return at once until OnEnable
	/// clears the flag.
	/// </summary>
	private void SellItem()
	{
		if(sendSellItem == true)
		{
			return;
		}
		else
		{
			sendSellItem = true;	
		}
		
		if(sellType == SellType.Item)
		{
			// MultipleSell passes the slot and count to ItemSellUI's coroutine instead of sending
			// a request from here.
			if(sellUIType == SellUIType.MultipleSell)
			{
				ItemSellUI.instance.StartCoroutine(ItemSellUI.instance.Co_CreateSelectItem(inventorySlotData, sellCount));
			}
			else
			{
				List<SELL_ITEMS_INFO> slist = new List<SELL_ITEMS_INFO>(); 
				SELL_ITEMS_INFO sitem = new SELL_ITEMS_INFO();
				sitem.eidItem = inventorySlotData.itemUID;
				if(isSingleItem)
				{
					// Single items always send a count of 1 whatever sellCount holds; the price
					// field carries the per-unit sell price.
					sitem.sItemSellCount = 1;
				}
				else
				{
					sitem.sItemSellCount = sellCount;
				}
				sitem.nItemSellPrice = inventorySlotData.attribute.PriceSell;
				slist.Add(sitem);
				ServerMessage.instance.SellItems(slist, Definition.Protocol.CGNETMESSAGE_RESULT_SELL_ITEM, SellItemResultCB);
			}

			// Item sales hide the window right after sending, while a rune sale leaves it open
			// until SellRuneResultCB hides it.
			gameObject.SetActive(false);
		}
		else if( sellType == SellType.Rune )
		{
			ServerMessage.instance.SellRune( this.runeItem.eid, SellRuneResultCB );
		}
	}

	/// <summary>
	/// Adds the gold the server reports, drops the rune from the client rune map, hides the window,
	/// shows the completion notice and restarts the rune inventory listing.
	/// </summary>
	private void SellRuneResultCB( byte[] byteData )
	{
		Server.MsgStruct.SMESSAGE_RESULT_SELL_RUNE message = new Server.MsgStruct.SMESSAGE_RESULT_SELL_RUNE(byteData);
		
		GHGlobal.instance.UserGold += message.nSellPrice;
		
		// remove rune UID Map
		GHGlobal.inventoryRuneUIDMap.Remove( runeItem.eid );
		
		this.gameObject.SetActive(false);
		ConfirmUI.ShowOnlyConfirm(RefreshUI, GetLoc.Get("판매완료"), GetLoc.Get("판매가 완료 되었습니다."), Modalable.ModalType.Modeless, GetLoc.Get("_확인"), string.Empty, true);
		
		ItemInfoBox.instance.ClearItemInfo();
		
		// Rune Inventory update
		GHGlobal.instance.StartCoroutine( RuneInventory.instance.Init(null) );
	}

	void MessageConfirm()
	{
		this.SellItem();
	}
	/// <summary>
	/// Runs when the completion notice closes and refreshes whichever screen is current: the shop
	/// for Shop or LuckyBox, the inventory tab for Inventory, and nothing else for other screens.
	/// </summary>
	private void RefreshUI(ConfirmUI.QueryType quaryType)
	{
		if(MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Shop
			|| MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.LuckyBox)
		{
			ShopUI.instance.RefreshUI();
		}
		else if(MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.Inventory)
		{
			NewInventoryUI.instance.TapRefreshUI(NewInventoryUI.instance.IvenTapType);
		}
		
		SelectSlot.Show(false);
	}
	
	/// <summary>
	/// Steps the count down by one through the slider. With 5 steps and sellCount 3, the count
	/// drops to 1 and the value becomes 1 / 4 = 0.25, which OnValueChange would turn into
	/// ceil(1.25) = 2.
	/// </summary>
	void MessageMinus()
	{
		if (this.sellCount > 1)
		{
			this.sellCount -= 2;
			this.slider.sliderValue = ((float)this.sellCount / (float)(this.slider.numberOfSteps - 1));
		}
	}
	
	/// <summary>
	/// Steps the count up by one through the slider: with 5 steps and sellCount 2, the value
	/// becomes 2 / 4 = 0.5, which OnValueChange turns into ceil(2.5) = 3. Nothing happens once
	/// sellCount reaches the step count.
	/// </summary>
	void MessagePlus()
	{
		if (this.slider.numberOfSteps > this.sellCount)
		{
			this.slider.sliderValue = ((float)this.sellCount / (float)(this.slider.numberOfSteps - 1));
		}
	}
	
	internal void SetActiveUI(bool setActive)
	{
		gameObject.SetActive(setActive);
	}

	/// <summary>
	/// Applies a completed item sale on the client: it adds the reported gold, removes or shrinks
	/// the inventory entry and unequips the sold slot when it is equipped.
	/// </summary>
	private void SellItemResultCB(byte[] byteData)
	{
		Server.MsgStruct.SMESSAGE_RESULT_SELL_ITEM success = new Server.MsgStruct.SMESSAGE_RESULT_SELL_ITEM(byteData);
		
		if (!ItemSellWindow.IsInitInstance)
		{
			Debug.LogError("ItemSellWindow.IsInitInstance == false");
		}
		
		GHGlobal.instance.UserGold += success.nSellPrice;
		if (this.isSingleItem == true)
		{
			GHGlobal.inventoryItemUIDMap.Remove(this.inventorySlotData.itemUID);
			
			// Item types listed here skip the equipment check; any other single item is unequipped
			// when the equipped icon for its type holds this same slot data.
			if(inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.CONVENIENCE
			   && inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.DROPITEM
			   && inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.TICKET_CRYSTAL_ITEM_GACHA
			   && inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.TICKET_GOLD_ITEM_GACHA
			   && inventorySlotData.attribute.ItemType != Server.ITEM_TYPE.TICKET_GUARDIAN_GACHA)
			{
				if (GHGlobal.ShowDebugLog)
					Debug.Log("inventorySlotData.attribute.ItemType=" + inventorySlotData.attribute.ItemType);
				if (GHGlobal.ShowDebugLog)
					Debug.Log("inventorySlotData = " + inventorySlotData);
				if (EquipItemButton.equipIcons[inventorySlotData.attribute.ItemType].inventorySlotData == this.inventorySlotData)
				{
					GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].RemoveEquipItem(this.inventorySlotData);
					EquipItemButton.equipIcons[this.item.ItemType].SetItem(null);
					EquipItemButton.RefreshUI();
				}
			}
			
			InventoryAvata.RefreshUI();
		}
		else
		{
			// Selling the whole stack removes the slot and, for equipable types, unequips it if it
			// is equipped; a partial sale only lowers the count, for example 10 minus 4 leaves 6.
			if (inventorySlotData.count == this.sellCount)
			{
				GHGlobal.inventoryItemUIDMap.Remove(this.inventorySlotData.itemUID);
				if ((inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.WEAPON)
				    || (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.ARMOR)
				    || (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.NECKLACE)
				    || (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.EARRING)
				    || (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.RING)
				    || (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.POTION1)
				    || (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.POTION2)
				    || (inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.Skin))
				{
					if (EquipItemButton.equipIcons[inventorySlotData.attribute.ItemType].inventorySlotData == this.inventorySlotData)
					{
						GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].RemoveEquipItem(this.inventorySlotData);
						EquipItemButton.equipIcons[this.item.ItemType].SetItem(null);
						EquipItemButton.RefreshUI();
					}
				}
			}
			else
			{
				inventorySlotData.count -= this.sellCount;
			}
		}
		
		// Hiding the window and clearing the info box come after the inventory update, and the
		// notice's close runs RefreshUI.
		this.gameObject.SetActive(false);
		ConfirmUI.ShowOnlyConfirm(RefreshUI, GetLoc.Get("판매완료"), GetLoc.Get("판매가 완료 되었습니다."), Modalable.ModalType.Modeless, GetLoc.Get("_확인"), string.Empty, true);
		
		ItemInfoBox.instance.ClearItemInfo();
	}
}
