/*
 * Builds a scrollable preview list of the equipment a lucky box can yield for the player's
 * starting class. The attribute class gives the singleton base its parent path, prefab name and
 * local position. Init first resolves scene objects through SettingPrefabs, then wires the
 * draggable camera and viewport to them. It then calls ShowPreviewBoxList, which filters the
 * global item table and clones a hidden template row for each match. Rows live in a static list
 * that OnDisable destroys and clears, while OnEnable and OnDisable add and remove a closer entry
 * keyed by instance ID whose callback is MessageClose.
 */
using UnityEngine;
using Server;
using System;

public class LuckyBoxPreviewAttribute : GHSingletonAttribute
{
	public override string OrigianlPath {get{return MenuContentsUI2MiddleAnchor;}}
	public override string PrefabName {get{return "LuckyBoxPreview";}}
	public override MessageVector3 LocalPosition
	{
		get{
			return new MessageVector3(0.0001066327f, -0.0001066923f, -91.84737f);
		}
	}
}

public class LuckyBoxPreview : GHSingleton<LuckyBoxPreview,LuckyBoxPreviewAttribute>
{
	private UIDraggableCamera uIDraggableCamera;
	private UIViewport uIViewport;
	private GameObject m_ItemBox;
	private UIAnchor m_ItemBoxUIAnchor;
	private Transform itemListParent;
	private Transform cameraInitPosTr;
	private Transform topLeft;
	private Transform bottomRight;
	private Transform menuContentsUI2;
	private Transform menuMainItemListUI2;
	private GlobalData.LuckyBoxAttribute luckyBoxAttribute;
	private bool isSettingPrefabs = false;
	/// <summary>
	/// Static, so it is shared by every instance; it holds the row clones made by
	/// ShowPreviewBoxList until DestroyItemBox empties it.
	/// </summary>
	private static BetterList<LuckyBoxPreviewItem> ItemBoxs = new BetterList<LuckyBoxPreviewItem>();
	private TextMesh[] textRatio = new TextMesh[4];
	private TextMesh[] textItemGrade = new TextMesh[4];

	/// <summary>
	/// Scene objects are looked up by name and path on every call, while the TextMesh arrays are
	/// filled only on the first call because of the isSettingPrefabs guard.
	/// </summary>
	void SettingPrefabs()
	{
		menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
		menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		uIDraggableCamera = menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
		uIViewport = menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();
		m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LuckyBoxPreviewIem").gameObject;
		// The template row stays hidden so that only the clones positioned by ShowPreviewBoxList
		// are visible.
		m_ItemBox.SetActive(false);
		m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

		//LuckyBox에서 카메라 위치에 따른 스폰위치를 가지고 있는 트랜스폼
		topLeft = menuContentsUI2.FindChild("Camera/LuckyBoxPreviewArea/TopLeft");
		bottomRight = menuContentsUI2.FindChild("Camera/LuckyBoxPreviewArea/BottomRight");
		cameraInitPosTr = menuContentsUI2.FindChild("Camera/LuckyBoxPreviewArea/CameraInitPos");
		itemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/LuckyBoxPreviewIemList");

		if (isSettingPrefabs == false)
		{
			for (int i = 0; i < 4; i++)
			{
				textRatio[i] = transform.FindChild(string.Format("TextRatio{0}", i + 1)).GetComponent<TextMesh>();
				textItemGrade[i] = transform.FindChild(string.Format("TextItemGrade{0}", i + 1)).GetComponent<TextMesh>();
			}

			isSettingPrefabs = true;
		}
	}

	void OnEnable()
	{
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}

	void OnDisable()
	{
		// Clearing rows here keeps a later Init from stacking a second set of rows on top of the
		// previous ones.
		DestroyItemBox();
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}


	/// <summary>
	/// SettingPrefabs must run first because every following line dereferences the fields it fills;
	/// activating the object runs OnEnable before the list is built.
	/// </summary>
	public void Init(GlobalData.LuckyBoxAttribute luckyBoxAttribute)
	{
		SettingPrefabs();

		this.luckyBoxAttribute = luckyBoxAttribute;

		uIDraggableCamera.Press(true);
		// Setting the x component of scale to zero removes horizontal drag, so the list scrolls
		// only vertically.
		uIDraggableCamera.scale = new Vector2(0f, 1f);
		
		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		gameObject.SetActive(true);
		ShowPreviewBoxList();
	}

	private void ShowPreviewBoxList()
	{
		// Level window example: class level 10 with LuckyBoxShowMinLevel 5 and
		// LuckyBoxShowMaxLevel 3 gives items of level 5 through 13. At level 3 the lower bound of
		// -2 is clamped to 1, and at level 49 the upper bound of 52 is clamped to 50.
		Client.ClassAttribute classAttribute = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType];
		int curClassLevel = classAttribute.Level;

		int minLevel = curClassLevel - (int)GlobalData.instance.configDataMap["LuckyBoxShowMinLevel"];
		minLevel = Math.Max(minLevel, 1);

		int maxLevel = curClassLevel + (int)GlobalData.instance.configDataMap["LuckyBoxShowMaxLevel"];
		maxLevel = Math.Min(maxLevel, 50);

		// Boxes paid in crystals take the cash filter; any other cost type takes the coin filter.
		bool isLuckyBoxCash = luckyBoxAttribute.CashType == REWARD_TYPE.eREWARD_CRYSTAL;

		int offsetPosIndex = 0;

		// Rows appear in the enumeration order of the item dictionary, with no sorting.
		foreach (var equipAttribute in GlobalData.instance.itemAttributesMap.Values)
		{
			if (Server.DataType.IsEquipableClass(equipAttribute.EquipClass, GHGlobal.instance.userInfo.startCharacterClassType) == false)
				continue;
			if(equipAttribute.Lv < minLevel || equipAttribute.Lv > maxLevel)
				continue;

			int luckyBoxIndex = luckyBoxAttribute.Index;
			// 코인 상자
			if (isLuckyBoxCash == false)
			{
				//result 화면의 문구에 맞추기 위해 4성까지만 표시 하도록 수정.
				if (equipAttribute.Grade > 4)
					continue;

				//2018-02-08 사용자의 요청에 의해 무기, 방어구, 악세사리만 보이도록 수정
				if (equipAttribute.ItemType != Server.ITEM_TYPE.WEAPON &&
					equipAttribute.ItemType != Server.ITEM_TYPE.ARMOR &&
					equipAttribute.ItemType != Server.ITEM_TYPE.EARRING &&
					equipAttribute.ItemType != Server.ITEM_TYPE.NECKLACE &&
					equipAttribute.ItemType != Server.ITEM_TYPE.RING)
					continue;
			}

			// 캐시상자
			if (isLuckyBoxCash == true)
			{
				//2018-02-08 2성아이템은 빼도록 수정
				if (equipAttribute.Grade == 1)
					continue;

				// For a box index matching none of the cases, every item type passes. A continue
				// inside a case skips to the next item of the foreach, not just out of the switch.
				switch (luckyBoxIndex)
				{
				//무기
				case (int)Server.LuckyBoxType.WeaponCash:
						if (equipAttribute.ItemType != Server.ITEM_TYPE.WEAPON)
							continue;
					break;

					//방어구
				case (int)Server.LuckyBoxType.ArmorCash:
						if (equipAttribute.ItemType != Server.ITEM_TYPE.ARMOR)
							continue;
					break;

					//악세사리
				case (int)Server.LuckyBoxType.AccessoryCash:
						if (equipAttribute.ItemType != Server.ITEM_TYPE.EARRING 
							&& equipAttribute.ItemType != Server.ITEM_TYPE.NECKLACE
							&& equipAttribute.ItemType != Server.ITEM_TYPE.RING)
							continue;
					break;
				}
			}
			// Incremented before positioning, so the first row sits at y -100 and the second at y
			// -200.
			offsetPosIndex++;

			GameObject itemBoxGameObject = TG.Instantiate(m_ItemBox) as GameObject;
			LuckyBoxPreviewItem itemBox = itemBoxGameObject.GetComponent<LuckyBoxPreviewItem>();
			ItemBoxs.Add(itemBox);
			itemBox.Init(equipAttribute);
			itemBoxGameObject.transform.parent = itemListParent;
			itemBoxGameObject.transform.localPosition = new Vector3(0f, -100 * offsetPosIndex, 0f);
			itemBoxGameObject.transform.localScale = Vector3.one;
		}

		// Resets the scroll position to the marker transform for each newly built list.
		uIDraggableCamera.transform.position = cameraInitPosTr.position;
	}

	private void DestroyItemBox()
	{
		foreach (var itemBox in ItemBoxs)
		{
			// Skips rows whose object was already destroyed elsewhere, since a destroyed Unity
			// object compares equal to null.
			if(itemBox == null)
				continue;
			GameObject gameObject = itemBox.gameObject;
			Destroy(gameObject);
		}
		ItemBoxs.Clear();
	}

	/// <summary>
	/// Closer callback; deactivating triggers OnDisable, which removes the rows and unregisters the
	/// closer.
	/// </summary>
	void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
