/*
 * Shows one boss raid's damage history in a popup. Init caches child objects once, finds the list
 * and camera objects in two other UI roots, places the popup, and requests the history while a
 * coroutine reveals the mark and confirm button. The reply handler builds one row per attacker
 * through CreateBox, sums the damage to pick the clear or fail display, and places the list
 * camera. Rows sit in a static list that MessageClose empties and OnDestroy releases.
 */
using UnityEngine;
using System.Collections.Generic;
using Server;
using System.Linq;
using static Server.MsgStruct;


public class BossClearHistoryAttribute : GHSingletonAttribute {
	public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUI2MiddleAnchor; } }
	public override string PrefabName { get { return "BossClearHistory"; } }
}

/// <summary>
/// 보스를 클릭하면 정보가 보여지고, 보스에게 도는 시간/점수, 해당 점수 획득한 유저 명단 등이 나옵니다.
/// RB_B(Ranking_Boss)
/// </summary>
public class BossClearHistory : GHSingleton<BossClearHistory, BossClearHistoryAttribute> {

	/// <summary>
	/// Selects the popup's x offset, which viewport bounds are used and which camera start point is
	/// used.
	/// </summary>
	public enum PopupPosition
	{
		Center,
		Right,
	}

	Transform UI;

	GameObject bossClearMark;
	UITexture BossClearMarkTexture;

	GameObject m_ItemBox;
	/// <summary>
	/// Static, so it outlives each popup instance; SettingPrefabs creates it lazily and OnDestroy
	/// releases it.
	/// </summary>
	static BetterList<GameObject> itemBoxs;

	UIDraggableCamera uIDraggableCamera;
	UIViewport uIViewport;
	Transform cameraInitPosTr;
	Transform topLeft;
	Transform bottomRight;

	UIAnchor m_ItemBoxUIAnchor;
	Transform itemListParent;

	Transform cameraInitPosTrCenter;
	Transform topLeftCenter;
	Transform bottomRightCenter;

	GameObject btnConfirm;

	PopupPosition popupPosition;

	bool isSettingPrefabs;
	
	GlobalData.RaidBossAttribute raidBossAttribute;

    /// <summary>
    /// Registers MessageClose under this object's instance ID each time the popup is shown;
    /// OnDisable removes it by the same ID.
    /// </summary>
    void OnEnable()
    {
        GHGlobal.UIScaleTween(gameObject);
        GHGlobal.UICloser a = new GHGlobal.UICloser(gameObject.GetInstanceID());
        a.closeFn = MessageClose;
        a.tr = transform;
        GHGlobal.PushUiCloserStack(a);   
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	void OnDestroy()
	{
		instance = null;

		if( itemBoxs != null ) { itemBoxs.Release(); itemBoxs = null; }
	}

	/// <summary>
	/// Finds children by fixed paths, so renaming any of them in the prefab breaks Init.
	/// </summary>
	void SettingPrefabs()
	{
		UI = transform.FindChild("UI");
		bossClearMark		= transform.FindChild("UI/GuideText/BossClearMark").gameObject;
		BossClearMarkTexture = transform.FindChild("UI/GuideText/BossClearMark/Texture").GetComponent<UITexture>();

		if( itemBoxs == null )
		{
			itemBoxs = new BetterList<GameObject>();
		}

		btnConfirm		= transform.FindChild("UI/BtnConfirm").gameObject;

	}

	Data.CBossRaidInfo bossRaidInfo;
	/// <summary>
	/// Must run before the server reply arrives, because the reply handler reads popupPosition,
	/// bossRaidInfo and the objects found here.
	/// </summary>
	public void Init( Data.CBossRaidInfo bossRaidInfo, PopupPosition popupPosition, bool _isGuildRaid = false )
	{
		if (GHGlobal.ShowDebugLog)
			Debug.Log ("bossRaidInfo = " + bossRaidInfo);
			

		this.bossRaidInfo = bossRaidInfo;

		if( isSettingPrefabs == false )
		{
			SettingPrefabs();
			isSettingPrefabs = true;
		}
		
		// GameObject.Find returns only active objects, so both roots must be active in the scene
		// when Init runs.
		Transform menuMainItemListUI2		= GameObject.Find("MenuMainItemListUI2").transform;
		Transform menuContentsUI2			= GameObject.Find("MenuContentsUI2").transform;

		itemListParent			= menuMainItemListUI2.FindChild("AnchorCenter/Panel/BossClearHistoryList");
		m_ItemBox				= menuMainItemListUI2.FindChild("AnchorCenter/Panel/BossClearHistoryItem").gameObject;
		uIDraggableCamera		= menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
		m_ItemBoxUIAnchor		= menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();
		uIViewport				= menuMainItemListUI2.Find("Camera").GetComponent<UIViewport>();
		topLeft					= menuContentsUI2.FindChild ("Camera/BossClearHistoryArea/TopLeft");
		bottomRight				= menuContentsUI2.FindChild ("Camera/BossClearHistoryArea/BottomRight").transform;
		cameraInitPosTr			= menuContentsUI2.FindChild ("Camera/BossClearHistoryArea/CameraInitPos").transform;

		topLeftCenter			= menuContentsUI2.FindChild ("Camera/BossClearHistoryArea/TopLeftCenter");
		bottomRightCenter		= menuContentsUI2.FindChild ("Camera/BossClearHistoryArea/BottomRightCenter").transform;
		cameraInitPosTrCenter	= menuContentsUI2.FindChild ("Camera/BossClearHistoryArea/CameraInitPosCenter").transform;
	
		this.popupPosition = popupPosition;

		if (popupPosition == PopupPosition.Right) {
			UI.localPosition = new Vector3 (267, -46, 0);
		}
		else if( popupPosition == PopupPosition.Center ) {
			UI.localPosition = new Vector3 (0, -46, 0);
		}

		PlayerPrefs.SetInt(bossRaidInfo.m_BossID.ToString(), 0);
		StagePropertie.RegisteUnload(this);

		bossClearMark.transform.localScale = new Vector3(2,2,2);
		bossClearMark.SetActive(false);
		btnConfirm.SetActive(false);
		// OnReceiveBossRaidHistory runs when the reply comes back; the reveal coroutine below
		// starts at once and does not wait for it.
		ServerMessage.instance.RequestOpenBossRaidHistory (bossRaidInfo.m_UID, OnReceiveBossRaidHistory , _isGuildRaid);

		StartCoroutine (BossClearAniCo ());
	}

	/// <summary>
	/// Timeline from Init: the mark appears after 1 s and the confirm button after 1.5 s, whether
	/// or not the history rows have arrived.
	/// </summary>
	System.Collections.IEnumerator BossClearAniCo()
	{
		yield return new WaitForSeconds (1f);
		TG.Scale (bossClearMark, Vector3.one, 0.5f);
		bossClearMark.SetActive(true);

		yield return new WaitForSeconds (0.5f);
		btnConfirm.SetActive(true);
	}

	/// <summary>
	/// Reads the history from the raw reply and builds rows in the order the server sent them, so
	/// rank 1 is the first entry.
	/// </summary>
	void OnReceiveBossRaidHistory(byte[] receiveByte)
	{
		var msg = new SMESSAGE_RESULT_BOSS_RAID_HISTORY_HEAD(receiveByte);

		if (GHGlobal.ShowDebugLog)
			Debug.Log ( msg.bossRaidHistory.Count		);

		msg.bossRaidHistory.ForEach(x=>Debug.Log(string.Format("eidAttacker : {0}, nDamagePoint : {1}, nNowHP : {2}, isComplete : {3}", 
			x.eidAttacker, x.nDamagePoint, x.nNowHP, x.isComplete)));

		// Viewport bounds and list origin must match the side chosen in Init: Right puts the list
		// at x 262, Center at x -5.
		switch( popupPosition )
		{
		case PopupPosition.Right:
			uIViewport.topLeft			= topLeft;
			uIViewport.bottomRight		= bottomRight;
			itemListParent.localPosition = new Vector3 (262, -75 , 0);
			break;

		case PopupPosition.Center:
			uIViewport.topLeft			= topLeftCenter;
			uIViewport.bottomRight		= bottomRightCenter;
			itemListParent.localPosition = new Vector3 (-5, -75 , 0);
			break;

		}


		uIViewport.sourceCamera		= TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
		
		uIDraggableCamera.Press(true);

		string text = string.Empty;

		int totalDamage = 0;

		// The name comes from the friend list, or else the player's own name if the UID matches;
		// any other attacker gets an empty name in this mode.
		if( MenuBtnTopUI.topMenuMode == MenuBtnTopUI.TopMenuMode.BossRaidInfo )
		{
			for (int idx = 0; idx < msg.bossRaidHistory.Count; idx++)
			{
				long findEID = msg.bossRaidHistory[idx].eidAttacker;
				Client.FriendInfo findFriendInfo = GHGlobal.instance.friendInfos.Find(x => x.friendUID == findEID);

				string userNickName = string.Empty;

				if(findFriendInfo != null)
				{
					userNickName = findFriendInfo.userNickName;
				}else if( findEID == GHGlobal.UserUID )
				{
					userNickName = GHGlobal.UserName;
				}

				text = string.Format(GetLoc.Get("BossClearHistoryItem_Name"), idx + 1, userNickName, msg.bossRaidHistory[idx].nDamagePoint);

				// Rows are draggable only when there are more than four: five entries make every
				// row draggable, four make none.
				CreateBox(idx, text, (msg.bossRaidHistory.Count > 4));

				totalDamage += msg.bossRaidHistory[idx].nDamagePoint;
			}

		}
       
        // Checked separately from the block above; in any other top menu mode no rows are built
        // and totalDamage stays 0.
        if (MenuBtnTopUI.topMenuMode == MenuBtnTopUI.TopMenuMode.GuildRaidInfo)
        {
			for (int idx = 0; idx < msg.bossRaidHistory.Count; idx++)
            {
				long guildFindEID = msg.bossRaidHistory[idx].eidAttacker;
				GUILD_MEMBER_INFO findFriendInfo = GuildManager.instance.MyGuildMember.Find(x => x.eidUser == guildFindEID);

                string userNickName = string.Empty;

				if (findFriendInfo != null)
                {
					userNickName = findFriendInfo.strNickname;
				}
				else if( guildFindEID == GHGlobal.UserUID )
				{
					userNickName = GHGlobal.UserName;
				}
                else
                {
                    // Unlike the raid branch, guild mode gives a localized fallback name to
                    // attackers who are neither guild members nor the player.
                    userNickName = GetLoc.Get("모험가");
                }

				text = string.Format(GetLoc.Get("BossClearHistoryItem_Name"), idx + 1, userNickName, msg.bossRaidHistory[idx].nDamagePoint);

				CreateBox(idx, text, (msg.bossRaidHistory.Count > 4));

				totalDamage += msg.bossRaidHistory[idx].nDamagePoint;
            }
        }

        TextMesh bossClearText01 = transform.FindChild("UI/GuideText/BossClearHistoryText1").GetComponent<TextMesh> ();
		TextMesh bossClearText02 = transform.FindChild("UI/GuideText/BossClearHistoryText2").GetComponent<TextMesh> ();

        // The boss ID is expected to be a key of raidBossAttributeMap.
        raidBossAttribute = GlobalData.instance.raidBossAttributeMap [bossRaidInfo.m_BossID];

		UITexture bossIcon02			= transform.FindChild("UI/GuideText/BossIcon").GetComponent<UITexture>();
		bossIcon02.mainTexture			= TG.GetIcon(raidBossAttribute.IconIndex);


		// Reaching the HP exactly counts as a clear: damages of 300, 500 and 200 sum to 1000,
		// which against an HP of 1000 picks the clear mark.
		if(totalDamage >= bossRaidInfo.m_BossHP)
		{
			BossClearMarkTexture.mainTexture = TG.GetIcon("bossClearMark");
			bossClearText01.text = string.Format(GetLoc.Get("BossClearHistoryText1"), GetLoc.Get(raidBossAttribute.Name));
			if (GHGlobal.ShowDebugLog)
				Debug.Log ( bossClearText01.text );

			bossClearText02.text = string.Format(GetLoc.Get("BossClearHistoryText2"), GetLoc.Get(raidBossAttribute.Name));
		}
		else 
		{
			BossClearMarkTexture.mainTexture = TG.GetIcon("bossFailMark");
			bossClearText01.text = string.Format(GetLoc.Get("BossClearHistoryText1_Fail"), GetLoc.Get(raidBossAttribute.Name));
			if (GHGlobal.ShowDebugLog)
				Debug.Log ( bossClearText01.text );
			// Only the mark and the first line differ between clear and fail; the second line uses
			// the same key in both.
			bossClearText02.text = string.Format(GetLoc.Get("BossClearHistoryText2"), GetLoc.Get(raidBossAttribute.Name));

		}

		// Resets the list camera to the start point of the chosen side, so each new list begins
		// from the same view.
		switch( popupPosition )
		{
		case  PopupPosition.Right:
			uIDraggableCamera.transform.localPosition	= cameraInitPosTr.localPosition;
			break;

		case PopupPosition.Center:
			uIDraggableCamera.transform.localPosition	= cameraInitPosTrCenter.localPosition;
			break;
				
		}

		// A zero x scale stops horizontal drag and leaves only vertical scrolling.
		uIDraggableCamera.scale					= new Vector2(0, 1);

	}

	/// <summary>
	/// Rows are stacked 30 units apart starting at y 0, so index 3 sits at y -90; each row is named
	/// with a one-based suffix.
	/// </summary>
	void CreateBox(int boxCount, string text, bool isDraggable)
	{
		GameObject go 				=  TG.Instantiate( m_ItemBox ) as GameObject;
		itemBoxs.Add(go);

		go.name 					= m_ItemBox.name + (boxCount + 1);
		go.transform.parent			= itemListParent;
		go.transform.localPosition	= new Vector3(0f, (boxCount * -30), 0f);
		go.transform.localScale		= Vector3.one;

		BossClearHistoryItem jc 	= go.GetComponent<BossClearHistoryItem>();
		jc.Init(text, isDraggable);

		go.SetActive(true);
	}


	/// <summary>
	/// Close function registered in OnEnable; for a Right popup it also reinitializes BossRaidInfo
	/// in BossRaidInfo mode.
	/// </summary>
	void MessageClose()
	{
		DestroyItemBox();
		gameObject.SetActive(false);
		
		if (popupPosition == PopupPosition.Right) {
			BossRaidInfo.instance.Init(MenuBtnTopUI.TopMenuMode.BossRaidInfo);
		}

	}

	void DestroyItemBox()
	{
		if( itemBoxs == null ) return;

		foreach( GameObject go in itemBoxs )
		{
			// Entries already destroyed elsewhere compare equal to null in Unity and are skipped.
			if( go == null ) continue;
			Destroy(go);
		}
		itemBoxs.Clear();
	}


}
