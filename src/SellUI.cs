/*
 * Runs a sell screen with two modes, guardians and inventory items, which Init picks and stores in
 * currentUIType. Every switch in the class branches on that value, and the Rune and Gem branches
 * do nothing. Init resolves the scene objects, then the mode's setup builds a five-column grid of
 * candidate boxes from global game state, and ItemListRefresh rebuilds that grid after each
 * change. Selecting a candidate toggles a matching row in a four-column sell grid, so the
 * selection lists, the next-slot index and the gold total must change together. MessageSell opens
 * a confirmation, its callback sends the sale to the server, and the reply handler credits gold,
 * prunes the global inventory and rebuilds both grids.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Server;
using static Server.MsgStruct;
using static Definition;
using Client;

public partial class SellUI : BasicMainUI<SellUI, SellUIAttribute> {
	/// <summary>
	/// Number of grade quick-select checkboxes. Grade g, from 1 to 4, maps to index g-1 in
	/// _addCheckBox and _addCheckBoxParentObject.
	/// </summary>
	const int checkBoxIndex = 4;

	private GameObject guardianGroupObj;
	private GameObject itemGroupObj;

	/// <summary>
	/// Set by Init. ItemListRefresh, MessageSell, RemoveSellList, ResetSellItemListPos_TotalGold
	/// and Clear all branch on it.
	/// </summary>
	public SellUIType currentUIType;

	/*==========================================*/

	public enum SellUIType {
		/// <summary>
		/// None, Rune and Gem lead to no work in any switch of this class. Only Guardian and the
		/// shared Gear/Item branch build lists.
		/// </summary>
		None,

		Guardian,
		Gear,
		Item,
		Rune,
		Gem,
	}

	/*==========================================*/

	public class COMMON_SELL_LIST
	{
		/// <summary>
		/// One row of the sell grid. ItemBox is the copy placed in the sell area and destroyed when
		/// the row goes. m_SelectItem is the select-mark sprite on the candidate box the row came
		/// from. _dragCamera gets bound to Camera3. SellCount is the quantity, stored as 1 when
		/// none is given.
		/// </summary>
		public GameObject ItemBox;
		public UISprite m_SelectItem;
		public UIDragCamera _dragCamera;
		public short SellCount;
	}

	/// <summary>
	/// Guardian row. While the row exists, the itemUID of its SlotItemInfo is also held in
	/// deleteGuardianUIDs.
	/// </summary>
	public class GUARDIAN_SELL_LIST : COMMON_SELL_LIST
	{
		public Client.GuardianInfo SlotItemInfo;
	}

	/// <summary>
	/// Item row. Its SlotItemInfo supplies the UID, the unit PriceSell and the stack count used
	/// when selling.
	/// </summary>
	public class ITEM_SELL_LIST : COMMON_SELL_LIST
	{
		public InventorySlotData SlotItemInfo;
	}

	private Transform menuMainItemListUI;
	private Transform menuContentsUI;

	private GameObject m_ItemBox;

	private Transform itemListParent;
	private Transform itemListSell;
	private GameObject itemListDot;
	private Transform itemListBotDot;

	private ScrollPosition scrollPosition;
	private UIScrollBar invenScrollBar;

	// Guardian Sell
#region Guardian

	private UIDraggableCamera uIDraggableCamera;
	/// <summary>
	/// Viewport of the candidate grid's camera. Its corners and source camera are reassigned on
	/// every ItemListRefresh.
	/// </summary>
	private UIViewport uIViewport;
	private Transform topLeft, bottomRight;
	private Transform cameraInitPosTr;
	UIAnchor m_ItemBoxUIAnchor;

	// Guardian Select
	private Camera uICamera2;
	/// <summary>
	/// Drag controller of Camera3, which scrolls the sell grid. SettingPrefab sets its scale to
	/// (0,1) for vertical drag only, and Clear sets it back to (1,0).
	/// </summary>
	private UIDraggableCamera uIDraggableCamera2;
	private UIViewport uIViewport2;
	private Transform topLeft2, bottomRight2;
	private UISprite m_imgSellBtnBG;
	private UISprite m_imgSellBtnIcon;
	private UILabel m_lblSellBtn;
	private UILabel m_BgaSpaceCnt;
	private UILabel m_SellItemCnt;
	private UILabel m_lblSellTotalGold;

	private UISprite backSpaceBG;
	private UISprite backSpaceIcon;

	private UISprite btnIconDown;
	private UISprite btnIconUp;

	private Transform m_SelectItem;
	private UILabel alignText;

	/// <summary>
	/// 1 shows and 0 hides. isGListZombie covers boxes whose MonsterKind is Enchant, and
	/// isGListGuardian covers the rest. SettingPrefabGuardianType reloads both from PlayerPrefs, so
	/// these initial values only hold until then.
	/// </summary>
	private int isGListGuardian = 1;
	private int isGListZombie = 1;
#endregion

#region Item
	/// <summary>
	/// Filter button for gear or for other items. ChangeShowType flips isOn and the sprite, and
	/// TypeItem_Add_Sort and CreateItemBoxItem read isOn.
	/// </summary>
	public struct stSellItemButton
	{
		public UISprite btnSprite;
		public bool isOn;
	}

	/// <summary>
	/// Guards the lookups that SettingPrefab does only once: the scroll bar and the sell button
	/// parts. Its other lookups repeat on every Init.
	/// </summary>
	private bool isSettingPrefabs = false;

	/// <summary>
	/// Columns of the candidate grid, which uses 100-unit cells.
	/// </summary>
	private readonly int m_LimitIndex = 5;
	/// <summary>
	/// Columns of the sell grid, which uses 77-unit cells.
	/// </summary>
	private readonly int m_SellLimitIndex = 4;
	/// <summary>
	/// Cap on sell rows. It is shown as the denominator of the count label and checked by
	/// IsSellMaxCount.
	/// </summary>
	private readonly int m_LimitSellCount = 200;

	/// <summary>
	/// Next free slot in the sell grid, equal to the number of rows placed since the last reset.
	/// The slot's column is index % 4 and its row is index / 4.
	/// </summary>
	private int m_SellItemIndex = 0;
	/// <summary>
	/// Gold shown for the current selection. For guardians it is recomputed wholesale; for items it
	/// is added to row by row.
	/// </summary>
	private int m_SellTotalGold = 0;
#endregion

#region CheckBox
	/// <summary>
	/// Wraps the filled checkbox sprite. Its enabled flag is the checked state that the grade
	/// quick-select handlers read and flip.
	/// </summary>
	public struct AddCheckBox
	{
		public UISprite checkBox;
	}

	public enum CheckType {
		Normal,
		OnlyOn,
		OnlyOff,
	}
#endregion

	/// <summary>
	/// Filled by SettingPrefabGuardianType or SettingPrefabItemType from different scene paths, so
	/// these arrays point at the checkboxes of whichever mode was set up last.
	/// </summary>
	private GameObject[] _addCheckBoxParentObject = new GameObject[checkBoxIndex];
	private AddCheckBox[] _addCheckBox = new AddCheckBox[checkBoxIndex];

	//create guardian
	private List<Client.GuardianInfo> sortedGuardianList = new List<Client.GuardianInfo>();

	// sell guardian
	private BetterList<GUARDIAN_SELL_LIST> guardianSellList = new BetterList<GUARDIAN_SELL_LIST>();
	/// <summary>
	/// Maps each candidate guardian to its box. CreateItemBoxGuardian fills it, and DestroyItemBox
	/// empties it along with the boxes. RefreshBoxPosition and AddGuardianList look boxes up here.
	/// </summary>
	public Dictionary<GuardianInfo, GuardianBox> deployableBoxes = new Dictionary<GuardianInfo, GuardianBox>();
	/// <summary>
	/// UIDs sent to the server on sale. SelectItem keeps it in step with guardianSellList, and
	/// SumSellPrice and GuardianSellCB read it.
	/// </summary>
	public List<long> deleteGuardianUIDs = new List<long>();
	private bool isListSelectOK = true;
	
	/// <summary>
	/// Keeps the sort type, order and element/grade filters between refreshes under the key
	/// "SellUI". It starts with grade sort.
	/// </summary>
	private SortKeeper sortKeeper = new SortKeeper("SellUI", MyGuardianList.SortType.Grade);
	private UISprite gListGuardian;
	private UISprite gListZombie;
	private GameObject textGuardiList;

	// create item
	private BetterList<InventorySlotData> itemList = new BetterList<InventorySlotData>();
	/// <summary>
	/// Component of each box in itemBoxs, in the same order as itemList. AddGroupItemList scans it.
	/// </summary>
	private BetterList<ShopItemBox> shopItemList = new BetterList<ShopItemBox>();
	private BetterList<GameObject> itemBoxs = new BetterList<GameObject>();
	private BetterList<ITEM_SELL_LIST> itemSellList = new BetterList<ITEM_SELL_LIST>();
	private stSellItemButton btnGear, btnItem;

	/// <summary>
	/// Selection starts allowed; Change_isSelectOK is the only shown way to change it.
	/// </summary>
	public SellUI()
	{
		isListSelectOK = true;
	}

	/// <summary>
	/// Marks the global guardian list as the sell list. Then it pushes a closer keyed by this
	/// object's instance ID, whose close action is MenuBtnTopUI's MessageHome. OnDisable removes
	/// the entry under the same key.
	/// </summary>
	void OnEnable()
	{
		GHGlobal.myGuardianListType = GHGlobal.MyGuardianListType.SellGuardian;

		GHGlobal.PushUiCloserStack(new GHGlobal.UICloser(gameObject.GetInstanceID())
		{
			closeFn = new GHGlobal.ReturnVoidFn(MenuBtnTopUI.instance.MessageHome),
			tr = this.transform
		});
	}

	/// <summary>
	/// Undoes OnEnable's closer entry by instance ID and turns off Camera3, which Init turned on.
	/// </summary>
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
		MenuMainItemListUI.SetActiveCamera3(false);
	}

	/// <summary>
	/// Tears the screen down. Boxes are destroyed while the lists still reference them, and only
	/// then are the lists released. The counters reset, and the inventory menu button is reset
	/// unless the monster menu's full-inventory check is set. Guardian mode also runs
	/// MessageCloseGuardian. Deactivating the object last triggers OnDisable.
	/// </summary>
	protected override bool Clear()
	{
		CloseShortMessage();

		// Camera3's drag scale goes back to (1,0), the inverse of the (0,1) set in SettingPrefab.
		uIDraggableCamera2.scale.x = 1;
		uIDraggableCamera2.scale.y = 0;

		DestroyItemBox();
		DestroySellItemBox();
		itemList.Release();
		itemBoxs.Release();
		shopItemList.Release();
		itemSellList.Release();

		m_SellItemIndex = 0;
		m_SellTotalGold = 0;

		SelectSlot.Show(false);

		if (MenuBtnUI.instance)
		{
			if (!AttackMonsterMenu.instance.isFullInvenCheck)
			{
				MenuBtnUI.SetButton(MenuMainCastle.UIType.InventoryMenu, false);
			}
		}

		if (MiniItemInfo.instance)
		{
			MiniItemInfo.instance.HideItemInfo();
		}

		itemListDot.SetActive(false);
		MenuMainItemListUI.SetActiveCamera3(false);

		uICamera2.transform.localPosition = new Vector3(0, 0, 0);

		itemListBotDot.gameObject.SetActive(false);

		switch (currentUIType) {
		case SellUIType.None:
			break;

		case SellUIType.Guardian:
			MessageCloseGuardian();
			break;

		case SellUIType.Gear:
		case SellUIType.Item:
			break;

		case SellUIType.Rune:
			break;

		case SellUIType.Gem:
			break;
		}

		gameObject.SetActive(false);

		return true;
	}

	/// <summary>
	/// Destroys the candidate boxes of both modes: item boxes from itemBoxs and guardian boxes from
	/// deployableBoxes. It then empties both collections so later lookups miss the dead boxes.
	/// </summary>
	private void DestroyItemBox()
	{
		if (itemBoxs != null)
		{
			foreach (GameObject _item in itemBoxs)
			{
				Destroy(_item);
			}
			itemBoxs.Clear();
		}

		if (deployableBoxes != null)
		{
			foreach (var _item in deployableBoxes)
			{
				// Skips entries whose box Unity has already destroyed, since such objects compare
				// equal to null.
				if (_item.Value != null)
				{
					Destroy(_item.Value.gameObject);
				}
			}
			deployableBoxes.Clear();
		}
	}
	
	/// <summary>
	/// Destroys the sell-area copy of every row in both sell lists and empties the lists. Select
	/// marks on candidate boxes are not touched here, so callers that need them hidden do that
	/// first.
	/// </summary>
	private void DestroySellItemBox()
	{
		if (itemSellList != null)
		{
			foreach (ITEM_SELL_LIST _item in itemSellList)
			{
				if (_item.ItemBox)
				{
					Destroy(_item.ItemBox);
				}
			}
			itemSellList.Clear();
		}

		
		if (guardianSellList != null)
		{
			foreach (GUARDIAN_SELL_LIST _item in guardianSellList)
			{
				if (_item.ItemBox)
				{
					Destroy(_item.ItemBox);
				}
			}
			guardianSellList.Clear();
		}
	}
	
	public void MessageClose()
	{
		// Closes through UIClose only while the object is active, so a repeated close does
		// nothing.
		if (! this.gameObject.activeSelf)
			return;

		UIClose();
	}

// Main Function
	private void ItemListRefresh()
	{
		// Rebuilds the candidate grid for the current mode. Both viewports are pointed at the
		// parent camera found from this transform, and Camera3 is parked at (273,-21). Any spring
		// on the draggable camera is stopped and the camera snaps to CameraInitPos, so every
		// rebuild starts at the top.
		itemListDot.SetActive(true);
		itemListBotDot.gameObject.SetActive(true);

		PopupListCamera.Show(true);

		this.uIViewport.topLeft = topLeft;
		this.uIViewport.bottomRight = bottomRight;
		this.uIViewport.sourceCamera = TG.FindParentCamera("Camera", transform);

		this.m_ItemBoxUIAnchor.uiCamera = TG.FindParentCamera("Camera", transform);

		this.uICamera2.transform.localPosition = new Vector3(273f, -21f, 0f);

		this.uIViewport2.topLeft = topLeft2;
		this.uIViewport2.bottomRight = bottomRight2;
		this.uIViewport2.sourceCamera = TG.FindParentCamera("Camera", transform);

		SpringPosition springPotion = uIDraggableCamera.transform.GetComponent<SpringPosition>();
		if (springPotion != null)  springPotion.enabled = false;

		MoveCameraInitPos();

		invenScrollBar.gameObject.SetActive(true);

		switch (currentUIType) {
		case SellUIType.None:
			break;

		case SellUIType.Guardian:
			// Twenty entries fill four rows of five. Up to that, drag scale (0,0) locks scrolling;
			// above it, (0,1) allows vertical drag.
			if (sortedGuardianList.Count <= 20) {
				uIDraggableCamera.scale = new Vector2(0, 0);
			} else {
				uIDraggableCamera.scale = new Vector2(0, 1);
			}

			// Sprite pairs _1/_2 and _3/_4 show the on/off state of each list toggle.
			if (isGListGuardian == 1) {
				gListGuardian.spriteName = "GListOnOff_1";
			} else {
				gListGuardian.spriteName = "GListOnOff_2";
			}
			if (isGListZombie == 1) {
				gListZombie.spriteName = "GListOnOff_3";
			} else {
				gListZombie.spriteName = "GListOnOff_4";
			}

			// Grade checkboxes appear only while non-Enchant guardians are shown.
			if (isGListGuardian == 1) {
				for (int i=0; i<checkBoxIndex; i++) {
					_addCheckBoxParentObject[i].gameObject.SetActive(true);
				}
			} else {
				for (int i=0; i<checkBoxIndex; i++) {
					_addCheckBoxParentObject[i].gameObject.SetActive(false);
				}
			}

			CreateItemBoxGuardian();
			break;

		case SellUIType.Gear:
		case SellUIType.Item:
			TypeItem_Add_Sort();
			// The count used here comes from CreateItemBoxItem's own pass over the inventory, not
			// from itemList.size.
			int _count = CreateItemBoxItem();

			if (_count <= 20)
			{
				uIDraggableCamera.scale = new Vector2(0, 0);
			}
			else
			{
				uIDraggableCamera.scale = new Vector2(0, 1);
			}

			break;

		case SellUIType.Rune:
			break;

		case SellUIType.Gem:
			break;
		}
	}

	/// <summary>
	/// Snaps the candidate camera back to the CameraInitPos marker.
	/// </summary>
	private void MoveCameraInitPos()
	{
		uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
	}

	/// <summary>
	/// Reflows the sell grid after a row is removed by renumbering every remaining row from slot 0.
	/// For example, the sixth row, index 5, lands at x = 5 % 4 = 1 and y = 5 / 4 = 1, which is
	/// position (77,-77). The index ends equal to the row count.
	/// </summary>
	private void ResetSellItemListPos_TotalGold()
	{
		m_SellItemIndex = 0;
		m_SellTotalGold = 0;

		switch (currentUIType) {
		case SellUIType.None:
			break;

		case SellUIType.Guardian:
			foreach (GUARDIAN_SELL_LIST _item in guardianSellList) {
				int x = m_SellItemIndex % m_SellLimitIndex;
				int y = m_SellItemIndex / m_SellLimitIndex;
				_item.ItemBox.transform.localPosition = new Vector3((77 * x), (-77 * y), 0);
				m_SellItemIndex++;
			}

			// Guardian gold is recomputed from deleteGuardianUIDs, which the caller has already
			// updated.
			m_SellTotalGold = SumSellPrice();
			break;

		case SellUIType.Gear:
		case SellUIType.Item:
			foreach (ITEM_SELL_LIST _item in itemSellList)
			{
				int x = m_SellItemIndex % m_SellLimitIndex;
				int y = m_SellItemIndex / m_SellLimitIndex;
				_item.ItemBox.transform.localPosition = new Vector3((77 * x), (-77 * y), 0);
				m_SellItemIndex++;
				// Re-layout after a removal rebuilds the total from PriceSell times each row's
				// SellCount.
				m_SellTotalGold += _item.SlotItemInfo.attribute.PriceSell * _item.SellCount;
			}
			break;

		case SellUIType.Rune:
			break;

		case SellUIType.Gem:
			break;
		}
	}

	/// <summary>
	/// Opens the confirmation dialog for the current mode; the sale itself is sent only from the
	/// dialog's callback. Guardians get the stronger warning text when any selected guardian has
	/// StarGrade above 3. Items get it when any row has a gem in one of its three sockets, meaning
	/// a gem UID above zero.
	/// </summary>
	private void MessageSell()
	{
		switch (currentUIType) {
		case SellUIType.None:
			break;

		case SellUIType.Guardian:
			bool bshowMessage = false;
			// Each UID is looked up in guardianInfoMap and then its attribute by guardianID. The
			// loop has no early exit, so every selected guardian is checked.
			for (int i=0; i<deleteGuardianUIDs.Count; i++) {
				int _guardianID = GHGlobal.instance.guardianInfoMap.GetByUID(deleteGuardianUIDs[i]).guardianID;
				GlobalData.GuardianAttribute sellGuardianAtribute = GlobalData.GetGuardianAttributeByGuardianID(_guardianID); 
				if (sellGuardianAtribute.StarGrade > 3) {
					bshowMessage = true;
				}
			}
			if (bshowMessage) {
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(SellGuardian, GetLoc.Get("_판매확인"), GetLoc.Get("가디언판매_고급가디언경고"), Modalable.ModalType.Modal, "", "");
			} else {
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(SellGuardian, GetLoc.Get("_판매확인"), GetLoc.Get("선택한 가디언들을 모두 판매합니다."), Modalable.ModalType.Modal, "", "");
			}
			break;

		case SellUIType.Gear:
		case SellUIType.Item:
		{
			bool isItemHaveGem = false;
			foreach (ITEM_SELL_LIST _item in itemSellList)
			{
				if (_item.SlotItemInfo.eidGemLeftStyle>0 || _item.SlotItemInfo.eidGemMidStyle>0 || _item.SlotItemInfo.eidGemRightStyle>0)
				{
					isItemHaveGem = true;
					break;
				}
			}

			if (isItemHaveGem == true) {
				isItemHaveGem = false;
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(SellConfirmBoxCB, GetLoc.Get("_판매확인"), GetLoc.Get("_보석장착된아이템판매경고"), Modalable.ModalType.Modal, "", "");
			} else {
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(SellConfirmBoxCB, GetLoc.Get("_판매확인"), GetLoc.Get("_아이템판매경고"), Modalable.ModalType.Modal, "", "");
			}

			break;
		}
		case SellUIType.Rune:
			break;

		case SellUIType.Gem:
			break;
		}
	}

	#region Common Function

	// Refragment
	private void SettingPrefab()
	{
		// Resolves the shared list UI by name through GameObject.Find, which only finds active
		// objects. This runs on every Init, while the scroll bar and sell button parts below are
		// found only once.
		menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
		menuContentsUI = GameObject.Find("MenuContentsUI").transform;

		uIDraggableCamera = menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
		uIViewport = menuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
		m_ItemBoxUIAnchor = menuMainItemListUI.Find("AnchorCenter").GetComponent<UIAnchor>();

		this.uICamera2 = menuMainItemListUI.Find("Camera3").GetComponent<Camera>();
		this.uIViewport2 = this.uICamera2.GetComponent<UIViewport>();
		this.uIDraggableCamera2 = this.uICamera2.GetComponent<UIDraggableCamera>();
		// Camera3 drags on y only.
		uIDraggableCamera2.scale.x = 0;
		uIDraggableCamera2.scale.y = 1;

		topLeft = menuContentsUI.Find("Camera/ItemAreaSellGuardian/TopLeft").transform;
		bottomRight = menuContentsUI.Find("Camera/ItemAreaSellGuardian/BottomRight").transform;
		cameraInitPosTr = menuContentsUI.Find("Camera/ItemAreaSellGuardian/CameraInitPos").transform;

		topLeft2 = menuContentsUI.Find("Camera/GuardianSellArea/TopLeft").transform;
		bottomRight2 = menuContentsUI.Find("Camera/GuardianSellArea/BottomRight").transform;

		m_SellItemCnt = transform.Find("Sell_List/Selected/Number_Text").GetComponent<UILabel>();
		m_lblSellTotalGold = transform.Find("Sell_List/SellTotalGold/Gold").GetComponent<UILabel>();

		backSpaceBG = transform.Find("Sell_List/Btn_Revert/MenuBtn_Backspace").GetComponent<UISprite>();
		backSpaceIcon = transform.Find("Sell_List/Btn_Revert/Sprite(BtnD_On)").GetComponent<UISprite>();

		itemListParent = menuMainItemListUI.Find("AnchorCenter/Panel/ListGroup/GuardianList").transform;
		itemListSell = menuMainItemListUI.Find("AnchorCenter/Panel/GuardianListSell").transform;
		// Drag bounds for the sell grid follow the sell boxes parented under GuardianListSell.
		uIDraggableCamera2.rootForBounds = itemListSell;
		itemListDot = itemListParent.Find("Dot").gameObject;
		itemListBotDot = itemListParent.Find("BotDot");

		guardianGroupObj = transform.Find("UITypeGuardian").gameObject;
		itemGroupObj = transform.Find("UITypeItem").gameObject;

		btnIconDown = transform.Find("UITypeGuardian/Guardian_sort/BtnAlign/UpDown/Icon_down").GetComponent<UISprite>();
		btnIconUp = transform.Find("UITypeGuardian/Guardian_sort/BtnAlign/UpDown/Icon_up").GetComponent<UISprite>();
		// Sets the up/down icons from the kept order before any sort runs.
		MyGuardianList.SetScendingIcon(sortKeeper.Order, btnIconUp, btnIconDown);

		if (!isSettingPrefabs) {
			scrollPosition = transform.Find("ScrollBar").GetComponent<ScrollPosition>();
			invenScrollBar = transform.Find("ScrollBar").GetComponent<UIScrollBar>();

			m_imgSellBtnBG = transform.Find("Sell_List/Btn_Sell/Sprite_btnCsmall").GetComponent<UISprite>();
			m_imgSellBtnIcon = transform.Find("Sell_List/Btn_Sell/Sprite_iconSell").GetComponent<UISprite>();
			m_lblSellBtn = transform.Find("Sell_List/Btn_Sell/Text").GetComponent<UILabel>();

			isSettingPrefabs = true;
		}
	}

	/// <summary>
	/// Hides both mode panels; Init then shows the one for the chosen mode.
	/// </summary>
	private void AllCloseGroupObj()
	{
		guardianGroupObj.gameObject.SetActive(false);
		itemGroupObj.gameObject.SetActive(false);
	}

	/// <summary>
	/// Empties the sell list of the current mode. None, Rune and Gem do nothing.
	/// </summary>
	private void RemoveSellList()
	{
		switch (currentUIType) {
		case SellUIType.None:
			break;

		case SellUIType.Guardian:
			RemoveGuardianList();
			break;

		case SellUIType.Gear:
		case SellUIType.Item:
			RemoveItemList();
			break;

		case SellUIType.Rune:
			break;

		case SellUIType.Gem:
			break;
		}
	}

	/// <summary>
	/// Passing false disables the BoxCollider, which stops clicks on the sell button, and dims it
	/// and the revert button parts to alpha 0.5. Passing true restores both.
	/// </summary>
	private void SellBtnActivation(bool b)
	{
		if (b) {
			m_imgSellBtnBG.GetComponent<BoxCollider>().enabled = true;
			m_imgSellBtnBG.alpha = 1f;
			m_imgSellBtnIcon.alpha = 1f;
			m_lblSellBtn.alpha = 1f;
			backSpaceBG.alpha = 1f;
			backSpaceIcon.alpha = 1f;
		} else {
			m_imgSellBtnBG.GetComponent<BoxCollider>().enabled = false;
			m_imgSellBtnBG.alpha = 0.5f;
			m_imgSellBtnIcon.alpha = 0.5f;
			m_lblSellBtn.alpha = 0.5f;
			backSpaceBG.alpha = 0.5f;
			backSpaceIcon.alpha = 0.5f;
		}
	}

	/// <summary>
	/// Opens the screen in the given mode. SettingPrefab must run before the switch, because
	/// SetTypeGuardian and SetTypeItem use the cameras, labels and parents it resolves. The element
	/// filter resets on every open, while sort type, order and grade filter persist in sortKeeper.
	/// </summary>
	public void Init(SellUIType _uiType)
	{
		UIOpen(OPTION.UICloser);

		this.currentUIType = _uiType;
		sortKeeper.LastElementFilter = MyGuardianList.ElementFilterType.None;

		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.SellUI);
		StagePropertie.RegisteUnload(this, false);

		SettingPrefab();

		MenuMainItemListUI.SetActiveCamera3(true);
		
		AllCloseGroupObj();

		switch (currentUIType) {
		case SellUIType.None:
			break;

		case SellUIType.Guardian:
			guardianGroupObj.gameObject.SetActive(true);

			SetTypeGuardian();
			break;

		case SellUIType.Gear:
		case SellUIType.Item:
			itemGroupObj.gameObject.SetActive(true);

			SetTypeItem();
			break;

		case SellUIType.Rune:
			break;

		case SellUIType.Gem:
			break;
		}
	}

	/// <summary>
	/// Shows a timed balloon at a fixed position. AddGuardianList and AddGroupItemList use it when
	/// no box matches a grade, and CloseShortMessage removes it.
	/// </summary>
	private void ShowShortMessage(string _string)
	{
		ShortTimeMessageGuardianOverLap.instance.Init(_string, new Vector3(-181, -195, 0), 2f, 80, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
	}
	
	private void CloseShortMessage()
	{
		ShortTimeMessageGuardianOverLap.instance.Close();
	}

	#endregion  // Common Function

	#region Type Guardian
	///////////////////////////////////////////////////////////////////////////// Type Guardian
	// Refragment
	private void SettingPrefabGuardianType()
	{
		// Guardian mode's candidate template is GuardianItem. Its collider is enabled so the
		// copies made from it take clicks.
		m_ItemBox = menuMainItemListUI.Find("AnchorCenter/Panel/GuardianItem").gameObject;
		m_ItemBox.GetComponent<Collider>().enabled = true;

		m_BgaSpaceCnt = transform.Find("UITypeGuardian/Guardian_sort/Text").GetComponent<UILabel>();
		alignText = transform.Find("UITypeGuardian/Guardian_sort/BtnAlign/Text").GetComponent<UILabel>();
		textGuardiList = transform.Find("UITypeGuardian/Guardian_sort/TextGuardiList").gameObject;
		gListGuardian = transform.Find("UITypeGuardian/Guardian_sort/TextGuardiList/GListOnOff_1").GetComponent<UISprite>();
		gListZombie = transform.Find("UITypeGuardian/Guardian_sort/TextGuardiList/GListOnOff_3").GetComponent<UISprite>();

		// Without saved values, non-Enchant guardians are shown (1) and Enchant ones hidden (0).
		isGListGuardian = PlayerPrefs.GetInt("GSListGuardian", 1);
		isGListZombie = PlayerPrefs.GetInt("GSListZome", 0);

		// Checkbox folders are named 1_sellect to 4_sellect, so index i uses i+1. Each checkbox
		// starts unchecked.
		for (int i=0; i<checkBoxIndex; i++) {
			_addCheckBoxParentObject[i] = transform.Find(string.Format("UITypeGuardian/Guardian_sellect/{0}_sellect/", i+1)).gameObject;
			_addCheckBox[i].checkBox = transform.Find(string.Format("UITypeGuardian/Guardian_sellect/{0}_sellect/Sprite(CheckBoxCOn)", i+1)).GetComponent<UISprite>();
			_addCheckBox[i].checkBox.enabled = false;
		}
	}

	/// <summary>
	/// Opens the screen in guardian mode.
	/// </summary>
	public void InitUitypeGuardian()
	{
		Init(SellUIType.Guardian);
	}

	/// <summary>
	/// Guardian setup. It clears any earlier selection and writes the storage label as held / max.
	/// It then refills sortedGuardianList in place with sellable guardians and builds the grid
	/// through ItemListRefresh.
	/// </summary>
	private void SetTypeGuardian()
	{
		SettingPrefabGuardianType();

		ResetSellInfo();

		m_BgaSpaceCnt.text = string.Format("{0} ( {1} / {2} )", GetLoc.Get("가디언보관함"), GHGlobal.instance.guardianInfoMap.Count, GHGlobal.instance.userInfo.maxHaveGuardianCount);

		// 아이템 리스트 생성 및 정렬 방식에 따른 리스트 정리
		GetSellableGuardian(sortedGuardianList);

		gListGuardian.gameObject.SetActive(true);
		gListZombie.gameObject.SetActive(true);
		textGuardiList.gameObject.SetActive(true);

		ItemListRefresh();
	}

	// call before inserting guardian's slot, if it is max, return true
	public bool IsSellMaxCount()
	{
		// Compares guardianSellList.size with 200. The item SelectItem calls it as well.
		return guardianSellList.size >= m_LimitSellCount;
	}

	// List<GuardianInfo> -> 기준은 구입리스트이며, 출전중인 개체만 뺍니다.
	public static List<Client.GuardianInfo> GetSellableGuardian(List<Client.GuardianInfo> itemList)
	{
		// Fills the given list in place and returns it; a null argument gets a fresh list. It
		// first gathers UIDs that may not be sold: the main and sub attack guardians, the nonzero
		// keys of the match map and the nonzero raid deck entries. Every guardian is copied in,
		// then removed if it is blacklisted, liked, a crusader or guild war base guardian, or the
		// guild war mercenary.
		if (itemList == null)
		{
			itemList = new List<Client.GuardianInfo>();
		}

		HashSet<long> blackListUID = new HashSet<long>();
		blackListUID.Add(GHGlobal.instance.userInfo.attackGuardianUID);
		blackListUID.Add(GHGlobal.instance.userInfo.subAttackGuardianUID);

		foreach (int _uid in GHGlobal.instance.userInfo.myMatchGuardianInfoMap.Keys)
		{
			if (_uid != 0)
			{
				blackListUID.Add(_uid);
			}
		}

		// 레이드 출전시 가디언 포함.
		RaidGuardianInfo _raid = GHGlobal.RaidGuardian;
		foreach (RadeGuardianDeck _deck in _raid.deck) {
			foreach (RadeGuardianInfo _guardian in _deck.guardians) {
				if (_guardian.eid != 0) blackListUID.Add(_guardian.eid);
			}
		}

		// Clearing first makes each call replace the old contents, which SetTypeGuardian relies on
		// since it ignores the return value.
		itemList.Clear();
		foreach (Client.GuardianInfo _item in GHGlobal.instance.guardianInfoMap) {
			itemList.Add(_item);
		}
		
		// Removals go to itemList while the loop walks guardianInfoMap, so the enumerated
		// collection is not modified.
		foreach (Client.GuardianInfo _item in GHGlobal.instance.guardianInfoMap) {
			if (blackListUID.Contains(_item.itemUID))
			{
				itemList.Remove(_item);
			}
			else if (GHGlobal.instance.likeGuardianList.Contains(_item.itemUID))
			{
				itemList.Remove(_item);
			}
			else if (CrusaderModeManager.instance.IsHaveBaseGuardian(_item.itemUID))
			{
				itemList.Remove(_item);
			}
			else if(GuildWarManager.instance.IsHaveBaseGuardian(_item.itemUID))
			{
				itemList.Remove(_item);
			}
			else if (GHGlobal.instance.userInfo.myGuildWarMercenary == _item.itemUID)
			{
				itemList.Remove(_item);
			}
		}

		return itemList;
	}

	private void CreateItemBoxGuardian()
	{
		// Old boxes go first, so deployableBoxes.Add below never meets a key twice, which
		// Dictionary.Add would reject.
		DestroyItemBox();

		int x = 0;
		int y = 0;
		int guardianIndex = -1;

		m_BgaSpaceCnt.text = string.Format("{0} ( {1} / {2} )", GetLoc.Get("가디언보관함"), GHGlobal.instance.guardianInfoMap.Count, GHGlobal.instance.userInfo.maxHaveGuardianCount);

		bool isVisible = true;

		// Both branches sort; the tutorial forces grade order first. PlaySort runs while
		// deployableBoxes is empty, so its RefreshBoxPosition places nothing and this loop does
		// the layout.
		if (TutorialProcess.instance) {
			sortKeeper.LastSortType = MyGuardianList.SortType.Grade;
			PlaySort(sortKeeper);
		} else {
			PlaySort(sortKeeper);
		}

		for (int i=0; i<sortedGuardianList.Count; i++) {
			GuardianInfo _guardianInfo = sortedGuardianList[i];

			Attackable.MonsterElement _Element = _guardianInfo._guardianAttribute.AttributeType;
			// Boxes outside the element and grade filters are skipped and take no grid slot.
			bool visible = MyGuardianList.IsVisibleElement(sortKeeper.LastElementFilter, _Element) && MyGuardianList.IsVisibleGrade(sortKeeper.LastGradeFilter, _guardianInfo._guardianAttribute.StarGrade);
			if (!visible) continue;

			if (isGListZombie == 0 && sortedGuardianList[i].monsterAttribute.MonsterKind == MonsterType.Enchant) {
				continue;
			}
			if (isGListGuardian == 0 && sortedGuardianList[i].monsterAttribute.MonsterKind != MonsterType.Enchant) {
				continue;
			}

			// guardianIndex counts only shown boxes and sets the grid slot, while i is the
			// position in the sorted list. For example, guardianIndex 7 gives x=2, y=1 and
			// position (100*2-290, -100*1-35) = (-90,-135).
			guardianIndex++;

			GameObject _itemBox = TG.Instantiate(m_ItemBox, true);
			GuardianBox _guardianBox = _itemBox.GetComponent<GuardianBox>();

			deployableBoxes.Add(sortedGuardianList[i], _guardianBox);
			_guardianBox.InitSellGuardianInfo(sortedGuardianList[i], false);

			if (GHGlobal.instance.newItemAlarm.Contains(sortedGuardianList[i].itemUID)) {
				GameObject newIcon = (GameObject)BundleManager.InstantiateObject("iconNew");
				newIcon.transform.parent = _guardianBox.transform;
				NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
				newIcon.layer = newIcon.transform.parent.gameObject.layer;
				newIcon.transform.localPosition = new Vector3(15, 30, -45);
				UISprite newIconChild = newIcon.transform.Find("Child").GetComponent<UISprite>();
				newIconChild.depth = 19;
				newIconChild.MakePixelPerfect();
				_guardianBox.newIcon = newIcon;
			}

			// Compares the unfiltered index i with maxHaveGuardianCount.
			if (i >= GHGlobal.instance.userInfo.maxHaveGuardianCount) {
				// 가디언 판매 불가 -> 구입 슬롯 초과
				_guardianBox.enabled = true;
			}

			x = guardianIndex % m_LimitIndex;
			y = guardianIndex / m_LimitIndex;
			_itemBox.transform.parent = itemListParent;
			_itemBox.transform.localPosition = new Vector3(100 * x - 290, -100 * y - 35, 0);
			_itemBox.transform.localScale = Vector3.one;
			_itemBox.SetActive(true);
			// BotDot follows the y of the most recently placed row.
			itemListBotDot.localPosition = new Vector3(0, -100 * y -35, 0);
		}

		// Scroll height is 90 per row below the first, taken from the last row placed. With no
		// boxes, y stays 0.
		float initSize = 90 * y;
		this.scrollPosition.SetScrollbarSize(initSize, invenScrollBar, topLeft, bottomRight);
		this.scrollPosition.InitHeight(this.itemListParent.position.y, initSize, this.uIViewport);
		this.invenScrollBar.alpha = isVisible ? 1 : 0;
	}

	/// <summary>
	/// Toggles a guardian in the sell list. If its UID already has a row, the mark and the sell box
	/// go, the row and UID are dropped, and the grid is reflowed. Labels and button then follow the
	/// new size, and the checkbox for the guardian's star grade is unchecked. Otherwise, unless the
	/// cap is reached, the UID is added before CreateSelectItem so SumSellPrice counts it.
	/// </summary>
	public void SelectItem(Client.GuardianInfo guardianInfo, Transform selectItem)
	{
		int gogoUIDindex = 0;

		foreach (GUARDIAN_SELL_LIST _item in guardianSellList) {
			if (_item.SlotItemInfo.itemUID == guardianInfo.itemUID) {
				// Select Flag
				if (guardianInfo._guardianAttribute != null) {
					// Stays 0 when the guardian has no attribute.
					gogoUIDindex = guardianInfo._guardianAttribute.StarGrade;
				}


				selectItem.Find("UI/IsSelectedMark").gameObject.SetActive(false);
				if (_item.m_SelectItem != null) {
					_item.m_SelectItem.enabled = false;
				}

				// destroy Sell List
				Destroy(_item.ItemBox);

				// The return below ends the loop right after this removal from the list being
				// enumerated.
				guardianSellList.Remove(_item);
				deleteGuardianUIDs.Remove(guardianInfo.itemUID);

				// Move Position
				ResetSellItemListPos_TotalGold();

				// Cnt & Gold
				if (guardianSellList.size <= 0) {
					SellBtnActivation(false);
					m_SellItemCnt.text = string.Format("{0} / {1}", 0, m_LimitSellCount);
					m_lblSellTotalGold.text = string.Format("{0}", 0);

				} else {
					SellBtnActivation(true);
					m_SellItemCnt.text = string.Format("{0} / {1}", guardianSellList.size, m_LimitSellCount);
					m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);
				}

				deleteGuardianUIDs.Remove(guardianInfo.itemUID);

				int _index = gogoUIDindex - 1;
				// Grades 1 to 4 map to checkboxes 0 to 3. Higher grades have no checkbox and are
				// left alone.
				if (gogoUIDindex <= _addCheckBox.Length) {
					_addCheckBox[_index].checkBox.enabled = false;
				}

				return;
			}
		}

		if (IsSellMaxCount()) return;
		deleteGuardianUIDs.Add(guardianInfo.itemUID);

		// CreateSelectItem reads the select mark from this field, so it must be set first.
		m_SelectItem = selectItem;

		CreateSelectItem(guardianInfo);
	}

	/// <summary>
	/// Counts the sell rows of the given star grade.
	/// </summary>
	private int GetSellItemCountByStarGrade(int grade)
	{
		int count = 0;

		foreach (GUARDIAN_SELL_LIST _item in guardianSellList) {
			if (_item.SlotItemInfo._guardianAttribute.StarGrade == grade) {
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Appends a row for the guardian to the sell grid. The copy goes under GuardianListSell on its
	/// layer, scaled to 0.8 and placed at slot m_SellItemIndex; index 9, for example, gives x=1,
	/// y=2 and (77,-154). Its drag is bound to Camera3. SumSellPrice recomputes gold from
	/// deleteGuardianUIDs, so the UID must already be there. A count of 0 is stored as 1.
	/// </summary>
	public void CreateSelectItem(Client.GuardianInfo guardianInfo, short nSellCount = 0)
	{
		bool _addCount = false;
		GUARDIAN_SELL_LIST item = new GUARDIAN_SELL_LIST();

		GameObject _itemBox = TG.Instantiate(m_ItemBox, true);
		GuardianBox _guardianBox = _itemBox.GetComponent<GuardianBox>();

		item.SlotItemInfo = guardianInfo;
		item.ItemBox = _itemBox;
		item.m_SelectItem = m_SelectItem.Find("UI/IsSelectedMark").GetComponent<UISprite>();
		item._dragCamera = _itemBox.GetComponent<UIDragCamera>();
		item._dragCamera.draggableCamera = uIDraggableCamera2;

		item.SellCount = nSellCount == 0 ? (short)1:nSellCount;

		guardianSellList.Add(item);

		item.m_SelectItem.gameObject.SetActive(true);
		item.m_SelectItem.enabled = true;

		_guardianBox.Init(guardianInfo, _addCount);

		int x = m_SellItemIndex % m_SellLimitIndex;
		int y = m_SellItemIndex / m_SellLimitIndex;
		_itemBox.transform.parent = itemListSell;
		NGUITools.SetLayer(_itemBox, itemListSell.gameObject.layer);
		_itemBox.transform.localPosition = new Vector3(77 * x, -77 * y, 0);
		_itemBox.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		_itemBox.SetActive(true);

		m_SellItemIndex++;
		m_SellTotalGold = SumSellPrice();
		GenerateGaurdianSellListCollider(guardianSellList);

		m_SellItemCnt.text = string.Format("{0} / {1}", guardianSellList.size, m_LimitSellCount);
		m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);

		if (guardianSellList.size <= 0) {
			SellBtnActivation(false);
		} else {
			SellBtnActivation(true);
		}
	}

	/// <summary>
	/// Only Yes sends. The UID list goes to the server with GuardianSellCB as the reply handler,
	/// and all grade checkboxes are unchecked at once, before any reply arrives. No just shows the
	/// list camera again.
	/// </summary>
	void SellGuardian(ConfirmUI.QueryType queryType)
	{
		switch (queryType) {
		case ConfirmUI.QueryType.Yes:

			// send
			ServerMessage.instance.SellGuardian(SellUI.instance.deleteGuardianUIDs, Definition.Protocol.CGNETMESSAGE_RESULT_SELL_GUARDIAN_LIST, GuardianSellCB);

			for (int i=0; i<checkBoxIndex; i++) {
				_addCheckBox[i].checkBox.enabled = false;
			}

			break;

		case ConfirmUI.QueryType.No:
			PopupListCamera.Show(true);
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Handles the guardian sale reply. Any nResult other than 1 shows a network error and keeps
	/// the selection. On success the server's sum is added to gold and traced. Each sold guardian
	/// then leaves sortedGuardianList, its four rune UIDs leave the rune map, and it leaves
	/// guardianInfoMap last, because the lookups before that need it. The selection is reset and
	/// the grid rebuilt only if the screen is still active.
	/// </summary>
	void GuardianSellCB(byte[] byteData)
	{
		if (GHGlobal.ShowDebugLog) Debug.Log("GuardianSellCB" + byteData);

		SMESSAGE_RESULT_SELL_GUARDIAN_LIST msg = new SMESSAGE_RESULT_SELL_GUARDIAN_LIST( byteData ) ;

		if (!SellUI.IsActive) Debug.LogError("ItemSellUI.IsActive == null");

		if (msg.nResult != 1) {
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_Network_Error"), GetLoc.Get("_Network_Error"), Modalable.ModalType.Modal, "", "");
			return;
		}

		int _Sum = msg.nSumSellMoney;
		GHGlobal.instance.UserGold += _Sum;

		GhHspAnalytics.traceMoneyAcquisition("GUARDIAN_SELL", "1", _Sum, GHGlobal.instance.userInfo.MaxLevel);

		// The UIDs are read here, before ResetSellInfo clears them below.
		foreach (long uid in deleteGuardianUIDs) {
			sortedGuardianList.Remove(GHGlobal.instance.guardianInfoMap.GetByUID(uid));
			GuardianInfo gi = GHGlobal.instance.guardianInfoMap.GetByUID(uid);
			GHGlobal.inventoryRuneUIDMap.Remove(gi.runeEid1);
			GHGlobal.inventoryRuneUIDMap.Remove(gi.runeEid2);
			GHGlobal.inventoryRuneUIDMap.Remove(gi.runeEid3);
			GHGlobal.inventoryRuneUIDMap.Remove(gi.runeEid4);

			GHGlobal.instance.guardianInfoMap.RemoveGuardian(uid);
		}

		if (SellUI.IsActive) {
			ResetSellInfo();
			SellResultConfirm.instance.ShowConfirm(null, GetLoc.Get("판매완료"), GetLoc.Get("판매가 완료되었습니다."), GetLoc.Get("획득 골드"), string.Format("{0:n0}", msg.nSumSellMoney), "IconGold");

			if (this.gameObject.activeInHierarchy)
			{
				ItemListRefresh();
				SelectSlot.Show(false);
			}
		}
	}

	/// <summary>
	/// Clears the guardian selection: UIDs, sell boxes and rows, counters, and labels set to 0 /
	/// 200 and 0. The UID list is already empty when the check runs, so the sell button ends
	/// disabled.
	/// </summary>
	private void ResetSellInfo()
	{
		deleteGuardianUIDs.Clear();
		DestroySellItemBox();
		guardianSellList.Release();
		m_SellItemIndex = 0;
		m_SellTotalGold = 0;
		m_SellItemCnt.text = string.Format("{0} / {1}", guardianSellList.size, m_LimitSellCount);
		m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);
		
		if (deleteGuardianUIDs.Count <= 0) {
			SellBtnActivation(false);
		} else {
			SellBtnActivation(true);
		}
	}

	/// <summary>
	/// Only shows the list camera again.
	/// </summary>
	void SellComplete(ConfirmUI.QueryType queryType)
	{
		PopupListCamera.Show(true);
	}

	/// <summary>
	/// Guardian part of Clear. It closes the sort popup if open and drops the sorted list and the
	/// selection. It resets the guardian menu button unless the full-inventory check is set.
	/// </summary>
	private void MessageCloseGuardian()
	{
		if (GuardianSellSortPopup.IsActive)
		{
			GuardianSellSortPopup.instance.SendClose();
		}

		sortedGuardianList.Clear();
		guardianSellList.Release();
		deleteGuardianUIDs.Clear();
	
		if (MenuBtnUI.instance) {
			if (!AttackMonsterMenu.instance.isFullInvenCheck) {
				MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);	
			}
		}
	}

	/// <summary>
	/// Sums sale gold over deleteGuardianUIDs. For each guardian it multiplies GuardianSell by its
	/// level's GuardianSellMount and casts to int before adding, so any fraction drops per
	/// guardian. For example, products of 120.6 and 45.9 add up to 120 + 45 = 165.
	/// </summary>
	private int SumSellPrice()
	{
		int _Sum = 0;

		for (int i=0; i<deleteGuardianUIDs.Count; i++) {
			GuardianInfo resultGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(deleteGuardianUIDs[i]);
			_Sum += (int)(resultGuardianInfo.monsterAttribute.GuardianSell * GlobalData.instance.guardianLevelAttributesMap[resultGuardianInfo.lev].GuardianSellMount);
		}

		return _Sum;
	}

	/// <summary>
	/// Returns the flag that starts true and changes only through Change_isSelectOK.
	/// </summary>
	public bool Get_isSelectOK()
	{
		return isListSelectOK;
	}
	
	public void Change_isSelectOK(bool B)
	{
		isListSelectOK = B;
	}

	/// <summary>
	/// Stores the sort type, element filter and grade filter (default All) and resets the order to
	/// ascending. The grid is rebuilt only when the object is active in the hierarchy.
	/// </summary>
	public void SetFilterType(MyGuardianList.SortType sortType, MyGuardianList.ElementFilterType _type, GuardianGrade _lastSelectGrade = GuardianGrade.All)
	{
		sortKeeper.LastSortType = sortType;
		sortKeeper.LastElementFilter = _type;
		sortKeeper.LastGradeFilter = _lastSelectGrade;
		SetScendingIcon(GuardianSortPopup.ScendingType.Ascending);
		if (this.gameObject.activeInHierarchy)
		{
			ItemListRefresh();
		}
	}

	/// <summary>
	/// Opens the sort popup with this screen's sortKeeper.
	/// </summary>
	public void MessageShowSortingButton() {
		GuardianSortPopup.instance.Init(sortKeeper);
	}

	/// <summary>
	/// Flips the kept order, updates the icons and re-sorts, moving existing boxes without
	/// rebuilding them.
	/// </summary>
	private void MessageChangeScending()
	{
		SetScendingIcon(sortKeeper.ChangeOrder());
		PlaySort(sortKeeper);
	}

	/// <summary>
	/// Stores the order in sortKeeper and shows it on the up/down icons.
	/// </summary>
	public void SetScendingIcon(GuardianSortPopup.ScendingType _type)
	{
		sortKeeper.Order = _type;
		MyGuardianList.SetScendingIcon(_type, btnIconUp, btnIconDown);
	}

	public void MessageCurrentSort() {
		PlaySort(sortKeeper);
	}
	
	/// <summary>
	/// Sorts sortedGuardianList by the kept sort type and writes the returned text into the sort
	/// label. Only while the object is active are the icons synced and the list reversed when the
	/// up icon is enabled; existing boxes are then moved to match.
	/// </summary>
	private void PlaySort(SortKeeper sortType)
	{
		alignText.text = MyGuardianList.ExecuteSortGuardianList(sortType.LastSortType, sortedGuardianList);
		
		if (this.gameObject.activeInHierarchy)
		{
			SetScendingIcon(sortType.Order);
			if (btnIconUp.enabled)
			{
				sortedGuardianList.Reverse();
			}

			RefreshBoxPosition();
		}
		
		PopupListCamera.Show(true);
	}

	/// <summary>
	/// Re-places existing boxes in sortedGuardianList order on the same five-column, 100-unit grid
	/// as CreateItemBoxGuardian. Guardians without a box, or with an inactive one, are skipped and
	/// take no slot.
	/// </summary>
	private void RefreshBoxPosition()
	{
		int x = 0;
		int y = 0;
		int boxSize = 100;
		int limitIndex = 5;

		itemListDot.transform.localPosition = new Vector3(210, -35, 0);
		
		int totalIndex = 0;
		for (int i=0; i<sortedGuardianList.Count; i++)
		{
			GuardianInfo _guardianInfo = sortedGuardianList[i];
			
			if (deployableBoxes.ContainsKey(_guardianInfo))
			{
				GameObject _guardianBox = deployableBoxes[_guardianInfo].gameObject;
				if (!_guardianBox.activeInHierarchy)
					continue;
				
				x = totalIndex % limitIndex;
				y = totalIndex / limitIndex;
				_guardianBox.transform.localPosition = new Vector3(boxSize * x - 290, -boxSize * y - 35, 0);
				_guardianBox.SetActive(true);
				totalIndex++;
			}
		}
		
		// BotDot's x is 100*x, without the -290 offset the boxes use.
		itemListBotDot.transform.localPosition = new Vector3(boxSize * x, -boxSize * y - 35, 0);
	}

	/// <summary>
	/// Flips the non-Enchant list and saves it to PlayerPrefs. It is ignored while the Enchant list
	/// is hidden, and the Enchant toggle is ignored while this one is off, so the two handlers
	/// never hide both lists at once.
	/// </summary>
	private void MessageOnOffGlistGuardian() {
		if (isGListZombie == 0) {
			return;
		}
		if (isGListGuardian == 1) {
			isGListGuardian = 0;
			PlayerPrefs.SetInt("GSListGuardian", 0);
		} else if (isGListGuardian == 0) {
			isGListGuardian = 1;
			PlayerPrefs.SetInt("GSListGuardian", 1);
		}

		if (this.gameObject.activeInHierarchy)
		{
			ItemListRefresh();
		}
	}
	
	/// <summary>
	/// Same as the toggle above, for the Enchant list under the key GSListZome.
	/// </summary>
	private void MessageOnOffGlistZombie() {
		if (isGListGuardian == 0) {
			return;
		}
		if (isGListZombie == 1) {
			isGListZombie = 0;
			PlayerPrefs.SetInt("GSListZome", 0);
		} else if (isGListZombie == 0) {
			isGListZombie = 1;
			PlayerPrefs.SetInt("GSListZome", 1);
		}

		if (this.gameObject.activeInHierarchy)
		{
			ItemListRefresh();
		}
	}

	/// <summary>
	/// The four star handlers pass grades 1 to 4 and whether that grade's checkbox is currently
	/// checked.
	/// </summary>
	private void AddGuardian1Star()
	{
		AddGuardianList(1, _addCheckBox[0].checkBox.enabled);
	}

	private void AddGuardian2Star()
	{
		AddGuardianList(2, _addCheckBox[1].checkBox.enabled);
	}

	private void AddGuardian3Star()
	{
		AddGuardianList(3, _addCheckBox[2].checkBox.enabled);
	}

	private void AddGuardian4Star()
	{
		AddGuardianList(4, _addCheckBox[3].checkBox.enabled);
	}

	/// <summary>
	/// Each checked grade is rerun through AddGuardianList with the message off. That clicks the
	/// grade's marked boxes and leaves its checkbox unchecked whether or not any matched. Any marks
	/// still shown are then hidden, and ResetSellInfo clears the selection.
	/// </summary>
	private void RemoveGuardianList()
	{
		for (int i=0; i<checkBoxIndex; i++) {
			if (_addCheckBox[i].checkBox.enabled) {
				AddGuardianList(i+1, _addCheckBox[i].checkBox.enabled, false);
			}
		}

		foreach (GUARDIAN_SELL_LIST _item in guardianSellList) {
			if(_item.m_SelectItem != null) {
				_item.m_SelectItem.enabled = false;
			}
		}

		ResetSellInfo();
	}

	/// <summary>
	/// Grade quick-select for guardians. It gathers boxes of the star grade whose select mark
	/// equals _isOn, so an unchecked box picks unmarked guardians and a checked one picks marked
	/// guardians, then clicks each. Example: grade 2 unchecked with three 2-star boxes, one marked,
	/// clicks two and checks the box. With no match, a message may show and a checked box is still
	/// unchecked.
	/// </summary>
	private void AddGuardianList(int _starGrade, bool _isOn, bool _isMessage = true)
	{
		if (deployableBoxes != null)
		{
			GlobalData.GuardianAttribute _guardianAttribute = null;
			GuardianInfo _guardianInfo = null;
			List<GuardianBox> isSelectableBoxes = new List<GuardianBox>();

			foreach (var _guardian in deployableBoxes)
			{
				if (_guardian.Value != null)
				{
					_guardianInfo = _guardian.Key;
					if (_guardianInfo.guardianID != 0)
					{
						_guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(_guardianInfo.guardianID);
					}
					if (_guardianAttribute != null && _guardianAttribute.StarGrade == _starGrade && _isOn == _guardian.Value.GetisOnOffSelectMark())
					{
						isSelectableBoxes.Add(_guardian.Value);
					}
				}
			}

			// Taken before the clicks, and the flip below is based on this value.
			bool bCheckboxState = _addCheckBox[_starGrade - 1].checkBox.enabled;

			if (isSelectableBoxes.Count > 0)
			{
				for (int i = 0; i < isSelectableBoxes.Count; ++i)
				{
					isSelectableBoxes[i].OnClick();
				}

				_addCheckBox[_starGrade - 1].checkBox.enabled = bCheckboxState ? false : true;
				CloseShortMessage();
			}
			else
			{
				if (_isMessage)
				{
					ShowShortMessage(string.Format(GetLoc.Get("_NotExistGuardianStarGrade"), _starGrade));
				}

				if (_isOn)
				{
					_addCheckBox[_starGrade - 1].checkBox.enabled = bCheckboxState ? false : true;
				}
			}
		}
	}
	#endregion

	#region Type Item
	///////////////////////////////////////////////////////////////////////////// Type Item
	private void SettingPrefabItemType()
	{
		// Item mode's candidate template is ItemBox. Checkboxes come from the Item_sellect
		// folders, and both the gear and item filters start on.
		m_ItemBox = menuMainItemListUI.Find("AnchorCenter/Panel/ItemBox").gameObject;
		m_ItemBox.GetComponent<Collider>().enabled = true;

		m_BgaSpaceCnt = transform.Find("UITypeItem/Item_sort/Text").GetComponent<UILabel>();

		for (int i=0; i<checkBoxIndex; i++) {
			_addCheckBoxParentObject[i] = transform.Find(string.Format("UITypeItem/Item_sellect/{0}_sellect/", i+1)).gameObject;
			_addCheckBox[i].checkBox = transform.Find(string.Format("UITypeItem/Item_sellect/{0}_sellect/Sprite(CheckBoxCOn)", i+1)).GetComponent<UISprite>();
			_addCheckBox[i].checkBox.enabled = false;
		}

		btnGear.btnSprite = transform.Find("UITypeItem/Item_sort/Gear/BtnD").GetComponent<UISprite>();
		btnItem.btnSprite = transform.Find("UITypeItem/Item_sort/Item/BtnD").GetComponent<UISprite>();
		btnGear.isOn = true;
		btnItem.isOn = true;
	}
	
	/// <summary>
	/// Item setup. ClearSellItemInfo ends with ItemListRefresh, which builds the list.
	/// </summary>
	public void SetTypeItem()
	{
		SettingPrefabItemType();
		ClearSellItemInfo();
	}
	
	/// <summary>
	/// Rebuilds itemList from the inventory after destroying old boxes. An item is skipped if
	/// liked, not for sale, priced 0 or filtered out by the gear/item buttons. Shared items also
	/// skip the two stone types, and for non-potion tabs they skip any item equipped by warrior,
	/// archer or magician. Non-potion class items need their class and a slot for their type, and
	/// are skipped if equipped. The result is ordered by ListOrder.
	/// </summary>
	private void TypeItem_Add_Sort()
	{
		itemList.Clear();
		shopItemList.Clear();
		
		DestroyItemBox();
		
		foreach (InventorySlotData ti in GHGlobal.inventoryItemUIDMap.Values) {
			if (GHGlobal.instance.likeItemList.Contains(ti.itemUID)) continue;
			if (ti.attribute.EnableSale == 0) continue;
			if (ti.attribute.PriceSell == 0) continue;
	
			switch (ti.attribute.ItemType) {
			// 장비류 버튼 - 아이템을 선택한 경우
			case ITEM_TYPE.WEAPON:
			case ITEM_TYPE.ARMOR:
			case ITEM_TYPE.NECKLACE:
			case ITEM_TYPE.EARRING:
			case ITEM_TYPE.RING:
				// WEAPON, ARMOR, NECKLACE, EARRING and RING count as gear; every other type
				// follows the item filter.
				if (!btnGear.isOn)	continue;
				break;

			default:
				if (!btnItem.isOn)	continue;
				break;
			}

			if (ti.attribute.EquipClass == ClassType.PC_Public) {
				// 흡혈구슬, 영혼의 보석은 팔수 없음
				if (ti.attribute.ItemType == ITEM_TYPE.ATTRIBUTE_STONE) continue;
				if (ti.attribute.ItemType == ITEM_TYPE.SOUL_STONE) continue;

				if (ti.attribute.StoreTapType != GlobalData.ItemLobbyUiTabType.POTION) {
					// 공용 아이템이며 잠작 클래스의 장비품에 해당하는 경우 판매목록에서 제외
					if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Warrior) && GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap.ContainsKey(ti.attribute.ItemType) && GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap[ti.attribute.ItemType] != null && GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap[ti.attribute.ItemType].itemUID == ti.itemUID) {
						continue;
					} else if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Archer) && GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap.ContainsKey(ti.attribute.ItemType) && GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[ti.attribute.ItemType] != null && GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[ti.attribute.ItemType].itemUID == ti.itemUID) {
						continue;
					} else if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician) && GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap.ContainsKey(ti.attribute.ItemType) && GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap[ti.attribute.ItemType] != null && GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap[ti.attribute.ItemType].itemUID == ti.itemUID) {
						continue;
					}
				}
				
				itemList.Add(ti);
			} else {
				if (ti.attribute.StoreTapType != GlobalData.ItemLobbyUiTabType.POTION)
				{
					// 잠겨진 아이템의 경우
					if (!GHGlobal.classAttributeMap.ContainsKey(ti.attribute.EquipClass))
					{
						if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("GHGlobal.classAttributeMap.ContainsKey(item.attribute.EquipClass) == false :: {0}", ti.attribute));
						continue;
					}
					else if (GHGlobal.classAttributeMap[ti.attribute.EquipClass].equipItemMap.ContainsKey(ti.attribute.ItemType) == false)
					{
						Debug.LogWarning(string.Format("{0}, {1}", ti.id, ti.itemUID, ti.attribute.Name));
						continue;
					}
					else
					{
						if (GHGlobal.classAttributeMap.ContainsKey(ti.attribute.EquipClass) && GHGlobal.classAttributeMap[ti.attribute.EquipClass].equipItemMap[ti.attribute.ItemType] != null &&
							GHGlobal.classAttributeMap[ti.attribute.EquipClass].equipItemMap.ContainsKey(ti.attribute.ItemType) && GHGlobal.classAttributeMap[ti.attribute.EquipClass].equipItemMap[ti.attribute.ItemType].itemUID == ti.itemUID)
						{
							continue;
						}
					}
				}

				itemList.Add(ti);
			}
		}

		itemList.Sort((p1,p2) => p1.attribute.ListOrder.CompareTo(p2.attribute.ListOrder));
	}

	/// <summary>
	/// Builds one box per itemList entry and returns a count from a separate pass over the
	/// inventory. That pass filters like TypeItem_Add_Sort but without the liked, EnableSale and
	/// PriceSell checks, while the label shows itemList.size. Boxes use the five-column grid, so
	/// index 12 gives x=2, y=2 and (-90,-235).
	/// </summary>
	private int CreateItemBoxItem()
	{
		int _itemCount = 0;
		
		foreach (InventorySlotData ti in GHGlobal.inventoryItemUIDMap.Values) {
			
			if (ti.attribute.EquipClass == ClassType.PC_Public) {
				if (ti.attribute.ItemType == ITEM_TYPE.ATTRIBUTE_STONE) continue;
				if (ti.attribute.ItemType == ITEM_TYPE.SOUL_STONE) continue;

				switch (ti.attribute.ItemType) {
				// 장비류 버튼 - 아이템을 선택한 경우
				case ITEM_TYPE.WEAPON:
				case ITEM_TYPE.ARMOR:
				case ITEM_TYPE.NECKLACE:
				case ITEM_TYPE.EARRING:
				case ITEM_TYPE.RING:
					if (!btnGear.isOn)	continue;
					break;

				default:
					if (!btnItem.isOn)	continue;
					break;
				}

				if (ti.attribute.StoreTapType != GlobalData.ItemLobbyUiTabType.POTION) {
					// 공용 아이템이며 잠작 클래스의 장비품에 해당하는 경우 판매목록에서 제외
					if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Warrior) && GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap.ContainsKey(ti.attribute.ItemType) && GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap[ti.attribute.ItemType] != null && GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap[ti.attribute.ItemType].itemUID == ti.itemUID) {
						continue;
					} else if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Archer) && GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap.ContainsKey(ti.attribute.ItemType) && GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[ti.attribute.ItemType] != null && GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap[ti.attribute.ItemType].itemUID == ti.itemUID) {
						continue;
					} else if (GHGlobal.classAttributeMap.ContainsKey(ClassType.PC_Magician) && GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap.ContainsKey(ti.attribute.ItemType) && GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap[ti.attribute.ItemType] != null && GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap[ti.attribute.ItemType].itemUID == ti.itemUID) {
						continue;
					}
				}
				
				_itemCount++;
			} else {
				if (ti.attribute.StoreTapType != GlobalData.ItemLobbyUiTabType.POTION)
				{
					// 잠겨진 아이템의 경우
					if (!GHGlobal.classAttributeMap.ContainsKey(ti.attribute.EquipClass))
					{
						if (GHGlobal.ShowDebugLog) Debug.Log(string.Format("GHGlobal.classAttributeMap.ContainsKey(item.attribute.EquipClass) == false :: {0}", ti.attribute));
						continue;
					}
					else if (GHGlobal.classAttributeMap[ti.attribute.EquipClass].equipItemMap.ContainsKey(ti.attribute.ItemType) == false)
					{
						Debug.LogWarning(string.Format("{0}, {1}", ti.id, ti.itemUID, ti.attribute.Name));
						continue;
					}
					else
					{
						if (GHGlobal.classAttributeMap.ContainsKey(ti.attribute.EquipClass) && GHGlobal.classAttributeMap[ti.attribute.EquipClass].equipItemMap[ti.attribute.ItemType] != null &&
							GHGlobal.classAttributeMap[ti.attribute.EquipClass].equipItemMap.ContainsKey(ti.attribute.ItemType) && GHGlobal.classAttributeMap[ti.attribute.EquipClass].equipItemMap[ti.attribute.ItemType].itemUID == ti.itemUID)
						{
							continue;
						}
					}
				}

				_itemCount++;
			}
		}
		
		m_BgaSpaceCnt.text = string.Format("{0} {1}{2}", GetLoc.Get("판매가능 개수"), itemList.size, GetLoc.Get("개"));

		int x = 0;
		int y = 0;
		
		bool isVisible = true;
		
		for (int i=0; i<itemList.size; i++) {
			GameObject _itemBox = TG.Instantiate(m_ItemBox, true);
			itemBoxs.Add(_itemBox);
			ShopItemBox _shopItemBox = _itemBox.GetComponent<ShopItemBox>();
			_shopItemBox.Init(itemList[i], uIDraggableCamera, true);
			shopItemList.Add(_shopItemBox);
			
			if (GHGlobal.instance.newItemAlarm.Contains(itemList[i].itemUID)) {
				GameObject newIcon = (GameObject)BundleManager.InstantiateObject("iconNew");
				newIcon.transform.parent = _shopItemBox.transform;
				NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
				newIcon.layer = newIcon.transform.parent.gameObject.layer;
				newIcon.transform.localPosition = new Vector3(15, 30, -45);
				UISprite newIconChild = newIcon.transform.Find("Child").GetComponent<UISprite>();
				newIconChild.depth = 19;
				newIconChild.MakePixelPerfect();
				_shopItemBox.newIcon = newIcon;
			}
			
			// Weapons and armor show gem sockets. leftStyle, midStyle and rightStyle set how many
			// appear, centred as one at 0, two at -7/7 or three at -14/0/14. A middle socket only
			// counts after a left one, and a right one only after a middle one.
			if (itemList[i].attribute.ItemType == ITEM_TYPE.ARMOR || itemList[i].attribute.ItemType == ITEM_TYPE.WEAPON)
			{
				int left = (int)itemList[i].eidGemLeftStyle;
				int mid = (int)itemList[i].eidGemMidStyle;
				int right = (int)itemList[i].eidGemRightStyle;

				if (itemList[i].leftStyle > 0)
				{
					_shopItemBox.gemSlot.SetActive(true);
					if (itemList[i].midStyle > 0)
					{
						if (itemList[i].rightStyle > 0)
						{
							_shopItemBox.gemSlot1.transform.parent.transform.localPosition = new Vector3(-14, 0, 0);
							_shopItemBox.gemSlot2.transform.parent.transform.localPosition = new Vector3(0, 0, 0);
							_shopItemBox.gemSlot3.transform.parent.transform.localPosition = new Vector3(14, 0, 0);
							
							_shopItemBox.gemSlot1.transform.parent.gameObject.SetActive(true);
							_shopItemBox.gemSlot2.transform.parent.gameObject.SetActive(true);
							_shopItemBox.gemSlot3.transform.parent.gameObject.SetActive(true);
						}
						else
						{
							_shopItemBox.gemSlot1.transform.parent.transform.localPosition = new Vector3(-7, 0, 0);
							_shopItemBox.gemSlot2.transform.parent.transform.localPosition = new Vector3(7, 0, 0);
							
							_shopItemBox.gemSlot1.transform.parent.gameObject.SetActive(true);
							_shopItemBox.gemSlot2.transform.parent.gameObject.SetActive(true);
							_shopItemBox.gemSlot3.transform.parent.gameObject.SetActive(false);
						}
					}
					else
					{
						_shopItemBox.gemSlot1.transform.parent.transform.localPosition = new Vector3(0, 0, 0);
						
						_shopItemBox.gemSlot1.transform.parent.gameObject.SetActive(true);
						_shopItemBox.gemSlot2.transform.parent.gameObject.SetActive(false);
						_shopItemBox.gemSlot3.transform.parent.gameObject.SetActive(false);
					}
				}
				
				// 보석 박스 배치
				Client.GemInventorySlotData _gemSlotInfo = null;
				
				// A socket shows a gem sprite only when its gem UID is above zero; the gem is
				// looked up in inventoryGemUIDMap.
				if (left > 0)
				{
					_gemSlotInfo = GHGlobal.inventoryGemUIDMap[left];
					_shopItemBox.gemSlot1.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(_gemSlotInfo);
					_shopItemBox.gemSlot1.enabled = true;
				}
				else
				{
					_shopItemBox.gemSlot1.enabled = false;
				}
				
				if (mid > 0)
				{
					_gemSlotInfo = GHGlobal.inventoryGemUIDMap[mid];
					_shopItemBox.gemSlot2.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(_gemSlotInfo);
					_shopItemBox.gemSlot2.enabled = true;
				}
				else
				{
					_shopItemBox.gemSlot2.enabled = false;
				}
				
				if (right > 0)
				{
					_gemSlotInfo = GHGlobal.inventoryGemUIDMap[right];
					_shopItemBox.gemSlot3.spriteName = GlobalData.GemInfoAttribute.GetSlotAttribute(_gemSlotInfo);
					_shopItemBox.gemSlot3.enabled = true;
				}
				else
				{
					_shopItemBox.gemSlot3.enabled = false;
				}
			}
			
			
			// Entries at or beyond maxHaveItemCount get the dark overlay.
			if (i >= GHGlobal.instance.userInfo.maxHaveItemCount) {
				_shopItemBox.spriteBlack.enabled = true;
			}
			
			x = i % m_LimitIndex;
			y = i / m_LimitIndex;
			_itemBox.transform.parent = itemListParent;
			_itemBox.transform.localPosition = new Vector3(100 * x - 290, -100 * y - 35, 0);
			_itemBox.transform.localScale = Vector3.one;
			_itemBox.SetActive(true);
		}
		
		// Scroll height uses 100 per row here, against 90 in the guardian grid.
		float initSize = 100 * y;
		this.scrollPosition.SetScrollbarSize(initSize, invenScrollBar, topLeft, bottomRight);
		this.scrollPosition.InitHeight(this.itemListParent.position.y, initSize, this.uIViewport);

		itemListBotDot.transform.localPosition = new Vector3(100 * x - 290, -100 * y - 35, 0);
		this.invenScrollBar.alpha = isVisible ? 1 : 0;
		return _itemCount;
	}

	/// <summary>
	/// Toggles an item in the sell list like the guardian version. Removing drops the box and row,
	/// reflows the grid, refreshes the labels and button, and unchecks the checkbox for the item's
	/// Grade when it is 4 or less. Adding stops at the cap. A stack of more than one opens
	/// ItemSellWindow in MultipleSell mode instead of adding a row here, while a single item is
	/// added directly.
	/// </summary>
	public void SelectItem(InventorySlotData itemAttribute, Transform selectItem)
	{
		foreach (ITEM_SELL_LIST _item in itemSellList) {
			if (_item.SlotItemInfo.itemUID == itemAttribute.itemUID) {
				// Select Flag
				selectItem.Find("IsSelectedMark").gameObject.SetActive(false);

				// destroy Sell List
				Destroy(_item.ItemBox);
				
				// The return below ends the loop right after this removal from the enumerated
				// list.
				itemSellList.Remove(_item);
				if(_item.m_SelectItem != null) {
					_item.m_SelectItem.gameObject.SetActive(false);
				}

				// Move Position
				ResetSellItemListPos_TotalGold();
				
				// Cnt & Gold
				m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCount);
				m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);

				if (itemSellList.size <= 0) {
					SellBtnActivation(false);
				} else {
					SellBtnActivation(true);
				}

				int currentGrade = itemAttribute.attribute.Grade;
				int _index = currentGrade - 1;
				if (currentGrade <= _addCheckBox.Length) {
					_addCheckBox[_index].checkBox.enabled = false;
				}

				return;
			}
		}

		if (IsSellMaxCount()) return;

		m_SelectItem = selectItem;

		if (itemAttribute.count > 1) {
			ItemSellWindow.instance.Init(itemAttribute, ItemSellWindow.SellUIType.MultipleSell);
		} else {
			CreateSelectItem(itemAttribute);
		}
	}

	private int GetSellItemCountByWeaponGrade(int currentGrade)
	{
		int count = 0;

		foreach (ITEM_SELL_LIST _item in itemSellList) {
			if (_item.SlotItemInfo.attribute.Grade == currentGrade) {
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Appends an item row. It marks the candidate, places a 0.8-scaled copy at the next sell slot
	/// and binds its drag to Camera3. It then adds PriceSell times SellCount to the total, so price
	/// 250 and count 3 add 750. A count of 0 is stored as 1 and leaves the count label as Init sets
	/// it. m_SelectItem must point at the candidate first.
	/// </summary>
	public void CreateSelectItem(InventorySlotData itemAttribute, short nSellCount = 0)
	{
		ITEM_SELL_LIST item = new ITEM_SELL_LIST();

		GameObject _itemBox = TG.Instantiate(m_ItemBox, true);
		ShopItemBox _shopItemBox = _itemBox.GetComponent<ShopItemBox>();

		
		if (nSellCount != 0) {
			_shopItemBox.count.text = string.Format("{0}", nSellCount);
		}

		m_SelectItem.Find("IsSelectedMark").gameObject.SetActive(true);

		item._dragCamera = _itemBox.GetComponent<UIDragCamera>();
		item._dragCamera.draggableCamera = uIDraggableCamera2;

		item.SlotItemInfo = itemAttribute;
		item.ItemBox = _itemBox;
		item.m_SelectItem = m_SelectItem.Find("IsSelectedMark").GetComponent<UISprite>();
		item.SellCount = nSellCount == 0 ? (short)1:nSellCount;

		itemSellList.Add(item);

		_shopItemBox.Init(itemAttribute, null, false);

		// The count text is written again after Init, so it is the value shown once Init has run.
		if (nSellCount != 0) {
			_shopItemBox.count.text = string.Format("{0}", nSellCount);
		}

		int x = m_SellItemIndex % m_SellLimitIndex;
		int y = m_SellItemIndex / m_SellLimitIndex;
		_itemBox.transform.parent = itemListSell;
		NGUITools.SetLayer(_itemBox, itemListSell.gameObject.layer);
		_itemBox.transform.localPosition = new Vector3(77 * x, -77 * y, 0);
		_itemBox.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		_itemBox.SetActive(true);

		m_SellItemIndex++;
		m_SellTotalGold += itemAttribute.attribute.PriceSell * item.SellCount;
		GenerateItemSellListCollider(itemSellList);

		m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCount);
		m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);

		if (itemSellList.size <= 0) {
			SellBtnActivation(false);
		} else {
			SellBtnActivation(true);
		}
	}

	/// <summary>
	/// On Yes, sends one entry per row with the item UID, quantity and unit price, with replies
	/// going to SellItemsResultCB. Every grade checkbox is unchecked right away. Any other answer
	/// does nothing.
	/// </summary>
	private void SellConfirmBoxCB(ConfirmUI.QueryType queryType)
	{
		switch (queryType) {
		case ConfirmUI.QueryType.Yes:
			List<SELL_ITEMS_INFO> sellItemInfoList = new List<SELL_ITEMS_INFO>();
			foreach (ITEM_SELL_LIST _item in itemSellList) {
				SELL_ITEMS_INFO si = new SELL_ITEMS_INFO();
				si.eidItem = _item.SlotItemInfo.itemUID;
				si.sItemSellCount = _item.SellCount;
				si.nItemSellPrice = _item.SlotItemInfo.attribute.PriceSell;
				sellItemInfoList.Add(si);
			}

			ServerMessage.instance.SellItems(sellItemInfoList, Definition.Protocol.CGNETMESSAGE_RESULT_SELL_ITEM, SellItemsResultCB);

			for (int i=0; i<checkBoxIndex; i++) {
				_addCheckBox[i].checkBox.enabled = false;
			}

			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Handles the item sale reply. A result other than 1 shows a network error and keeps the
	/// selection. Otherwise gold grows by the server's nSellPrice, which is traced. A row that sold
	/// its whole stack removes the item from the inventory map, unequips it from each of the three
	/// classes that holds it (equipment, potion and skin types), and drops its gems (weapons and
	/// armor). A partial sale only lowers the count.
	/// </summary>
	private void SellItemsResultCB(byte[] byteData)
	{
		SMESSAGE_RESULT_SELL_ITEM msg = new SMESSAGE_RESULT_SELL_ITEM( byteData ) ;

		if (msg.nResult != 1) {
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_Network_Error"), GetLoc.Get("_Network_Error"), Modalable.ModalType.Modal, "", "");
			return;
		}

		GhHspAnalytics.traceMoneyAcquisition("SELL_ITEM", "1", msg.nSellPrice, GHGlobal.instance.userInfo.MaxLevel);

		GHGlobal.instance.UserGold += msg.nSellPrice;

		foreach (SellUI.ITEM_SELL_LIST _item in itemSellList) {
			if (_item.SlotItemInfo.count == _item.SellCount) {
				GHGlobal.inventoryItemUIDMap.Remove(_item.SlotItemInfo.itemUID);


				if (_item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.WEAPON || _item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.ARMOR || 
				    _item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.NECKLACE || _item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.EARRING || 
				    _item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.RING || _item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.POTION1 		||
				    _item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.POTION2 || _item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.Skin	        ) {


					//판매하려는 아이템이 클래스 장비중에 장착되있었는지 확인

					Dictionary<ITEM_TYPE, InventorySlotData> tempEquipInfoMap = GHGlobal.classAttributeMap[ClassType.PC_Warrior].equipItemMap;
					if (tempEquipInfoMap[_item.SlotItemInfo.attribute.ItemType] == _item.SlotItemInfo) {
						GHGlobal.classAttributeMap[ClassType.PC_Warrior].RemoveEquipItem (_item.SlotItemInfo);
					}

					Dictionary<ITEM_TYPE, InventorySlotData> tempEquipInfoMap2 = GHGlobal.classAttributeMap[ClassType.PC_Archer].equipItemMap;
					if (tempEquipInfoMap2[_item.SlotItemInfo.attribute.ItemType] == _item.SlotItemInfo) {
						GHGlobal.classAttributeMap[ClassType.PC_Archer].RemoveEquipItem (_item.SlotItemInfo);
					}

					Dictionary<ITEM_TYPE, InventorySlotData> tempEquipInfoMap3 = GHGlobal.classAttributeMap[ClassType.PC_Magician].equipItemMap;
					if (tempEquipInfoMap3[_item.SlotItemInfo.attribute.ItemType] == _item.SlotItemInfo) {
						GHGlobal.classAttributeMap[ClassType.PC_Magician].RemoveEquipItem (_item.SlotItemInfo);
					}

				}


				if (_item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.WEAPON || _item.SlotItemInfo.attribute.ItemType == ITEM_TYPE.ARMOR) {
					if (_item.SlotItemInfo.eidGemLeftStyle > 0) {
						GHGlobal.inventoryGemUIDMap.Remove(_item.SlotItemInfo.eidGemLeftStyle);
					}
					if (_item.SlotItemInfo.eidGemMidStyle > 0) {
						GHGlobal.inventoryGemUIDMap.Remove(_item.SlotItemInfo.eidGemMidStyle);
					}
					if (_item.SlotItemInfo.eidGemRightStyle > 0) {
						GHGlobal.inventoryGemUIDMap.Remove(_item.SlotItemInfo.eidGemRightStyle);
					}
				}
			} else {
				// For example, a stack of 10 with SellCount 4 leaves 6.
				_item.SlotItemInfo.count -= _item.SellCount;
			}
		}

		// Clearing rebuilds the grid, so the sold items disappear from it.
		if (SellUI.IsActive) {
			ClearSellItemInfo();
			SellResultConfirm.instance.ShowConfirm(null, GetLoc.Get("판매완료"), GetLoc.Get("판매가 완료 되었습니다."), GetLoc.Get("획득 골드"), string.Format("{0:n0}", msg.nSellPrice), "IconGold");
		}
	}

	/// <summary>
	/// Resets the item selection, counters and labels to 0 / 200 and 0. The sell button ends
	/// disabled because the list is empty, and the candidate grid is rebuilt.
	/// </summary>
	private void ClearSellItemInfo()
	{
		DestroySellItemBox();
		itemSellList.Release();
		
		m_SellItemIndex = 0;
		m_SellTotalGold = 0;
		
		m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCount);
		m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);
		
		if (itemSellList.size <= 0) {
			SellBtnActivation(false);
		} else {
			SellBtnActivation(true);
		}
		
		ItemListRefresh();
	}
	
	/// <summary>
	/// Opens the screen in item mode; Gear shares the same branches.
	/// </summary>
	public void InitUitypeItem()
	{
		Init(SellUIType.Item);
	}
	
	/// <summary>
	/// Clears the item selection. Checked grades are passed to AddGuardianList with the message
	/// off, candidate marks are hidden, sell boxes destroyed and counters and labels reset. The
	/// list is empty after DestroySellItemBox, so the button ends disabled. Unlike
	/// ClearSellItemInfo, the candidate grid is not rebuilt.
	/// </summary>
	private void RemoveItemList()
	{
		for (int i=0; i<checkBoxIndex; i++) {
			if (_addCheckBox[i].checkBox.enabled) {
				AddGuardianList(i+1, _addCheckBox[i].checkBox.enabled, false);
			}
		}
		
		foreach (ITEM_SELL_LIST _item in itemSellList) {
			if(_item.m_SelectItem != null) {
				_item.m_SelectItem.gameObject.SetActive(false);
			}
		}

		DestroySellItemBox();

		m_SellItemIndex = 0;
		m_SellTotalGold = 0;
		
		m_SellItemCnt.text = string.Format("{0} / {1}", itemSellList.size, m_LimitSellCount);
		m_lblSellTotalGold.text = string.Format("{0:n0}", m_SellTotalGold);
		
		if (itemSellList.size <= 0) {
			SellBtnActivation(false);
		} else {
			SellBtnActivation(true);
		}
	}
	
	/// <summary>
	/// The four item grade handlers pass grades 1 to 4 with the current checkbox state.
	/// </summary>
	private void AddGuardianNormal()
	{
		AddGroupItemList(1, _addCheckBox[0].checkBox.enabled);
	}
	
	private void AddGuardianMagic()
	{
		AddGroupItemList(2, _addCheckBox[1].checkBox.enabled);
	}
	
	private void AddGuardianRare()
	{
		AddGroupItemList(3, _addCheckBox[2].checkBox.enabled);
	}
	
	private void AddGuardianUnique()
	{
		AddGroupItemList(4, _addCheckBox[3].checkBox.enabled);
	}
	
	/// <summary>
	/// Item grade quick-select. Only gear-type boxes of that Grade whose select mark equals _isOn
	/// are clicked, and the checkbox flips when any are found. With none, the message always shows
	/// and the checkbox stays as it was.
	/// </summary>
	private void AddGroupItemList(int _starGrade, bool _isOn)
	{
		if (shopItemList != null)
		{
			InventorySlotData _itemAttribute = null;
			List<ShopItemBox> isSelectableBoxes = new List<ShopItemBox>();
			
			foreach (ShopItemBox _shopItemBox in shopItemList)
			{
				if (_shopItemBox != null)
				{
					_itemAttribute = _shopItemBox.itemAttribute;
					if (_itemAttribute.attribute.Grade == _starGrade)
					{
						switch (_itemAttribute.attribute.ItemType)
						{
						case ITEM_TYPE.WEAPON:
						case ITEM_TYPE.ARMOR:
						case ITEM_TYPE.NECKLACE:
						case ITEM_TYPE.EARRING:
						case ITEM_TYPE.RING:
							if(_isOn == _shopItemBox.GetisOnOffSelectMark())
							{
								isSelectableBoxes.Add(_shopItemBox);
							}
							break;
						}
					}
				}
			}
			
			if (isSelectableBoxes.Count > 0) {
				bool isActiveChk = _addCheckBox[_starGrade - 1].checkBox.enabled;
				for (int i = 0; i < isSelectableBoxes.Count; ++i) {
					isSelectableBoxes[i].OnClick();
				}
				_addCheckBox[_starGrade - 1].checkBox.enabled = isActiveChk ? false : true;
				CloseShortMessage();
			} else {
				ShowShortMessage(string.Format(GetLoc.Get("_NotExistItemStarGrade"), _starGrade));
			}
		}
	}

	private void MessageShowGear()
	{
		ChangeShowType(ref btnGear);
	}

	private void MessageShowItem()
	{
		ChangeShowType(ref btnItem);
	}

	/// <summary>
	/// Flips a filter button. ref is needed because stSellItemButton is a struct, and a copy would
	/// leave btnGear or btnItem unchanged. Grade checkboxes are hidden when only non-gear items
	/// show, since item quick-select acts on gear alone. The list and boxes are rebuilt and the
	/// camera returned to the top, without the drag-scale update that ItemListRefresh does.
	/// </summary>
	private void ChangeShowType(ref stSellItemButton _btn)
	{
		_btn.isOn = !_btn.isOn;
		if (_btn.isOn) {
			_btn.btnSprite.spriteName = "BtnD_On";
		} else {
			_btn.btnSprite.spriteName = "BtnD_Off";
		}

		if (btnItem.isOn && !btnGear.isOn) {
			for (int i=0; i<checkBoxIndex; i++) {
				_addCheckBoxParentObject[i].gameObject.SetActive(false);
			}
		} else {
			for (int i=0; i<checkBoxIndex; i++) {
				_addCheckBoxParentObject[i].gameObject.SetActive(true);
			}
		}

		TypeItem_Add_Sort();
		CreateItemBoxItem();
		MoveCameraInitPos();
	}

	/// <summary>
	/// Linear search of itemSellList for a row with the given UID.
	/// </summary>
	public bool GetIsContainSellList(long _uid)
	{
		if (itemSellList != null)
		{
			foreach (ITEM_SELL_LIST item in itemSellList)
			{
				if (item.SlotItemInfo.itemUID == _uid)
				{
					return true;
				}
			}
		}

		return false;
	}

	#endregion
}
