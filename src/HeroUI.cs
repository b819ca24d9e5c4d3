/*
 * Drives the hero menu's skill list, which can be switched between an active tab and a passive
 * tab. Init looks up the scene objects by name, and after a 0.1 second delay DelayStart shows the
 * menu state and starts the RefreshSkillList coroutine. RefreshSkillList clones a hidden SkillBox
 * template once for each matching skill and stacks the clones vertically. It then sizes the scroll
 * bar and viewport for the list. The clones live in a static list that OnDisable, OnDestroy and
 * each rebuild empty. The tab handlers set skillListType and call RefreshUI, which rebuilds the
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroUI : GHSingleton<HeroUI, HeroUIAttribute>
{
	private UIAnchor m_ItemBoxUIAnchor;

	private bool init;

	private GHGlobal gHGlobal;

	private GameObject m_ItemBox;

	private UIDraggableCamera uIDraggableCamera;

	private UIViewport uIViewport;

	private Transform topLeft;

	private Transform bottomRight;

	private Transform cameraInitPosTr;

	private UISprite activeSkillListBtn;

	private TextMesh activeText;

	private UISprite passiveSkillListBtn;

	private TextMesh passiveText;

	private ScrollPosition scrollPosition;

	private UIScrollBar InvenScrollBar;

	private Transform menuMainItemListUI2;

	private Transform menuContentsUI;

	private bool ingEnchantMessage;

	private Transform itemListParent;

	/// <summary>
	/// Static, so the list is shared by every HeroUI; it is created lazily in SettingPrefabs and
	/// nulled in OnDestroy.
	/// </summary>
	private static BetterList<GameObject> itemBoxs;

	private GameObject newActiveSkillIcon;

	private GameObject newPassiveSkillIcon;

	private GlobalData.SkilllListType skillListType;

	public bool IngEnchantMessage
	{
		get
		{
			return ingEnchantMessage;
		}
		set
		{
			ingEnchantMessage = value;
		}
	}

	/// <summary>
	/// Deactivation happens only when an instance already exists, while activation always reaches
	/// for the instance.
	/// </summary>
	public static void SetActive(bool active)
	{
		if (active || GHSingleton<HeroUI, HeroUIAttribute>.instance != null)
		{
			GHSingleton<HeroUI, HeroUIAttribute>.instance.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// The init flag makes this run once; RefreshSkillList clears the flag to force a fresh lookup
	/// when the cached camera reference is gone.
	/// </summary>
	private void SettingPrefabs()
	{
		if (!init)
		{
			init = true;
			gHGlobal = GHGlobal.instance;
			if (itemBoxs == null)
			{
				itemBoxs = new BetterList<GameObject>();
			}
			if (scrollPosition == null)
			{
				scrollPosition = base.transform.Find("ScrollBar").GetComponent<ScrollPosition>();
			}
			InvenScrollBar = base.transform.FindChild("ScrollBar").GetComponent<UIScrollBar>();
			activeSkillListBtn = base.transform.FindChild("BtnActive/Background").GetComponent<UISprite>();
			activeText = base.transform.FindChild("BtnActive/Text").GetComponent<TextMesh>();
			passiveSkillListBtn = base.transform.FindChild("BtnPassive/Background").GetComponent<UISprite>();
			passiveText = base.transform.FindChild("BtnPassive/Text").GetComponent<TextMesh>();
		}
	}

	/// <summary>
	/// Repeats the same lookups that RefreshSkillList performs, then registers for stage unload and
	/// defers the first list build to DelayStart.
	/// </summary>
	public void Init()
	{
		SettingPrefabs();
		menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		menuContentsUI = GameObject.Find("MenuContentsUI").transform;
		uIDraggableCamera = menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
		itemListParent = menuMainItemListUI2.Find("AnchorCenter/Panel/SkillBoxList").transform;
		m_ItemBox = menuMainItemListUI2.Find("AnchorCenter/Panel/SkillBox").gameObject;
		m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		// The template stays hidden; only its clones are shown, and each clone is activated
		// individually.
		m_ItemBox.SetActive(false);
		uIViewport = menuMainItemListUI2.Find("Camera").GetComponent<UIViewport>();
		topLeft = menuContentsUI.FindChild("Camera/SkillItemArea/TopLeft").transform;
		bottomRight = menuContentsUI.FindChild("Camera/SkillItemArea/BottomRight").transform;
		cameraInitPosTr = menuContentsUI.FindChild("Camera/SkillItemArea/CameraInitPos").transform;
		StagePropertie.RegisteUnload(this, false, null);
		StartCoroutine(DelayStart());
	}

	private IEnumerator DelayStart()
	{
		// The short wait lets other menu objects finish their own setup before MenuStateUI is
		// shown.
		yield return new WaitForSeconds(0.1f);
		MenuStateUI.Show(active: true, setUIScaleTween: true, manualActive: false);
		TrainingCharacterStateUI.RefreshUI();
		StartCoroutine(RefreshSkillList());
	}

	private void OnEnable()
	{
		GHGlobal.UIScaleTween(base.gameObject);
		// The closer is keyed by this object's instance ID, which is the same key OnDisable uses
		// to remove it from the stack.
		GHGlobal.UICloser uICloser = new GHGlobal.UICloser(base.gameObject.GetInstanceID());
		uICloser.tr = base.transform;
		GHGlobal.PushUiCloserStack(uICloser);
		IngEnchantMessage = false;
	}

	private void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
		// Before Init has run there is nothing to tear down, so the menu state, the boxes and the
		// new icons are left alone.
		if (init)
		{
			MenuStateUI.Show(active: false, setUIScaleTween: true, manualActive: false);
			DestroyItemBox();
			HideNewIcon_ActiveSkillList();
			HideNewIcon_PassiveSkillList();
		}
	}

	private void OnDestroy()
	{
		if (itemBoxs != null)
		{
			itemBoxs.Release();
			itemBoxs = null;
		}
		// Clearing the singleton lets a later access see that no live HeroUI remains.
		GHSingleton<HeroUI, HeroUIAttribute>.instance = null;
	}

	public void RefreshUI()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("RefreshUI()");
		}
		TrainingCharacterStateUI.RefreshUI();
		EquipItemButton.RefreshUI();
		StartCoroutine(RefreshSkillList());
		GHSingleton<MenuStateUI, MenuStateUIAttribute>.instance.RefreshHeroMesh();
		InventoryAvata.RefreshUI();
	}

	/// <summary>
	/// Waits one frame, resolves the scene references again and resets the drag camera. It then
	/// rebuilds the boxes for the selected character's skills, adding only the skills that match
	/// skillListType.
	/// </summary>
	private IEnumerator RefreshSkillList()
	{
		yield return null;
		if (uIDraggableCamera == null)
		{
			init = false;
			SettingPrefabs();
		}
		menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		menuContentsUI = GameObject.Find("MenuContentsUI").transform;
		uIDraggableCamera = menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
		itemListParent = menuMainItemListUI2.Find("AnchorCenter/Panel/SkillBoxList").transform;
		m_ItemBox = menuMainItemListUI2.Find("AnchorCenter/Panel/SkillBox").gameObject;
		m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		m_ItemBox.SetActive(false);
		uIViewport = menuMainItemListUI2.Find("Camera").GetComponent<UIViewport>();
		topLeft = menuContentsUI.FindChild("Camera/SkillItemArea/TopLeft").transform;
		bottomRight = menuContentsUI.FindChild("Camera/SkillItemArea/BottomRight").transform;
		cameraInitPosTr = menuContentsUI.FindChild("Camera/SkillItemArea/CameraInitPos").transform;
		uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
		// Resets the drag camera to the start position and the scale vector to (0, 1) before the
		// new list is laid out.
		uIDraggableCamera.scale = new Vector2(0f, 1f);
		Dictionary<int, GlobalData.PlayerSkillAttribute[]> playerSkillAttribute = GlobalData.instance.playerDataMap[MenuMainCastle.SelectCharacterType].playerSkillAttributeMap;
		DestroyItemBox();
		// Skill IDs are scanned as twenty consecutive values from the class's start index. For
		// example, a start of 100 checks the IDs 100 through 119.
		int classDefaultSkillConstValue = Server.DataType.GetClassSkillIDStartIndex(MenuMainCastle.SelectCharacterType);
		int listCount = 0;
		itemBoxs.Release();
		GlobalData globalData = GlobalData.instance;
		Server.ClassType selectCharacterType = MenuMainCastle.SelectCharacterType;
		Dictionary<int, GlobalData.PlayerSkillAttribute[]> playerSkillAttributeMap = globalData.playerDataMap[selectCharacterType].playerSkillAttributeMap;
		bool newActiveSkill = false;
		bool newTraining = false;
		for (int j = 0; j < 20; j++)
		{
			int skillID = classDefaultSkillConstValue + j;
			// Three kinds of ID add no box: IDs missing from the map, IDs whose attribute array
			// has exactly one entry, and IDs whose type belongs to the other tab.
			if (!playerSkillAttribute.ContainsKey(skillID))
			{
				continue;
			}
			int skillGrade = 0;
			if (GHGlobal.classAttributeMap.ContainsKey(MenuMainCastle.SelectCharacterType))
			{
				// If the selected class has no entry in classAttributeMap, the grade stays 0.
				skillGrade = GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].skillGradeMap[skillID];
			}
			if (playerSkillAttribute[skillID].Length == 1)
			{
				continue;
			}
			GlobalData.PlayerSkillAttribute[] playerSkillAttributes = playerSkillAttributeMap[skillID];
			// The new-skill flags are set before the tab filter runs, so an alarm raises the icon
			// on its own tab even while the other tab is shown.
			if (gHGlobal.newSkillAlarm.Contains(skillID))
			{
				switch (playerSkillAttributes[0].SkillType)
				{
				case GlobalData.SkilllType.Active:
				case GlobalData.SkilllType.ActiveTypeA:
				case GlobalData.SkilllType.ActiveTypeB:
				case GlobalData.SkilllType.ActiveTypeC:
				case GlobalData.SkilllType.ActiveTypeD:
				case GlobalData.SkilllType.ActiveTypeE:
				case GlobalData.SkilllType.ActiveTypeF:
					newActiveSkill = true;
					break;
				default:
					newTraining = true;
					break;
				}
			}
			// On the Active tab, every skill whose type is not Active or ActiveTypeA through
			// ActiveTypeF is skipped.
			if (skillListType == GlobalData.SkilllListType.Active && playerSkillAttributes[0].SkillType != GlobalData.SkilllType.Active && playerSkillAttributes[0].SkillType != GlobalData.SkilllType.ActiveTypeA && playerSkillAttributes[0].SkillType != GlobalData.SkilllType.ActiveTypeB && playerSkillAttributes[0].SkillType != GlobalData.SkilllType.ActiveTypeC && playerSkillAttributes[0].SkillType != GlobalData.SkilllType.ActiveTypeD && playerSkillAttributes[0].SkillType != GlobalData.SkilllType.ActiveTypeE && playerSkillAttributes[0].SkillType != GlobalData.SkilllType.ActiveTypeF)
			{
				continue;
			}
			// On the Passive tab, the active types are skipped instead, so the two tabs split the
			// skills between them.
			if (skillListType == GlobalData.SkilllListType.Passive && (playerSkillAttributes[0].SkillType == GlobalData.SkilllType.Active || playerSkillAttributes[0].SkillType == GlobalData.SkilllType.ActiveTypeA || playerSkillAttributes[0].SkillType == GlobalData.SkilllType.ActiveTypeB || playerSkillAttributes[0].SkillType == GlobalData.SkilllType.ActiveTypeC || playerSkillAttributes[0].SkillType == GlobalData.SkilllType.ActiveTypeD || playerSkillAttributes[0].SkillType == GlobalData.SkilllType.ActiveTypeE || playerSkillAttributes[0].SkillType == GlobalData.SkilllType.ActiveTypeF))
			{
				continue;
			}
			GameObject obj = null;
			obj = (GameObject)TG.Instantiate(m_ItemBox);
			SkillBox itemBox = obj.GetComponent<SkillBox>();
			// The suffix comes from the loop index j, not from the box count, so names can skip
			// numbers. For example, a list of SkillBox0, SkillBox2 and SkillBox5 is possible.
			itemBox.name = $"{m_ItemBox.name}{j}";
			StartCoroutine(itemBox.InitSkillUpgradeUI(skillID, skillGrade));
			itemBoxs.Add(obj);
			obj.SetActive(true);
			obj.transform.parent = itemListParent;
			// listCount only grows when a box is added, so the boxes stack without gaps. The third
			// box added sits at y = -292.
			obj.transform.localPosition = new Vector3(0f, -146 * listCount, 0f);
			obj.transform.localScale = Vector3.one;
			listCount++;
		}
		// An icon is built only when no reference is held. A tab switch only deactivates the other
		// tab's icon and keeps the reference, so that icon is not rebuilt by later refreshes.
		if (newActiveSkill && newActiveSkillIcon == null)
		{
			// Waits until the "iconNew" bundle is ready before instantiating from it.
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
			GameObject newIcon = (GameObject)BundleManager.InstantiateObject("iconNew");
			newIcon.transform.parent = activeSkillListBtn.transform.parent;
			// The icon takes the layer of its new parent, so the same camera renders it as the tab
			// button.
			NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
			newIcon.transform.localScale = new Vector3(1f, 1f, 1f);
			newIcon.transform.localPosition = new Vector3(-64f, 18f, 36f);
			UISprite sprite = newIcon.GetComponentInChildren<UISprite>();
			sprite.depth = 30;
			sprite.MakePixelPerfect();
			newActiveSkillIcon = newIcon;
		}
		if (newTraining && newPassiveSkillIcon == null)
		{
			yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("iconNew"));
			GameObject newIcon = (GameObject)BundleManager.InstantiateObject("iconNew");
			newIcon.transform.parent = passiveSkillListBtn.transform.parent;
			NGUITools.SetLayer(newIcon, newIcon.transform.parent.gameObject.layer);
			newIcon.transform.localScale = new Vector3(1f, 1f, 1f);
			newIcon.transform.localPosition = new Vector3(-64f, 18f, 36f);
			UISprite sprite = newIcon.GetComponentInChildren<UISprite>();
			sprite.depth = 30;
			sprite.MakePixelPerfect();
			newPassiveSkillIcon = newIcon;
		}
		// The scroll height uses 146 per box, the same spacing as the boxes. With 5 boxes the
		// height is 730, while the last box sits at y = -584.
		float itemListHeight = (float)(146 * listCount);
		// The scroll bar is sized from the stacked height and bounded by the TopLeft and
		// BottomRight markers.
		ScrollPosition listScrollPosition = InvenScrollBar.GetComponent<ScrollPosition>();
		listScrollPosition.SetScrollbarSize(itemListHeight, InvenScrollBar, topLeft, bottomRight, false);
		PopupListCamera.Show(visible: true);
		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		// The viewport and the anchor both use the nearest parent named "Camera" as their camera.
		uIViewport.sourceCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		// Scrolling is measured from the list parent's current world y position.
		listScrollPosition.InitHeight(itemListParent.position.y, itemListHeight, uIViewport);
	}

	/// <summary>
	/// Destroys every clone and then empties the list. It does nothing when the list is null, for
	/// example after OnDestroy.
	/// </summary>
	private static void DestroyItemBox()
	{
		if (itemBoxs != null)
		{
			foreach (GameObject itemBox in itemBoxs)
			{
				UnityEngine.Object.Destroy(itemBox);
			}
			itemBoxs.Release();
		}
	}

	/// <summary>
	/// Deactivates the icon and drops the reference, so the next RefreshSkillList can create a new
	/// icon if an alarm is still pending.
	/// </summary>
	public void HideNewIcon_ActiveSkillList()
	{
		if (newActiveSkillIcon != null)
		{
			newActiveSkillIcon.SetActive(false);
			newActiveSkillIcon = null;
		}
	}

	public void HideNewIcon_PassiveSkillList()
	{
		if (newPassiveSkillIcon != null)
		{
			newPassiveSkillIcon.SetActive(false);
			newPassiveSkillIcon = null;
		}
	}

	/// <summary>
	/// Marks the active tab as selected and the passive tab as deselected, then refreshes
	/// everything so the list shows only active skills.
	/// </summary>
	private void MessageShowActiveSkillList()
	{
		activeSkillListBtn.spriteName = "BtnTabAActive";
		activeText.GetComponent<Renderer>().material.color = UIColor.Yellow;
		passiveSkillListBtn.spriteName = "BtnTabADeactive";
		passiveText.GetComponent<Renderer>().material.color = UIColor.DeactiveTabText;
		skillListType = GlobalData.SkilllListType.Active;
		// The passive icon is only hidden here; its reference is kept, which stops
		// RefreshSkillList from creating another one.
		if ((bool)newPassiveSkillIcon)
		{
			newPassiveSkillIcon.SetActive(false);
		}
		RefreshUI();
	}

	/// <summary>
	/// Mirrors MessageShowActiveSkillList for the passive tab, so the list then holds the
	/// non-active skills.
	/// </summary>
	private void MessageShowPassiveSkillList()
	{
		activeSkillListBtn.spriteName = "BtnTabADeactive";
		activeText.GetComponent<Renderer>().material.color = UIColor.DeactiveTabText;
		passiveSkillListBtn.spriteName = "BtnTabAActive";
		passiveText.GetComponent<Renderer>().material.color = UIColor.Yellow;
		skillListType = GlobalData.SkilllListType.Passive;
		if ((bool)newActiveSkillIcon)
		{
			newActiveSkillIcon.SetActive(false);
		}
		RefreshUI();
	}

	public void HeroChange()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("hero change");
		}
		// ChangeCharacter must be a direct child of this object's parent, and it is shown before
		// CloseButton runs with the ChangeCharacter UI type.
		GameObject gameObject = base.transform.parent.FindChild("ChangeCharacter").gameObject;
		gameObject.SetActive(true);
		MenuBtnUI.CloseButton(MenuMainCastle.UIType.ChangeCharacter);
	}
}
