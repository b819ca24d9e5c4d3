/*
 * Runs the guardian book menu. Init locates scene objects, fits a scrolling viewport to the base
 * tab, loads chapter names into the five tab labels and opens the first tab. Each tab handler
 * highlights its tab, stops any list build in progress, destroys the old boxes and restarts
 * ShowGuardianBookList. That coroutine groups the chapter's monsters by line and stacks one
 * GuardianBookBox per line. MessageClose, registered as the UI closer in OnEnable, clears the
 * shared lists and unloads bundles; IconClickEvent only hides the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewGuardianBook : GHSingleton<NewGuardianBook, NewGuardianBookAttribute>
{
	/// <summary>
	/// Values 0 to 4 correspond to chapter numbers 1 to 5 in the global chapter data; TabSelect
	/// ignores LastIndex.
	/// </summary>
	public enum Category
	{
		Adventurers,
		Aggressor,
		Bellysubcontinent,
		UnderworldCrackPoint,
		Guitar,
		LastIndex
	}

	private Transform GuardianBaseTab;

	private GameObject tabAdventurers;

	private GameObject tabAggressor;

	private GameObject tabBellysubcontinent;

	private GameObject tabUnderworldCrackPoint;

	private GameObject tabGuitar;

	private Transform menuMainItemListUI;

	private Transform menuContentsUI;

	private Transform itemListParent;

	private Transform m_CameraCollider;

	private GuardianBookBox m_ItemBox;

	private UIDraggableCamera uIDraggableCamera;

	private UIViewport uIViewport;

	private UIAnchor m_ItemBoxUIAnchor;

	private Transform m_Top_Dot;

	private Transform m_Bottom_Dot;

	private Transform topLeft;

	private Transform bottomRight;

	private Transform cameraInitPosTr;

	private UILabel m_MainTap1;

	private UILabel m_MainTap2;

	private UILabel m_MainTap3;

	private UILabel m_MainTap4;

	private UILabel m_MainTap5;

	/// <summary>
	/// Maps each line number to an inner map of index to monster ID for the current category. The
	/// sorted inner map keeps a line's monsters ordered by index.
	/// </summary>
	private Dictionary<int, SortedDictionary<int, int>> m_GuardianLists;

	/// <summary>
	/// Holds the box objects built for the current tab; they are destroyed on tab change or close.
	/// </summary>
	private BetterList<GameObject> itemBoxs;

	/// <summary>
	/// Indexed first by chapter minus 1, then by line, holding a name key and description pair.
	/// ReadTapLabel fills it and ClearCategoryNames empties it.
	/// </summary>
	private Dictionary<int, KeyValuePair<string, string>>[] m_CategoryName;

	private bool IsSettingPrefab;

	private void OnEnable()
	{
		MenuBtnTopUI.instance.gameObject.SetActive(true);
		MenuBtnTopUI.instance.Set_MenuTitle("가디언 도감");
		// Registers MessageClose as the close action, keyed by instance ID so OnDisable and
		// IconClickEvent can remove it.
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(base.gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = base.transform;
		GHGlobal.PushUiCloserStack(uiCloser);
		if (itemListParent != null)
		{
			itemListParent.gameObject.SetActive(true);
		}
	}

	private void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
	}

	/// <summary>
	/// Hides the menu without MessageClose's cleanup, so the category names and new-monster alarms
	/// remain. OnEnable reactivates the list parent later.
	/// </summary>
	public void IconClickEvent()
	{
		GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
		MenuBtnTopUI.instance.gameObject.SetActive(false);
		if ((bool)itemListParent)
		{
			itemListParent.gameObject.SetActive(false);
		}
		base.gameObject.SetActive(false);
	}

	public void MessageClose()
	{
		// Clears the new-monster alarms and then saves, which persists the emptied list.
		GHGlobal.instance.newMonsterAlarm.Clear();
		GHGlobal.instance.newMonsterAlarm.Save();
		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.MainMenu);
		MenuBtnUI.SetButton(MenuMainCastle.UIType.GuardianMenu, false);
		DestroyItemBox();
		// Emptying the names makes the next ReadTapLabel reload them from global data.
		ClearCategoryNames();
		if (itemBoxs != null)
		{
			itemBoxs.Release();
		}
		if ((bool)m_Top_Dot)
		{
			m_Top_Dot.gameObject.SetActive(false);
		}
		if ((bool)m_Bottom_Dot)
		{
			m_Bottom_Dot.gameObject.SetActive(false);
		}
		if ((bool)m_CameraCollider)
		{
			m_CameraCollider.gameObject.SetActive(false);
		}
		// Stops a list build still in progress before the bundles are unloaded.
		StopAllCoroutines();
		BundleManager.UnLoadBundles();
		Resources.UnloadUnusedAssets();
		base.gameObject.SetActive(false);
	}

	private void SettingPrefabs()
	{
		GuardianBaseTab = base.transform.Find("UI/GuardianBaseTab");
		tabAdventurers = base.transform.Find("UI/TabAdventurers/BackGround").gameObject;
		tabAggressor = base.transform.Find("UI/TabAggressor/BackGround").gameObject;
		tabBellysubcontinent = base.transform.Find("UI/TabBellysubcontinent/BackGround").gameObject;
		tabUnderworldCrackPoint = base.transform.Find("UI/TabUnderworldCrackPoint/BackGround").gameObject;
		tabGuitar = base.transform.Find("UI/TabGuitar/BackGround").gameObject;
		m_MainTap1 = base.transform.FindChild("UI/Labels/ScaleAdventurers/lblAdventurers").GetComponent<UILabel>();
		m_MainTap2 = base.transform.FindChild("UI/Labels/ScaleAggressor/lblAggressor").GetComponent<UILabel>();
		m_MainTap3 = base.transform.FindChild("UI/Labels/ScaleBellysubcontinent/lblBellysubcontinent").GetComponent<UILabel>();
		m_MainTap4 = base.transform.FindChild("UI/Labels/ScaleUnderworldCrackPoint/lblUnderworldCrackPoint").GetComponent<UILabel>();
		m_MainTap5 = base.transform.FindChild("UI/Labels/ScaleGuitar/lblGuitar").GetComponent<UILabel>();
	}

	public void Init()
	{
		// Prefab children are found once. The scene lookups below are cached in their fields and
		// repeated only while those fields are null.
		if (!IsSettingPrefab)
		{
			SettingPrefabs();
			IsSettingPrefab = true;
		}
		if (menuMainItemListUI == null)
		{
			menuMainItemListUI = GameObject.Find("MenuMainItemListUI").transform;
			m_CameraCollider = menuMainItemListUI.Find("AnchorCenter/Panel/GuardianBookBoxList/UIDragCollider");
			m_ItemBox = menuMainItemListUI.Find("AnchorCenter/Panel/GuardianBookBox").GetComponent<GuardianBookBox>();
			m_ItemBoxUIAnchor = menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();
			uIDraggableCamera = menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
			uIViewport = menuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
		}
		if (menuContentsUI == null)
		{
			menuContentsUI = GameObject.Find("MenuContentsUI").transform;
			topLeft = menuContentsUI.Find("Camera/GuardianBookBoxArea/TopLeft").transform;
			bottomRight = menuContentsUI.Find("Camera/GuardianBookBoxArea/BottomRight").transform;
			cameraInitPosTr = menuContentsUI.Find("Camera/GuardianBookBoxArea/CameraInitPos").transform;
		}
		if (itemListParent == null)
		{
			itemListParent = menuMainItemListUI.Find("AnchorCenter/Panel/GuardianBookBoxList").transform;
			m_Top_Dot = itemListParent.Find("Top_Dot");
			m_Bottom_Dot = itemListParent.Find("Bottom_Dot");
		}
		itemListParent.gameObject.SetActive(true);
		if (m_GuardianLists == null)
		{
			m_GuardianLists = new Dictionary<int, SortedDictionary<int, int>>();
		}
		if (m_CategoryName == null)
		{
			m_CategoryName = new Dictionary<int, KeyValuePair<string, string>>[5];
		}
		for (int i = 0; i < m_CategoryName.Length; i++)
		{
			if (m_CategoryName[i] == null)
			{
				m_CategoryName[i] = new Dictionary<int, KeyValuePair<string, string>>();
			}
		}
		if (itemBoxs == null)
		{
			itemBoxs = new BetterList<GameObject>();
		}
		// Fits the viewport to the base tab: corners are offset by half the tab's world scale, the
		// right edge reaches 0.55 of it, and the bottom sits half the active height below its
		// parent. With the tab at x 0 and scale x 2, the left edge is -1 and the right edge is
		// 1.1.
		int activeHeight = menuContentsUI.GetComponent<UIRoot>().activeHeight;
		float topLeftX = GuardianBaseTab.position.x - GuardianBaseTab.lossyScale.x * 0.5f;
		float topLeftY = GuardianBaseTab.position.y - GuardianBaseTab.lossyScale.y * 0.5f;
		topLeft.position = new Vector3(topLeftX, topLeftY, 0f);
		float rightX = GuardianBaseTab.position.x + GuardianBaseTab.lossyScale.x * 0.55f;
		bottomRight.localPosition = new Vector3(0f, (float)(-activeHeight) * 0.5f, 0f);
		bottomRight.position = new Vector3(rightX, bottomRight.position.y, 0f);
		cameraInitPosTr.position = new Vector3(0f, (0f - GuardianBaseTab.lossyScale.y) * 0.2f, 0f);
		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;
		uIViewport.sourceCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", base.transform).GetComponent<Camera>();
		// The box list starts at the viewport's top-left corner.
		itemListParent.transform.position = uIViewport.topLeft.position;
		m_CameraCollider.gameObject.SetActive(true);
		m_Top_Dot.gameObject.SetActive(true);
		m_Bottom_Dot.gameObject.SetActive(true);
		// Labels are loaded before the first tab opens, because building a list reads
		// m_CategoryName.
		ReadTapLabel();
		MessageTabAdventurers();
	}

	private void TabClear()
	{
		tabAdventurers.SetActive(false);
		tabAggressor.SetActive(false);
		tabBellysubcontinent.SetActive(false);
		tabUnderworldCrackPoint.SetActive(false);
		tabGuitar.SetActive(false);
	}

	private void TabSelect(Category _SelectTap)
	{
		switch (_SelectTap)
		{
		case Category.Adventurers:
			tabAdventurers.SetActive(true);
			break;
		case Category.Aggressor:
			tabAggressor.SetActive(true);
			break;
		case Category.Bellysubcontinent:
			tabBellysubcontinent.SetActive(true);
			break;
		case Category.UnderworldCrackPoint:
			tabUnderworldCrackPoint.SetActive(true);
			break;
		case Category.Guitar:
			tabGuitar.SetActive(true);
			break;
		}
	}

	private void MessageTabAdventurers()
	{
		TabClear();
		TabSelect(Category.Adventurers);
		// StopCoroutine with a string only stops coroutines started by name, which is why the list
		// is also started with a string.
		StopCoroutine("ShowGuardianBookList");
		// Clearing m_GuardianLists here keeps the previous category's lines out of the new list.
		DestroyItemBox();
		StartCoroutine("ShowGuardianBookList", Category.Adventurers);
	}

	private void MessageTabAggressor()
	{
		TabClear();
		TabSelect(Category.Aggressor);
		StopCoroutine("ShowGuardianBookList");
		DestroyItemBox();
		StartCoroutine("ShowGuardianBookList", Category.Aggressor);
	}

	private void MessageTabBellysubcontinent()
	{
		TabClear();
		TabSelect(Category.Bellysubcontinent);
		StopCoroutine("ShowGuardianBookList");
		DestroyItemBox();
		StartCoroutine("ShowGuardianBookList", Category.Bellysubcontinent);
	}

	private void MessageTabUnderworldCrackPoint()
	{
		TabClear();
		TabSelect(Category.UnderworldCrackPoint);
		StopCoroutine("ShowGuardianBookList");
		DestroyItemBox();
		StartCoroutine("ShowGuardianBookList", Category.UnderworldCrackPoint);
	}

	private void MessageTabGuitar()
	{
		TabClear();
		TabSelect(Category.Guitar);
		StopCoroutine("ShowGuardianBookList");
		DestroyItemBox();
		StartCoroutine("ShowGuardianBookList", Category.Guitar);
	}

	private IEnumerator ShowGuardianBookList(Category selectCategory)
	{
		// Resets the scroll position to the start; a zero x scale keeps dragging vertical.
		uIDraggableCamera.transform.position = cameraInitPosTr.position;
		uIDraggableCamera.scale = new Vector2(0f, 1f);
		GlobalData.ChapterMonster[] chapterMonsters = GlobalData.instance.chapterMonsters;
		foreach (GlobalData.ChapterMonster chapterMonster in chapterMonsters)
		{
			// Chapters are numbered from 1 in the global data, so chapter 1 maps to Adventurers
			// (0).
			int nChapter = chapterMonster.Chapter - 1;
			if ((int)selectCategory == nChapter)
			{
				int nLine = chapterMonster.Line;
				int nIndex = chapterMonster.Index;
				int nGuardianID = chapterMonster.MonsterID;
				if (!m_GuardianLists.ContainsKey(nLine))
				{
					m_GuardianLists[nLine] = new SortedDictionary<int, int>();
				}
				m_GuardianLists[nLine][nIndex] = nGuardianID;
			}
		}
		int nLoopCount = m_GuardianLists.Count;
		float allYSize = 0f;
		for (int i = 0; i < nLoopCount; i++)
		{
			if (!m_GuardianLists.ContainsKey(i))
			{
				nLoopCount++;
				continue;
			}
			float ySize = 0f;
			GameObject boxObject = (GameObject)TG.Instantiate(m_ItemBox.gameObject);
			GuardianBookBox itemBox = boxObject.GetComponent<GuardianBookBox>();
			int nChapter = (int)selectCategory;
			// Init returns the box height, which sets the next box's offset. The line's title pair
			// comes from m_CategoryName for this chapter and line.
			ySize = itemBox.Init(m_GuardianLists[i], m_CategoryName[nChapter][i]);
			boxObject.transform.parent = itemListParent;
			boxObject.transform.localPosition = new Vector3(3f, 0f - allYSize, 0f);
			boxObject.transform.localScale = Vector3.one;
			itemBoxs.Add(boxObject);
			// Boxes stack downward with a 100-unit gap. Heights 200 and 300 place the boxes at y 0
			// and -300, and allYSize ends at 700.
			allYSize += ySize + 100f;
			// Builds one box per frame.
			yield return null;
		}
		UIRoot MainItemRoot = menuMainItemListUI.GetComponent<UIRoot>();
		// Scales the drag collider to the stacked height and puts the bottom marker 30 below the
		// list; with allYSize 700 the marker sits at -730.
		m_CameraCollider.localScale = new Vector3((float)MainItemRoot.manualHeight, 0f - allYSize, 0f);
		m_Bottom_Dot.localPosition = new Vector3(0f, 0f - allYSize - 30f, 0f);
	}

	private void ReadTapLabel()
	{
		// Names load from global data only when some chapter has none, as on first use or after
		// ClearCategoryNames.
		bool allChaptersNamed = true;
		for (int i = 0; i < m_CategoryName.Length; i++)
		{
			if (m_CategoryName[i].Count == 0)
			{
				allChaptersNamed = false;
				break;
			}
		}
		if (!allChaptersNamed)
		{
			GlobalData.ChapterDescription[] chapterDescriptions = GlobalData.instance.chapterDescriptions;
			foreach (GlobalData.ChapterDescription chapterDescription in chapterDescriptions)
			{
				m_CategoryName[chapterDescription.Chapter - 1].Add(chapterDescription.Line, new KeyValuePair<string, string>(chapterDescription.Name, chapterDescription.Description));
			}
		}
		m_MainTap1.text = GetLoc.Get(m_CategoryName[0][0].Key);
		m_MainTap2.text = GetLoc.Get(m_CategoryName[1][0].Key);
		m_MainTap3.text = GetLoc.Get(m_CategoryName[2][0].Key);
		m_MainTap4.text = GetLoc.Get(m_CategoryName[3][0].Key);
		m_MainTap5.text = GetLoc.Get(m_CategoryName[4][0].Key);
	}

	/// <summary>
	/// Destroys the box objects and empties the grouped monsters, but keeps the category names.
	/// </summary>
	private void DestroyItemBox()
	{
		if (itemBoxs != null)
		{
			foreach (GameObject itemBox in itemBoxs)
			{
				Object.Destroy(itemBox);
			}
			itemBoxs.Clear();
		}
		if (m_GuardianLists != null)
		{
			m_GuardianLists.Clear();
		}
	}

	private void ClearCategoryNames()
	{
		if (m_CategoryName != null)
		{
			for (int i = 0; i < m_CategoryName.Length; i++)
			{
				if (m_CategoryName[i] != null)
				{
					m_CategoryName[i].Clear();
				}
			}
		}
	}
}
