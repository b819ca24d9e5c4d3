/*
 * Shows queued boss raid alerts as a stack of message boxes in the main menu that can be dragged
 * when there are many. Init runs only for accounts whose max level is at least 15. It wires the
 * list camera and viewport to markers found in two scene UI trees. RefreshItemList then turns the
 * two global message queues into boxes through CreateBox, shared raid alerts first and then other
 * users' raid results, and empties both queues. The boxes live in a static list, and
 * DestroyItemBox empties it when the popup closes through MessageClose. MessageClose is reached
 * from the UI close stack or from an item's raid link.
 */
using System;
using UnityEngine;

/// <summary>
/// Singleton popup. OnEnable pushes its closer and OnDisable removes it under the same instance ID,
/// so each enable pairs with one removal.
/// </summary>
public class BossRaidAlarm : GHSingleton<BossRaidAlarm, BossRaidAlarmAttribute>
{
	//GameObject
	GameObject m_ItemBox;
	//component
	UIDraggableCamera uIDraggableCamera;
	UIViewport uIViewport;
	Transform cameraInitPosTr;
	Transform topLeft;
	Transform bottomRight;
	//lib
	UIAnchor m_ItemBoxUIAnchor;
	Transform itemListParent;
	/// <summary>
	/// Static, so every instance shares the created boxes. OnDestroy releases the list and
	/// SettingPrefabs recreates it when it is null.
	/// </summary>
	static BetterList<GameObject> itemBoxs;
	bool isSettingPrefabs;
	/// <summary>
	/// Counts guild info requests across refreshes. Nothing here resets it, so once it passes 10,
	/// later refreshes stop waiting for guild data.
	/// </summary>
	int requestCount;

	private void OnEnable()
	{
		GHGlobal.UIScaleTween(gameObject);

		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		uiCloser.closeFn = MessageClose;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack(uiCloser);
	}

	private void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void OnDestroy()
	{
		if (m_instance == this)
			instance = null;
		if (itemBoxs != null)
		{
			itemBoxs.Release();
			itemBoxs = null;
		}
	}

	void SettingPrefabs()
	{
		if (itemBoxs == null)
		{
			itemBoxs = new BetterList<GameObject>();
		}
	}

	public void Init()
	{
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log("BossRaidAlarm Init");
		}
		// Below level 15 the popup is neither activated nor filled.
		if(GHGlobal.instance.userInfo.MaxLevel < 15)
		{
			return ;
		}
		gameObject.SetActive(true);

		if (!isSettingPrefabs)
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}

		Transform menuMainCanvas = GameObject.Find("MenuMainItemListUI").transform;
		Transform menuContentsTr = GameObject.Find("MenuContentsUI").transform;       
		itemListParent = menuMainCanvas.FindChild("AnchorCenter/Panel/BossRaidAlarmList");
		m_ItemBox = menuMainCanvas.FindChild("AnchorCenter/Panel/BossRaidAlarmItem").gameObject;
		uIDraggableCamera = menuMainCanvas.Find("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchor = menuMainCanvas.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		uIViewport = menuMainCanvas.Find("Camera").GetComponent<UIViewport>();
		

		topLeft = menuContentsTr.FindChild("Camera/BossRaidAlarmArea/TopLeft");
		bottomRight = menuContentsTr.FindChild("Camera/BossRaidAlarmArea/BottomRight").transform;
		cameraInitPosTr = menuContentsTr.FindChild("Camera/BossRaidAlarmArea/CameraInitPos").transform;

		// The viewport clips the list camera to the rectangle between these two markers in the
		// contents UI.
		uIViewport.topLeft = topLeft;
		uIViewport.bottomRight = bottomRight;

		uIViewport.sourceCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		uIDraggableCamera.Press(true);

		RefreshItemList();

		// The camera is reset after the list is built, so each opening starts at the CameraInitPos
		// marker.
		uIDraggableCamera.transform.localPosition = cameraInitPosTr.localPosition;
		// A zero x scale lets the list camera move only vertically, matching the vertical stack of
		// boxes.
		uIDraggableCamera.scale = new Vector2(0, 1);

		StagePropertie.RegisteUnload(this, false);
	}

	void RefreshItemList()
	{
        try
        {
            // A guild member whose guild info is not loaded yet triggers a request and returns
            // here, and the callback reruns this method. The test compares the value before
            // incrementing, so up to 11 requests go out (old values 0 through 10). From the 12th
            // refresh on, the method goes ahead without that data.
            if (GuildManager.instance.UserGuildInfo.nState == eGUILD_MEMBER_STATE.eGUILD_MEMBER_NORMAL)
            {
                if (requestCount++ > 10)
                {
                    Debug.LogWarning("requestCount++ > 10 길드원 정보 요청 취소, 영향 미치는곳 -> 보스레이드 알람띄운 사람 이름 모험가로 표시함");
                }
                else if (GuildManager.instance.MyGuildInfo == null)
                {
                    GuildManager.instance.GetRequestMyGuildInfo(CallbackRefreshItemList);
                    return;
                }
            }

            // Counts every queued message before unknown raids are skipped. With 2 shared and 2
            // normal alerts the total is 4, which exceeds 3, so every box gets dragging enabled; 3
            // or fewer stay fixed.
            bool fadeIn = ((GHGlobal.instance.raidShareAlramMsgs.Count + GHGlobal.instance.raidAlramMsgs.Count) <= 3) ? false : true;


            // One running index serves both loops, so boxes stack in queue order with no gaps even
            // when raids are skipped.
            int cntAlarm = 0;
            // 먼저 길드 보스 레이드 알림
            for (int i = 0; i < GHGlobal.instance.raidShareAlramMsgs.Count; i++)
            {
                string msg = string.Empty;
                string nameOpenUser = GHGlobal.GetFriendNameOrGuildName(GHGlobal.instance.raidShareAlramMsgs[i].eidOpenUser);

                // If no raid matches, cRaidInfo is null and the alert is skipped.
                Data.CBossRaidInfo cRaidInfo = GHGlobal.BossRaidList.Find(x => x.m_UID == GHGlobal.instance.raidShareAlramMsgs[i].eidBossRaid);
                if (cRaidInfo == null)
                    continue;
                GlobalData.RaidBossAttribute bossAttribute = GlobalData.instance.raidBossAttributeMap[cRaidInfo.m_BossID];
                string iconIndex = bossAttribute.IconIndex;
                // Case-insensitive test on the map name. Guild raids show the guild title in place
                // of the opener's name.
                bool isGuildBossRaid = bossAttribute.MapName.ToLower().Contains("GuildBoss".ToLower());

                if (isGuildBossRaid)
                {
                    msg = string.Format(GetLoc.Get("GuildRaidAlarmText"), GetLoc.Get("GuildWindow_Title"), GetLoc.Get(bossAttribute.Name));
                }
                else
                {
                    msg = string.Format(GetLoc.Get("BossRaidAlarmText1"), nameOpenUser, GetLoc.Get(bossAttribute.Name));
                }

                Debug.LogWarning(msg);
                CreateBox(cntAlarm++, iconIndex, msg, fadeIn, isGuildBossRaid);
            }

            // 다른유져 레이드 알림
            for (int i = 0; i < GHGlobal.instance.raidAlramMsgs.Count; i++)
            {
                string msg = string.Empty;

                // Names are looked up in order: the friend list by account key, then the guild
                // roster by the opener's ID, then the user's own account by account key.
                long findEID = GHGlobal.instance.raidAlramMsgs[i].idAccount.qwKey;
                string nameAlarmUser = string.Empty;

                Client.FriendInfo cFriendInfo = GHGlobal.instance.friendInfos.Find(x => x.friendUID == findEID);
                if (cFriendInfo != null)
                {
                    nameAlarmUser = cFriendInfo.userNickName;
                }
                else
                {
                    GUILD_MEMBER_INFO member = null;
                    if (GuildManager.instance.MyGuildMember != null)
                    {
                        member = GuildManager.instance.MyGuildMember.Find(x => x.eidUser == GHGlobal.instance.raidAlramMsgs[i].eidOpenUser);
                    }

                    if (member != null)
                    {
                        nameAlarmUser = member.strNickname;
                    }
                    else if (findEID == GHGlobal.instance.userInfo.userUID)
                    {
                        nameAlarmUser = GHGlobal.instance.userInfo.nickName;
                    }
                }

                // Falls back to a localized default name when no friend, guild member or own
                // account matched.
                if (string.IsNullOrEmpty(nameAlarmUser))
                {
                    nameAlarmUser = GetLoc.Get("모험가");
                }

                Data.CBossRaidInfo cRaidInfo = GHGlobal.BossRaidList.Find(x => x.m_UID == GHGlobal.instance.raidAlramMsgs[i].eidBossRaid);
                if (cRaidInfo == null)
                    continue;
                GlobalData.RaidBossAttribute bossAttribute = GlobalData.instance.raidBossAttributeMap[cRaidInfo.m_BossID];
                string iconIndex = bossAttribute.IconIndex;
                bool isGuildBossRaid = bossAttribute.MapName.ToLower().Contains("GuildBoss".ToLower());

                // A nonzero or zero boss HP picks between two message texts. Both are filled with
                // the user name, the boss name and the damage points.
                if (GHGlobal.instance.raidAlramMsgs[i].nNowBossHP != 0)
                {
                    msg = string.Format(GetLoc.Get("BossRaidAlarmText2"), nameAlarmUser, GetLoc.Get(bossAttribute.Name), GHGlobal.instance.raidAlramMsgs[i].nDamagePoint);
                }
                else
                {
                    msg = string.Format(GetLoc.Get("BossRaidAlarmText3"), nameAlarmUser, GetLoc.Get(bossAttribute.Name), GHGlobal.instance.raidAlramMsgs[i].nDamagePoint);
                }

                Debug.LogWarning(msg);
                CreateBox(cntAlarm++, iconIndex, msg, fadeIn, isGuildBossRaid);
            }

            // The queues are emptied only after both loops finish. An exception caught below, or
            // the early return for guild info, leaves them for the next refresh.
            GHGlobal.instance.raidShareAlramMsgs.Clear();
            GHGlobal.instance.raidAlramMsgs.Clear();
        }
        catch (Exception e)
        {
            // Errors are logged and reported instead of propagating, so Init still goes on to
            // place the camera.
            Debug.LogWarning(e.Message);
            Toast.LogNCrash.LogNCrash.SendInfo(e.Message);
        }
	}

	void CreateBox(int boxCount, string guardianIconIndex, string msg, bool isDargable, bool _isGuildBossRaid)
	{
		GameObject newItemBox = TG.Instantiate(m_ItemBox) as GameObject;
		itemBoxs.Add (newItemBox);
        // Box names are 1-based: boxCount 0 gives the template's name plus "1".
        newItemBox.name = m_ItemBox.name + (boxCount + 1).ToString();
		newItemBox.transform.parent = itemListParent;
	
		// Each box sits 110 units below the previous one: boxCount 0 at y 0, boxCount 2 at y -220.
		newItemBox.transform.localPosition = new Vector3(0, -110 * (boxCount), 0);
		newItemBox.transform.localScale = Vector3.one;

		BossRaidAlarmItem itemBox = newItemBox.GetComponent<BossRaidAlarmItem>();
		itemBox.isGuildBossRaid = _isGuildBossRaid;
		// isDargable becomes the item's drag-camera switch.
		itemBox.Init(guardianIconIndex, msg, isDargable);
		newItemBox.SetActive(true);
	}

	void MessageClose()
	{
		DestroyItemBox();
		// Boxes are destroyed before the menu button refresh and the deactivation; the
		// deactivation also removes the closer through OnDisable.
		MenuBtnUI.instance.RefreshRaidAlarmBtn();
		gameObject.SetActive(false);
	}

	void DestroyItemBox()
	{
		if (itemBoxs == null)
		{
			return;
		}

		foreach (GameObject obj in itemBoxs)
		{
			// Entries already destroyed elsewhere compare equal to null in Unity and are skipped.
			if (obj == null)
			{
				continue;
			}

			Destroy(obj);
		}

		// Clearing keeps the list instance for the next Init.
		itemBoxs.Clear();
	}

	public void MoveToRaidInfo()
	{
		// The top menu switches first, then the popup closes.
		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.BossRaidInfo);
		MessageClose();
	}

	public void MoveToGuildRaidInfo()
	{
		MenuBtnTopUI.instance.SetMode(MenuBtnTopUI.TopMenuMode.GuildRaidInfo);
		MessageClose();
	}

	void CallbackRefreshItemList()
	{
		RefreshItemList();
	}
	

}

public class BossRaidAlarmItem : MonoBehaviour
{
	public bool isGuildBossRaid = false;

	public void Init(string guardianIconIndex, string msg, bool isDragable)
    {
		if (GHGlobal.ShowDebugLog)
		{
			Debug.Log( String.Format("guardianIconIndex = {0}, msg = {1}, isDragable = {2}", guardianIconIndex, msg , isDragable));
		}
		// Adds a new UITexture to the icon child on each call rather than looking one up.
		UITexture uiGuardianIcon = transform.FindChild("GuardianIcon").gameObject.AddComponent<UITexture> ();
		TextMesh acceptMsg = transform.FindChild ("Content").GetComponent<TextMesh> ();
		acceptMsg.text = msg;
		uiGuardianIcon.mainTexture = TG.GetIcon(guardianIconIndex);
		uiGuardianIcon.shader = StagePropertie.AlphaTest;
		
		

		UIDragCamera uiDragcamera = GetComponent<UIDragCamera>();
		// When disabled, dragging this box does not move the list camera.
		uiDragcamera.enabled = isDragable;
    }


	void MessageToRaid()
	{
		// Guild raids open the guild raid info and others open the boss raid info; both paths
		// close the popup.
		if (isGuildBossRaid)
		{
			BossRaidAlarm.instance.MoveToGuildRaidInfo();
		}
		else
		{
			BossRaidAlarm.instance.MoveToRaidInfo();
		}
	}
}
