/*
 * Runs a guild-war deck picker in either attacker or defender mode. It lists the player's
 * guardians in a scrolling grid, lets up to five be picked into slots, and keeps a running cost
 * against a level-based limit. Init resolves scene objects and the camera, then CreateGuardianList
 * filters guardians. In attacker mode it first waits for the server's camp-guardian reply. Then
 * CreateGuardianBox lays out the grid and InitGuardianList re-clicks the saved deck.
 * selectedGuardianList, shared by the add, delete, save and send methods, holds the picks;
 * confirming either saves the attacker deck and starts an attack or sends the defender deck to the
 * server.
 */
using UnityEngine;
using static Definition;
using static Server.MsgStruct;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class GuildWarDefender : MonoBehaviour
{
	/// <summary>
	/// Chooses which static slot an object registers in and which branch the filter, restore and
	/// confirm logic takes.
	/// </summary>
	public enum GuildWarDefenderUIType
	{
		Attacker, Defender
	}

	/// <summary>
	/// One registered object per mode; instance returns whichever matches the last mode passed to
	/// InitInstance on any object.
	/// </summary>
	public static GuildWarDefender attackerInstance;
	public static GuildWarDefender defenderInstance;
	public static GuildWarDefenderUIType uiType;
	/// <summary>
	/// Resolves through the static uiType rather than this object, so with both modes registered
	/// the result flips whenever InitInstance is called with the other mode.
	/// </summary>
	public static GuildWarDefender instance
	{
		get 
		{
			if(uiType == GuildWarDefenderUIType.Attacker)
			{
				return attackerInstance;
			}
			else
			{
				return defenderInstance;
			}
		}
	}

	/// <summary>
	/// Sets the shared mode before registering; every uiType branch in this class, on any object,
	/// follows the most recent call.
	/// </summary>
	public void InitInstance(GuildWarDefenderUIType _uiType)
	{
		uiType = _uiType;
		
		switch(_uiType)
		{
			case GuildWarDefenderUIType.Attacker:
			attackerInstance = this;
			break;
			case GuildWarDefenderUIType.Defender:
			defenderInstance = this;
			break;
		}
	}

	Transform menuMainItemListUI;
	Vector3 btnConfirmPos;
	GameObject m_ItemBox;
	Transform m_ItemListParent;
	Transform menuContentsUI2;
	UIDraggableCamera m_uiDraggableCamera;
	UIViewport m_uiViewport;
	UIAnchor m_ItemBoxUIAnchor;
	Transform m_CameraInitPosTr;
	Transform m_TopLeft;
	Transform m_BottomRight;
	Transform m_TopListDot;
	Transform m_BotListDot;
	private static MyGuardianList.SortType currentSortType = MyGuardianList.SortType.Level;
	/// <summary>
	/// Five pick slots paired index by index with checkMark; AddGuardianInfo fills selectedBox[i]
	/// and checkMark[i] together, and DeleteGuardianSelectedList finds the slot through that
	/// pairing.
	/// </summary>
	GuildWarDefensiveTacticsListBox[] selectedBox = new GuildWarDefensiveTacticsListBox[5];
	GameObject[] checkMark = new GameObject[5];
	public BetterList<GuildWarDefensiveTacticsListBox> guardianChangeBoxs = new BetterList<GuildWarDefensiveTacticsListBox>();
	/// <summary>
	/// Maps each picked guardian to the check-mark object placed over its grid box; its key
	/// enumeration order becomes the deployIndex order when the deck is saved or sent.
	/// </summary>
	private Dictionary<Client.GuardianInfo, GameObject> selectedGuardianList = new Dictionary<Client.GuardianInfo, GameObject>();
	/// <summary>
	/// Guardians shown in the grid, in display order; rebuilt by CreateGuardianList and reordered
	/// in place by SortList.
	/// </summary>
	public List<Client.GuardianInfo> sortedGuardianList = new List<Client.GuardianInfo>();
	GameObject isDeployed;
	GameObject isUsedMark;
	GameObject banMark;
	public BetterList<GameObject> banMarkList = new BetterList<GameObject>();
	/// <summary>
	/// Running total of NeedPopulation over the picks; MessageConfirm refuses while it is above
	/// maxCost.
	/// </summary>
	int sumCost = 0;
	int maxCost = 0;
	UILabel costLabel;
	UILabel explanationLabel;
	TextMesh m_AlignText;
	bool isSettingPrefab = false;
	/// <summary>
	/// Set from the server reply in GetMercenaryInfoFromServer and handed to MercenaryInit for the
	/// mercenary's box.
	/// </summary>
	GUILDWAR_GUARDIAN rentGuardian;
	GameObject m_effectPrefab;
	/// <summary>
	/// Suffix for ban-mark object names; incremented per mark created and decremented per mark
	/// destroyed, so it returns to zero after DestroyItemBox.
	/// </summary>
	int banMarkCount = 0;
	
	/// <summary>
	/// Disabling drops the grid and the picks, so the next opening starts from Init with an empty
	/// selection.
	/// </summary>
	void OnDisable()
	{
		DestroyItemBox();
		selectedGuardianList.Clear();
	}

	/// <summary>
	/// Only the current mode's slot is cleared, and only when it points at this object.
	/// </summary>
	void OnDestroy()
	{
		if(instance == this)
		{
			if(uiType == GuildWarDefenderUIType.Attacker)
			{
				attackerInstance = null;
			}
			else
			{
				defenderInstance = null;
			}
		}
	}

	/// <summary>
	/// Resolves every scene object the screen uses by fixed hierarchy path under two roots found by
	/// name, plus this object's own children. A missing path makes the chained .transform,
	/// .gameObject or GetComponent access throw.
	/// </summary>
	void SettingPrefab()
	{
		if(isSettingPrefab == false)
		{
			menuMainItemListUI = GameObject.Find("MenuMainItemListUI2").transform;
			m_ItemListParent = menuMainItemListUI.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItemList");
			m_ItemBox = menuMainItemListUI.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItem2").gameObject;
			m_TopListDot = menuMainItemListUI.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItemList/TopDot");
			m_BotListDot = menuMainItemListUI.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarDefensiveTacticsItemList/BotDot");
			m_uiDraggableCamera = menuMainItemListUI.Find("Camera").GetComponent<UIDraggableCamera>();
			m_uiViewport = menuMainItemListUI.Find("Camera").GetComponent<UIViewport>();
			m_ItemBoxUIAnchor = menuMainItemListUI.FindChild("AnchorCenter").GetComponent<UIAnchor>();

			menuContentsUI2 = GameObject.Find("MenuContentsUI2").transform;
			m_TopLeft = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/TopLeft");
			m_BottomRight = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/BottomRight").transform;
			m_CameraInitPosTr = menuContentsUI2.FindChild("Camera/GuildWarDefensiveTacticsArea/CameraInitPos").transform;
			
			m_AlignText = transform.FindChild("BtnAlign/AlignText").GetComponent<TextMesh>();

			// Slot boxes and check marks share indices 0 to 4; AddGuardianInfo relies on that
			// pairing.
			selectedBox[0] = transform.FindChild("SelecetedGroup/SelectedGuardianIcon0").GetComponent<GuildWarDefensiveTacticsListBox>();
			selectedBox[1] = transform.FindChild("SelecetedGroup/SelectedGuardianIcon1").GetComponent<GuildWarDefensiveTacticsListBox>();
			selectedBox[2] = transform.FindChild("SelecetedGroup/SelectedGuardianIcon2").GetComponent<GuildWarDefensiveTacticsListBox>();
			selectedBox[3] = transform.FindChild("SelecetedGroup/SelectedGuardianIcon3").GetComponent<GuildWarDefensiveTacticsListBox>();
			selectedBox[4] = transform.FindChild("SelecetedGroup/SelectedGuardianIcon4").GetComponent<GuildWarDefensiveTacticsListBox>();

			checkMark[0] = m_ItemListParent.FindChild("Checkmark0").gameObject;
			checkMark[1] = m_ItemListParent.FindChild("Checkmark1").gameObject;
			checkMark[2] = m_ItemListParent.FindChild("Checkmark2").gameObject;
			checkMark[3] = m_ItemListParent.FindChild("Checkmark3").gameObject;
			checkMark[4] = m_ItemListParent.FindChild("Checkmark4").gameObject;
			isUsedMark = m_ItemListParent.FindChild("IsUsedMark").gameObject;
			isDeployed = m_ItemListParent.FindChild("IsDeployed").gameObject;

			banMark = m_ItemListParent.FindChild("BanMark").gameObject;
			
			costLabel = transform.FindChild("InfoGroup/LabelGroup/Cost").GetComponent<UILabel>();
			explanationLabel = transform.FindChild("InfoGroup/LabelGroup/_Explanation").GetComponent<UILabel>();
		}
	}

	/// <summary>
	/// Bounds the list viewport by the TopLeft and BottomRight markers, makes the nearest ancestor
	/// Camera drive both the viewport and the anchor, and returns the draggable camera to its start
	/// position. A scale of (0, 1) lets the list drag only vertically.
	/// </summary>
	void SetCamera()
	{
		m_uiViewport.topLeft = m_TopLeft;
		m_uiViewport.bottomRight = m_BottomRight;
		m_uiViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		m_uiDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
		m_uiDraggableCamera.scale = new Vector2(0f, 1f);
		m_uiDraggableCamera.Press(true);
	}

	/// <summary>
	/// Must run after InitInstance, because this method and CreateGuardianList both branch on the
	/// static uiType. maxCost is read from the cost table row for the user's MaxLevel.
	/// </summary>
	public void Init()
	{
		GuildWarManager.instance.tacticsMode = GuildWarManager.GuildWarTacticsMode.Defender;

		SettingPrefab();
		SetCamera();

		maxCost = GlobalData.instance.costAttributeMap[GHGlobal.instance.userInfo.MaxLevel].LeagueCost;
		sumCost = 0;

		GHGlobal.myGuardianListType = GHGlobal.MyGuardianListType.GuildWar;
		
		#region 리스트 Set 표시
		m_TopListDot.gameObject.SetActive(true);
		m_BotListDot.gameObject.SetActive(true);

		// In attacker mode the grid is built later inside a server callback, so the lines below
		// run before any box exists.
		CreateGuardianList();
		#endregion

		m_AlignText.text = GetLoc.Get("_정렬");
		// Shows 0 / maxCost until InitGuardianList re-selects the saved deck and rewrites the
		// label.
		costLabel.text = string.Format("{0} / {1}", sumCost, maxCost);

		if (uiType == GuildWarDefenderUIType.Attacker)
		{
			explanationLabel.text = GetLoc.Get("_GuildWarAttacker_Explanation");
			// Only attacker mode also activates the parent object.
			transform.parent.gameObject.SetActive(true);
		}
		else
		{
			explanationLabel.text = GetLoc.Get("_GuildWarDefender_Explanation");
		}

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Restores the saved deck onto the freshly built grid. Attacker mode reads the manager's
	/// attacker data and defender mode reads this user's entry in myGuildWarDefenderInfoMap. With
	/// nothing saved it returns with cost zero and the selection untouched. Otherwise it collects
	/// each grid box whose itemUID matches a saved eid, skipping slot boxes and empty boxes and
	/// adding each box once. It then clicks them in grid order rather than in saved deploy order.
	/// </summary>
	void InitGuardianList()
	{
		List<GUILDWAR_GUARDIAN> guildwarInfoList = new List<GUILDWAR_GUARDIAN>();

		switch(uiType)
		{
			case GuildWarDefenderUIType.Attacker:
				// Called before _OurGuardianInfos is read so its count reflects the stored
				// attacker data.
				GuildWarManager.instance.GetGuildWarAttackerGuardianData();
				
				if(GuildWarManager.instance._OurGuardianInfos.Count > 0)
				{
					guildwarInfoList = GuildWarManager.instance._OurGuardianInfos;
				}
				else
				{
					sumCost = 0;
					return;
				}
				break;

			case GuildWarDefenderUIType.Defender:
				
				if(GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(GHGlobal.instance.userInfo.userUID))
				{
					guildwarInfoList = GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GHGlobal.instance.userInfo.userUID];
				}
				else
				{
					sumCost = 0;
					return;
				}
				break;
		}

		// Cleared first so the clicks below rebuild the selection and sumCost from zero.
		selectedGuardianList.Clear();
		sumCost = 0;

		List<GuildWarDefensiveTacticsListBox> retBoxList = new List<GuildWarDefensiveTacticsListBox>();
		if (guardianChangeBoxs != null && guildwarInfoList.Count > 0)
		{
			foreach(GuildWarDefensiveTacticsListBox box in guardianChangeBoxs)
			{
				if (box.GetIsBottomBox())
				{
					continue;
				}

				if (box.guardianInfo == null || box.guardianInfo.itemUID == 0)
				{
					continue;
				}

				for (int i = 0; i < guildwarInfoList.Count; ++i)
				{
					if (guildwarInfoList[i].eid == box.guardianInfo.itemUID && !retBoxList.Contains(box))
					{
						retBoxList.Add(box);
					}
				}
			}
		}

		foreach(GuildWarDefensiveTacticsListBox box in retBoxList)
		{
			box.ClickEvent(true);
		}

		WriteCostLabel();
	}

	/// <summary>
	/// Re-applies the current picks to a rebuilt grid after sorting. For each pick it takes the
	/// first non-slot box with the same itemUID, then clears the selection and clicks those boxes
	/// again. A pick with no matching box is dropped from the selection.
	/// </summary>
	void InitSaveGuardianList()
	{
		sumCost = 0;
		List<GuildWarDefensiveTacticsListBox> ret = new List<GuildWarDefensiveTacticsListBox>(guardianChangeBoxs.size);
		foreach (Client.GuardianInfo currKey in selectedGuardianList.Keys)
		{
			foreach(GuildWarDefensiveTacticsListBox box in guardianChangeBoxs)
			{
				if (box.GetIsBottomBox())
				{
					continue;
				}

				if (box.guardianInfo == null || box.guardianInfo.itemUID == 0)
				{
					continue;
				}

				if (currKey.itemUID == box.guardianInfo.itemUID)
				{
					ret.Add(box);
					break;
				}
			}
		}

		// Cleared only after matching, because the loop above enumerates these keys.
		selectedGuardianList.Clear();

		foreach(GuildWarDefensiveTacticsListBox box in ret)
		{
			box.ClickEvent(true);
		}

		WriteCostLabel();
	}
	

	/// <summary>
	/// Fills sortedGuardianList from every owned guardian. In attacker mode it leaves out the
	/// guardian whose itemUID equals myGuildWarMercenary and any guardian in this user's defender
	/// deck, so those cannot be picked for attack. Attacker mode then waits for the server before
	/// building the grid; defender mode builds it at once.
	/// </summary>
	void CreateGuardianList()
	{
		sortedGuardianList.Clear();
		foreach (Client.GuardianInfo info in GHGlobal.instance.guardianInfoMap.Values)
		{
			bool isAdd = true;

			if (uiType == GuildWarDefenderUIType.Attacker)
			{
				if (info.itemUID == GHGlobal.instance.userInfo.myGuildWarMercenary)
				{
					isAdd = false;
				}

				if(GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(GHGlobal.instance.userInfo.userUID))
				{
					for(int i = 0; i < GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GHGlobal.instance.userInfo.userUID].Count;++i)
					{
						if(GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GHGlobal.instance.userInfo.userUID][i].eid == info.itemUID)
						{
							isAdd = false;
						}
					}
				}
			}

			if (isAdd) sortedGuardianList.Add(info);
		}

		if (uiType == GuildWarDefenderUIType.Attacker)
		{
			GetMercenaryInfoFromServer();
		}
		else
		{
			CreateGuardianBox();
		}
	}

	/// <summary>
	/// Requests the guild's camp guardians and, in the reply, looks for the one whose eid equals
	/// this member's eidUseCampGuardian. Its stats and runes are copied into
	/// selectedGuildWarMercenary, which is appended to the list. The grid is built afterwards
	/// whether or not a match was found.
	/// </summary>
	void GetMercenaryInfoFromServer()
	{
		ServerMessage.instance.GuildWarSetCampGuardian (GuildManager.instance.UserGuildInfo.eidGuild, 0, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN,
			delegate(byte[] datas)
			{
				SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN recvData = new SMESSAGE_RESULT_GUILDWAR_GET_CAMP_GUARDIAN(datas);

				foreach (GUILDWAR_GUARDIAN info in recvData.m_GuildWarCampList.Values)
				{
					if (info.eid == GHSingleton<GuildWarInfo, GuildWarInfoAttribute>.instance.myGuildMemberInfo.eidUseCampGuardian)
					{
						rentGuardian = info;

						GHGlobal.instance.userInfo.selectedGuildWarMercenaryUserID = info.eidUser;
						GHGlobal.instance.userInfo.selectedGuildWarMercenary.guardianID = info.cid;
						GHGlobal.instance.userInfo.selectedGuildWarMercenary.lev = (ObscuredInt)info.nLev;
						GHGlobal.instance.userInfo.selectedGuildWarMercenary.skillLev = info.nSkillLev;
						GHGlobal.instance.userInfo.selectedGuildWarMercenary.awakeLev = info.nAwakeLev;

						GHGlobal.instance.userInfo.selectedGuildWarMercenary.RuneCid1 = info.nEquipRuneID1;
						GHGlobal.instance.userInfo.selectedGuildWarMercenary.RuneLevel1 = info.nEquipRuneLev1;

						GHGlobal.instance.userInfo.selectedGuildWarMercenary.RuneCid2 = info.nEquipRuneID2;
						GHGlobal.instance.userInfo.selectedGuildWarMercenary.RuneLevel2 = info.nEquipRuneLev2;

						GHGlobal.instance.userInfo.selectedGuildWarMercenary.RuneCid3 = info.nEquipRuneID3;
						GHGlobal.instance.userInfo.selectedGuildWarMercenary.RuneLevel3 = info.nEquipRuneLev3;

						GHGlobal.instance.userInfo.selectedGuildWarMercenary.RuneCid4 = info.nEquipRuneID4;
						GHGlobal.instance.userInfo.selectedGuildWarMercenary.RuneLevel4 = info.nEquipRuneLev4;

						GHGlobal.instance.userInfo.selectedGuildWarMercenary.itemUID = info.eid;

						// Without a collect-rate entry monsterAttribute keeps its earlier value,
						// which CreateGuardianBox reads for MonsterKind.
						if (GlobalData.instance.guardianCollectRateAttributeMap.ContainsKey(GHGlobal.instance.userInfo.selectedGuildWarMercenary.guardianID))
						{
							GHGlobal.instance.userInfo.selectedGuildWarMercenary.monsterAttribute = GlobalData.instance.monsterAttributeMap[GlobalData.instance.guardianCollectRateAttributeMap[GHGlobal.instance.userInfo.selectedGuildWarMercenary.guardianID].GuardianBaseID];
						}

						// Appended after the owned guardians, so the mercenary shows last until a
						// sort moves it.
						sortedGuardianList.Add(GHGlobal.instance.userInfo.selectedGuildWarMercenary);
						break;
					}
				}

				CreateGuardianBox();
			});
	}
	
	/// <summary>
	/// Sorts the visible list in place with the matching comparer and shows the sort name on the
	/// align button. It then rebuilds the grid while keeping the current picks. An unknown sort
	/// type keeps the order but still rebuilds.
	/// </summary>
	public void SortList(MyGuardianList.SortType _sortType)
	{
		MyGuardianList.Level_Comparer level_sort;
		MyGuardianList.Attack_Comparer attack_sort;
		MyGuardianList.Hp_Comparer hp_sort;
		MyGuardianList.Name_Comparer name_sort;
		MyGuardianList.Grade_Comparer grade_sort;
		MyGuardianList.Date_Comparer date_sort;
		MyGuardianList.Like_Comparer like_sort;
		MyGuardianList.Element_Comparer element_sort;
		
		switch (_sortType)
		{
			case MyGuardianList.SortType.Level:
				level_sort = new MyGuardianList.Level_Comparer();
				sortedGuardianList.Sort(level_sort);
				m_AlignText.text = GetLoc.Get("레벨");
				break;
				
			case MyGuardianList.SortType.Attack:
				attack_sort = new MyGuardianList.Attack_Comparer();
				sortedGuardianList.Sort(attack_sort);
				m_AlignText.text = GetLoc.Get("공격력");
				break;
				
			case MyGuardianList.SortType.Hp:
				hp_sort = new MyGuardianList.Hp_Comparer();
				sortedGuardianList.Sort(hp_sort);
				m_AlignText.text = GetLoc.Get("체력");
				break;
				
			case MyGuardianList.SortType.Name:
				name_sort = new MyGuardianList.Name_Comparer();
				sortedGuardianList.Sort(name_sort);
				m_AlignText.text = GetLoc.Get("정렬_종류");
				break;
				
			case MyGuardianList.SortType.Grade:
				grade_sort = new MyGuardianList.Grade_Comparer();
				sortedGuardianList.Sort(grade_sort);
				m_AlignText.text = GetLoc.Get("등급");
				break;
				
			case MyGuardianList.SortType.Date:
				date_sort = new MyGuardianList.Date_Comparer();
				sortedGuardianList.Sort(date_sort);
				m_AlignText.text = GetLoc.Get("_입수");
				break;
				
			case MyGuardianList.SortType.Like:
				like_sort = new MyGuardianList.Like_Comparer();
				sortedGuardianList.Sort(like_sort);
				m_AlignText.text = GetLoc.Get("_좋아요");
				break;
				
			case MyGuardianList.SortType.Element:
				element_sort = new MyGuardianList.Element_Comparer();
				sortedGuardianList.Sort(element_sort);
				m_AlignText.text = GetLoc.Get("_Attribute");
				break;
				
			default:
				m_AlignText.text = GetLoc.Get("_정렬");
				break;
		}
		
		RefreshGuardianBox();
	}
	
	/// <summary>
	/// Order matters: old boxes are removed from guardianChangeBoxs before new ones are added.
	/// Passing true skips InitGuardianList, so the saved deck does not replace the player's current
	/// picks; InitSaveGuardianList then re-selects those picks on the new boxes.
	/// </summary>
	void RefreshGuardianBox()
	{
		SetCamera();
		DestroyItemBox();
		CreateGuardianBox(true);
		InitSaveGuardianList();
	}

	/// <summary>
	/// Each call spawns a new effect under the given slot at local z -5 and moves it to that slot's
	/// layer; the field holds only the latest one.
	/// </summary>
	void ShowSelectEffect(Transform _parentTransform)
	{
		m_effectPrefab = (GameObject)BundleManager.InstantiateObject("selectEffect2");
		m_effectPrefab.layer = gameObject.layer;
		m_effectPrefab.transform.parent = _parentTransform;
		m_effectPrefab.transform.localPosition = new Vector3(0,0,-5);
		
		NGUITools.SetLayer(m_effectPrefab, _parentTransform.gameObject.layer);
	}

	/// <summary>
	/// Lays the visible guardians out 9 per row in 96-unit cells, skipping Enchant and Evolution
	/// kinds without leaving gaps. For example, the twelfth placed box (count 11) lands in column
	/// 2, row 1, at (192, -96). TopListDot sits at the origin and BotListDot ends on the last
	/// placed box.
	/// </summary>
	void CreateGuardianBox(bool _isReInit = false)
	{
		isDeployed.SetActive(false);
		isUsedMark.SetActive(false);

		int sortingCount = 0;
		int itemPosX = 0;
		int itemPosY = 0;
		
		int wallWidth = 96;
		int columnCount = 9;

		m_TopListDot.transform.localPosition = Vector3.zero;

		// Caps how many entries are examined: the max-own count, or when the list is larger, the
		// next multiple of 5 above its size (23 gives 25, 25 gives 30). Either way the cap is at
		// least the list size, so every entry is examined.
		if (sortedGuardianList.Count > GHGlobal.instance.userInfo.maxHaveGuardianCount)
		{
			sortingCount = (sortedGuardianList.Count / 5 + 1) * 5;
		}
		else
		{
			sortingCount = GHGlobal.instance.userInfo.maxHaveGuardianCount;
		}

		int count = 0;
		int removedCount = 0;

		for (int i = 0; i < sortedGuardianList.Count && i < sortingCount; i++)
		{
			Client.GuardianInfo tempInfo = sortedGuardianList[i];

			bool isCanEnter = true;

			switch (tempInfo.monsterAttribute.MonsterKind)
			{
				case MonsterType.Enchant:
					isCanEnter = false;
					break;

				case MonsterType.Evolution:
					isCanEnter = false;
					break;
			}
			
			if (isCanEnter == false)
			{
				++removedCount;
				continue;
			}

			GameObject guardianBox = TG.Instantiate(m_ItemBox) as GameObject;
			itemPosX = (count % columnCount);
			itemPosY = (count / columnCount);
			guardianBox.name = m_ItemBox.name + count;
			guardianBox.transform.parent = m_ItemListParent;
			guardianBox.transform.localPosition = new Vector3(wallWidth * itemPosX, -wallWidth * itemPosY );
			guardianBox.transform.localScale = Vector3.one;
			guardianBox.SetActive(true);

			m_BotListDot.transform.localPosition = new Vector3((wallWidth * itemPosX), (-wallWidth * itemPosY), 0);

			GuildWarDefensiveTacticsListBox listBox = guardianBox.GetComponent<GuildWarDefensiveTacticsListBox>();

			// The box matching selectedGuildWarMercenary gets the deployed and used markers moved
			// onto it and is built from the rented data.
			if (tempInfo.itemUID == GHGlobal.instance.userInfo.selectedGuildWarMercenary.itemUID)
			{
				isDeployed.SetActive(true);
				isUsedMark.SetActive(true);

				isDeployed.transform.position = guardianBox.transform.position;
				isUsedMark.transform.position = guardianBox.transform.position;

				listBox.MercenaryInit(tempInfo, false, false, GuildWarManager.GuildWarTacticsMode.Defender, rentGuardian);
			}
			else
			{
				listBox.Init(tempInfo, false, false, GuildWarManager.GuildWarTacticsMode.Defender);
			}

			guardianChangeBoxs.Add(listBox);

			// In attacker mode a guardian on the enemy's three-entry ban list is blocked. So is
			// one in a banned guardian's group with a different star grade. A blocked box has its
			// collider turned off so it cannot be clicked, and a ban mark is placed over it.
			if (uiType == GuildWarDefenderUIType.Attacker)
			{
				if (tempInfo.guardianID == GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben1_ID
				    || tempInfo.guardianID == GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben2_ID
				    || tempInfo.guardianID == GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben3_ID
				    || SameGuardianCheckForDeck(GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben1_ID, tempInfo.guardianID)
				    || SameGuardianCheckForDeck(GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben2_ID, tempInfo.guardianID)
				    || SameGuardianCheckForDeck(GuildWarManager.instance._enemyGuildWarMatchInfo.BenList.Ben3_ID, tempInfo.guardianID))
				{
					listBox.collider.enabled = false;
					AttachBanMark(listBox.transform.position);
				}
			}
			
			count++;
		}

		// The first build restores the saved deck; rebuilds after sorting pass true and restore
		// the current picks instead.
		if(_isReInit == false)
		{
			InitGuardianList();
		}
	}

	/// <summary>
	/// True only when _joinID is in _usedID's group and the two star grades differ; a same-grade
	/// group member returns false.
	/// </summary>
	bool SameGuardianCheckForDeck(int _usedID, int _joinID)
	{
		List<int> tempGroup = GlobalData.instance.guardianGroupMap[_usedID];

		if(tempGroup.Contains(_joinID))
		{
			GlobalData.GuardianAttribute usedAttribute = GlobalData.GetGuardianAttributeByGuardianID(_usedID);
			GlobalData.GuardianAttribute joinAttribute = GlobalData.GetGuardianAttributeByGuardianID(_joinID);

			if(usedAttribute.StarGrade == joinAttribute.StarGrade)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Copies the ban-mark template to the box's world position, then sets its local z to -5 and a
	/// fixed 75 by 75 scale.
	/// </summary>
	void AttachBanMark(Vector3 _pos)
	{
		GameObject banMarkBox = TG.Instantiate (banMark) as GameObject;
		banMarkBox.name = banMark.name + banMarkCount.ToString();
		banMarkBox.transform.parent = m_ItemListParent;
		banMarkBox.transform.position = new Vector3(_pos.x,_pos.y,_pos.z);
		banMarkBox.transform.localPosition = new Vector3(banMarkBox.transform.localPosition.x,banMarkBox.transform.localPosition.y,-5);
		banMarkBox.transform.localScale = new Vector3 (75, 75, 1);
		banMarkBox.SetActive (true);

		banMarkCount++;

		banMarkList.Add(banMarkBox);
	}

	/// <summary>
	/// Removes what a grid build created: grid boxes, slot contents, ban marks, check marks and the
	/// deployed markers. It leaves selectedGuardianList and sumCost alone, which RefreshGuardianBox
	/// relies on; other callers clear the selection themselves.
	/// </summary>
	void DestroyItemBox()
	{
		if(guardianChangeBoxs != null)
		{
			foreach (GuildWarDefensiveTacticsListBox box in guardianChangeBoxs)
			{
				if(box != null)
				{
					Destroy(box.gameObject);
				}
			}
			
			guardianChangeBoxs.Clear();
		}

		for(int i = 0; i < selectedBox.Length; ++i)
		{
			if(selectedBox[i] != null)
			{
				selectedBox[i].DestroyBottomGuardianBox();
			}
		}

		// destroy ban mark
		if(banMarkList != null)
		{
			foreach (GameObject banMark in banMarkList)
			{
				Destroy(banMark);
				banMarkCount -= 1;
			}

			banMarkList.Clear();
		}

		for (int i = 0; i < checkMark.Length; i++)
		{
			if (checkMark[i] != null)
			{
				checkMark[i].SetActive(false);
			}
		}

		isDeployed.SetActive(false);
		isUsedMark.SetActive(false);
	}

	/// <summary>
	/// Closes any open sort popup. In attacker mode it saves the current picks as the attacker deck
	/// and reopens the member window. It then tears down the grid and picks. Defender picks are
	/// sent only by MessageConfirm, never on close.
	/// </summary>
	public void CloseFn()
	{
		if (GHSingleton<GuardianSortPopup,GuardianSortPopupAttribute>.IsInitInstance)
		{
			GHSingleton<GuardianSortPopup,GuardianSortPopupAttribute>.instance.SendClose();
		}

		if (uiType == GuildWarDefenderUIType.Attacker)
		{
			SaveAttackerDeck();

			GHSingleton<GuildWarMember,GuildWarMemberAttribute>.instance.OpenMemberWindow();
		}

		DestroyItemBox();
		selectedGuardianList.Clear();
		
		m_TopListDot.gameObject.SetActive(false);
		m_BotListDot.gameObject.SetActive(false);
		
		gameObject.SetActive(false);
	}

	void MessageClose()
	{
		CloseFn ();
	}

	/// <summary>
	/// Refuses while cost exceeds the limit, so equal cost passes. Attacker mode needs at least one
	/// pick, saves it and tries to start the attack. Defender mode sends the deck even when empty.
	/// </summary>
	void MessageConfirm()
	{
		if (sumCost > maxCost)
		{
			ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("_오류"), GetLoc.Get ("ERROR_REASON_NOT_ENOUGH_COST"));

			return;
		}

		switch(uiType)
		{
			case GuildWarDefenderUIType.Attacker:
				if (selectedGuardianList.Count > 0)
				{
					SaveAttackerDeck();

					AttackStartGuildWar();
				}
				else
				{
					ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("_GuildWarAttackNotGuardian_Title"), GetLoc.Get ("_GuildWarAttackNotGuardian_Explanation"));
				}
				break;

			case GuildWarDefenderUIType.Defender:
				SendServerGuildWarDefenderInfo(true);
				break;
		}
	}

	/// <summary>
	/// Builds a record per pick with deployIndex in key enumeration order, then replaces the
	/// manager's saved attacker data with just each eid and its position before saving.
	/// </summary>
	void SaveAttackerDeck()
	{
		List<GUILDWAR_GUARDIAN> infoList = new List<GUILDWAR_GUARDIAN>();
		int idx = 0;
		foreach (Client.GuardianInfo selectedGuardianKey in selectedGuardianList.Keys)
		{
			GUILDWAR_GUARDIAN info = new GUILDWAR_GUARDIAN();
			info.eid = selectedGuardianKey.itemUID;
			info.cid = selectedGuardianKey.guardianID;
			info.nLev = (int)selectedGuardianKey.lev;
			info.nSkillLev = selectedGuardianKey.skillLev;
			info.nAwakeLev = selectedGuardianKey.awakeLev;
			
			info.nEquipRuneID1 = selectedGuardianKey.RuneCid1;
			info.nEquipRuneID2 = selectedGuardianKey.RuneCid2;
			info.nEquipRuneID3 = selectedGuardianKey.RuneCid3;
			info.nEquipRuneID4 = selectedGuardianKey.RuneCid4;
			
			info.nEquipRuneLev1 = selectedGuardianKey.RuneLevel1;
			info.nEquipRuneLev2 = selectedGuardianKey.RuneLevel2;
			info.nEquipRuneLev3 = selectedGuardianKey.RuneLevel3;
			info.nEquipRuneLev4 = selectedGuardianKey.RuneLevel4;

			info.deployIndex = idx;

			infoList.Add(info);

			++idx;
		}

		GuildWarManager.instance.ClearSaveData();

		for (int idx2 = 0; idx2 < infoList.Count; ++idx2)
		{
			GuildWarManager.instance.SetGuildWarAttackerGuardianData(infoList[idx2].eid, idx2);
		}

		GuildWarManager.instance.SaveGuildWarAttackerGuardianData();
	}
	
	/// <summary>
	/// Attacks start only in the BATTLE schedule state; otherwise a message is shown and nothing
	/// else happens.
	/// </summary>
	void AttackStartGuildWar()
	{
		if(GuildWarManager.instance.guildwarScheduleState != GuildWarManager.GuildWar_Schedule_State.GuildWar_Schedule_State_BATTLE)
		{
			ConfirmUI.ShowOnlyConfirm (null, GetLoc.Get ("_GuildWarDontPlayTime_Title"), GetLoc.Get ("_GuildWarDontPlayTime_Explanation"));
			return;
		}
		
		GHSingleton<GuildWarMember,GuildWarMemberAttribute>.instance.AttackStart();
	}

	/// <summary>
	/// Builds the deck from the picks, sets deployIndex to list position, and sends eid and index
	/// pairs. This user's entry in the local defender map is replaced with the sent list only
	/// inside the reply callback, so InitGuardianList sees the new deck only after the reply.
	/// </summary>
	void SendServerGuildWarDefenderInfo(bool _showMessage)
	{
		List<GUILDWAR_GUARDIAN> guildwarCurrentInfoList = new List<GUILDWAR_GUARDIAN>();
		int guardianCount = 0;

		foreach (Client.GuardianInfo selectedGuardianKey in selectedGuardianList.Keys)
		{
			GUILDWAR_GUARDIAN info = new GUILDWAR_GUARDIAN();
			info.eid = selectedGuardianKey.itemUID;
			info.cid = selectedGuardianKey.guardianID;
			info.nLev = (int)selectedGuardianKey.lev;
			info.nSkillLev = selectedGuardianKey.skillLev;
			info.nAwakeLev = selectedGuardianKey.awakeLev;
			
			info.nEquipRuneID1 = selectedGuardianKey.RuneCid1;
			info.nEquipRuneID2 = selectedGuardianKey.RuneCid2;
			info.nEquipRuneID3 = selectedGuardianKey.RuneCid3;
			info.nEquipRuneID4 = selectedGuardianKey.RuneCid4;
			
			info.nEquipRuneLev1 = selectedGuardianKey.RuneLevel1;
			info.nEquipRuneLev2 = selectedGuardianKey.RuneLevel2;
			info.nEquipRuneLev3 = selectedGuardianKey.RuneLevel3;
			info.nEquipRuneLev4 = selectedGuardianKey.RuneLevel4;

			info.deployIndex = guardianCount;
			
			guildwarCurrentInfoList.Add(info);

			++guardianCount;
		}

		List<GUILDWAR_DEPLOY> inList = new List<GUILDWAR_DEPLOY> ();
		
		if (guildwarCurrentInfoList.Count > 0) 
		{
			for (int idx = 0; idx < guildwarCurrentInfoList.Count; ++idx)
			{
				if (guildwarCurrentInfoList[idx] != null)
				{
					guildwarCurrentInfoList[idx].deployIndex = idx;
					inList.Add(new GUILDWAR_DEPLOY(guildwarCurrentInfoList[idx].eid, guildwarCurrentInfoList[idx].deployIndex));
				}
			}
		}

		ServerMessage.instance.GuildSetDefenceGuardian(inList, Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_SET_DEFENCE_GUARDIAN,
			delegate(byte[] datas)
			{
				if (_showMessage)
				{
					ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_GuildWarDefeceDeckDeploy_Title"), GetLoc.Get("_GuildWarDefeceDeckDeploy_Explanation"));
				}
				
				if(GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.ContainsKey(GHGlobal.instance.userInfo.userUID))
				{
					GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap[GHGlobal.instance.userInfo.userUID] = guildwarCurrentInfoList;
				}
				else
				{
					GHGlobal.instance.userInfo.myGuildWarDefenderInfoMap.Add(GHGlobal.instance.userInfo.userUID, guildwarCurrentInfoList);
				}
			});
	}

	#region Cost Method

	/// <summary>
	/// Returns each pick's guardianID; two picks of the same species give duplicate IDs.
	/// </summary>
	public List<int> GetEnteringIDList()
	{
		List<int> ret = new List<int> ();

		foreach (Client.GuardianInfo currKey in selectedGuardianList.Keys)
		{
			ret.Add(currKey.guardianID);
		}

		return ret;
	}

	/// <summary>
	/// Puts the guardian in the first slot whose check mark is inactive, moves that mark onto the
	/// clicked box keeping its z, fills the slot and adds NeedPopulation to sumCost. Null input,
	/// itemUID 0, an existing pick, or all five slots in use change nothing but the label.
	/// </summary>
	public void AddGuardianInfo(Client.GuardianInfo _info, Transform _pos)
	{
		if (_info == null)
		{
			return;
		}

		if (_info.itemUID == 0)
		{
			return;
		}

		if (!selectedGuardianList.ContainsKey(_info))
		{
			for (int idx = 0; idx < checkMark.Length; ++idx)
			{
				if (!checkMark[idx].activeInHierarchy)
				{
					checkMark[idx].transform.position = new Vector3(_pos.position.x, _pos.position.y, checkMark[idx].transform.position.z);
					checkMark[idx].SetActive(true);
					selectedBox[idx].Init(_info, true, true, GuildWarManager.GuildWarTacticsMode.Defender);
					
					selectedGuardianList.Add (_info, checkMark[idx]);
					
					ShowSelectEffect(selectedBox[idx].transform);

					sumCost += GlobalData.GetMonsterAttributeByGuardianID(_info.guardianID).NeedPopulation;
					break;
				}
			}
		}

		WriteCostLabel();
	}

	/// <summary>
	/// Shows sum / max, wrapped in NGUI red color tags when over the limit; 32 / 30 shows red, 30 /
	/// 30 does not.
	/// </summary>
	void WriteCostLabel()
	{
		costLabel.text = string.Format("{0} / {1}", sumCost, maxCost);

		if (sumCost > maxCost)
		{
			costLabel.text = string.Format("[ff0000]{0} / {1}[-]", sumCost, maxCost);
		}
	}

	/// <summary>
	/// Frees a pick's slot and check mark and subtracts its cost; null, itemUID 0 or an unpicked
	/// guardian only refreshes the label.
	/// </summary>
	public void DeleteGuardianSelectedList(Client.GuardianInfo _info)
	{
		if (_info == null)
		{
			return;
		}

		if (_info.itemUID == 0)
		{
			return;
		}

		if (selectedGuardianList.ContainsKey(_info))
		{
			selectedGuardianList[_info].SetActive(false);

			// Slots are matched by the check mark this guardian was given on selection. The cost is
			// subtracted for each matching slot and clamped at zero.
			for (int i = 0; i < selectedBox.Length; ++i)
			{
				if (checkMark[i] == selectedGuardianList[_info])
				{
					selectedBox[i].DestroyBottomGuardianBox();

					sumCost -= GlobalData.GetMonsterAttributeByGuardianID(_info.guardianID).NeedPopulation;
					
					if (sumCost < 0)
					{
						sumCost = 0;
					}
				}
			}

			selectedGuardianList.Remove(_info);
		}

		WriteCostLabel();
	}

	#endregion
	
	void MessageShowSortingButton()
	{
		GHSingleton<GuardianSortPopup, GuardianSortPopupAttribute>.instance.Init();
	}
}
