/*
 * Shows the guild-war ranking window with two tabs: server guild rankings, and a score ranking of
 * the player's own guild members. Init wires up widgets found under two scene roots, points the
 * scrolling viewport at the ranking area and requests the rank list, and rows are built when the
 * reply arrives. Switching tabs resets the scroll camera and rebuilds the rows. Each build first
 * destroys the rows held in rankingBoxList. While enabled, the window sits on the global UI closer
 * stack, whose close callback destroys the rows and hides the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildWarRank : GHSingleton<GuildWarRank, GuildWarRankAttribute>
{
	/// <summary>
	/// Marks which tab is active; AllChangeTabColor highlights the matching tab.
	/// </summary>
	public enum GuildWarRankingType
	{
		GuildRanking	= 0,
		OurRatio		= 1,
	}

	/// <summary>
	/// Starts at GuildRanking, the enum's zero value, which matches the tab Init highlights.
	/// </summary>
	GuildWarRankingType rankingType;

	Transform menuMainItemListUI2;
	Transform menuContentsUI2;
	Transform m_ItemListParent;
	GameObject m_ItemBox;
	UIViewport m_uiViewport;
	UIAnchor m_ItemBoxUIAnchor;
	Transform m_CameraInitPosTr;
	Transform m_TopLeft;
	Transform m_BottomRight;
	UIDraggableCamera m_uiDraggableCamera;

	Transform _TabGuildRanking;
	Transform _TabRatioRanking;

	List<GUILDWAR_RANK_INFO> guildwarRankInfoList = new List<GUILDWAR_RANK_INFO>();
	/// <summary>
	/// Rows currently shown. Both builders append to it and DestroyItemBox empties it first, so it
	/// holds only one tab's rows at a time.
	/// </summary>
	public BetterList<GuildWarRankingItem> rankingBoxList = new BetterList<GuildWarRankingItem>();

	void OnEnable()
	{
		// Keyed by the instance ID so OnDisable removes this same entry. The closer calls
		// MessageClose.
		GHGlobal.UICloser addCloser = new GHGlobal.UICloser (gameObject.GetInstanceID());
		addCloser.closeFn = MessageClose;
		addCloser.tr = transform;
		GHGlobal.PushUiCloserStack (addCloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}
	
	void SettingPrefab()
	{
		// GameObject.Find only sees active objects by name, so both roots must be active in the
		// scene when Init runs, or the following lookups throw.
		menuMainItemListUI2				= GameObject.Find("MenuMainItemListUI2").transform;
		m_ItemListParent				= menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarRankingItemList");
		m_ItemBox						= menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarRankingItem").gameObject;
		m_uiDraggableCamera				= menuMainItemListUI2.Find ("Camera").GetComponent<UIDraggableCamera> ();
		m_uiViewport					= menuMainItemListUI2.Find ("Camera").GetComponent<UIViewport> (); 
		m_ItemBoxUIAnchor				= menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

		menuContentsUI2					= GameObject.Find("MenuContentsUI2").transform;
		m_TopLeft						= menuContentsUI2.FindChild("Camera/GuildWarAreaGroup/GuildWarRankingArea/TopLeft");
		m_BottomRight					= menuContentsUI2.FindChild("Camera/GuildWarAreaGroup/GuildWarRankingArea/BottomRight").transform;
		m_CameraInitPosTr				= menuContentsUI2.FindChild("Camera/GuildWarAreaGroup/GuildWarRankingArea/CameraInitPos").transform;

		_TabGuildRanking				= transform.FindChild("Tab/TabGuildRanking");
		_TabRatioRanking				= transform.FindChild("Tab/TabRatioRanking");
	}	
	void SetCamera()
	{						
		// The viewport shows the region between the TopLeft and BottomRight markers of the ranking
		// area.
		m_uiViewport.topLeft			= m_TopLeft;
		m_uiViewport.bottomRight		= m_BottomRight;
		m_uiViewport.sourceCamera		= TG.FindParent("Camera",transform).GetComponent<Camera>();
		m_ItemBoxUIAnchor.uiCamera		= TG.FindParent("Camera",transform).GetComponent<Camera>();
		m_uiDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
		// A zero x scale lets the list be dragged only vertically.
		m_uiDraggableCamera.scale		= new Vector2(0.0f, 1f);
		m_uiDraggableCamera.Press (true);
	}

	void AllChangeTabColor()
	{
		ChangeTabColor(_TabGuildRanking, 	rankingType == GuildWarRankingType.GuildRanking);
		ChangeTabColor(_TabRatioRanking, 	rankingType == GuildWarRankingType.OurRatio);
	}

	void ChangeTabColor(Transform tabTr, bool isActive)
	{
		tabTr.FindChild("TabText").GetComponent<MaterialConfig>().ChangeFontColor(!isActive ? UIColor.DeactiveTabText : UIColor.ActiveTabText);
		tabTr.FindChild("TabBG").GetComponent<UISprite>().spriteName		= !isActive ? "BtnTabADeactive" : "BtnTabAActive";
	}


	public void Init()
	{
		SettingPrefab ();
		SetCamera ();
		// Rows are built in the reply callback rather than here.
		GetRankDataFromServer ();
		gameObject.SetActive (true);
		ChangeTabColor(_TabGuildRanking, true);
		ChangeTabColor(_TabRatioRanking, false);
	}

	void GetRankDataFromServer()
	{
		ServerMessage.instance.GuildWarRankList (Definition.Protocol.CGNETMESSAGE_RESULT_GUILDWAR_RANK_LIST, delegate(byte[] datas) {
			// The reply bytes are parsed into a rank list, which replaces the stored one before
			// the rows are rebuilt.
			Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_RANK_LIST msg = new Server.MsgStruct.SMESSAGE_RESULT_GUILDWAR_RANK_LIST(datas);
			guildwarRankInfoList			= msg.RankList;
			CreateGuildRankingBox();
		});
	}


	void CreateGuildRankingBox()
	{
		DestroyItemBox ();
		// Rows are 51 units apart and the first sits at y = 180. Row i is placed at 180 - 51*i, so
		// the third row (i = 2) lands at y = 78.
		float distance				= 50.9f + 0.1f;
		float initPositionY			= 160f + 20f;
		// Server order is kept: index i is shown as rank i + 1.
		for(int i = 0; i < guildwarRankInfoList.Count ; i++)
		{
			GameObject itemBox							= TG.Instantiate(m_ItemBox) as GameObject;
			itemBox.name								= m_ItemBox.name + i;
			itemBox.transform.parent					= m_ItemListParent.transform;
			itemBox.transform.localPosition				= new Vector3(0, -distance * i + initPositionY, 0);
			itemBox.transform.localScale				= Vector3.one;
			itemBox.SetActive(true);
			GuildWarRankingItem script					= itemBox.GetComponent<GuildWarRankingItem>(); 
			script.Init(guildwarRankInfoList[i]			, i);
			rankingBoxList.Add(script);
		}
	}

	void CreateOurGuildRatioRankingBox()
	{
		DestroyItemBox ();
		float distance				= 50.9f + 0.1f;
		float initPositionY			= 160f + 20f;

		// A copy is sorted so the guild manager's own member list keeps its order.
		List<GUILD_MEMBER_INFO> list = new List<GUILD_MEMBER_INFO>();
		for(int i = 0; i < GuildManager.instance.MyGuildMember.Count ; i++)
		{
			list.Add(GuildManager.instance.MyGuildMember[i]);
		}

		//점수별로 분류
		Score_Comparer sc = new Score_Comparer();
		list.Sort(sc);

		// Counts only placed rows, so skipped members leave no gaps. If the second member did not
		// attend, the third member takes position 1 and is shown as 2nd.
		int creatCount = 0;
		for(int i = 0; i < list.Count ; i++)
		{
			if(list[i].nIsGuildWarAttend == 0) continue;			//길드전 출전하지 않는 길드원 skip 처리.
			GameObject itemBox							= TG.Instantiate(m_ItemBox) as GameObject;
			itemBox.name								= m_ItemBox.name + creatCount;
			itemBox.transform.parent					= m_ItemListParent.transform;
			itemBox.transform.localPosition				= new Vector3(0, -distance * creatCount + initPositionY, 0);
			itemBox.transform.localScale				= Vector3.one;
			itemBox.SetActive(true);
			GuildWarRankingItem script					= itemBox.GetComponent<GuildWarRankingItem>(); 
			script.Init(list[i]							, creatCount);
			rankingBoxList.Add(script);
			creatCount++;
		}
	}

	/// <summary>
	/// Orders by nGuildWarTotalScore, highest first. Ties compare equal, and List.Sort is not
	/// stable, so tied members can appear in any order.
	/// </summary>
	public class Score_Comparer : IComparer<GUILD_MEMBER_INFO>
	{
		public int Compare(GUILD_MEMBER_INFO param1, GUILD_MEMBER_INFO param2)
		{
			int o1 = param1.nGuildWarTotalScore;
			int o2 = param2.nGuildWarTotalScore;
			if (o1 == o2)
				return 0;
			else if (o1 > o2)
				return -1;
			else
				return 1;
		}
	}

	void MessageClose()
	{
		DestroyItemBox ();
		gameObject.SetActive(false);
	}
	void DestroyItemBox()
	{
		if( rankingBoxList != null)
		{
			// Rows already destroyed elsewhere compare equal to null in Unity and are skipped.
			// Release then empties the list for the next build.
			foreach(GuildWarRankingItem item in rankingBoxList)
			{
				if(item != null) Destroy(item.gameObject);
			}

			rankingBoxList.Release();
		}
	}

	void MessageTabGuildRanking()
	{
		rankingType = GuildWarRankingType.GuildRanking;
		AllChangeTabColor();
		// The scroll camera returns to its start position, so a scroll offset from the previous
		// tab is not kept.
		m_uiDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
		CreateGuildRankingBox();
	}
	void MessageTabRatioRanking()
	{
		rankingType = GuildWarRankingType.OurRatio;
		AllChangeTabColor();
		m_uiDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
		CreateOurGuildRatioRankingBox();
	}
}
