/*
 * Builds and shows a shop grid of items for the currently selected tab. Init runs SettingPrefabs
 * once and then RefreshUI, which rebuilds the per-tab item lists in itemMap from the global item
 * attributes, wires up the list camera and viewport, and restarts the RefreshShopList coroutine.
 * That coroutine creates one box per item, pads with blank boxes, and sizes the scroll bar. The
 * boxes are kept in static lists that DestroyItemBox empties. OnEnable records each selected
 * class's equipped mesh IDs, so that on Close UpdateSceneCharacterMesh can reload only the
 * characters whose equipment changed.
 */
using Client;
using Server;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopUI : GHSingleton<ShopUI, ShopUIAttribute> 
{
	private GHGlobal gHGlobal;

	private UIAnchor m_ItemBoxUIAnchor;

	private GameObject m_ItemBox;			//장비 상자
	private GameObject m_BlankBox;
	private UIDraggableCamera uIDraggableCamera;
	private UIViewport uIViewport;
	
	private Transform topLeft;
	private Transform bottomRight;
	private Transform cameraInitPosTr;
	private GameObject refresh;
	private UIScrollBar InvenScrollBar;
	private ScrollPosition scrollPosition;
	private InventoryAvata inventoryAvataShop;
	private GameObject itemListDot;
	private Transform itemListParent;
	
	private bool isSettingPrefabs;
	
	private bool stopRefresh;

	/// <summary>
	/// Row width of the grid. Item i goes to column i % 8 and row i / 8.
	/// </summary>
	readonly int limitIndex = 8; // 가로에 배치할 갯수
	
	/// <summary>
	/// Static, so these are shared by every ShopUI instance; DestroyItemBox is static for the same
	/// reason.
	/// </summary>
	private static BetterList<GameObject> itemBoxs;
	private static BetterList<ShopItemBox> shopItemBoxs;
	
	/// <summary>
	/// Set by RefreshShopList when a listed item's id matches specialItemID; SelectSpecialItem does
	/// nothing while it is null.
	/// </summary>
	private InventorySlotData specialItemShopData;
	private int specialItemID;

	public bool endShopItemListing;


	private Dictionary<SEL_ITEM_TYPE, List<InventorySlotData>> itemMap = new Dictionary<SEL_ITEM_TYPE, List<InventorySlotData>>();

	/// <summary>
	/// Mesh IDs of each selected class captured in OnEnable, which UpdateSceneCharacterMesh
	/// compares against the current equipment.
	/// </summary>
	private Dictionary<ClassType, ViewMeshID> originalPlayerItem = new Dictionary<ClassType, ViewMeshID>((int)ClassType.LastClassIndex);


	/// <summary>
	/// Pairs a slot with a float weight.
	/// </summary>
	private struct ItemRatio
	{
		public InventorySlotData inventorySlotData;
		public float ratio;

		public ItemRatio(InventorySlotData inventorySlotData, float ratio)
		{
			this.inventorySlotData = inventorySlotData;
			this.ratio = ratio;
		}
	}

	private void OnDestroy()
	{
		if (m_instance == this) instance = null;
		if (itemBoxs != null) { itemBoxs.Release(); itemBoxs = null; }
	}

	/// <summary>
	/// Replaces all five tab lists with new empty ones on every call, so repeated refreshes do not
	/// accumulate items. Items that use a tab type outside these five are dropped.
	/// </summary>
	void InitItemDatabase()
	{
		itemMap[SEL_ITEM_TYPE.WEAPON] = new List<InventorySlotData>();
		itemMap[SEL_ITEM_TYPE.ARMOR] = new List<InventorySlotData>();
		itemMap[SEL_ITEM_TYPE.ACCESSORY] = new List<InventorySlotData>();
		itemMap[SEL_ITEM_TYPE.CONVENIENCE] = new List<InventorySlotData>();
		itemMap[SEL_ITEM_TYPE.SKIN] = new List<InventorySlotData>();


		ClassType startClassType = gHGlobal.userInfo.startCharacterClassType;

		foreach (GlobalData.NormalItemAttribute normalItemAttribute in GlobalData.instance.itemAttributesMap.Values)
		{
			// Attributes whose Register is 0 never appear in the shop.
			if (normalItemAttribute.Register == 0) continue;

			// Filtering uses the account's start character class, not the character currently
			// selected in the menu; the per-character check happens later in SetUseable.
			if (DataType.IsEquipableClass(normalItemAttribute.EquipClass, startClassType))
			{
				if (itemMap.ContainsKey(ItemUseMgr.GetShopType(normalItemAttribute.StoreTapType)) == false) continue;

				itemMap[ItemUseMgr.GetShopType(normalItemAttribute.StoreTapType)].Add(new InventorySlotData(normalItemAttribute, normalItemAttribute.BundleCount, 0, 0));
			}
		}

		foreach (KeyValuePair<SEL_ITEM_TYPE, List<InventorySlotData>> pair in itemMap)
		{
			if (pair.Key == SEL_ITEM_TYPE.CONVENIENCE)
			{
				// The convenience tab is ordered by ListOrder alone. The other tabs sort by Lv
				// ascending, with ListOrder breaking ties. For example, Lv 3/order 1 comes before
				// Lv 5/order 0.
				pair.Value.Sort((InventorySlotData p1, InventorySlotData p2) => p1.attribute.ListOrder.CompareTo(p2.attribute.ListOrder));
			}
			else
			{
				pair.Value.Sort((InventorySlotData p1, InventorySlotData p2) =>
				{
					if (p1.attribute.Lv > p2.attribute.Lv)
					{
						return 1;
					}
					else if (p1.attribute.Lv < p2.attribute.Lv)
					{
						return -1;
					}
					else
					{
						return p1.attribute.ListOrder.CompareTo(p2.attribute.ListOrder);
					}
				}
			);			
			}
		}
	}

	/// <summary>
	/// Entry point. RegisteUnload ties this object to the stage unload, and SettingPrefabs must run
	/// before RefreshUI because RefreshShopList reads InvenScrollBar and the list fields it sets.
	/// </summary>
	public void Init()
	{
		StagePropertie.RegisteUnload(this);

		SettingPrefabs();

        ItemInfoBox.Show(true);
		RefreshUI();
	}

	void SettingPrefabs()
	{
		// Guard so that component lookups and tab-state coroutines run only once per instance.
		if(isSettingPrefabs)
			return;

		isSettingPrefabs = true;
		
		gHGlobal = GHGlobal.instance;
		if(itemBoxs == null) itemBoxs = new BetterList<GameObject>();
		if (shopItemBoxs == null) shopItemBoxs = new BetterList<ShopItemBox>();
		
		if(scrollPosition == null)
			scrollPosition = transform.Find("UI/ItemShop/ScrollBar").GetComponent<ScrollPosition>();
		
		refresh =transform.FindChild("UI/Refresh").gameObject;
		refresh.gameObject.SetActive(false);
		
		InvenScrollBar = transform.FindChild("UI/ItemShop/ScrollBar").GetComponent<UIScrollBar>();
		inventoryAvataShop = transform.FindChild("AvataPosition").GetComponent<InventoryAvata>();

		// Starts each tab button's state coroutine, with only the currently selected tab in the
		// active state.
		foreach (KeyValuePair<SEL_ITEM_TYPE, SelectItemTypeLobbyUI> pair in SelectItemTypeLobbyUI.selectItemTypeLobbyUIMap)
			StartCoroutine(SelectItemTypeLobbyUI.selectItemTypeLobbyUIMap[pair.Key].SetStateCo(pair.Key == SelectItemTypeLobbyUI.CurSelectItemType));


		if(m_ItemBox != null)		m_ItemBox.SetActive(false);
		if(m_BlankBox != null)	m_BlankBox.SetActive(false);

	}

	void OnEnable()
	{
		// Does nothing before the stage has started, so no closer is pushed and no snapshot is
		// taken.
		if (!StagePropertie.instance.StageStart) return;

		GHGlobal.UIScaleTween(gameObject);
		
		// Registers MessageClose under this object's instance id; OnDisable removes the entry by
		// the same id.
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);

	
		foreach (KeyValuePair<ClassType, Client.ClassAttribute> pair in GHGlobal.classAttributeMap)
		{
			if (pair.Value.IsSelect == false)
				continue;

			int armor = pair.Value.equipItemMap[ITEM_TYPE.ARMOR] == null ? 0 : pair.Value.equipItemMap[ITEM_TYPE.ARMOR].id;
			int weapon = pair.Value.equipItemMap[ITEM_TYPE.WEAPON] == null ? 0 : pair.Value.equipItemMap[ITEM_TYPE.WEAPON].id;

			// An equipped skin overrides both IDs. For example, armor 10, weapon 20 and skin 7 are
			// stored as (7, 7).
			if (pair.Value.equipItemMap[ITEM_TYPE.Skin] != null)
			{
				armor = pair.Value.equipItemMap[ITEM_TYPE.Skin].id;
				weapon = pair.Value.equipItemMap[ITEM_TYPE.Skin].id;
			}

			originalPlayerItem[pair.Key] = new ViewMeshID(armor, weapon);

		}
	}
	
	
	void OnDisable()
	{
		// Skips cleanup if the prefabs were never set up, or the stage is not running or has been
		// unloaded.
		if (isSettingPrefabs == false || StagePropertie.instance == null || StagePropertie.instance.StageStart == false) return;

		MenuStateUI.Show(false, true);

        ItemInfoBox.Show(false);
		DestroyItemBox();
		SelectSlot.Show(false);
		if(itemListDot != null)		itemListDot.SetActive(false);
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());

	}
	
	public void RefreshUI()
	{
		// Only runs while the shop is visible in the hierarchy, since the coroutine it starts
		// cannot run on an inactive object.
		if (gameObject.activeInHierarchy == false) return;

		InitItemDatabase();

		PopupListCamera.Show(true);

		Transform listBg = transform.FindChild("UI/ItemShop/ItemListBG");
		UIDragCamera itemListParent_UIDragCamera = listBg.GetComponent<UIDragCamera>();

		// These objects are found by scene name, so both menus must exist in the loaded scene.
		Transform itemListMenu = GameObject.Find("MenuMainItemListUI2").transform;
		Transform menucontentsUI = GameObject.Find("MenuContentsUI").transform;
		
		uIDraggableCamera = itemListMenu.Find("Camera").GetComponent<UIDraggableCamera>();
		itemListParent = itemListMenu.Find("AnchorCenter/Panel/ItemListShop");
		itemListDot = itemListParent.FindChild("Dot").gameObject;
		m_ItemBox = itemListMenu.Find("AnchorCenter/Panel/ItemBox").gameObject;
		m_ItemBoxUIAnchor = itemListMenu.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		m_BlankBox = itemListMenu.Find("AnchorCenter/Panel/BlankItemBox").gameObject;
		uIViewport = itemListMenu.Find("Camera").GetComponent<UIViewport>();
		topLeft = menucontentsUI.Find("Camera/ItemAreaShop/TopLeft");
		bottomRight = menucontentsUI.Find("Camera/ItemAreaShop/BottomRight");
		cameraInitPosTr = menucontentsUI.Find("Camera/ItemAreaShop/CameraInitPos");
		itemListParent_UIDragCamera.draggableCamera = itemListMenu.Find("Camera").GetComponent<UIDraggableCamera>();
		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		SpringPosition uIDraggableCamera_SpringPosition = uIDraggableCamera.transform.GetComponent<SpringPosition>();

		// Stops any spring motion first, so it cannot move the camera away from the reset position
		// set below.
		if (uIDraggableCamera_SpringPosition != null)
			uIDraggableCamera_SpringPosition.enabled = false;

		uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
		// An x scale of 0 prevents horizontal dragging, so the list only scrolls vertically.
		uIDraggableCamera.scale = new Vector2(0, 1);

		TrainingCharacterStateUI.RefreshUI();
		ItemInfoBox.Show(true);
		ItemInfoBox.Show(false);

		DestroyItemBox();

		// Each loop in RefreshShopList checks this flag. The string overloads are needed because
		// StopCoroutine by name only stops coroutines that were started by name.
		stopRefresh = true;
		StopCoroutine("RefreshShopList");
		StartCoroutine("RefreshShopList");
	}

	
	public void SetSelectItem(int _specialItemID)
	{
		specialItemID = _specialItemID;
	}

	public void SelectSpecialItem()
	{
		if (specialItemShopData == null)
			return;

		Transform selectTr = null;

		// Finds the box for specialItemID and moves the shared SelectSlot marker onto it, one unit
		// in front on z. The item info is shown even when no box matches.
		for(int i = 0 ; i < shopItemBoxs.size ; i++)
		{
			if(shopItemBoxs[i].itemAttribute.id == specialItemID)
			{
				selectTr = shopItemBoxs[i].transform;
				if (GHGlobal.ShowDebugLog) Debug.Log(selectTr);

				GHSingleton<SelectSlot, SelectSlotAttribute>.instance.transform.position = selectTr.position + new Vector3(0, 0, -1);
				GHSingleton<SelectSlot, SelectSlotAttribute>.instance.transform.parent = selectTr.parent;
				GHSingleton<SelectSlot, SelectSlotAttribute>.instance.gameObject.layer = selectTr.gameObject.layer;
				GHSingleton<SelectSlot, SelectSlotAttribute>.instance.transform.localScale = new Vector3(80, 80, 1);
				
				SelectSlot.Show(true);

				break;
			}
		}

		GHSingleton<ItemInfoBox, ItemInfoBoxAttribute>.instance.ShowItemInfo(specialItemShopData);

	}


	
    IEnumerator RefreshShopList()
    {
        stopRefresh = false;
		endShopItemListing = false;

		// Waits one frame and clears the boxes again, so the static lists start empty for this
		// run.
		yield return null;

		DestroyItemBox();

		List<InventorySlotData> randomShopItemAllList = itemMap[SelectItemTypeLobbyUI.CurSelectItemType];
		List<InventorySlotData> randomShopItemList = null;

		randomShopItemList = randomShopItemAllList;

		int posXMovePoint = 105;
		int lastIndex = 0;
		int lastLine = 0;

		int chracterLevel = GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType) ? GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].Level : 1;

		itemListDot.SetActive(true);

		// The list only scrolls with more than 24 items, that is, three full rows.
		bool isScroll = randomShopItemList.Count > 24 ? true : false;

		for (int i = 0; i < randomShopItemList.Count && !stopRefresh; i++)
		{
			if (randomShopItemList[i].id == specialItemID)
				specialItemShopData = randomShopItemList[i];

			GameObject obj = TG.Instantiate(m_ItemBox) as GameObject;
			itemBoxs.Add(obj);
			obj.SetActive(true);

			ShopItemBox itemBox = obj.GetComponent<ShopItemBox>();
			shopItemBoxs.Add(itemBox);

			// Each box finishes its own initialisation before the next box is created, so the grid
			// fills in over several frames.
			yield return StartCoroutine(itemBox.Init(randomShopItemList[i], isScroll));

			lastIndex = i % limitIndex;
			lastLine = i / limitIndex;

			obj.transform.parent = itemListParent;
			// Each cell is 105 wide and 100 tall, offset by (45, -43). For example, i = 10 gives
			// column 2 and row 1, which is position (255, -143).
			obj.transform.localPosition = new Vector3(posXMovePoint * lastIndex + 45, -100 * lastLine - 43, 0);
			obj.transform.localScale = Vector3.one;

			// An item is usable only if it is for the selected class or for all classes, and its
			// level does not exceed the character's level, which defaults to 1.
			if ((randomShopItemList[i].attribute.EquipClass == MenuMainCastle.SelectCharacterType || randomShopItemList[i].attribute.EquipClass == ClassType.PC_Public)
				&& randomShopItemList[i].attribute.Lv <= chracterLevel)
			{
				itemBox.SetUseable(true);
			}
			else
			{
				itemBox.SetUseable(false);
			}
		}


		// Completes the last row with blanks. For example, with 10 items the last item is in
		// column 1, so blanks fill columns 2 to 7 of row 1.
		for (int i = lastIndex + 1; i < limitIndex && !stopRefresh; i++)
		{
			GameObject obj = TG.Instantiate(m_BlankBox) as GameObject;
			itemBoxs.Add(obj);
			obj.SetActive(true);

			obj.GetComponent<UIDragCamera>().enabled = isScroll;

			obj.transform.parent = itemListParent;
			obj.transform.localPosition = new Vector3(posXMovePoint * (i % limitIndex) + 45, -100 * lastLine - 43, 0);
			obj.transform.localScale = Vector3.one;
		}


		int boxsize = 24;

		// Pads the grid to at least 24 cells. Continuing the example, 16 cells exist, so cells 16
		// to 23 fill row 2 and lastLine becomes 2.
		if (itemBoxs.size < boxsize)
		{
			for (int i = itemBoxs.size; i < boxsize; i++)
			{
				GameObject obj = TG.Instantiate(m_BlankBox) as GameObject;
				itemBoxs.Add(obj);
				obj.SetActive(true);

				obj.GetComponent<UIDragCamera>().enabled = isScroll;

				obj.transform.parent = itemListParent;
				lastIndex = i % limitIndex;
				lastLine = i / limitIndex;
				obj.transform.localPosition = new Vector3(posXMovePoint * lastIndex + 45, -100 * lastLine - 43, 0);
				obj.transform.localScale = Vector3.one;
			}
		}

		endShopItemListing = true;
		// The height is taken from the last row index. For the 10-item example this is 200, and
		// the scroll bar is hidden unless isScroll is true.
		float itemListHeight = 100 * lastLine;

		ScrollPosition scrollPosition = InvenScrollBar.GetComponent<ScrollPosition>();
		scrollPosition.SetScrollbarSize(itemListHeight, InvenScrollBar, topLeft, bottomRight, false);
		scrollPosition.InitHeight(itemListParent.position.y, itemListHeight, uIViewport);
		InvenScrollBar.alpha = isScroll == false ? 0 : 1;
    }

    /// <summary>
    /// Destroys every created box and empties both static lists. It is safe to call before either
    /// list exists.
    /// </summary>
    private static void DestroyItemBox()
    {
        if (itemBoxs != null)
        {
            foreach (GameObject obj in itemBoxs)
            {
                Destroy(obj);
            }
            itemBoxs.Release();
        }

		if (shopItemBoxs != null ) shopItemBoxs.Release();
    }

	//현재 선택된 아이템 오브젝트
	internal void SelectItem(InventorySlotData itemAttribute, Transform selectedItemObj)
	{
		GHSingleton<ItemInfoBox, ItemInfoBoxAttribute>.instance.ShowItemInfo(itemAttribute);
	}

	internal void UpdateSceneCharacterMesh()
	{
		foreach (KeyValuePair<ClassType, Client.ClassAttribute> pair in GHGlobal.classAttributeMap)
		{
			if (pair.Value.IsSelect == false)
				continue;

			int armor = pair.Value.equipItemMap[ITEM_TYPE.ARMOR] == null ? 0 : pair.Value.equipItemMap[ITEM_TYPE.ARMOR].id;
			int weapon = pair.Value.equipItemMap[ITEM_TYPE.WEAPON] == null ? 0 : pair.Value.equipItemMap[ITEM_TYPE.WEAPON].id;

			if (pair.Value.equipItemMap[ITEM_TYPE.Skin] != null)
			{
				armor = pair.Value.equipItemMap[ITEM_TYPE.Skin].id;
				weapon = pair.Value.equipItemMap[ITEM_TYPE.Skin].id;
			}

			// This returns from the whole method instead of skipping the class, so any classes
			// later in the map are not checked.
			if (originalPlayerItem.ContainsKey(pair.Key) == false)
				return;

			if (armor != originalPlayerItem[pair.Key].bodyItemID ||
				weapon != originalPlayerItem[pair.Key].weaponItemID)
			{

				// Only the first Player found whose class matches reloads its mesh and idle
				// animation.
				Player[] playerList = (Player[])FindObjectsOfType(typeof(Player));

				foreach (Player player in playerList)
				{
					if (player.classType == pair.Value.classType)
					{
						player.StartCoroutine(player.PutOnMeshAndPlayIdleAnimation());

						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Waits a frame before comparing meshes and another before deactivating. Deactivating triggers
	/// OnDisable's cleanup.
	/// </summary>
	IEnumerator Close_co()	
	{
		yield return null;

		UpdateSceneCharacterMesh();

		yield return null;

		gameObject.SetActive(false);
	}

	public void Close()
	{
		// Runs on GHGlobal because coroutines started on this object stop once it is deactivated.
		GHGlobal.instance.StartCoroutine(Close_co());
	}


	public void ShowAvataInShop(GlobalData.NormalItemAttribute _normalItemAttribute)
	{
		// The avatar preview and the item grid replace each other; CloseAvataInShop restores the
		// grid.
		itemListParent.gameObject.SetActive(false);
		inventoryAvataShop.gameObject.SetActive(true);

		inventoryAvataShop.PreviewEquipItem(_normalItemAttribute, MenuMainCastle.SelectCharacterType);
	}

	public void CloseAvataInShop()
	{
		// The null checks let this be called before RefreshUI has found itemListParent.
		if (inventoryAvataShop != null)
			inventoryAvataShop.gameObject.SetActive(false);

		if (itemListParent != null)
			itemListParent.gameObject.SetActive(true);
	}

	/// <summary>
	/// 코루틴 종료를 위해서 메세지창을 닫는다.
	/// </summary>
	public void MessageClose()
	{
		LuckyBox.instance.MessageClose();
	}
}
