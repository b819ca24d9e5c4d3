/*
 * Shows a scrolling, checkbox-driven list of friends and reports the chosen ones through a
 * callback. Init finds the scene objects, resets the selection, wires the scroll camera and
 * viewport, and clones a hidden template row once per friend. Each row then calls AddFriendInfo or
 * RemoveFriendInfo on this singleton as its box is ticked or cleared. The window closes through
 * MessageClose, which is pushed onto the global closer stack while enabled and reports null, or
 * through MessageSelect, which reports the selection list. Both destroy the cloned rows first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Hanoi;
using Client;

public class SelectFriend : GHSingleton<SelectFriend, SelectFriendAttribute> {
	private Transform			menuContentsUI2;
	private Transform			menuMainItemListUI2;

	private UIDraggableCamera	uIDraggableCamera;
	private UIViewport			uIViewport;
	private Camera				menuContentsUI2Camera;
	private UIAnchor			uIAnchor;
	
	private TextMesh _Title;
	private TextMesh _NoFriendMsg;
	private Transform cameraInitPosTr;
	private Transform topLeft;
	private Transform bottomRight;
	private Transform itemListParent;

	private UIAnchor	m_ItemBoxUIAnchor;
	private GameObject	m_ItemBox;
	private BetterList<SelectFriendItem> itemBoxs = new BetterList<SelectFriendItem>();

	/// <summary>
	/// Selection cap; -1 means no limit in AddFriendInfo.
	/// </summary>
	private int			m_MaxAddFriend = 1;

	[HideInInspector] private List<FriendInfo>	selectFriendInfo;
	
	private Action<List<FriendInfo>>			m_cbSelect;

	private bool m_UseRadioButtonRoot = false;
	private bool isSettingPrefabs = false;
	

	/// <summary>
	/// Registers MessageClose keyed by this object's instance ID, so a global close request shuts
	/// this window. OnDisable removes the entry with the same ID.
	/// </summary>
	private void OnEnable() {
		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}

	private void OnDisable() {
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID ());
	}

	/// <summary>
	/// Scene objects are looked up by name on every call, but the title and empty-list texts are
	/// children of this object, so they are fetched only once.
	/// </summary>
	private void SettingPrefabs() {
		if (itemBoxs != null) {
			itemBoxs = new BetterList<SelectFriendItem>();
		}

		menuContentsUI2=GameObject.Find("MenuContentsUI2").transform;
		menuMainItemListUI2=GameObject.Find("MenuMainItemListUI2").transform;
			
		// The template row starts inactive; only clones made in Init are shown.
		itemListParent=menuMainItemListUI2.Find("AnchorCenter/Panel/SelectFriendItemList");
		m_ItemBox = menuMainItemListUI2.Find("AnchorCenter/Panel/SelectFriendItem").gameObject;
		m_ItemBoxUIAnchor = menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		m_ItemBox.SetActive(false);

		topLeft=menuContentsUI2.FindChild("Camera/SelectFriendArea/TopLeft");
		bottomRight=menuContentsUI2.FindChild("Camera/SelectFriendArea/BottomRight");
		cameraInitPosTr=menuContentsUI2.FindChild("Camera/SelectFriendArea/CameraInitPos");

		uIDraggableCamera=menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
		uIViewport=menuMainItemListUI2.FindChild("Camera").GetComponent<UIViewport>();
		uIAnchor=menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		menuContentsUI2Camera=menuContentsUI2.FindChild("Camera").GetComponent<Camera>();

		if(!isSettingPrefabs) {
			_Title = transform.FindChild("Title").GetComponent<TextMesh>();
			_NoFriendMsg = transform.FindChild("NoFriendMsg").GetComponent<TextMesh>();
			isSettingPrefabs = true;
		}
	}

	/// <summary>
	/// SettingPrefabs must run first because every field used below is assigned there. A null
	/// friend list is treated as empty and shows the no-friend message.
	/// </summary>
	public void Init(string title, string noFriendMsg, int p_MaxAddFriend, bool p_UseRadioButtonRoot, List<FriendInfo> p_FriendList,
		List<FriendInfo> SelectFriendList, Action<List<FriendInfo>> p_cbSelect) {

		StagePropertie.RegisteUnload(this);
		SettingPrefabs();

		selectFriendInfo = SelectFriendList;
		if (selectFriendInfo == null) {
			selectFriendInfo = new List<FriendInfo>();
		}

		_Title.text = GetLoc.Get(title);

 
		if (p_FriendList != null && p_FriendList.Count > 0) {
			_NoFriendMsg.text = string.Empty;
		}
		else {
			_NoFriendMsg.text = GetLoc.Get(noFriendMsg);
			if (p_FriendList == null) {
				p_FriendList = new List<FriendInfo>();
			}
		}

		m_MaxAddFriend = p_MaxAddFriend;
		m_UseRadioButtonRoot = p_UseRadioButtonRoot;
		m_cbSelect = p_cbSelect;

		uIDraggableCamera.Press(true);
		// With fewer than five rows the drag scale is zero, so the list cannot scroll. Otherwise
		// it scrolls vertically only.
		uIDraggableCamera.scale = p_FriendList.Count < 5 ? Vector2.zero : new Vector2(0, 1);
		uIAnchor.uiCamera=menuContentsUI2Camera;
		uIViewport.topLeft=topLeft;
		uIViewport.bottomRight=bottomRight;
		uIViewport.sourceCamera=TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		uIDraggableCamera.transform.position = cameraInitPosTr.position;

		int heightCount = 0;

		// Each row is checked if its friendUID matches an already-selected entry. That entry is
		// then swapped for this list's object, so the rows later add and remove the same
		// instances.
		foreach (FriendInfo frinedInfo in p_FriendList) {
			GameObject item = (GameObject)TG.Instantiate(m_ItemBox);
			item.SetActive(true);
			SelectFriendItem sfItem = item.GetComponent<SelectFriendItem>();

			if (selectFriendInfo != null && selectFriendInfo.Count > 0) {
				for (int i = 0; i < selectFriendInfo.Count; ++i) {
					if (frinedInfo.friendUID == selectFriendInfo[i].friendUID) {
						selectFriendInfo[i] = frinedInfo;
						sfItem.Init(frinedInfo, true, m_UseRadioButtonRoot == false ? null : itemListParent);
						break;
					}
					else if (i == selectFriendInfo.Count - 1) {
						sfItem.Init(frinedInfo, false, m_UseRadioButtonRoot == false ? null : itemListParent);
					}
				}
			}
			else {
				sfItem.Init(frinedInfo, false, m_UseRadioButtonRoot == false ? null : itemListParent);
			}

			item.transform.parent = itemListParent;
			// Rows stack downward 90 units apart: 0, -90, -180.
			item.transform.localPosition = new Vector3(0f, (-90 * heightCount++), 0f);
			item.transform.localScale = Vector3.one;

			itemBoxs.Add(sfItem);
		}
	}	
	
	/// <summary>
	/// In radio mode, once an entry exists, a new pick replaces index 0 and is always accepted.
	/// Otherwise, with m_MaxAddFriend 3 and three entries held, this returns false and the row
	/// unticks itself.
	/// </summary>
	public bool AddFriendInfo(FriendInfo _frindInfo) {
		if (m_UseRadioButtonRoot == true && selectFriendInfo.Count > 0) {
			selectFriendInfo[0] = _frindInfo;
			return true;
		}

		if (m_MaxAddFriend != -1 && selectFriendInfo.Count >= m_MaxAddFriend && m_UseRadioButtonRoot == false) {
			return false;
		}

		selectFriendInfo.Add(_frindInfo);

		return true;
	}

	public void RemoveFriendInfo(FriendInfo _frindInfo) {
		selectFriendInfo.Remove(_frindInfo);
	}
	
	/// <summary>
	/// Cancel path: the callback receives null rather than the selection.
	/// </summary>
	private void MessageClose() {
		DestroyItemBox();

		gameObject.SetActive(false);

		if (m_cbSelect != null) {
			m_cbSelect(null);
		}
	}

	private void MessageSelect() {
		DestroyItemBox();

		gameObject.SetActive(false);

		if (m_cbSelect != null) {
			m_cbSelect(selectFriendInfo);
		}
	}

	/// <summary>
	/// Null entries are skipped before Destroy, and the list is emptied so the next Init starts
	/// with no rows.
	/// </summary>
	private void DestroyItemBox() {
		foreach (SelectFriendItem selectFriend in itemBoxs) {
			if (selectFriend == null) {
				continue;
			}

			Destroy(selectFriend.gameObject);
		}

		itemBoxs.Release();
	}

}
