/*
 * Shows one guardian's rune inventory screen and runs equip, remove, enchant, sell and extend
 * actions from it. Init reads the guardian's four slot eids and matches them against the global
 * rune map. It then copies every owned rune into a local list, sorts it and rebuilds a scrolling
 * grid of cloned item boxes over several frames. Picking a grid box or an equipped slot fills a
 * detail panel and sets which action buttons work; each action goes through a confirmation dialog
 * and then a server request. The equip and extract replies reach static callbacks that read a
 * static eid array filled just before the request. Init must run first, because SettingPrefabs,
 * called from it, wires every scene reference the other methods use.
 */
using Client;
using System;
using System.Collections;
using System.Collections.Generic;
using Server;
using UnityEngine;

/// <summary>
/// Screen singleton for one guardian's runes. Slot numbers in the message handlers are 1-based,
/// while equipedRuneItems, initRuneIDs and the mark arrays are 0-based, which is why slotIndex - 1
/// appears throughout.
/// </summary>
public class RuneInventory : GHSingleton<RuneInventory, RuneInventoryAttribute>
{
	/// <summary>
	/// Picks the comparer that StartSort applies after its element pre-sort; the alignment label
	/// shows the matching localized name.
	/// </summary>
	public enum SortType
	{
		Grade,
		Level,
		Name
	}

	/// <summary>
	/// Orders runes by grade from highest to lowest, with the grade looked up by cid in the global
	/// rune table. For example, grades 3 and 1 compare as -1, so the grade 3 rune comes first.
	/// </summary>
	private class Grade_Comparer : IComparer<DATA_RUNE_INFO>
	{
		public int Compare(DATA_RUNE_INFO param1, DATA_RUNE_INFO param2)
		{
			GlobalData.RuneInfoAttribute attribute1 = GlobalData.instance.runeInfoAttributeMap[param1.cid];
			GlobalData.RuneInfoAttribute attribute2 = GlobalData.instance.runeInfoAttributeMap[param2.cid];
			int grade1 = attribute1.RuneGrade;
			int grade2 = attribute2.RuneGrade;
			if (grade1 == grade2)
			{
				return 0;
			}
			if (grade1 > grade2)
			{
				return -1;
			}
			return 1;
		}
	}

	/// <summary>
	/// Orders runes by iLevel from high to low. Level 7 against level 2 returns -1, so the level 7
	/// rune sorts earlier.
	/// </summary>
	private class Level_Comparer : IComparer<DATA_RUNE_INFO>
	{
		public int Compare(DATA_RUNE_INFO param1, DATA_RUNE_INFO param2)
		{
			float level1 = param1.iLevel;
			float level2 = param2.iLevel;
			if (level1 == level2)
			{
				return 0;
			}
			if (level1 > level2)
			{
				return -1;
			}
			return 1;
		}
	}

	/// <summary>
	/// Orders runes by their localized display name in ascending order, so the order follows the
	/// current language rather than the name key.
	/// </summary>
	private class Name_Comparer : IComparer<DATA_RUNE_INFO>
	{
		public int Compare(DATA_RUNE_INFO param1, DATA_RUNE_INFO param2)
		{
			GlobalData.RuneInfoAttribute attribute1 = GlobalData.instance.runeInfoAttributeMap[param1.cid];
			GlobalData.RuneInfoAttribute attribute2 = GlobalData.instance.runeInfoAttributeMap[param2.cid];
			return GetLoc.Get(attribute1.Name).CompareTo(GetLoc.Get(attribute2.Name));
		}
	}

	/// <summary>
	/// Orders runes by the numeric value of their element, from high to low; StartSort applies this
	/// order first on every sort.
	/// </summary>
	private class Attribute_Comparer : IComparer<DATA_RUNE_INFO>
	{
		public int Compare(DATA_RUNE_INFO param1, DATA_RUNE_INFO param2)
		{
			GlobalData.RuneInfoAttribute attribute1 = GlobalData.instance.runeInfoAttributeMap[param1.cid];
			GlobalData.RuneInfoAttribute attribute2 = GlobalData.instance.runeInfoAttributeMap[param2.cid];
			Attackable.MonsterElement element1 = attribute1.RuneAttributeType;
			Attackable.MonsterElement element2 = attribute2.RuneAttributeType;
			if (element1 == element2)
			{
				return 0;
			}
			if ((int)element1 > (int)element2)
			{
				return -1;
			}
			return 1;
		}
	}

	/// <summary>
	/// Template box that CreateBox clones for every grid cell; the template is cloned, not moved
	/// into the grid.
	/// </summary>
	private GameObject m_ItemBox;

	/// <summary>
	/// Static, so OnDestroy and the static DestroyItemBox can reach it. It holds every clone made
	/// by CreateBox plus the extend box, and it is emptied on each rebuild.
	/// </summary>
	private static BetterList<GameObject> itemBoxs = null;

	private UIDraggableCamera uIDraggableCamera;

	private UIViewport uIViewport;

	private Transform cameraInitPosTr;

	private Transform topLeft;

	private Transform bottomRight;

	private UIAnchor m_ItemBoxUIAnchor;

	private Transform itemListParent;

	/// <summary>
	/// Stat panel root. ShowEquipedRuneInfo fills its RuneStatInfo and OnDisable hides it.
	/// </summary>
	private GameObject m_ItemBox2;

	private UIDragCamera uIDragCamera;

	private ScrollPosition scrollPosition;

	private UIDraggableCamera uIDraggableCamera2;

	private Camera itemListUICamera;

	/// <summary>
	/// Depth the stat list camera had before this screen raised it by 5. A value of 0 means it has
	/// not been captured yet, and OnDisable writes this value back.
	/// </summary>
	private float itemListUICameraOriDepth;

	private UIViewport uIViewport2;

	private Transform cameraInitPosTr2;

	private Transform topLeft2;

	private Transform bottomRight2;

	private UIAnchor m_ItemBoxUIAnchor2;

	private TextMesh runeName;

	private UILabel norunenamenotice;

	private TextMesh attribute;

	private TextMesh gradeText;

	private TextMesh ability1NameValue;

	private TextMesh ability2NameValue;

	private TextMesh ability3NameValue;

	private UITexture targetGuardian;

	private GameObject expGroup;

	private GameObject iconGruop;

	private UITexture runeIcon;

	private UILabel runeLevel;

	private UILabel runeExp;

	private UISprite expGage;

	/// <summary>
	/// Full-size scale of the exp bar, captured once; ShowRuneInfo scales its x by the exp
	/// fraction.
	/// </summary>
	private Vector3 expGageOriginalSize;

	private GameObject btnEnchant;

	private GameObject btnEquip;

	private GameObject btnSell;

	private GameObject btnEquipOut;

	private GameObject arrowGroup;

	private TextMesh alignText;

	private GameObject dot;

	private GameObject m_ExtendBox;

	private UIScrollBar InvenScrollBar;

	private TextMesh textRuneIn;

	/// <summary>
	/// Runes in the four slots, at index 0 to 3. An entry with cid 0 marks an empty slot, which the
	/// slot display and slot selection skip.
	/// </summary>
	private DATA_RUNE_INFO[] equipedRuneItems = new DATA_RUNE_INFO[4];

	private UITexture[] equipedRuneIcons = new UITexture[4];

	private UITexture[] equipedRuneSelectMark = new UITexture[4];

	/// <summary>
	/// Level at which enchanting is blocked and the exp readout shows Max.
	/// </summary>
	private int runeLevelMax = 10;

	/// <summary>
	/// Slot eids as they were when Init ran; IsChangedRuneInfo compares them with the current
	/// slots.
	/// </summary>
	private long[] initRuneIDs = new long[4];

	/// <summary>
	/// Set at the end of the first full SettingPrefabs run, so the lookups under this object's own
	/// transform happen only once.
	/// </summary>
	private bool isSettingPrefabs;

	private GuardianInfo guardianInfo;

	public Attackable.MonsterElement guardianAttributeType;

	private long guardianEid;

	/// <summary>
	/// Local copy of the global rune map's values. StartSort reorders it, RefreshItemList lays it
	/// out, and EquipRuneCB removes replaced runes from it.
	/// </summary>
	private List<DATA_RUNE_INFO> inventoryRunes;

	private RuneItem selectedRuneItem;

	private DATA_RUNE_INFO selectedRuneItemInfo;

	private GlobalData.RuneInfoAttribute runeInfoAttribute;

	/// <summary>
	/// 1-based slot that MessageEquip picks from the rune's status type; EquipRuneCB fills this
	/// slot.
	/// </summary>
	private int selectSlotIndex;

	/// <summary>
	/// 1-based slot last picked through showSelectSlotInfo; UseRuneHammer removes the rune from
	/// this slot.
	/// </summary>
	private int equippedSelectSlotIndex;

	private long selectGuardian;

	private long selectedRune;

	/// <summary>
	/// Static because the static result callbacks read it. EquipRuneCB fills entries 0 to 3 with
	/// the four slot eids sent in the equip request.
	/// </summary>
	private static long[] sendChangeRuneEquipInfo = new long[5];

	/// <summary>
	/// Eids of runes replaced in a slot. They go out with the next equip request, and the list is
	/// cleared after sending or when the screen is disabled.
	/// </summary>
	private List<long> deletedRuneEid = new List<long>();

	/// <summary>
	/// Reused request object; UseRuneHammer overwrites all its fields before each extract request.
	/// </summary>
	private MsgStruct.SMESSAGE_REQUEST_EXTRACT_RUNE sMsg = new MsgStruct.SMESSAGE_REQUEST_EXTRACT_RUNE();

	/// <summary>
	/// Clears the singleton reference only while it still points at this object, so a newer
	/// instance is kept. It then releases the static clone list, so a later instance starts with a
	/// fresh one.
	/// </summary>
	private void OnDestroy()
	{
		if (GHSingleton<RuneInventory, RuneInventoryAttribute>.m_instance == this)
		{
			GHSingleton<RuneInventory, RuneInventoryAttribute>.instance = null;
		}
		if (RuneInventory.itemBoxs != null)
		{
			RuneInventory.itemBoxs.Release();
			RuneInventory.itemBoxs = null;
		}
	}

	/// <summary>
	/// Registers a closer keyed by this object's instance id, so the shared close stack can call
	/// MessageClose; OnDisable removes the same key.
	/// </summary>
	private void OnEnable()
	{
		GHGlobal.UIScaleTween(gameObject);
		GHGlobal.UICloser uICloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uICloser.closeFn = new GHGlobal.ReturnVoidFn(MessageClose);
		uICloser.tr = transform;
		GHGlobal.PushUiCloserStack(uICloser);
	}

	/// <summary>
	/// Reverses what opening the screen and ShowEquipedRuneInfo changed. It removes the closer,
	/// destroys the grid clones, hides the dot and the stat panel, restores the stat camera depth
	/// and drops pending deleted eids.
	/// </summary>
	private void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
		DestroyItemBox();
		if (dot)
		{
			dot.SetActive(false);
		}
		if (m_ItemBox2)
		{
			m_ItemBox2.SetActive(false);
		}
		if (itemListUICamera)
		{
			itemListUICamera.depth = itemListUICameraOriDepth;
		}
		deletedRuneEid.Clear();
	}

	/// <summary>
	/// Runs without an instance, so it takes the eids from the static array that EquipRuneCB
	/// filled. It writes the first four entries onto the guardian found under entry 0; when no
	/// guardian matches, only the log runs.
	/// </summary>
	private static void OnResultEqiupRune(byte[] byteData)
	{
		MsgStruct.SMESSAGE_RESULT_CHANGE_EQUIP_RUNE changeEquipRune = new MsgStruct.SMESSAGE_RESULT_CHANGE_EQUIP_RUNE(byteData);
		Debug.Log(string.Format("{0}, {1}, {2}, {3}, {4}", changeEquipRune.nResult, RuneInventory.sendChangeRuneEquipInfo[0], RuneInventory.sendChangeRuneEquipInfo[1], RuneInventory.sendChangeRuneEquipInfo[2], RuneInventory.sendChangeRuneEquipInfo[3], RuneInventory.sendChangeRuneEquipInfo[4]));
		GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(RuneInventory.sendChangeRuneEquipInfo[0]);
		if (guardian != null)
		{
			guardian.runeEid1 = RuneInventory.sendChangeRuneEquipInfo[0];
			guardian.runeEid2 = RuneInventory.sendChangeRuneEquipInfo[1];
			guardian.runeEid3 = RuneInventory.sendChangeRuneEquipInfo[2];
			guardian.runeEid4 = RuneInventory.sendChangeRuneEquipInfo[3];
		}
	}

	/// <summary>
	/// Handles the extract reply the same way as OnResultEqiupRune. Apart from the logged result,
	/// it uses the shared static array rather than the response.
	/// </summary>
	private static void OnResultExrtractRune(byte[] byteData)
	{
		MsgStruct.SMESSAGE_RESULT_EXTRACT_RUNE sMESSAGE_RESULT_EXTRACT_RUNE = new MsgStruct.SMESSAGE_RESULT_EXTRACT_RUNE(byteData);
		Debug.Log(string.Format("{0}, {1}, {2}, {3}, {4}", sMESSAGE_RESULT_EXTRACT_RUNE.nResult, RuneInventory.sendChangeRuneEquipInfo[0], RuneInventory.sendChangeRuneEquipInfo[1], RuneInventory.sendChangeRuneEquipInfo[2], RuneInventory.sendChangeRuneEquipInfo[3], RuneInventory.sendChangeRuneEquipInfo[4]));
		GuardianInfo guardian = GHGlobal.instance.guardianInfoMap.GetByUID(RuneInventory.sendChangeRuneEquipInfo[0]);
		if (guardian != null)
		{
			guardian.runeEid1 = RuneInventory.sendChangeRuneEquipInfo[0];
			guardian.runeEid2 = RuneInventory.sendChangeRuneEquipInfo[1];
			guardian.runeEid3 = RuneInventory.sendChangeRuneEquipInfo[2];
			guardian.runeEid4 = RuneInventory.sendChangeRuneEquipInfo[3];
		}
	}

	/// <summary>
	/// Returns true only while the same guardian is loaded and some non-null slot holds an eid that
	/// differs from the snapshot taken in Init. A different or missing guardian gives false.
	/// </summary>
	private bool IsChangedRuneInfo()
	{
		if (guardianInfo == null || guardianEid != guardianInfo.itemUID)
		{
			return false;
		}
		for (int i = 0; i < initRuneIDs.Length; i++)
		{
			if (equipedRuneItems[i] != null)
			{
				if (initRuneIDs[i] != equipedRuneItems[i].eid)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Scene references under the other UI roots are looked up by name on every call, and the
	/// alpha-test shader is reapplied to the slot backgrounds each time. The children of this
	/// object are fetched only on the first call.
	/// </summary>
	private void SettingPrefabs()
	{
		if (RuneInventory.itemBoxs == null)
		{
			RuneInventory.itemBoxs = new BetterList<GameObject>();
		}
		if (scrollPosition == null)
		{
			scrollPosition = transform.Find("ScrollBar").GetComponent<ScrollPosition>();
		}
		// GameObject.Find returns only active objects, so both named roots must be active when
		// Init runs.
		Transform itemListTr = GameObject.Find("MenuMainItemListUI2").transform;
		Transform contentsTr = GameObject.Find("MenuContentsUI2").transform;
		itemListParent = itemListTr.FindChild("AnchorCenter/Panel/RuneItemList");
		m_ItemBox = itemListTr.FindChild("AnchorCenter/Panel/RuneItem").gameObject;
		uIDraggableCamera = itemListTr.Find("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchor = itemListTr.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		uIViewport = itemListTr.Find("Camera").GetComponent<UIViewport>();
		topLeft = contentsTr.FindChild("Camera/RuneItemArea/TopLeft");
		bottomRight = contentsTr.FindChild("Camera/RuneItemArea/BottomRight").transform;
		cameraInitPosTr = contentsTr.FindChild("Camera/RuneItemArea/CameraInitPos").transform;
		Transform statListTr = GameObject.Find("MenuMainItemListUI").transform;
		m_ItemBox2 = statListTr.FindChild("AnchorCenter/Panel/RuneStatInfo").gameObject;
		uIDragCamera = transform.FindChild("State/Stat/Bg").GetComponent<UIDragCamera>();
		uIDraggableCamera2 = statListTr.Find("Camera").GetComponent<UIDraggableCamera>();
		itemListUICamera = statListTr.transform.FindChild("Camera").GetComponent<Camera>();
		// Captured only while the stored value is still 0. After the first capture, a depth
		// already raised by ShowEquipedRuneInfo is not mistaken for the original.
		if (itemListUICameraOriDepth == 0f)
		{
			itemListUICameraOriDepth = itemListUICamera.depth;
		}
		m_ItemBoxUIAnchor2 = statListTr.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		uIViewport2 = statListTr.Find("Camera").GetComponent<UIViewport>();
		topLeft2 = contentsTr.FindChild("Camera/RuneItemArea/StatTopLeft");
		bottomRight2 = contentsTr.FindChild("Camera/RuneItemArea/StatBottomRight").transform;
		cameraInitPosTr2 = contentsTr.FindChild("Camera/RuneItemArea/StatCameraInitPos").transform;
		dot = itemListParent.FindChild("Dot").gameObject;
		m_ExtendBox = itemListTr.Find("AnchorCenter/Panel/ExtendButton").gameObject;
		transform.FindChild("RuneInfo/Icon/BlankBox").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
		transform.FindChild("State/Slot/Rune1Bg").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
		transform.FindChild("State/Slot/Rune2Bg").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
		transform.FindChild("State/Slot/Rune3Bg").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
		transform.FindChild("State/Slot/Rune4Bg").GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
		// Everything below resolves children of this object and runs once per instance.
		if (this.isSettingPrefabs)
		{
			return;
		}
		this.runeName = transform.FindChild("RuneInfo/RuneName").GetComponent<TextMesh>();
		this.norunenamenotice = transform.FindChild("RuneInfo/NoRuneNameNotice").GetComponent<UILabel>();
		this.attribute = transform.FindChild("RuneInfo/Attribute").GetComponent<TextMesh>();
		this.gradeText = transform.FindChild("RuneInfo/Icon/GradeText").GetComponent<TextMesh>();
		this.ability1NameValue = transform.FindChild("RuneInfo/Ability1").GetComponent<TextMesh>();
		this.ability2NameValue = transform.FindChild("RuneInfo/Ability2").GetComponent<TextMesh>();
		this.ability3NameValue = transform.FindChild("RuneInfo/Ability3").GetComponent<TextMesh>();
		this.targetGuardian = transform.FindChild("State/Slot/TargetGuardian").GetComponent<UITexture>();
		this.expGroup = transform.FindChild("RuneInfo/ExpGroup").gameObject;
		this.iconGruop = transform.FindChild("RuneInfo/Icon").gameObject;
		this.runeIcon = transform.FindChild("RuneInfo/Icon/RuneIcon").GetComponent<UITexture>();
		this.runeLevel = transform.FindChild("RuneInfo/ExpGroup/Level").GetComponent<UILabel>();
		this.runeExp = transform.FindChild("RuneInfo/ExpGroup/exp").GetComponent<UILabel>();
		this.expGage = transform.FindChild("RuneInfo/ExpGroup/expGage").GetComponent<UISprite>();
		this.expGageOriginalSize = this.expGage.transform.localScale;
		this.btnEnchant = transform.FindChild("RuneInfo/BtnEnchant").gameObject;
		this.btnEquip = transform.FindChild("RuneInfo/BtnEquip").gameObject;
		this.btnSell = transform.FindChild("RuneInfo/BtnSell").gameObject;
		this.btnEquipOut = transform.FindChild("RuneInfo/BtnEquipOut").gameObject;
		this.btnEquipOut.gameObject.SetActive(false);
		this.arrowGroup = transform.FindChild("State/Slot/ArrowGroup").gameObject;
		// Slot objects are named Rune1 to Rune4, so the 0-based index gets +1 in the path. Every
		// select mark starts hidden.
		int i = 0;
		while (i < 4)
		{
			this.equipedRuneIcons[i] = transform.FindChild(string.Format("State/Slot/Rune{0}", i + 1)).GetComponent<UITexture>();
			this.equipedRuneSelectMark[i] = transform.FindChild(string.Format("State/Slot/Rune{0}SelectMark", i + 1)).GetComponent<UITexture>();
			this.equipedRuneSelectMark[i].enabled = false;
			i++;
		}
		this.alignText = transform.FindChild("Inventory/BtnAlign/AlignText").GetComponent<TextMesh>();
		this.InvenScrollBar = transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();
		this.textRuneIn = transform.FindChild("Inventory/TextRuneIn").GetComponent<TextMesh>();
		this.isSettingPrefabs = true;
	}

	/// <summary>
	/// Coroutine that waits one frame before reading anything. A null argument keeps the guardian
	/// loaded by an earlier call.
	/// </summary>
	public IEnumerator Init(GuardianInfo _guardianInfo)
	{
		yield return null;
		if (_guardianInfo != null)
		{
			this.guardianInfo = _guardianInfo;
		}
		if (this.guardianInfo == null)
		{
			Debug.LogWarning("룬 인벤토리 : 가디언인포가 정상적으로 전달되지 않았습니다.");
		}
		// The guardian's element decides which runes RefreshItemList places first in the grid.
		GlobalData.GuardianAttribute guardianCollectRateAttribute = GlobalData.GetGuardianAttributeByGuardianID(this.guardianInfo.guardianID);
		this.guardianAttributeType = guardianCollectRateAttribute.AttributeType;
		// Must run before ClearInfo and ShowEquipedRuneInfo, which use the references it fills.
		this.SettingPrefabs();
		this.guardianEid = this.guardianInfo.itemUID;
		this.initRuneIDs[0] = this.guardianInfo.runeEid1;
		this.initRuneIDs[1] = this.guardianInfo.runeEid2;
		this.initRuneIDs[2] = this.guardianInfo.runeEid3;
		this.initRuneIDs[3] = this.guardianInfo.runeEid4;
		// A slot takes the live entry from the global rune map when its eid is non-zero and
		// present there. Otherwise it gets a blank DATA_RUNE_INFO, so no slot is null after Init.
		for (int i = 0; i < this.equipedRuneItems.Length; i++)
		{
			if (this.equipedRuneItems[i] == null)
			{
				this.equipedRuneItems[i] = new DATA_RUNE_INFO();
			}
			if (this.initRuneIDs[i] == 0L)
			{
				this.equipedRuneItems[i] = new DATA_RUNE_INFO();
			}
			else
			{
				long eid = this.initRuneIDs[i];
				if (GHGlobal.inventoryRuneUIDMap.ContainsKey(eid))
				{
					this.equipedRuneItems[i] = GHGlobal.inventoryRuneUIDMap[eid];
				}
				else
				{
					this.equipedRuneItems[i] = new DATA_RUNE_INFO();
				}
			}
		}
		StagePropertie.RegisteUnload(this, false, null);
		this.ClearInfo();
		// Copies every owned rune, equipped ones included; RefreshItemList leaves equipped runes
		// out when it lays out the grid.
		this.inventoryRunes = new List<DATA_RUNE_INFO>(GHGlobal.inventoryRuneUIDMap.Count);
		foreach (DATA_RUNE_INFO item in GHGlobal.inventoryRuneUIDMap.Values)
		{
			this.inventoryRunes.Add(item);
		}
		yield return null;
		this.ShowEquipedRuneInfo();
		// The name sort also starts the grid rebuild, because StartSort ends by starting
		// RefreshItemList.
		this.StartSort(RuneInventory.SortType.Name);
	}

	/// <summary>
	/// Resets the detail panel to its no-selection state. Texts are blanked, the icon and exp group
	/// are hidden, the action buttons are disabled and the slot marks are cleared.
	/// </summary>
	private void ClearInfo()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("ClearInfo");
		}
		this.runeName.text = " ";
		this.norunenamenotice.text = GetLoc.Get("_NoRuneNameNotice");
		this.attribute.text = " ";
		this.gradeText.text = string.Empty;
		this.ability1NameValue.text = string.Empty;
		this.ability2NameValue.text = string.Empty;
		this.ability3NameValue.text = string.Empty;
		this.alignText.text = string.Empty;
		this.expGroup.SetActive(false);
		this.iconGruop.SetActive(false);
		this.arrowGroup.SetActive(false);
		this.SetBtn(this.btnEnchant, false, false);
		this.SetBtn(this.btnEquip, false, false);
		this.SetBtn(this.btnSell, false, false);
		this.btnEquipOut.gameObject.SetActive(false);
		this.ResetSelectedMark();
	}

	private void ResetSelectedMark()
	{
		for (int i = 0; i < 4; i++)
		{
			this.equipedRuneSelectMark[i].enabled = false;
		}
	}

	/// <summary>
	/// Rebuilds the grid across several frames. The grid size counts only unequipped runes: it
	/// equals the inventory capacity, or, when the runes exceed the capacity, their count rounded
	/// up to a whole row of 5.
	/// </summary>
	private IEnumerator RefreshItemList()
	{
		this.uIViewport.topLeft = this.topLeft;
		this.uIViewport.bottomRight = this.bottomRight;
		// The viewport and the anchor both use the nearest parent of this screen named Camera as
		// their camera.
		this.uIViewport.sourceCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		this.m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		this.uIDraggableCamera.Press(true);
		// Waits for user info, because the capacity used below comes from it.
		while (GHGlobal.instance.userInfo == null)
		{
			yield return null;
		}
		RuneInventory.DestroyItemBox();
		int itemCount = GHGlobal.inventoryRuneUIDMap.Count;
		int equipedCount = 0;
		foreach (DATA_RUNE_INFO rune in GHGlobal.inventoryRuneUIDMap.Values)
		{
			if (GHGlobal.instance.IsEquipedRune(rune.eid))
			{
				equipedCount++;
			}
		}
		itemCount -= equipedCount;
		int MaxRuneInventorySlotCount = GHGlobal.instance.userInfo.maxHaveRuneCount;
		// Example: 23 unequipped runes with capacity 20 give (23/5+1)*5 = 25 cells in 5 rows, and
		// 12 runes give 20 cells in 4 rows. A count already on a row boundary, such as 25, still
		// gets an extra row and becomes 30.
		if (itemCount > MaxRuneInventorySlotCount)
		{
			itemCount = (itemCount / 5 + 1) * 5;
		}
		else
		{
			itemCount = MaxRuneInventorySlotCount;
		}
		int lastLine = itemCount / 5;
		this.dot.SetActive(true);
		int validBoxCount = 0;
		GlobalData.RuneInfoAttribute tmpRuneAttribute = null;
		// The scroll height uses 97 units per row, so 5 rows give 485, while CreateBox spaces rows
		// 98 units apart.
		float itemListHeight = (float)(97 * lastLine);
		ScrollPosition scrollPosition = this.InvenScrollBar.GetComponent<ScrollPosition>();
		scrollPosition.SetScrollbarSize(itemListHeight, this.InvenScrollBar, this.topLeft, this.bottomRight, false);
		scrollPosition.InitHeight(this.itemListParent.position.y, itemListHeight, this.uIViewport);
		this.InvenScrollBar.alpha = 1f;
		this.uIDraggableCamera.transform.localPosition = this.cameraInitPosTr.localPosition;
		// A scale of x 0 and y 1 lets the grid be dragged vertically only.
		this.uIDraggableCamera.scale = new Vector2(0f, 1f);
		// First pass: unequipped runes that share the guardian's element. Each takes the next grid
		// index, and any index at or past the capacity is created locked; with capacity 20, the
		// 21st box (index 20) is locked.
		for (int i = 0; i < this.inventoryRunes.Count; i++)
		{
			DATA_RUNE_INFO item = this.inventoryRunes[i];
			tmpRuneAttribute = GlobalData.instance.runeInfoAttributeMap[item.cid];
			if (tmpRuneAttribute.RuneAttributeType != this.guardianAttributeType)
			{
				continue;
			}
			if (item != null && GHGlobal.instance.IsEquipedRune(item.eid))
			{
				continue;
			}
			this.CreateBox(validBoxCount, true, item, validBoxCount + 1 > MaxRuneInventorySlotCount);
			validBoxCount++;
			// Yields a frame after every 15 boxes, so a large inventory is built over several
			// frames.
			if (validBoxCount % 15 == 0)
			{
				yield return null;
			}
		}
		// Second pass: the remaining unequipped runes. Same-element runes therefore precede the
		// rest under every sort type, and the sorted order holds within each pass.
		for (int i = 0; i < this.inventoryRunes.Count; i++)
		{
			DATA_RUNE_INFO item = this.inventoryRunes[i];
			if (item != null)
			{
				tmpRuneAttribute = GlobalData.instance.runeInfoAttributeMap[item.cid];
				if (tmpRuneAttribute.RuneAttributeType == this.guardianAttributeType)
				{
					continue;
				}
			}
			if (item != null && GHGlobal.instance.IsEquipedRune(item.eid))
			{
				continue;
			}
			this.CreateBox(validBoxCount, true, item, validBoxCount + 1 > MaxRuneInventorySlotCount);
			validBoxCount++;
			if (validBoxCount % 15 == 0)
			{
				yield return null;
			}
		}
		// Fills the remaining cells up to the grid size with empty boxes. They are counted
		// separately so the displayed total can subtract them.
		int blankBoxCount = 0;
		for (int i = validBoxCount; i < itemCount; i++)
		{
			this.CreateBox(validBoxCount, true, null, validBoxCount + 1 > MaxRuneInventorySlotCount);
			validBoxCount++;
			blankBoxCount++;
			if (validBoxCount % 100 == 0)
			{
				yield return null;
			}
		}
		// The extend box sits below the last row: with 4 rows its y is -98*4+20 = -372, and its x
		// is 198.
		GameObject extendBox = TG.Instantiate(this.m_ExtendBox) as GameObject;
		RuneInventory.itemBoxs.Add(extendBox);
		extendBox.SetActive(true);
		extendBox.transform.parent = this.itemListParent;
		extendBox.transform.localPosition = new Vector3(198f, (float)(-98 * lastLine + 20), 0f);
		extendBox.transform.localScale = Vector3.one;
		// validBoxCount - blankBoxCount is the number of rune boxes. It can exceed the capacity,
		// and the count then turns red.
		extendBox.transform.FindChild("SlotCount").GetComponent<TextMesh>().text = string.Format("{0} / {1}", validBoxCount - blankBoxCount, MaxRuneInventorySlotCount);
		this.textRuneIn.text = string.Format("{0} ({1}/{2})", GetLoc.Get("_RuneList"), validBoxCount - blankBoxCount, MaxRuneInventorySlotCount);
		if (validBoxCount - blankBoxCount > MaxRuneInventorySlotCount)
		{
			extendBox.transform.FindChild("SlotCount").GetComponent<MaterialConfig>().ChangeFontColor(Color.red);
		}
		UIButtonMessage component = extendBox.GetComponent<UIButtonMessage>();
		// Points the box's button message at this object, so a press on it reaches this screen's
		// handlers.
		component.target = base.gameObject;
		yield return null;
		// Clears and saves the new-rune set only after the boxes exist. Each new icon therefore
		// appears on this build, and later rebuilds find the set empty.
		GHGlobal.instance.newRuneAlarm.Clear();
		GHGlobal.instance.newRuneAlarm.Save();
		MenuBtnUI.instance.RefreshNewRuneAlarm();
	}

	/// <summary>
	/// Clones the template into the grid at index validBoxCount, 5 per row and 98 units apart, so
	/// index 7 lands at x 196, y -98. The clone's name gets the 1-based index, and item is null for
	/// an empty cell.
	/// </summary>
	private void CreateBox(int validBoxCount, bool isDraggable, DATA_RUNE_INFO item, bool isLock)
	{
		GameObject gameObject = TG.Instantiate(this.m_ItemBox) as GameObject;
		RuneInventory.itemBoxs.Add(gameObject);
		gameObject.name = this.m_ItemBox.name + (validBoxCount + 1);
		gameObject.transform.parent = this.itemListParent;
		gameObject.transform.localPosition = new Vector3((float)(98 * (validBoxCount % 5)), (float)(-98 * (validBoxCount / 5)), 0f);
		gameObject.transform.localScale = Vector3.one;
		RuneItem runeItem = gameObject.GetComponent<RuneItem>();
		runeItem.init(RuneItem.RuneItemType.DefaultInventory, item, isDraggable, isLock);
		gameObject.SetActive(true);
		// The icon load runs as a coroutine, so the box is already visible while the bundle gets
		// ready.
		if (item != null && GHGlobal.instance.newRuneAlarm.Contains(item.eid))
		{
			base.StartCoroutine(this.InstantiateIconNewCo(gameObject, runeItem));
		}
	}

	/// <summary>
	/// Waits for the bundle, then parents the icon to the box and puts it on the box's layer so the
	/// same camera draws it. Depth 20 keeps its sprite above the box, and RuneItem keeps the
	/// reference.
	/// </summary>
	private IEnumerator InstantiateIconNewCo(GameObject boxObject, RuneItem itemBox)
	{
		yield return base.StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
		GameObject newIcon = BundleManager.InstantiateObject("iconNew") as GameObject;
		newIcon.layer = boxObject.transform.gameObject.layer;
		newIcon.transform.parent = boxObject.transform;
		NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
		newIcon.transform.localPosition = new Vector3(19f, 34f, -45f);
		newIcon.transform.localScale = new Vector3(1f, 1f, 1f);
		UISprite sprite = newIcon.transform.FindChild("Child").GetComponent<UISprite>();
		sprite.depth = 20;
		sprite.MakePixelPerfect();
		itemBox.NewIcon = newIcon;
	}

	/// <summary>
	/// Moves the selection mark from the previous box to runeItem and shows its details. Sell is
	/// shown and equip-out is hidden, since the rune comes from the grid of unequipped runes.
	/// </summary>
	public void SelectedBox(RuneItem runeItem)
	{
		if (this.selectedRuneItem != null)
		{
			this.selectedRuneItem.IsSelectedMark(false);
		}
		this.selectedRuneItem = runeItem;
		this.selectedRuneItemInfo = runeItem.item;
		this.selectedRuneItem.IsSelectedMark(true);
		this.ShowRuneInfo(this.selectedRuneItemInfo);
		this.btnSell.gameObject.SetActive(true);
		this.btnEquipOut.gameObject.SetActive(false);
		GlobalData.RuneInfoAttribute runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[runeItem.item.cid];
		string canNotEquipCauseMessage = string.Empty;
		// Buttons change only when a guardian is loaded. At runeLevelMax, enchant is greyed and
		// cannot be clicked.
		if (this.guardianInfo != null)
		{
			bool isEquipable = this.guardianInfo.IsEquipableType(runeInfoAttribute, ref canNotEquipCauseMessage);
			this.ResetSelectedMark();
			if (this.selectedRuneItemInfo.iLevel == this.runeLevelMax)
			{
				this.SetBtn(this.btnEnchant, false, false);
			}
			else
			{
				this.SetBtn(this.btnEnchant, true, true);
			}
			// With enable true the equip collider stays on, while the final tint follows
			// isEquipable. An unequipable rune therefore keeps a clickable but greyed button, and
			// MessageEquip then shows the reason.
			this.SetBtn(this.btnEquip, true, isEquipable);
			this.SetBtn(this.btnSell, true, true);
		}
	}

	/// <summary>
	/// Fills the detail panel from the rune's table entry and from its level and exp. An option
	/// line gets its value appended only when the table value is above 0; otherwise it shows the
	/// name alone.
	/// </summary>
	private void ShowRuneInfo(DATA_RUNE_INFO runeItem)
	{
		this.expGroup.SetActive(true);
		this.iconGruop.SetActive(true);
		this.ability1NameValue.text = string.Empty;
		this.ability2NameValue.text = string.Empty;
		this.ability3NameValue.text = string.Empty;
		this.runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[runeItem.cid];
		this.runeName.text = GetLoc.Get(this.runeInfoAttribute.Name);
		this.norunenamenotice.text = string.Empty;
		this.attribute.text = StringConverter.ConvertRuneAttribute(this.runeInfoAttribute.RuneAttributeType, false, true);
		this.ability1NameValue.text = StringConverter.ConvertRuneStatus(this.runeInfoAttribute.RuneStatusType);
		this.ability2NameValue.text = StringConverter.ConvertRuneOption(this.runeInfoAttribute.OptionType1);
		this.ability3NameValue.text = StringConverter.ConvertRuneOption(this.runeInfoAttribute.OptionType2);
		if (this.runeInfoAttribute.Value1 > 0f)
		{
			this.ability2NameValue.text = string.Format("<color=#b79d71>{0}</color>  <color=#d8d2c8>{1}</color>", this.ability2NameValue.text, StringConverter.ConvertRuneOptionValue(this.runeInfoAttribute.OptionType1, this.runeInfoAttribute.Value1));
		}
		if (this.runeInfoAttribute.Value2 > 0f)
		{
			this.ability3NameValue.text = string.Format("<color=#b79d71>{0}</color>  <color=#d8d2c8>{1}</color>", this.ability3NameValue.text, StringConverter.ConvertRuneOptionValue(this.runeInfoAttribute.OptionType2, this.runeInfoAttribute.Value2));
		}
		// The main stat line shows the ability for the grade, status type and level as a percent
		// with no decimals, so 0.12 shows as 12%.
		this.ability1NameValue.text = string.Format("<color=#b79d71>{0}</color>  <color=#d8d2c8>{1}</color>", this.ability1NameValue.text, string.Format("{0:n0}%", StringConverter.ConvertRuneStatusAbility(this.runeInfoAttribute.RuneGrade, this.runeInfoAttribute.RuneStatusType, runeItem.iLevel) * 100f));
		this.runeIcon.mainTexture = TG.GetIcon(this.runeInfoAttribute.IconIndex);
		this.runeIcon.shader = StagePropertie.AlphaTest;
		this.gradeText.text = StringConverter.ConvertRuneGrade(this.runeInfoAttribute.RuneGrade);
		this.runeLevel.text = string.Format("Lv {0}", runeItem.iLevel);
		int nextLevelExp = StringConverter.ConvertRuneNextExp(this.runeInfoAttribute.RuneGrade, runeItem.iLevel);
		// At max level the bar is drawn full and the text reads Max instead of a fraction.
		if (runeItem.iLevel == this.runeLevelMax)
		{
			this.runeExp.text = "Max";
			this.expGage.transform.localScale = new Vector3(this.expGageOriginalSize.x, this.expGageOriginalSize.y, this.expGageOriginalSize.z);
		}
		else
		{
			int shownExp = runeItem.iExp;
			// Exp above the next level's requirement is capped for display, so 150 of 120 shows
			// 120 / 120 with a full bar. 30 of 120 scales the bar to 0.25 of its full width, and a
			// fraction of 0 hides the bar.
			if (runeItem.iExp > nextLevelExp)
			{
				shownExp = nextLevelExp;
			}
			this.runeExp.text = string.Format("{0} / {1}", shownExp, nextLevelExp);
			float x = this.expGageOriginalSize.x * ((float)shownExp / (float)nextLevelExp);
			this.expGage.transform.localScale = new Vector3(x, this.expGageOriginalSize.y, this.expGageOriginalSize.z);
			this.expGage.enabled = (x != 0f);
		}
	}

	/// <summary>
	/// Draws the four slot icons and builds the stat panel for the current slots: base attack and
	/// HP with rune gains, damage reduction, critical, and any non-zero options. It then wires the
	/// stat list's viewport and drag camera and raises that camera's depth by 5 over its original.
	/// </summary>
	private void ShowEquipedRuneInfo()
	{
		this.targetGuardian.mainTexture = TG.GetIcon(this.guardianInfo.monsterAttribute.IconIndex);
		this.targetGuardian.shader = StagePropertie.AlphaTest;
		List<int[]> runeCidLevels = new List<int[]>(4);
		GlobalData.RuneInfoAttribute runeInfoAttribute = null;
		// Placeholder icons for empty slots, in the order attack, defence, HP, critical.
		this.equipedRuneIcons[0].mainTexture = TG.GetIcon("iconRuneAttack");
		this.equipedRuneIcons[1].mainTexture = TG.GetIcon("iconRuneDefence");
		this.equipedRuneIcons[2].mainTexture = TG.GetIcon("iconRuneHP");
		this.equipedRuneIcons[3].mainTexture = TG.GetIcon("iconRuneCritical");
		this.equipedRuneIcons[0].shader = StagePropertie.AlphaTest;
		this.equipedRuneIcons[1].shader = StagePropertie.AlphaTest;
		this.equipedRuneIcons[2].shader = StagePropertie.AlphaTest;
		this.equipedRuneIcons[3].shader = StagePropertie.AlphaTest;
		for (int i = 0; i < 4; i++)
		{
			if (this.equipedRuneItems[i] != null)
			{
				if (this.equipedRuneItems[i].cid != 0)
				{
					runeInfoAttribute = GlobalData.instance.runeInfoAttributeMap[this.equipedRuneItems[i].cid];
					// The status type picks a slot icon, and then the icon at the rune's own index
					// i is set as well. The two are the same slot when the rune sits in the slot
					// its type maps to, which is how MessageEquip places runes.
					switch (runeInfoAttribute.RuneStatusType)
					{
					case 1:
						this.equipedRuneIcons[0].mainTexture = TG.GetIcon(runeInfoAttribute.IconIndex);
						break;
					case 2:
						this.equipedRuneIcons[1].mainTexture = TG.GetIcon(runeInfoAttribute.IconIndex);
						break;
					case 3:
						this.equipedRuneIcons[2].mainTexture = TG.GetIcon(runeInfoAttribute.IconIndex);
						break;
					case 4:
						this.equipedRuneIcons[3].mainTexture = TG.GetIcon(runeInfoAttribute.IconIndex);
						break;
					default:
						Debug.LogWarning("Warning check RuneStatusType!");
						break;
					}
					this.equipedRuneIcons[i].mainTexture = TG.GetIcon(runeInfoAttribute.IconIndex);
					// Each filled slot adds a [cid, level] pair; GetRuneStatus turns the list into
					// the bonus values shown below.
					int[] runeCidLevel = new int[]
					{
						this.equipedRuneItems[i].cid,
						this.equipedRuneItems[i].iLevel
					};
					runeCidLevels.Add(runeCidLevel);
				}
			}
		}
		MonsterFSM.MonsterRuneStatus runeStatus = MonsterFSM.GetRuneStatus(runeCidLevels);
		float attackRatio = 1f;
		float hpRatio = 1f;
		Data.GuardianParameter tmpGuardianParamData = null;
		// A guardian-specific parameter scales either attack (type 0) or HP (type 1) by m_Value.
		// Without a matching entry, both ratios stay 1.
		tmpGuardianParamData = GHGlobal.GuardianParameterList.Find((Data.GuardianParameter x) => x.m_GuardianID == this.guardianInfo.guardianID);
		if (tmpGuardianParamData != null)
		{
			if (tmpGuardianParamData.m_Type == 0)
			{
				attackRatio = tmpGuardianParamData.m_Value;
			}
			else if (tmpGuardianParamData.m_Type == 1)
			{
				hpRatio = tmpGuardianParamData.m_Value;
			}
		}
		GlobalData.GuardianLevelAttribute guardianLevelAttribute = GlobalData.instance.guardianLevelAttributesMap[(int)this.guardianInfo.lev];
		// Example: a base attack of 1000 with runeBaseAttack 0.15 gives 1150, shown as 1000
		// (+150). With no attack bonus the two values are equal and no gain is shown.
		float baseAttack = MonsterFSM.SetAttackDamege(this.guardianInfo.monsterAttribute, guardianLevelAttribute, this.guardianInfo.skillLev) * attackRatio;
		// Rune bonuses multiply the base stat. The gain shown is at least 1 whenever it differs
		// from the base, because attackGain is clamped to 1.
		float runeAttack = MonsterFSM.SetAttackDamege(this.guardianInfo.monsterAttribute, guardianLevelAttribute, this.guardianInfo.skillLev) * attackRatio * (1f + runeStatus.runeBaseAttack);
		float attackGain = runeAttack - baseAttack;
		if (attackGain < 1f)
		{
			attackGain = 1f;
		}
		float baseHp = MonsterFSM.SetHelperGuardianMaxHp(this.guardianInfo.monsterAttribute, guardianLevelAttribute, this.guardianInfo.skillLev) * hpRatio;
		float runeHp = MonsterFSM.SetHelperGuardianMaxHp(this.guardianInfo.monsterAttribute, guardianLevelAttribute, this.guardianInfo.skillLev) * hpRatio * (1f + runeStatus.runeBaseHP);
		float hpGain = runeHp - baseHp;
		if (hpGain < 1f)
		{
			hpGain = 1f;
		}
		string statNames = string.Empty;
		string statValues = string.Empty;
		// Names and values form two parallel newline-separated columns, one row per stat, so each
		// name row must be added together with its value row.
		statNames = string.Format("<color=#d0b671>{0}</color>\n<color=#d0b671>{1}</color>\n", GetLoc.Get("공격력"), GetLoc.Get("체력"));
		statValues = string.Format("<color=#d9d3c9>{0:n0}</color>", (int)baseAttack);
		if (baseAttack == runeAttack)
		{
			statValues += "\n";
		}
		else
		{
			statValues += string.Format("<color=#5aff00>(+{0:n0})</color>\n", (int)attackGain);
		}
		statValues += string.Format("<color=#d9d3c9>{0:n0}</color>", (int)baseHp);
		if (baseHp == runeHp)
		{
			statValues += "\n";
		}
		else
		{
			statValues += string.Format("<color=#5aff00>(+{0:n0})</color>\n", (int)hpGain);
		}
		statNames += string.Format("<color=#d0b671>{0}</color>\n<color=#d0b671>{1}</color>\n", GetLoc.Get("피해감소"), GetLoc.Get("치명타"));
		// Reduction and critical always get a row: green when the bonus is above 0, 0% otherwise.
		// A bonus of 0.05 shows as 5%.
		if (runeStatus.runeBaseDamageReduction > 0f)
		{
			statValues += string.Format("<color=#5aff00>{0}%</color>\n", runeStatus.runeBaseDamageReduction * 100f);
		}
		else
		{
			statValues += string.Format("<color=#d9d3c9>0%</color>\n", new object[0]);
		}
		if (runeStatus.runeBaseCritical > 0f)
		{
			statValues += string.Format("<color=#5aff00>{0}%</color>\n", runeStatus.runeBaseCritical * 100f);
		}
		else
		{
			statValues += string.Format("<color=#d9d3c9>0%</color>\n", new object[0]);
		}
		// Counts the optional rows; more than 2 makes the stat list scrollable below.
		int optionRowCount = 0;
		if (runeStatus.runeOptionVampiric > 0f)
		{
			optionRowCount++;
			statNames += string.Format("<color=#d0b671>{0}</color>\n", GetLoc.Get("_흡혈"));
			statValues += string.Format("<color=#d9d3c9>{0}%</color>\n", runeStatus.runeOptionVampiric * 100f);
		}
		if (runeStatus.runeOptionCounter > 0f)
		{
			optionRowCount++;
			statNames += string.Format("<color=#d0b671>{0}</color>\n", GetLoc.Get("_카운터"));
			statValues += string.Format("<color=#d9d3c9>{0}%</color>\n", runeStatus.runeOptionCounter * 100f);
		}
		if (runeStatus.runeOptionMeleeReduce > 0f)
		{
			optionRowCount++;
			statNames += string.Format("<color=#d0b671>{0}</color>\n", GetLoc.Get("_근접저항"));
			statValues += string.Format("<color=#d9d3c9>{0}%</color>\n", runeStatus.runeOptionMeleeReduce * 100f);
		}
		if (runeStatus.runeOptionRangeReduce > 0f)
		{
			optionRowCount++;
			statNames += string.Format("<color=#d0b671>{0}</color>\n", GetLoc.Get("_원거리저항"));
			statValues += string.Format("<color=#d9d3c9>{0}%</color>\n", runeStatus.runeOptionRangeReduce * 100f);
		}
		// HP restore adds a row but does not increment optionRowCount, so it never counts toward enabling
		// scroll.
		if (runeStatus.runeOptionHpRestore > 0f)
		{
			statNames += string.Format("<color=#d0b671>{0}</color>\n", GetLoc.Get("_체력회복"));
			statValues += string.Format("<color=#d9d3c9>{0}%</color>\n", runeStatus.runeOptionHpRestore * 100f);
		}
		if (runeStatus.runeOptionMoveSpeed > 0f)
		{
			optionRowCount++;
			statNames += string.Format("<color=#d0b671>{0}</color>\n", GetLoc.Get("_이동속도"));
			statValues += string.Format("<color=#d9d3c9>{0}%</color>\n", runeStatus.runeOptionMoveSpeed * 100f);
		}
		if (runeStatus.runeOptionCooltime > 0f)
		{
			optionRowCount++;
			statNames += string.Format("<color=#d0b671>{0}</color>\n", GetLoc.Get("쿨타임"));
			statValues += string.Format("<color=#d9d3c9>{0}%</color>\n", runeStatus.runeOptionCooltime * 100f);
		}
		RuneStatInfo component = this.m_ItemBox2.GetComponent<RuneStatInfo>();
		// Both strings end with the newline of their last row, which is removed here before
		// display.
		statNames = statNames.Substring(0, statNames.Length - 1);
		statValues = statValues.Substring(0, statValues.Length - 1);
		component.Init(statNames, statValues);
		this.uIViewport2.topLeft = this.topLeft2;
		this.uIViewport2.bottomRight = this.bottomRight2;
		this.uIViewport2.sourceCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		this.m_ItemBoxUIAnchor2.uiCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		this.uIDraggableCamera2.Press(true);
		this.uIDraggableCamera2.transform.localPosition = this.cameraInitPosTr2.localPosition;
		// Scale y 1 allows vertical drag; y 0 keeps the list fixed when there are few option rows.
		if (optionRowCount > 2)
		{
			this.uIDraggableCamera2.scale = new Vector2(0f, 1f);
		}
		else
		{
			this.uIDraggableCamera2.scale = new Vector2(0f, 0f);
		}
		// Raised relative to the stored original rather than the current depth, so repeated calls
		// do not stack the increase.
		this.itemListUICamera.depth = this.itemListUICameraOriDepth + 5f;
		// From here on, dragging the stat background moves the stat list camera.
		this.uIDragCamera.draggableCamera = this.uIDraggableCamera2;
	}

	/// <summary>
	/// Destroys every clone, then empties the list but keeps it, so the next clones go into the
	/// same list.
	/// </summary>
	private static void DestroyItemBox()
	{
		if (RuneInventory.itemBoxs != null)
		{
			foreach (GameObject current in RuneInventory.itemBoxs)
			{
				UnityEngine.Object.Destroy(current);
			}
			RuneInventory.itemBoxs.Release();
		}
	}

	/// <summary>
	/// Close handler registered in OnEnable. It closes the sort popup if one was created,
	/// reinitialises the guardian list in normal mode and deactivates this screen, which runs
	/// OnDisable's cleanup.
	/// </summary>
	private void MessageClose()
	{
		if (GHSingleton<RuneSortPopup, RuneSortPopupAttribute>.IsInitInstance)
		{
			GHSingleton<RuneSortPopup, RuneSortPopupAttribute>.instance.MessageClose();
		}
		GHSingleton<MyGuardianList, MyGuardianListAttribute>.instance.Init(0L, MyGuardianList.ListType.Normal);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// At max level it shows a notice and keeps the screen open. Otherwise it hands the guardian
	/// and the selected rune to the enchant screen and hides this one.
	/// </summary>
	private void MessageEnchant()
	{
		if (this.selectedRuneItemInfo.iLevel == this.runeLevelMax)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_RuneEnchant"), GetLoc.Get("ERROR_REASON_RESERVED_ERROR_01"), Modalable.ModalType.Modeless, string.Empty, string.Empty, true);
			return;
		}
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("MessageEnchant");
		}
		GHSingleton<RuneEnchantInventory, RuneEnchantInventoryAttribute>.instance.Init(this.guardianInfo, this.selectedRuneItemInfo);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rechecks equipability against the rune last shown in the detail panel; if it fails, it shows
	/// the reason from IsEquipableType. Otherwise the action buttons stay disabled until the
	/// confirmation is answered, and the rune's status type 1 to 4 picks the slot with the same
	/// number.
	/// </summary>
	private void MessageEquip()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("MessageEquip");
		}

		string canNotEquipCauseMessage = string.Empty;
		bool isEquipable = guardianInfo.IsEquipableType(this.runeInfoAttribute, ref canNotEquipCauseMessage);
		if (isEquipable == false)
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_룬착용 안내창 제목"), canNotEquipCauseMessage, Modalable.ModalType.Modeless, string.Empty, string.Empty, true);
			return;
		}
		this.SetBtn(this.btnEnchant, false, false);
		this.SetBtn(this.btnEquip, false, false);
		this.SetBtn(this.btnSell, false, false);
		switch (this.runeInfoAttribute.RuneStatusType)
		{
		case 1:
			this.EquipRune(1);
			break;
		case 2:
			this.EquipRune(2);
			break;
		case 3:
			this.EquipRune(3);
			break;
		case 4:
			this.EquipRune(4);
			break;
		default:
			Debug.LogWarning("Warning check RuneStatusType!");
			break;
		}
	}

	/// <summary>
	/// The collider follows enable, while the tint written last follows isColliderOn, so
	/// isColliderOn alone decides whether the button looks greyed with the tr20 color.
	/// </summary>
	private void SetBtn(GameObject btnGo, bool enable, bool isColliderOn = true)
	{
		btnGo.transform.FindChild("Background").GetComponent<UISprite>().color = ((!enable) ? UIColor.tr20 : Color.white);
		btnGo.transform.FindChild("StaticText").GetComponent<MaterialConfig>().ChangeFontColor((!enable) ? UIColor.tr20 : Color.white);
		btnGo.GetComponent<Collider>().enabled = enable;
		btnGo.transform.FindChild("Background").GetComponent<UISprite>().color = ((!isColliderOn) ? UIColor.tr20 : Color.white);
		btnGo.transform.FindChild("StaticText").GetComponent<MaterialConfig>().ChangeFontColor((!isColliderOn) ? UIColor.tr20 : Color.white);
	}

	/// <summary>
	/// Slot button handlers, one per slot, each passing its 1-based slot number.
	/// </summary>
	private void MessageSelectSlot1()
	{
		this.showSelectSlotInfo(1);
	}

	private void MessageSelectSlot2()
	{
		this.showSelectSlotInfo(2);
	}

	private void MessageSelectSlot3()
	{
		this.showSelectSlotInfo(3);
	}

	private void MessageSelectSlot4()
	{
		this.showSelectSlotInfo(4);
	}

	/// <summary>
	/// Empty slots (cid 0) are ignored. Otherwise the equipped rune becomes the selection and the
	/// grid selection is cleared, so EquipRune stops early. Equip is disabled, sell is hidden,
	/// equip-out is shown, and enchant follows the max-level rule.
	/// </summary>
	private void showSelectSlotInfo(int slotIndex)
	{
		if (this.equipedRuneItems[slotIndex - 1].cid == 0)
		{
			return;
		}
		this.equippedSelectSlotIndex = slotIndex;
		this.ResetSelectedMark();
		this.ShowRuneInfo(this.equipedRuneItems[slotIndex - 1]);
		this.equipedRuneSelectMark[slotIndex - 1].enabled = true;
		this.equipedRuneSelectMark[slotIndex - 1].shader = StagePropertie.UnlitTransparent;
		if (this.selectedRuneItem != null)
		{
			this.selectedRuneItem.IsSelectedMark(false);
			this.selectedRuneItem = null;
		}
		this.selectedRuneItemInfo = this.equipedRuneItems[slotIndex - 1];
		if (this.selectedRuneItemInfo.iLevel == this.runeLevelMax)
		{
			this.SetBtn(this.btnEnchant, false, false);
		}
		else
		{
			this.SetBtn(this.btnEnchant, true, true);
		}
		this.SetBtn(this.btnEquip, false, false);
		this.btnSell.gameObject.SetActive(false);
		this.btnEquipOut.gameObject.SetActive(true);
	}

	/// <summary>
	/// Records the slot and asks for confirmation; without a grid rune selected, nothing is asked.
	/// </summary>
	private void EquipRune(int slotIndex)
	{
		this.selectSlotIndex = slotIndex;
		if (this.selectedRuneItem == null)
		{
			return;
		}
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(this.EquipRuneCB), GetLoc.Get("_장비확인"), GetLoc.Get("_룬착용시해제불가_기존룬파괴안내"), Modalable.ModalType.Modeless, string.Empty, string.Empty, true);
	}

	/// <summary>
	/// Any answer but Yes restores the buttons that MessageEquip disabled. On Yes, the rune already
	/// in the slot leaves the global map and the local list, and its eid is queued in
	/// deletedRuneEid. The selected rune then fills the slot locally, on guardianInfo and in the
	/// request array.
	/// </summary>
	private void EquipRuneCB(ConfirmUI.QueryType queryType)
	{
		if (queryType != ConfirmUI.QueryType.Yes)
		{
			if (this.selectedRuneItemInfo.iLevel == this.runeLevelMax)
			{
				this.SetBtn(this.btnEnchant, false, false);
			}
			else
			{
				this.SetBtn(this.btnEnchant, true, true);
			}
			this.SetBtn(this.btnEquip, true, true);
			this.SetBtn(this.btnSell, true, true);
		}
		else
		{
			this.ResetSelectedMark();
			this.equipedRuneSelectMark[this.selectSlotIndex - 1].enabled = true;
			this.equipedRuneSelectMark[this.selectSlotIndex - 1].shader = StagePropertie.UnlitTransparent;
			long selectSlotRuneEid = this.equipedRuneItems[this.selectSlotIndex - 1].eid;
			if (GHGlobal.inventoryRuneUIDMap.ContainsKey(selectSlotRuneEid))
			{
				GHGlobal.inventoryRuneUIDMap.Remove(selectSlotRuneEid);
				this.deletedRuneEid.Add(selectSlotRuneEid);
				this.inventoryRunes.Remove(this.inventoryRunes.Find((DATA_RUNE_INFO x) => x.eid == selectSlotRuneEid));
			}
			this.equipedRuneItems[this.selectSlotIndex - 1] = this.selectedRuneItem.item;
			RuneInventory.sendChangeRuneEquipInfo[this.selectSlotIndex - 1] = this.selectedRuneItem.item.eid;
			int selectSlotIndex = this.selectSlotIndex;
			if (selectSlotIndex != 1)
			{
				if (selectSlotIndex != 2)
				{
					if (selectSlotIndex != 3)
					{
						if (selectSlotIndex == 4)
						{
							this.guardianInfo.runeEid4 = this.selectedRuneItem.item.eid;
						}
					}
					else
					{
						this.guardianInfo.runeEid3 = this.selectedRuneItem.item.eid;
					}
				}
				else
				{
					this.guardianInfo.runeEid2 = this.selectedRuneItem.item.eid;
				}
			}
			else
			{
				this.guardianInfo.runeEid1 = this.selectedRuneItem.item.eid;
			}
			// The request carries the guardian uid and the four slot eids, with a null slot sent
			// as 0. Clearing deletedRuneEid afterwards means the next request starts with an empty
			// list.
			if (this.guardianInfo != null)
			{
				RuneInventory.sendChangeRuneEquipInfo[0] = this.guardianInfo.itemUID;
				for (int i = 0; i < 4; i++)
				{
					RuneInventory.sendChangeRuneEquipInfo[i] = ((this.equipedRuneItems[i] != null) ? this.equipedRuneItems[i].eid : 0L);
				}
				ServerMessage.instance.EquipRune(this.guardianInfo.itemUID, RuneInventory.sendChangeRuneEquipInfo[0], RuneInventory.sendChangeRuneEquipInfo[1], RuneInventory.sendChangeRuneEquipInfo[2], RuneInventory.sendChangeRuneEquipInfo[3], this.deletedRuneEid, new ServerMessage.CallBackFn(RuneInventory.OnResultEqiupRune));
				this.deletedRuneEid.Clear();
			}
			// Redraws the slots and stats, then rebuilds the grid from the updated local list.
			this.ShowEquipedRuneInfo();
			base.StartCoroutine(this.RefreshItemList());
		}
	}

	/// <summary>
	/// Sorts the local list by element, then by the chosen key, sets the alignment label and starts
	/// a grid rebuild. An unknown sort type keeps the element order and still rebuilds.
	/// </summary>
	private void StartSort(RuneInventory.SortType sortType)
	{
		RuneInventory.Attribute_Comparer comparer = new RuneInventory.Attribute_Comparer();
		this.inventoryRunes.Sort(comparer);
		switch (sortType)
		{
		case RuneInventory.SortType.Grade:
		{
			RuneInventory.Grade_Comparer comparer2 = new RuneInventory.Grade_Comparer();
			this.inventoryRunes.Sort(comparer2);
			this.alignText.text = GetLoc.Get("등급");
			break;
		}
		case RuneInventory.SortType.Level:
		{
			RuneInventory.Level_Comparer comparer3 = new RuneInventory.Level_Comparer();
			this.inventoryRunes.Sort(comparer3);
			this.alignText.text = GetLoc.Get("레벨");
			break;
		}
		case RuneInventory.SortType.Name:
		{
			RuneInventory.Name_Comparer comparer4 = new RuneInventory.Name_Comparer();
			this.inventoryRunes.Sort(comparer4);
			this.alignText.text = GetLoc.Get("이름");
			break;
		}
		default:
			Debug.LogWarning("Warning check sortType!");
			break;
		}
		base.StartCoroutine(this.RefreshItemList());
	}

	/// <summary>
	/// Opens the sort popup for the default inventory type.
	/// </summary>
	private void MessageShowSortingButton()
	{
		GHSingleton<RuneSortPopup, RuneSortPopupAttribute>.instance.Init(RuneItem.RuneItemType.DefaultInventory);
	}

	/// <summary>
	/// Public sort entry point, as are the two below. Each logs when debug logging is on, then
	/// re-sorts and rebuilds the grid.
	/// </summary>
	public void MessageSortGrade()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("MessageSortGrade");
		}
		this.StartSort(RuneInventory.SortType.Grade);
	}

	public void MessageSortLevel()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("MessageSortLevel");
		}
		this.StartSort(RuneInventory.SortType.Level);
	}

	public void MessageSortName()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("MessageSortName");
		}
		this.StartSort(RuneInventory.SortType.Name);
	}

	/// <summary>
	/// Opens the sell window for the selected rune.
	/// </summary>
	private void MessageSell()
	{
		GHSingleton<ItemSellWindow, ItemSellWindowAttribute>.instance.Init(this.selectedRuneItemInfo);
	}

	/// <summary>
	/// Hides only the arrow group.
	/// </summary>
	private void MessageBack()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("MessageBack");
		}
		this.arrowGroup.SetActive(false);
	}

	/// <summary>
	/// Extension is offered while the capacity is under 1000, using a dialog built from item
	/// attribute 500029. At 1000 or more, a notice is shown instead.
	/// </summary>
	private void MessageExtend()
	{
		if (GHGlobal.instance.userInfo.maxHaveRuneCount < 1000)
		{
			GlobalData.NormalItemAttribute normalItemAttribute = GlobalData.instance.itemAttributesMap[500029];
			GHSingleton<TradingConfirmUI, TradingConfirmUIAttribute>.instance.ExtendInventoryItem(new TradingConfirmUI.ExcuteFn(this.BuyCallBackFn), GetLoc.Get("확장 가격"), normalItemAttribute);
		}
		else
		{
			ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("안내"), GetLoc.Get("최대아이템인벤토리초과확장"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		}
	}

	/// <summary>
	/// Remembers the guardian for the extract request and counts the held item looked up by
	/// attribute 500075. With at least one, a Yes/No dialog showing the count leads to
	/// MessageRuneHammerUse; with none, a notice appears whose close rebuilds the grid. Equip and
	/// sell stay disabled in both cases.
	/// </summary>
	private void MessageRuneEquipOut()
	{
		this.selectGuardian = this.guardianInfo.itemUID;
		int idx = GlobalData.instance.itemAttributesMap[500075].Id;
		GHGlobal.ItemCount itemCount = new GHGlobal.ItemCount(idx);
		this.SetBtn(this.btnEquip, false, false);
		this.SetBtn(this.btnSell, false, false);
		if (itemCount.Count > 0)
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(this.MessageRuneHammerUse), GetLoc.Get("_룬해제"), string.Format(GetLoc.Get("_보유룬해머소모"), itemCount.Count), Modalable.ModalType.Modeless, string.Empty, string.Empty, true);
		}
		else
		{
			ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(this.ExtendedConfirmCB), GetLoc.Get("_룬해제불가"), GetLoc.Get("_룬해머없음내용"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		}
	}

	/// <summary>
	/// Only a Yes answer continues to UseRuneHammer.
	/// </summary>
	private void MessageRuneHammerUse(ConfirmUI.QueryType query)
	{
		if (query != ConfirmUI.QueryType.Yes)
		{
			return;
		}
		this.UseRuneHammer(ConfirmUI.QueryType.Yes);
	}

	/// <summary>
	/// Reads from guardianInfo the eid in the slot picked through showSelectSlotInfo, spends one
	/// held item locally and sends the extract request. It then shows the completion notice at
	/// once, clears that slot on guardianInfo and restarts Init so the slots and grid are rebuilt.
	/// </summary>
	private void UseRuneHammer(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.No)
		{
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log("return : QueryType.No");
			}
			return;
		}
		int equippedSelectSlotIndex = this.equippedSelectSlotIndex;
		if (equippedSelectSlotIndex != 1)
		{
			if (equippedSelectSlotIndex != 2)
			{
				if (equippedSelectSlotIndex != 3)
				{
					if (equippedSelectSlotIndex == 4)
					{
						this.selectedRune = this.guardianInfo.runeEid4;
					}
				}
				else
				{
					this.selectedRune = this.guardianInfo.runeEid3;
				}
			}
			else
			{
				this.selectedRune = this.guardianInfo.runeEid2;
			}
		}
		else
		{
			this.selectedRune = this.guardianInfo.runeEid1;
		}
		int idx = GlobalData.instance.itemAttributesMap[500075].Id;
		GHGlobal.ItemCount itemCount = new GHGlobal.ItemCount(idx);
		InventorySlotData inventorySlotData = GHGlobal.inventoryItemUIDMap[itemCount.UID()];
		if (itemCount.Count > 0)
		{
			this.sMsg.eItemRuneHammer.eid = inventorySlotData.itemUID;
			this.sMsg.eItemRuneHammer.cid = idx;
			this.sMsg.guardianEid = this.selectGuardian;
			this.sMsg.runeEid = this.selectedRune;
			this.sMsg.nCrystal = 0;
			// The count drops locally before any reply arrives; when it reaches 0, the item's
			// entry leaves the inventory map.
			inventorySlotData.count -= 1;
			if (GHGlobal.ShowDebugLog)
			{
				Debug.Log(inventorySlotData);
			}
			if (inventorySlotData.count <= 0)
			{
				GHGlobal.inventoryItemUIDMap.Remove(itemCount.UID());
			}
		}
		else
		{
			// Without the item, every request field is sent as 0.
			this.sMsg.eItemRuneHammer.eid = 0L;
			this.sMsg.eItemRuneHammer.cid = 0;
			this.sMsg.guardianEid = 0L;
			this.sMsg.runeEid = 0L;
			this.sMsg.nCrystal = 0;
		}
		Debug.Log(string.Format("RuneHammerCount {0}, RuneEid {1}, HammerEid {2} , Cid {3}, GuardianEid {4}", new object[]
		{
			itemCount.Count,
			this.sMsg.runeEid,
			this.sMsg.eItemRuneHammer.eid,
			this.sMsg.eItemRuneHammer.cid,
			this.sMsg.guardianEid
		}));
		ServerMessage.instance.ExtractRune(this.sMsg.eItemRuneHammer, this.sMsg.guardianEid, this.sMsg.runeEid, this.sMsg.nCrystal, new ServerMessage.CallBackFn(RuneInventory.OnResultExrtractRune));
		// The notice appears without waiting for the reply; closing it rebuilds the grid through
		// ExtendedConfirmCB.
		ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(this.ExtendedConfirmCB), GetLoc.Get("_룬해제"), GetLoc.Get("_룬해제완료"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		int equippedSelectSlotIndex2 = this.equippedSelectSlotIndex;
		if (equippedSelectSlotIndex2 != 1)
		{
			if (equippedSelectSlotIndex2 != 2)
			{
				if (equippedSelectSlotIndex2 != 3)
				{
					if (equippedSelectSlotIndex2 == 4)
					{
						this.guardianInfo.runeEid4 = 0L;
					}
				}
				else
				{
					this.guardianInfo.runeEid3 = 0L;
				}
			}
			else
			{
				this.guardianInfo.runeEid2 = 0L;
			}
		}
		else
		{
			this.guardianInfo.runeEid1 = 0L;
		}
		// Init rereads the four slot eids from guardianInfo, so the cleared slot shows as empty.
		base.StartCoroutine(this.Init(this.guardianInfo));
	}

	/// <summary>
	/// On Yes, checks funds against the price and currency of item attribute 500030, and short
	/// funds open the crystal purchase prompt. Otherwise the amount is spent locally before the
	/// extend request is sent.
	/// </summary>
	private void BuyCallBackFn(ConfirmUI.QueryType queryType)
	{
		if (queryType != ConfirmUI.QueryType.Yes)
		{
			return;
		}
		GlobalData.NormalItemAttribute normalItemAttribute = GlobalData.instance.itemAttributesMap[500030];
		if (!GHGlobal.instance.EnoughPrice(normalItemAttribute.CashType, normalItemAttribute.PriceBuy))
		{
			ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(CashBuyWindow.InsufficientCrystalkFn), GetLoc.Get("_크리스탈구매"), GetLoc.Get("크리스탈부족안내"), Modalable.ModalType.Modeless, GetLoc.Get("확인"), GetLoc.Get("취소"), true);
			return;
		}
		GHGlobal.instance.SpendMoney(normalItemAttribute.CashType, normalItemAttribute.PriceBuy);
		ServerMessage.instance.ExtendInventory(InventoryType.RuneInventory, Definition.Protocol.CGNETMESSAGE_RESULT_EXTEND_INVENTORY, new ServerMessage.CallBackFn(this.InventoryExtendResponse));
	}

	/// <summary>
	/// A reply for another inventory type only logs a warning. For the rune inventory, it stores
	/// the new capacity, shows a notice whose close rebuilds the grid, and resets the scroll camera
	/// while this screen is active.
	/// </summary>
	private void InventoryExtendResponse(byte[] byteData)
	{
		MsgStruct.SMESSAGE_RESULT_EXTEND_INVENTORY sMESSAGE_RESULT_EXTEND_INVENTORY = new MsgStruct.SMESSAGE_RESULT_EXTEND_INVENTORY(byteData);
		InventoryType inventoryType = (InventoryType)sMESSAGE_RESULT_EXTEND_INVENTORY.nInventoryType;
		int nInvenSize = sMESSAGE_RESULT_EXTEND_INVENTORY.nInvenSize;
		if (inventoryType != InventoryType.RuneInventory)
		{
			Debug.LogWarning(string.Format("{0}:{1}", inventoryType, nInvenSize));
			return;
		}
		GHGlobal.instance.userInfo.maxHaveRuneCount = nInvenSize;
		ConfirmUI.ShowOnlyConfirm(new ConfirmUI.ExcuteFn(this.ExtendedConfirmCB), GetLoc.Get("_확장완료"), GetLoc.Get("_룬보관함확장됨"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
		if (base.gameObject.activeSelf && this.scrollPosition)
		{
			this.scrollPosition.InitCameraPos();
		}
	}

	/// <summary>
	/// Rebuilds only while this object is active in the hierarchy, since Unity cannot start a
	/// coroutine on an inactive object.
	/// </summary>
	public void ExtendedConfirmCB(ConfirmUI.QueryType quaryType)
	{
		if (base.gameObject.activeInHierarchy)
		{
			base.StartCoroutine(this.RefreshItemList());
		}
	}
}
