/*
 * Builds the guild war battle history popup: Init looks up its UI objects, resets the drag camera,
 * selects the our-guild tab and requests the battle log from the server. The response callback
 * groups log entries by attacking user into an our-guild dictionary and an enemy dictionary, then
 * adds members who have a positive defence count but made no attack, and shows the our-guild rows.
 * The tab methods destroy the current rows, reset the camera and rebuild rows from the
 * dictionaries already filled, with no new server request. OnEnable and OnDisable add and remove a
 * closer on the shared UI close stack, through which MessageClose is called.
 */
using UnityEngine;
using System.Collections.Generic;

using static Server.MsgStruct;
using static Definition;

public class GuildWarHistory : GHSingleton< GuildWarHistory, GuildWarHistoryAttribute >
{
	public class GUILDWAR_BATTLE_LOG_SUM
	{
		public int		UserClass				= 0;

		public string	UserName;
		public int		UserDefenceCount		= 0;

		public string	Defence1UserName;
		public int		Defence1GetScore			= 0;

		public string	Defence2UserName;
		public int		Defence2GetScore			= 0;

		/// <summary>
		/// Adds only positive slot scores, so a -1 or 0 slot counts as nothing; e.g.
		/// Defence1GetScore 3 and Defence2GetScore -1 give 3.
		/// </summary>
		public int		FullScore
		{
			get	
			{
				int iDefence1SocreSum = 0;
				int iDefence2SocreSum = 0;

				if (Defence1GetScore > 0)		{	iDefence1SocreSum = Defence1GetScore;	}
				if (Defence2GetScore > 0)		{	iDefence2SocreSum = Defence2GetScore;	}

				return iDefence1SocreSum + iDefence2SocreSum;	
			}
		}
	}

	public enum GuildWarHistoryType
	{
		OurGuild,			// 아군길드
		EnemyGuild,			// 적군길드
		CurrentState,		// 현황
	}

	/// <summary>
	/// Keyed by attacker user UID for attackers of our own guild; filled by CreateHistoryBox and
	/// read by ShowOurBattleLog.
	/// </summary>
	Dictionary<long, GUILDWAR_BATTLE_LOG_SUM>		ourBattleLog			= new Dictionary<long, GUILDWAR_BATTLE_LOG_SUM>();
	/// <summary>
	/// Same shape as ourBattleLog, holding every attacker whose guild UID is not ours.
	/// </summary>
	Dictionary<long, GUILDWAR_BATTLE_LOG_SUM>		enemyBattleLog			= new Dictionary<long, GUILDWAR_BATTLE_LOG_SUM>();


	GuildWarHistoryType			historyType;
	/// <summary>
	/// Replaced wholesale by the list in the server response.
	/// </summary>
	List<GUILDWAR_BATTLE_LOG>	guildWarLogList			= new List<GUILDWAR_BATTLE_LOG>();

	Transform					menuMainItemListUI2;
	Transform					menuContentsUI2;

	Transform					m_ItemListParent;					//생성할 아이템 박스 부모
	GameObject					m_ItemBox;							//원본 아이템 박스
	UIDraggableCamera				m_uiDraggableCamera;
	UIViewport						m_uiViewport;						//원본 뷰포트

	UIAnchor						m_ItemBoxUIAnchor;


	Transform					m_CameraInitPosTr;
	Transform					m_TopLeft;
	Transform					m_BottomRight;
	/// <summary>
	/// Row components currently on screen; DestroyItemBox destroys their objects and releases the
	/// list before each rebuild.
	/// </summary>
	public BetterList< GuildWarHistoryItem >		historyBoxList			= new BetterList< GuildWarHistoryItem >();

	Transform					_TabOur;
	Transform					_TabEnemy;
	Transform					_TabState;

	/// <summary>
	/// Turned on by a Show method that created no row, and turned off again by DestroyItemBox.
	/// </summary>
	GameObject					m_EmptyHistory;


	void OnEnable()
	{
		// The closer is keyed by this object's instance ID so OnDisable removes exactly this
		// entry.
		GHGlobal.UICloser MyUICloser = new GHGlobal.UICloser(gameObject.GetInstanceID());
		MyUICloser.closeFn = MessageClose;
		MyUICloser.tr = transform;
		GHGlobal.PushUiCloserStack(MyUICloser);
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}

	/// <summary>
	/// Must run before SetCamera and any Show method, since they use every reference resolved here;
	/// GameObject.Find only sees active objects, so both menu roots must be active at that point.
	/// </summary>
	void SettingPrefab()
	{
		menuMainItemListUI2 = GameObject.Find("MenuMainItemListUI2").transform;
		m_ItemListParent = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarHistoryItemList");
		m_ItemBox = menuMainItemListUI2.FindChild("AnchorCenter/Panel/GuildWarBoxUI/GuildWarHistoryItem").gameObject;

		m_uiDraggableCamera				= menuMainItemListUI2.Find("Camera").GetComponent<UIDraggableCamera>();
		m_uiViewport					= menuMainItemListUI2.Find("Camera").GetComponent<UIViewport>();

		m_ItemBoxUIAnchor				= menuMainItemListUI2.FindChild("AnchorCenter").GetComponent<UIAnchor>();

		menuContentsUI2				= GameObject.Find("MenuContentsUI2").transform;
		m_TopLeft						= menuContentsUI2.FindChild("Camera/GuildWarAreaGroup/GuildWarHistoryArea/TopLeft");
		m_BottomRight					= menuContentsUI2.FindChild("Camera/GuildWarAreaGroup/GuildWarHistoryArea/BottomRight").transform;
		m_CameraInitPosTr				= menuContentsUI2.FindChild("Camera/GuildWarAreaGroup/GuildWarHistoryArea/CameraInitPos").transform;

		_TabOur							= transform.FindChild("Tab/TabOur");
		_TabEnemy						= transform.FindChild("Tab/TabEnemy");
		_TabState						= transform.FindChild("Tab/TabState");

		m_EmptyHistory					= transform.FindChild("EmptyHistory").gameObject;
	}

	void AllChangeTabColor()
	{
		// Exactly one of the three tabs matches historyType and gets the active text colour and
		// sprite.
		ChangeTabColor(_TabOur, historyType == GuildWarHistoryType.OurGuild);
		ChangeTabColor(_TabEnemy, historyType == GuildWarHistoryType.EnemyGuild);
		ChangeTabColor(_TabState, historyType == GuildWarHistoryType.CurrentState);
	}

	void ChangeTabColor( Transform tabTr, bool isActive )
	{
		tabTr.FindChild("TabText").GetComponent<MaterialConfig>().ChangeFontColor(!isActive ? UIColor.DeactiveTabText : UIColor.ActiveTabText);
		tabTr.FindChild("TabBG").GetComponent<UISprite>().spriteName = !isActive ? "BtnTabADeactive" : "BtnTabAActive";
	}

	/// <summary>
	/// Points the viewport at the history area corners, binds viewport and anchor to the camera of
	/// the nearest parent named "Camera", and moves the drag camera back to its initial position;
	/// the scale of (0, 1) lets dragging move it vertically only.
	/// </summary>
	public void SetCamera()
	{
		m_uiViewport.topLeft = m_TopLeft;
		m_uiViewport.bottomRight = m_BottomRight;
		m_uiViewport.sourceCamera =TG.FindParent("Camera", transform).GetComponent<Camera>();

		m_ItemBoxUIAnchor.uiCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();

		m_uiDraggableCamera.transform.localPosition = m_CameraInitPosTr.localPosition;
		m_uiDraggableCamera.scale = new Vector2(0.0f, 1.0f);

		m_uiDraggableCamera.Press(true);
	}

	/// <summary>
	/// Null entries are skipped, which also covers row objects Unity has already destroyed.
	/// </summary>
	void DestroyItemBox()
	{
		if(historyBoxList != null)
		{
			foreach( GuildWarHistoryItem item in historyBoxList )
			{
				if(item != null)
				{
					Destroy(item.gameObject);
				}
			}

			historyBoxList.Release();
		}
		m_EmptyHistory.SetActive(false);
	}

	/// <summary>
	/// SettingPrefab has to come before SetCamera, which reads the references it fills.
	/// </summary>
	public void Init()
	{
		SettingPrefab();
		SetCamera();

		// Stores the current user's own member entry, or null if the member list has no entry with
		// that UID.
		GuildWarInfo.instance.myGuildMemberInfo = GuildManager.instance.MyGuildMember.Find( x => x.eidUser == GHGlobal.instance.userInfo.userUID );


		historyType = GuildWarHistoryType.OurGuild;
		AllChangeTabColor();			//	탭 컬러 설정
		// Rows are created from the server callback, not here, so the object is activated before
		// any row exists.
		GetHistoryFromServer();



		gameObject.SetActive(true);
	}

	void GetHistoryFromServer()
	{
		// Cleared before the request so entries from an earlier opening do not mix into the new
		// response.
		ourBattleLog.Clear();
		enemyBattleLog.Clear();
		guildWarLogList.Clear();

		ServerMessage.instance.GuildWarGetBattleLog( Protocol.CGNETMESSAGE_RESULT_GUILDWAR_GET_BATTLE_LOG , ( bytedatas ) =>
		{
			SMESSAGE_RESULT_GUILDWAR_GET_BATTLE_LOG recv = new SMESSAGE_RESULT_GUILDWAR_GET_BATTLE_LOG( bytedatas );
			guildWarLogList = recv.battleLog;

			CreateHistoryBox();
		});
	}


	/// <summary>
	/// Two passes: battle log entries first, then defence-count members with no entry. Worked
	/// example: our attacker A with entries against X scoring 2, Y scoring 1 and Z scoring 3 gets
	/// Defence1 X/2 from the first, Defence2 Y/1 from the second, and the third overwrites Defence2
	/// with Z/3, so FullScore is 5.
	/// </summary>
	void CreateHistoryBox()
	{
		for (int i = 0; i < guildWarLogList.Count; i++)
		{
			if (guildWarLogList[i] == null)							{	continue;	}
			// Without the user's guild info every entry is skipped, leaving only the rows added by
			// the second pass.
			if (GuildManager.instance.UserGuildInfo == null)		{	continue;	}

			var BattleLog = guildWarLogList[i];




			// The side is decided by the attacking guild's UID alone; any attacker from another
			// guild goes to the enemy dictionary.
			if (BattleLog.AttackGuildUID == GuildManager.instance.UserGuildInfo.eidGuild)
			{
				// 아군
				if (!ourBattleLog.ContainsKey(BattleLog.AttackUserUID))
				{
					GUILDWAR_BATTLE_LOG_SUM InsertData	= new GUILDWAR_BATTLE_LOG_SUM();
					InsertData.UserName					= BattleLog.AttackUserName;

					InsertData.Defence1UserName			= BattleLog.DefenceUserName;
					InsertData.Defence1GetScore			= BattleLog.GetScore;

					InsertData.Defence2UserName			= "";
					InsertData.Defence2GetScore			= 0;



					// The loop does not stop at a match; if no member matches, class and defence
					// count keep their defaults of 0.
					for (int j = 0; j < GuildManager.instance.MyGuildMember.Count; j++)
					{
						if( GuildManager.instance.MyGuildMember[j].eidUser == BattleLog.AttackUserUID	)
						{
							InsertData.UserDefenceCount = GuildManager.instance.MyGuildMember[j].nGuildWarDefenceCount;
							InsertData.UserClass = GuildManager.instance.MyGuildMember[j].nGuildMemberClass;
						}
					}
					ourBattleLog.Add(BattleLog.AttackUserUID, InsertData);
				}
				else
				{
					ourBattleLog[BattleLog.AttackUserUID].Defence2UserName		= BattleLog.DefenceUserName;
					ourBattleLog[BattleLog.AttackUserUID].Defence2GetScore		= BattleLog.GetScore;
				}
			}
			else
			{
				// 적군
				if (!enemyBattleLog.ContainsKey(BattleLog.AttackUserUID))
				{
					GUILDWAR_BATTLE_LOG_SUM InsertData = new GUILDWAR_BATTLE_LOG_SUM();
					InsertData.UserName					= BattleLog.AttackUserName;

					InsertData.Defence1UserName			= BattleLog.DefenceUserName;
					InsertData.Defence1GetScore			= BattleLog.GetScore;

					InsertData.Defence2UserName			= "";
					InsertData.Defence2GetScore			= 0;

					// Enemy class and defence count come from GuildWarInfo lookups rather than
					// from our member list.
					InsertData.UserDefenceCount			= GuildWarInfo.instance.GetEnemyGuildMemberDefenceCount(BattleLog.AttackUserUID);
					InsertData.UserClass				= GuildWarInfo.instance.GetEnemyGuildMemberClass(BattleLog.AttackUserUID);


					enemyBattleLog.Add(BattleLog.AttackUserUID, InsertData);
				}
				else
				{
					enemyBattleLog[BattleLog.AttackUserUID].Defence2UserName		= BattleLog.DefenceUserName;
					enemyBattleLog[BattleLog.AttackUserUID].Defence2GetScore		= BattleLog.GetScore;
				}
			}
		}


		// Members with a positive defence count and no attack entry get a row with empty defender
		// names and zero scores; members with a count of 0 or less and no attack get no row.
		for (int i = 0; i < GuildManager.instance.MyGuildMember.Count; i++)
		{
			if (GuildManager.instance.MyGuildMember[i].nGuildWarDefenceCount <= 0)		{	continue;	}

			if (!ourBattleLog.ContainsKey(GuildManager.instance.MyGuildMember[i].eidUser))
			{
				GUILDWAR_BATTLE_LOG_SUM InsertData	= new GUILDWAR_BATTLE_LOG_SUM();
				InsertData.UserName					= GuildManager.instance.MyGuildMember[i].strNickname;

				InsertData.Defence1UserName			= string.Empty;
				InsertData.Defence1GetScore			= 0;

				InsertData.Defence2UserName			= string.Empty;
				InsertData.Defence2GetScore			= 0;

				InsertData.UserDefenceCount = GuildManager.instance.MyGuildMember[i].nGuildWarDefenceCount;
				InsertData.UserClass = GuildManager.instance.MyGuildMember[i].nGuildMemberClass;

				ourBattleLog.Add(GuildManager.instance.MyGuildMember[i].eidUser, InsertData);
			}
		}
		var EnemyGuildMemberInfoList = GuildWarManager.instance._enemyGuildMemberInfoList;
		for (int i = 0; i < EnemyGuildMemberInfoList.Count; i++)
		{
			if (EnemyGuildMemberInfoList[i].nGuildWarDefenceCount <= 0)		{	continue;	}

			if (!enemyBattleLog.ContainsKey(EnemyGuildMemberInfoList[i].eidUser))
			{
				GUILDWAR_BATTLE_LOG_SUM InsertData	= new GUILDWAR_BATTLE_LOG_SUM();
				InsertData.UserName					= EnemyGuildMemberInfoList[i].strNickname;

				InsertData.Defence1UserName			= string.Empty;
				InsertData.Defence1GetScore			= 0;

				InsertData.Defence2UserName			= string.Empty;
				InsertData.Defence2GetScore			= 0;

				InsertData.UserDefenceCount			= EnemyGuildMemberInfoList[i].nGuildWarDefenceCount;
				InsertData.UserClass				= EnemyGuildMemberInfoList[i].nGuildMemberClass;

				enemyBattleLog.Add(EnemyGuildMemberInfoList[i].eidUser, InsertData);
			}
		}


		// Only the our-guild rows are built after the response, matching the tab Init selected.
		ShowOurBattleLog();
	}


	/// <summary>
	/// Clones the template once per summary and stacks the clones 66 units apart downward, e.g. row
	/// 0 at y 0 and row 2 at y -132; row order is the dictionary's enumeration order, not sorted by
	/// score.
	/// </summary>
	void ShowOurBattleLog()
	{
		int positionValue						= 66;
		int rowCount									= 0;

		foreach( GUILDWAR_BATTLE_LOG_SUM value in ourBattleLog.Values )
		{
			GameObject byebye					= (GameObject)TG.Instantiate( m_ItemBox );
			// The row index is appended to the template name, e.g. the template name followed by
			// "2" for the third row.
			byebye.name							= m_ItemBox.name + rowCount;
			byebye.transform.parent				= m_ItemListParent;
			byebye.transform.localPosition		= new Vector3( 0, -positionValue * rowCount );
			byebye.transform.localScale			= Vector3.one;
			byebye.SetActive(true);

			GuildWarHistoryItem script			= byebye.GetComponent< GuildWarHistoryItem >();
			// The zero-based row index is passed, and the row displays it one-based.
			script.Init(value, rowCount);
			historyBoxList.Add(script);

			rowCount++;
		}

		if (rowCount <= 0)
		{
			m_EmptyHistory.SetActive(true);
		}
	}

	/// <summary>
	/// Same layout as ShowOurBattleLog, built from the enemy dictionary.
	/// </summary>
	void ShowEnemyBattleLog()
	{
		int positionValue						= 66;
		int rowCount									= 0;

		foreach( GUILDWAR_BATTLE_LOG_SUM value in enemyBattleLog.Values )
		{
			GameObject byebye					= (GameObject)TG.Instantiate( m_ItemBox );
			byebye.name							= m_ItemBox.name + rowCount;
			byebye.transform.parent				= m_ItemListParent;
			byebye.transform.localPosition		= new Vector3( 0, -positionValue * rowCount );
			byebye.transform.localScale			= Vector3.one;
			byebye.SetActive(true);

			GuildWarHistoryItem script			= byebye.GetComponent< GuildWarHistoryItem >();
			script.Init(value, rowCount);
			historyBoxList.Add(script);


			rowCount++;
		}

		if (rowCount <= 0)
		{
			m_EmptyHistory.SetActive(true);
		}
	}


	/// <summary>
	/// rowCount is never incremented, so this tab always shows the empty notice.
	/// </summary>
	void ShowCurrentBattleState()
	{
		int rowCount = 0;


		if (rowCount <= 0)
		{
			m_EmptyHistory.SetActive(true);
		}
	}

	/// <summary>
	/// Reached through the UI closer; deactivating the object then triggers OnDisable, which
	/// removes that closer from the stack.
	/// </summary>
	void MessageClose()
	{
		DestroyItemBox();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// DestroyItemBox runs first so the old rows and the empty notice are cleared before the new
	/// tab's rows are added.
	/// </summary>
	void MessageTabOur()
	{
		DestroyItemBox();
		SetCamera();

		historyType = GuildWarHistoryType.OurGuild;
		AllChangeTabColor();		// 탭 컬러 설정
		ShowOurBattleLog();
	}

	void MessageTabEnemy()
	{
		DestroyItemBox();
		SetCamera();

		historyType = GuildWarHistoryType.EnemyGuild;
		AllChangeTabColor();		// 탭 컬러 설정
		ShowEnemyBattleLog();
	}

	void MessageTabState()
	{
		DestroyItemBox();
		SetCamera();

		historyType = GuildWarHistoryType.CurrentState;
		AllChangeTabColor();		// 탭 컬러 설정
		ShowCurrentBattleState();
	}
}
