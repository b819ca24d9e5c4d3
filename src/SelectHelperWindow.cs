/*
 * Drives the helper-selection screen shown before entering a dungeon stage. ShowHelperList fills
 * the header panels, builds a scrolling column of HelperBox entries from the player's sub
 * guardian, usable friends and recommended players, and sets up the entry cost display. A click on
 * a box goes through SetFriendHelper, which marks the box, fills the friend panel, stores the
 * choice on the shared user info and turns on the start button through SetStartButton and isReady.
 * The start button leads through MessageEnterStage or AutoEnterStage to PlayStage, which picks a
 * cost route, and EnterStage then tears down the list with SceneEnd and sends the enter request.
 * OnEnterStageResult writes the server's counts, stamina, drops and medal points into GHGlobal
 * state and loads the stage scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using static Server.MsgStruct;
using Client;
using CodeStage.AntiCheat.ObscuredTypes;
using static Definition;
using Server;

public class SelectHelperWindow : MonoBehaviour
{
    /// <summary>
    /// Set by InitInstance and cleared in OnDestroy. The static InsertRecommendFriendList checks
    /// it, so a server reply that arrives after the window is gone changes nothing.
    /// </summary>
    public static SelectHelperWindow instance;
    /// <summary>
    /// GameObject of the HelperBox currently marked in the list, or null when nothing is chosen. It
    /// is compared with the clicked box so that a second click on the same box deselects it.
    /// </summary>
    GameObject selectedHelperBox;
    /// <summary>
    /// Cached in InitInstance. When SceneEnd finds it null (the object was destroyed), it takes
    /// that as the signal to unregister itself from the scene-end callback list.
    /// </summary>
    GameObject m_go;

    public UITexture characterType;
    public UILabel characterLevel;
    UILabel characterClass;

    public UITexture myHelperClassIconM;
    public UISprite myHelperStarGrade;
    public UILabel myHelperLevel;
    public UILabel myHelperSkillLevel;
    UISprite myHelperLevelBg;
    public UITexture friendHelperClassIconM;
    public UILabel friendHelperLevel;
    public UILabel friendHelperSkillLevel;
    UISprite friendHelperLevelBg;
    public UISprite friendHelperStarGrade;
    public GameObject FriendHelperStarGradeBg;


    /// <summary>
    /// Hidden template box. Its GameObject is passed to TG.Instantiate for every list entry, and
    /// the results go under listParent, starting at the template's own local position.
    /// </summary>
    public HelperBox baseHelperBox;
    public Transform listParent;
    /// <summary>
    /// Local position for the next box added to the list. SettingPrefabs resets it to the
    /// template's position, and it moves down 100 units per box, so the third box sits 200 units
    /// below the first.
    /// </summary>
    public Vector3 itemNextPosition;
    public GameObject btnStartAttack;
    UILabel attackStart;
    
    public UISprite attackStartBg;
    public UISprite gemIcon;
    public UILabel enterCost;
    public Transform guardianPosition;
    public UISprite bgGuardianInfo;
    UISprite costTypeIcon;


    GameObject starGradeGroupMyHelper;
    UISprite faceRect;
    GameObject starGradeGroupFriendHelper;
    UISprite faceRectFriend;

    Transform premiumUI;

    UIViewport uIViewport;
    Transform topLeft;
    Transform bottomRight;

    Transform listCamera;

    Client.GuardianInfo myHelperGuardianInfo;
    UIScrollBar itemListScrollBar;

    UISprite crystalCostIcon;
    UISprite keyCostIcon;
    UILabel premiumCost;
    ShortTimeMessageGuardianOverLap shortTimeMessage;

    /// <summary>
    /// Number of boxes added during this showing. SetScrollBarNCollider multiplies it by the
    /// 100-unit row height to size the scroll area.
    /// </summary>
    int boxCount = 0;
    /// <summary>
    /// Makes the child lookups in SettingPrefabs run only once per component lifetime, since the
    /// window is shown again without being rebuilt.
    /// </summary>
    bool isSettingPrefabs = false;
    bool isWindowDungeon = false;
    /// <summary>
    /// False while ShowHelperList runs and true once it finishes, so other code can poll
    /// GetisEndCreateHelperList.
    /// </summary>
    bool isEndCreateHelperList = false;
    /// <summary>
    /// Shine effect placed on the friend helper icon. It is kept in a field so that OnEnable and
    /// SetFriendHelper can destroy it before a new one is spawned.
    /// </summary>
    GameObject enchantIcon2;

    /// <summary>
    /// Set by the first recommended-friend reply and reset in SceneEnd, so further replies during
    /// the same showing are ignored.
    /// </summary>
    bool receiveHelper;

    public int selctFriendHelperGuardianID = 0;
    public int selctFriendHelperGuardianLevel = 0;
    /// <summary>
    /// Cost route chosen just before EnterStage runs; StartEnterStage passes it unchanged to the
    /// server with the stage enter request.
    /// </summary>
    public enum StageEnterCostType
    {
        NotUseCrystalEnterStage,        // 일반 스테이지 입장. 0
        UseCrystalEnterPremium,         // 유료 크리스탈 사용 해서 스테이지 입장. 1
        PremiumDungeonKey,              // 프리미엄 던전 열쇠를 사용해서 입장. 2 
    }
    StageEnterCostType useCrystal = StageEnterCostType.NotUseCrystalEnterStage;

    /// <summary>
    /// Realtime moment before which EnterStage does nothing. Each call pushes it one second ahead,
    /// which swallows repeated taps.
    /// </summary>
    float nextEnableTime = 0.0f;

    public int selectMapID = 0;
    Client.FriendInfo friendInfo;

    /// <summary>
    /// Follows the start button state set by SetStartButton. While it is false, PlayStage refuses
    /// to proceed and asks the player to pick a helper.
    /// </summary>
    bool isReady = false;

    UICheckbox m_autoRestartStageButton;
    GameObject m_autoRestartBtnText;
    UILabel m_autoRestartBtnCheckBoxText;
    
    /// <summary>
    /// Clears the static pointer and releases the three textures this window fills through
    /// BundleTextureLoad.
    /// </summary>
    void OnDestroy()
    {
        instance = null;

        GHGlobal.Release(characterType);
        GHGlobal.Release(myHelperClassIconM);
        GHGlobal.Release(friendHelperClassIconM);
    }

    void OnEnable()
    {
        // A shine left on the friend icon from the previous showing would otherwise stay over a
        // panel that is about to be cleared.
        if ( enchantIcon2 )
            Destroy( enchantIcon2 );

        // Registers on the shared close stack under this object's instance ID, so a global close
        // or back action reaches MessageClose. OnDisable removes the entry using the same ID.
        GHGlobal.UICloser closer = new GHGlobal.UICloser( gameObject.GetInstanceID() );
        closer.closeFn = MessageClose;
        closer.tr = transform;
        GHGlobal.PushUiCloserStack( closer );



        // The attack menu's back handling stays off for as long as this window is enabled;
        // OnDisable turns it back on.
        if (GHGlobal.instance != null)
        {
            GHGlobal.instance.Set_isAttackMenuBack(false);
        }
    }

    void OnDisable()
    {
        GHGlobal.RemoveUiCloseStack( gameObject.GetInstanceID() );

        if( GHGlobal.instance )
            GHGlobal.instance.Set_isAttackMenuBack( true );
    }


    void MessageClose()
    {
        SceneEnd();
    }

    #region Message From SelectWindow

    /// <summary>
    /// Registers SceneEnd in the repeating scene-end list, so the boxes are torn down whenever a
    /// scene ends while this window exists.
    /// </summary>
    public void InitInstance()
    {
        m_go = gameObject;
        instance = this;
        StagePropertie.OnEndSceneExecuteRepeat.Add(SceneEnd);
    }

    void SceneEnd()
    {
        // The callback list can outlive this object. When the cached GameObject is gone, the
        // handler removes itself instead of touching destroyed UI.
        if ( m_go == null )
        {
            StagePropertie.OnEndSceneExecuteRepeat.Remove( SceneEnd );
            return;
        }

        // Only in normal and attack-monster modes are the boxes destroyed, the marks cleared and
        // the window hidden; in other modes a scene end leaves the list as it is. Resetting
        // receiveHelper lets the next showing accept a new recommended list.
        if ((GHGlobal.GameMode.Normal == StagePropertie.GameMode) || (GHGlobal.GameMode.AttackMonster == StagePropertie.GameMode))
        {
            HelperBox.DestroyItems();
            HelperBox.IsSelectMarkAll(false);

            CloseParentOnCloseScene();
            receiveHelper = false;
        }
    }

    /// <summary>
    /// Runs at the start of every ShowHelperList. It hides the whole UI root first so the rebuild
    /// happens out of view; ShowHelperList makes the root active again once the data is in place.
    /// </summary>
    void SettingPrefabs()
    { 
        selectedHelperBox = null;
		baseHelperBox.gameObject.SetActive(false);
        gameObject.transform.root.gameObject.SetActive(false);

        // The list camera sits under a HelperBoxList child of the root rather than under this
        // transform, so the lookup starts at transform.root.
        Transform helperBoxListTransform = base.transform.root.FindChild("HelperBoxList");
        listCamera = helperBoxListTransform.Find("ListCamera");
        uIViewport = listCamera.GetComponent<UIViewport>();

        listParent = baseHelperBox.transform.parent;
		itemNextPosition = baseHelperBox.transform.localPosition;

        // Monster arena mode has no close button. The button is destroyed rather than hidden, so
        // nothing can enable it again.
        if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
        {
            Transform btnClose = transform.Find("BtnClose");
            if (btnClose != null)
                Destroy(btnClose.gameObject);
        }

        myHelperClassIconM.shader = StagePropertie.AlphaTest;
        friendHelperClassIconM.shader = StagePropertie.AlphaTest;

        // These lookups are stored in fields, and the flag keeps them from repeating on every
        // showing.
        if (isSettingPrefabs == false)
        {
			itemListScrollBar = transform.FindChild ("ScrollBar").GetComponent<UIScrollBar>();
            topLeft = transform.FindChild("HelperBoxListArea/TopLeft");
			bottomRight = transform.FindChild ("HelperBoxListArea/BottomRight");
			costTypeIcon = transform.FindChild("EntryCostInfo/costTypeIcon").GetComponent<UISprite>();
			
			myHelperLevelBg = transform.FindChild("MyHelper/MyHelperLevelBg").GetComponent<UISprite>();
			friendHelperLevelBg = transform.FindChild("FriendHelper/FriendHelperLevelBg").GetComponent<UISprite>();
			
			attackStart = transform.FindChild("BtnStartAttack/TextStartAttackScale/TextStartAttack").GetComponent<UILabel>();
			characterClass = transform.FindChild("CharacterInfo/CharacterClass").GetComponent<UILabel>();
            
			premiumUI = transform.FindChild("PremiumDungeonUI");

			crystalCostIcon = transform.FindChild("EntryCostInfo/cost/CrystalCostIcon").GetComponent<UISprite>();
			keyCostIcon = transform.FindChild("EntryCostInfo/cost/KeyCostIcon").GetComponent<UISprite>();
			premiumCost = transform.FindChild("EntryCostInfo/cost/PremiumCost").GetComponent<UILabel>();
			
			faceRect = transform.FindChild("MyHelper/MyHelperFaceRect").GetComponent<UISprite>(); 
			starGradeGroupMyHelper = transform.FindChild("MyHelper/StarGradeGroupMyHelper").gameObject;
			faceRectFriend = transform.FindChild("FriendHelper/FriendHelperFaceRect").GetComponent<UISprite>(); 
			starGradeGroupFriendHelper = transform.FindChild("FriendHelper/StarGradeGroupFriendHelper").gameObject;
			
			m_autoRestartStageButton = transform.FindChild("AutoHuntingButton/BtnReStartStage/ShowCheckbox").GetComponent<UICheckbox>();
            m_autoRestartBtnText = transform.FindChild("AutoHuntingButton/Text").gameObject;
            m_autoRestartBtnCheckBoxText = transform.FindChild("AutoHuntingButton/Text2").GetComponent<UILabel>();

            isSettingPrefabs = true;
        }

		// Looked up on every call, outside the cached block, and kept hidden until MessageKeyInfo
		// shows it.
		shortTimeMessage = transform.FindChild("PremiumDungeonUI/ShortTimeMessageGuardianOverLap").GetComponent<ShortTimeMessageGuardianOverLap>();
        shortTimeMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows a two-second balloon explaining the dungeon key, pointing right and down from the
    /// origin. Nothing happens if the balloon child was not found.
    /// </summary>
    void MessageKeyInfo()
    {
        print(string.Format("MessageKeyInfo : {0}", shortTimeMessage));
        if (shortTimeMessage != null)
            shortTimeMessage.Init(GetLoc.Get("_던젼키_설명"), new Vector3(0, 0, 0), 2f, -48f, ShortTimeMessageGuardianOverLap.BalloonDirection.RightDown);
    }

	/// <summary>
	/// Counts down once a second to the next midnight by GHGlobal's real time and writes the
	/// remainder as hh:mm:ss to whichever the child carries, a UILabel or a TextMesh.
	/// ShowHelperList starts it by name, which lets the matching StopCoroutine by name stop an
	/// earlier copy.
	/// </summary>
	IEnumerator CoroutineRegenAnimation()
	{
		TextMesh regenRefreshTimeTextMesh = transform.FindChild("PremiumDungeonUI/StaminaRegenTime").GetComponent<TextMesh>();
        UILabel regenRefreshTimeUILabel = transform.FindChild("PremiumDungeonUI/StaminaRegenTime").GetComponent<UILabel>();

        // Next midnight is found by adding one day and then subtracting the hour, minute and
        // second. From 14:25:10 this gives 00:00:00 of the next day, a span of 09:34:50;
        // milliseconds are not removed, so the target lies a fraction of a second past midnight.
        System.DateTime now = GHGlobal.GetCurrentRealDateTime();
		System.DateTime resetTime = now.AddDays(1);
		resetTime = resetTime.AddHours(-resetTime.Hour);
		resetTime = resetTime.AddMinutes(-resetTime.Minute);
		resetTime = resetTime.AddSeconds(-resetTime.Second);
		System.TimeSpan span = resetTime - now;
		
		while( true )
		{
			now = GHGlobal.GetCurrentRealDateTime();
			span = resetTime - now;
			// Once midnight passes, the free premium entry count is zeroed locally, the following
			// midnight is computed the same way, and the count label is redrawn.
			if( 0 >= span.TotalMilliseconds ) 
				{
					resetTime = now.AddDays(1);
					resetTime = resetTime.AddHours(-resetTime.Hour);
					resetTime = resetTime.AddMinutes(-resetTime.Minute);
					resetTime = resetTime.AddSeconds(-resetTime.Second);
					GHGlobal.instance.userInfo.guerrillaDungeonInCount = 0;
					print("GHGlobal.instance.userInfo.guerrillaDungeonInCount = 0");
					RefreshPremiumDungeonStaminaCount();
				}

            if (regenRefreshTimeUILabel != null)
                regenRefreshTimeUILabel.text = string.Format ("{0:00}:{1:00}:{2:00}",span.Hours, span.Minutes, span.Seconds);
			if (regenRefreshTimeTextMesh != null)
				regenRefreshTimeTextMesh.text = string.Format ("{0:00}:{1:00}:{2:00}",span.Hours, span.Minutes, span.Seconds);
			// The loop never ends by itself. It stops only through StopCoroutine or when its
			// GameObject is deactivated or destroyed.
			yield return new WaitForSeconds(1);
		}
	}

    #endregion

    #region Refreshing Values
    /// <summary>
    /// Lets other UI wait until ShowHelperList has run to completion.
    /// </summary>
    public bool GetisEndCreateHelperList()
    {
        return isEndCreateHelperList;
    }

    /// <summary>
    /// Entry point for each showing. SettingPrefabs has to run first, because it resets
    /// itemNextPosition and fetches the widgets the rest of the method uses; boxCount is zeroed
    /// before any box is added. mapID indexes dungeonAttributeMap unless _isWindowDungeon is true,
    /// in which case the shown cost comes from the current window dungeon's NormalExp.
    /// </summary>
    public void ShowHelperList(int mapID, bool _isWindowDungeon = false)
    {
        isEndCreateHelperList = false;

        this.isWindowDungeon = _isWindowDungeon;

        boxCount = 0;

        selectMapID = mapID;

        
		SettingPrefabs();

        MiniGuardianInfo.instance.HideItemInfo();
        SelectHelperUIRoot.instance.SetActiveChild(true);
        StagePropertie.RegisteUnload(this, false, null);
        gameObject.transform.root.gameObject.SetActive(true);
        // Drops any friend chosen during a previous showing; SetFriendHelperCommon writes these
        // fields again when a friend box is picked.
        GHGlobal.instance.userInfo.friendInfo = null;
        GHGlobal.instance.userInfo.friendAattackerGuardianLevel = 0;

        ClassType userClass = GHGlobal.instance.userInfo.startCharacterClassType;
		BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (characterType, StringConverter.ConverHeroName ((short)userClass) + "Circle", StagePropertie.AlphaTest, false));

        costTypeIcon.spriteName = GHGlobal.instance.StaminaName();

        if (GHGlobal.ShowDebugLog)
            Debug.Log("costTypeIcon.spriteName = " + costTypeIcon.spriteName);

        characterLevel.text = string.Format("Lv {0}", GHGlobal.classAttributeMap[userClass].Level);
        characterClass.text = StringConverter.ConvertToClassString(userClass);

        // An attackGuardianUID of zero means no main guardian is set, and ClearMyGuardianInfo1
        // blanks the panel.
        if (GHGlobal.instance.userInfo.attackGuardianUID != 0)
        {
            myHelperGuardianInfo = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.attackGuardianUID);

            	
			// The shown level is capped at the character's level: a Lv 45 guardian with a Lv 30
			// character shows Lv 30, in yellow because it was capped. Skill level shows as a bonus
			// of skillLev minus one, so skillLev 3 reads +2 and skillLev 1 shows nothing.
			int minLevel = System.Math.Min(GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level ,myHelperGuardianInfo.lev);
            if (GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level < myHelperGuardianInfo.lev)
            {
                myHelperLevel.text = string.Format("Lv {0}", minLevel);
                if (myHelperGuardianInfo.skillLev > 1)
                    myHelperSkillLevel.text = string.Format("+{0}", myHelperGuardianInfo.skillLev - 1);
                else
                    myHelperSkillLevel.text = string.Empty;

                myHelperLevel.color = Color.yellow;
            }
            else
            {
                myHelperLevel.text = string.Format("Lv {0}", minLevel);
                if (myHelperGuardianInfo.skillLev > 1)
                    myHelperSkillLevel.text = string.Format("+{0}", myHelperGuardianInfo.skillLev - 1);
                else
                    myHelperSkillLevel.text = string.Empty;
            }
			
			
            myHelperClassIconM.gameObject.SetActive(true);
			BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (myHelperClassIconM, myHelperGuardianInfo.monsterAttribute.IconIndex, StagePropertie.AlphaTest, false));

            GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(myHelperGuardianInfo.guardianID);

			GHGlobal.instance.SetGuardianBoxEtcInfo(faceRect, guardianAttribute, starGradeGroupMyHelper, myHelperGuardianInfo.awakeLev, 0f);

            GHGlobal.ChangeLevelBgColor(ref guardianAttribute, ref myHelperLevelBg);

            // Guardians whose parameter entry has m_PlaceStage 1 get the shine effect over the
            // icon, loaded asynchronously by CopyEnchanSlot1Effect.
            Data.GuardianParameter find = GHGlobal.GuardianParameterList.Find(x => x.m_GuardianID == myHelperGuardianInfo.guardianID);
            if(find != null)
            {
                if(find.m_PlaceStage == 1)
                {
                    StartCoroutine(CopyEnchanSlot1Effect());
                }
            }

        }
        else
        {
            ClearMyGuardianInfo1();
        }

        // Clearing the friend panel also turns off the start button, so a helper has to be picked
        // again on every showing.
        ClearFriendGuardianInfo();
        // List order is the player's own sub guardian first, then friends, then recommended
        // players; each call appends below the boxes already placed.
        AddHelperBoxMyGuardian();

        RefreshHelperBoxList(GHGlobal.instance.friendInfos, true);

        // EnterStage empties recommendFriendInfos, so the server is asked again after every stage
        // entry. Otherwise the cached list is reused without a request.
        if (GHGlobal.instance.recommendFriendInfos.Count == 0)
        {
            ServerMessage.instance.RequestRecommendFriendList(selectMapID, Definition.Protocol.CGNETMESSAGE_RESULT_RECOMMEND_FRIEND_LIST, OnRecommendFriendList);
        }
        else
        {
            RefreshHelperBoxList(GHGlobal.instance.recommendFriendInfos, false);
        }

        // Sizes the scroll area for the boxes built so far. RefreshHelperBoxList sizes it again
        // when the recommended reply arrives later.
        SetScrollBarNCollider();

        if (isWindowDungeon == false)
        {
            GlobalData.DungeonAttribute dungeonAttribute = GlobalData.instance.dungeonAttributeMap[mapID];

            enterCost.text = dungeonAttribute.DungeonStaminaCost.ToString();

            gemIcon.enabled = true;
			// Premium normal dungeons show the key and crystal cost widgets and the premium panel;
			// every other dungeon type hides them.
			keyCostIcon.gameObject.SetActive (dungeonAttribute.DungeonType == DungeonType.PremiumNormal);
			premiumCost.gameObject.SetActive (dungeonAttribute.DungeonType == DungeonType.PremiumNormal); 
			crystalCostIcon.gameObject.SetActive (dungeonAttribute.DungeonType == DungeonType.PremiumNormal);
			if (premiumUI)
			{
				premiumUI.gameObject.SetActive (dungeonAttribute.DungeonType == DungeonType.PremiumNormal);
				if (dungeonAttribute.DungeonType == DungeonType.PremiumNormal)
				{
					RefreshPremiumDungeonStaminaCount();
					// StopCoroutine with a string stops only coroutines started through the same
					// string overload, so both calls use the name to keep a single countdown
					// running.
					StopCoroutine ("CoroutineRegenAnimation");
					StartCoroutine ("CoroutineRegenAnimation");
				}
			}
			RefreshStaminaUI (dungeonAttribute.DungeonType == DungeonType.PremiumNormal);
        }
        else
        {
            enterCost.text = GHGlobal.windowdungeonData.currentWindowDungeonInfo.NormalExp.ToString();

            gemIcon.enabled = true;
            keyCostIcon.gameObject.SetActive(false);
            premiumCost.gameObject.SetActive(false);
            crystalCostIcon.gameObject.SetActive(false);
        }

        // Runs last because it clicks the first box, which needs the finished list.
        AutoBoxOnOff();

        isEndCreateHelperList = true;
    }

	/// <summary>
	/// Sets the start button label and schedules RefreshTextSize to adjust its scale after layout.
	/// </summary>
	void RefreshStaminaUI(bool isPremiumDungeon)
	{
		attackStart.text = GetLoc.Get("_스테이지시작_공격");
		StartCoroutine(RefreshTextSize());
	}

	/// <summary>
	/// Waits one frame so the label's new text has been laid out. It then picks the parent scale
	/// from the label's own x scale: below 8 (for example 6) the parent goes to 4, otherwise to 2.
	/// </summary>
	IEnumerator RefreshTextSize()
	{
		yield return null;
		if(attackStart.transform.localScale.x < 8.0f)
		{
			attackStart.transform.parent.transform.localScale = new Vector3(4.0f, 4.0f, 1.0f);
		}
		else
		{
			attackStart.transform.parent.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
		}
	}

	/// <summary>
	/// The day allows 10 free premium entries. The remaining count is 10 minus the used count,
	/// floored at 0, so 3 used shows "7 / 10" and 12 used shows "0 / 10".
	/// </summary>
	void RefreshPremiumDungeonStaminaCount()
	{
		int premiumDungeonCount = Mathf.Max (0, 10 - GHGlobal.instance.userInfo.guerrillaDungeonInCount);
		// The count child can carry a UILabel or a TextMesh. The TextMesh is used when no UILabel
		// is found.
		UILabel premiumCount = transform.FindChild("PremiumDungeonUI/StaminaCount").GetComponent<UILabel>();
		if (premiumCount != null)
		{
			premiumCount.text = string.Format ("{0} / {1}", premiumDungeonCount, 10);
		}
		else
		{
			TextMesh premiumCountTextMesh = transform.FindChild("PremiumDungeonUI/StaminaCount").GetComponent<TextMesh>();
			premiumCountTextMesh.text = string.Format ("{0} / {1}", premiumDungeonCount, 10);
		}
		premiumCost.gameObject.SetActive (true);

		// With fewer than 10 entries used, the cost shows 1 with the key icon. At 10 or more,
		// holding the dungeon's TicketUse item also shows 1 with the key icon. Without a ticket,
		// the crystal price appears with the crystal icon, in red when allCrystal is below it.
		if (GHGlobal.instance.userInfo.guerrillaDungeonInCount < 10)
		{
			premiumCost.text = "1";
			keyCostIcon.gameObject.SetActive (true);
			crystalCostIcon.gameObject.SetActive (false);
		}
		else
		{
			int ticketID = GlobalData.instance.dungeonAttributeMap[selectMapID].TicketUse; 
			GHGlobal.ItemCount dungeonKeyCount = new GHGlobal.ItemCount (ticketID);
			if (dungeonKeyCount.Count > 0)
			{
				premiumCost.text = "1";
				keyCostIcon.gameObject.SetActive (true);
				crystalCostIcon.gameObject.SetActive (false);
			}
			else
			{
				int crystalCount = GHGlobal.instance.userInfo.GetCrystalCostEnterGuerrillaDungeon ();
				premiumCost.text = crystalCount.ToString ();

				keyCostIcon.gameObject.SetActive (false);
                print("crystalCostIcon.gameObject.SetActive(true);");
				crystalCostIcon.gameObject.SetActive (true);

				premiumCost.text = crystalCount.ToString ();

				if (GHGlobal.instance.userInfo.allCrystal < crystalCount )
				{
					premiumCost.color = Color.red;	
				}
				else
				{
					premiumCost.color = Color.white;
				}
			}
		}

	}

	/// <summary>
	/// Waits for the effect bundle, then spawns the shine next to the main guardian icon at an
	/// offset of (30, 32, -20), with the icon's scale. The effect is moved to this window's layer
	/// so the UI camera renders it.
	/// </summary>
	IEnumerator CopyEnchanSlot1Effect()
	{
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("guardianIconStatusUPShine"));
		
		GameObject enchantIcon = TG.Instantiate((GameObject)BundleManager.Load ("guardianIconStatusUPShine"), transform.localPosition, Quaternion.identity) as GameObject;
		enchantIcon.transform.parent = myHelperClassIconM.transform.parent;
		enchantIcon.transform.localPosition = myHelperClassIconM.transform.localPosition + new Vector3(30,32, -20);
		enchantIcon.transform.localScale = myHelperClassIconM.transform.localScale;
		NGUITools.SetLayer(enchantIcon.gameObject, gameObject.layer);
	}

	/// <summary>
	/// Works like the slot 1 version but on the friend helper icon. The instance is kept in
	/// enchantIcon2 so it can be destroyed when the selection changes.
	/// </summary>
	IEnumerator CopyEnchanSlot2Effect()
	{
		yield return StartCoroutine(BundleManager.ReadyToLoadAssetBundle("guardianIconStatusUPShine"));
		
		enchantIcon2 = TG.Instantiate((GameObject)BundleManager.Load ("guardianIconStatusUPShine"), transform.localPosition, Quaternion.identity) as GameObject;
		enchantIcon2.transform.parent = friendHelperClassIconM.transform.parent;
		enchantIcon2.transform.localPosition = friendHelperClassIconM.transform.localPosition + new Vector3(30,32, -20);
		enchantIcon2.transform.localScale = friendHelperClassIconM.transform.localScale;
		NGUITools.SetLayer(enchantIcon2.gameObject, gameObject.layer);
	}


	/// <summary>
	/// Server callback for the request sent in ShowHelperList. Only the first reply per showing is
	/// parsed and passed to InsertRecommendFriendList.
	/// </summary>
	public void OnRecommendFriendList(byte[] receiveByte)
    {
        if (receiveHelper) return;

        receiveHelper = true;

        SMESSAGE_RESULT_RECOMMEND_FRIEND_LIST recommendFriendInfoData = new SMESSAGE_RESULT_RECOMMEND_FRIEND_LIST(receiveByte);
        InsertRecommendFriendList(recommendFriendInfoData);
    }


    /// <summary>
    /// Blanks the level and skill texts and hides the icon of the main guardian panel when no main
    /// guardian is set.
    /// </summary>
    void ClearMyGuardianInfo1()
    {
        myHelperLevel.text = string.Empty;
        myHelperSkillLevel.text = string.Empty;

        myHelperClassIconM.gameObject.SetActive(false);
    }

	/// <summary>
	/// Unmarks the selected box, resets the friend panel to the placeholder icon, and calls
	/// SetStartButton(false), which also clears isReady.
	/// </summary>
	void ClearFriendGuardianInfo()
	{
		if (selectedHelperBox != null)
		{
			HelperBox hb = selectedHelperBox.GetComponent<HelperBox>();
			hb.isSelectMark(false);
			selectedHelperBox = null;
		}


		friendHelperLevel.text = string.Empty;
		friendHelperSkillLevel.text = string.Empty;
		friendHelperLevelBg.gameObject.SetActive(false);
        faceRectFriend.gameObject.SetActive(false);
		starGradeGroupFriendHelper.gameObject.SetActive(false);
		BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad( friendHelperClassIconM, "iconSelectGuardianB", null, false) );
		friendHelperStarGrade.gameObject.SetActive( false );
        FriendHelperStarGradeBg.SetActive(false);

		SetStartButton(false);
	}

    /// <summary>
    /// Appends one box per entry that passes the filters. A nickname already present in
    /// HelperBox.HelperBoxs is skipped, so a player who appears in both the friend and recommended
    /// lists gets only one box.
    /// </summary>
    void RefreshHelperBoxList(System.Collections.Generic.List<Client.FriendInfo> friendInfos, bool isFriend)
    {
        System.Collections.Generic.List<Client.FriendInfo> containsCurrentHelperInfos = new List<Client.FriendInfo>(friendInfos.Count);

        for( int i = 0 ; i < friendInfos.Count ; i++ )
        { 
            if( HelperBox.HelperBoxs.Find( x => x.GetNickname() == friendInfos[i].userNickName ) != null )
            {
                continue;
            }

            containsCurrentHelperInfos.Add(friendInfos[i]);
        }

        int index = 0;
        foreach (Client.FriendInfo infoData in containsCurrentHelperInfos)
        {
            // In a friendship match inside the monster arena, the opponent cannot be picked as a
            // helper.
            if ((StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena) &&
                (GHGlobal.instance.matchPlayerInfo.matchGameType == Server.MatchGameType.FriendShipMatch) &&
                (GHGlobal.instance.matchPlayerInfo.matchUserInfo.userUID == infoData.friendUID))
                continue;

            // Only real friends are checked against the usage window; recommended players always
            // pass this check.
            if (isFriend)
            {
                long tempRemainTime;
                if (UseableFriendHelper(infoData, out tempRemainTime) == false)
                    continue;
            }

            // index is counted before the guardianID check, so an entry without a guardian still
            // uses up a number. If the second entry has guardianID 0, the boxes are named with 1
            // and 3.
            index++;
            // 꼭 헬퍼캐릭터정보가 유효해야만 박스를 만든다.
            if (infoData.guardianID == 0)
                continue;

            GameObject newItemBox = (GameObject)TG.Instantiate(baseHelperBox.gameObject);
            newItemBox.name = string.Format("{0}{1}", baseHelperBox.name, index);
            newItemBox.transform.parent = listParent;
            newItemBox.transform.localScale = Vector3.one;
            newItemBox.transform.localPosition = itemNextPosition;
            // Rows are 100 units apart, the same figure SetScrollBarNCollider uses per box.
            itemNextPosition.y -= 100;
            newItemBox.SetActive(true);

            HelperBox helperBoxComponent = newItemBox.GetComponent<HelperBox>();
            helperBoxComponent.Init(infoData, isFriend);

            boxCount++;
        }

        SetScrollBarNCollider();
    }

    /// <summary>
    /// Remaining ticks = last play time + one day - now - the span GHGlobal.UsedHour returns for
    /// that friend. new DateTime(1,1,2) has Ticks equal to one day, because tick zero is 1 January
    /// of year 1. The result is true when the remainder lies in DateTime's tick range, meaning it
    /// is not negative. Played 20 h ago with 2 h used leaves 2 h, so true; played 23 h ago with 2 h
    /// used gives -1 h, so false.
    /// </summary>
    public static bool UseableFriendHelper(Client.FriendInfo friendInfo, out long tempRemainTime)
    {
        // heroUser.latestPlayTime + 활동했던 24시간   +   친구포인트로 사용한 시간  <= 지금현재시간이되면 Add              
        System.DateTime oneDay = new System.DateTime(1, 1, 2, 0, 0, 0);


        tempRemainTime = friendInfo.lastGamePlayTime + oneDay.Ticks - GHGlobal.GetCurrentRealTimeTicks() - GHGlobal.UsedHour(friendInfo.friendUID).Ticks;


        return ((tempRemainTime >= System.DateTime.MinValue.Ticks) && (tempRemainTime <= System.DateTime.MaxValue.Ticks));
    }

    /// <summary>
    /// Scroll content height is 100 per box, so 6 boxes give 600. The scroll bar is hidden and
    /// every drag camera disabled when HelperBoxList holds 4 or fewer UIDragCamera components; this
    /// counts components under the list, not boxes.
    /// </summary>
    void SetScrollBarNCollider()
    {
        float scrollsize = 100 * boxCount;
        
		ScrollPosition scrollPosition = itemListScrollBar.GetComponent<ScrollPosition>();
		scrollPosition.SetScrollbarSize(scrollsize, itemListScrollBar, topLeft, bottomRight,false);
        scrollPosition.InitHeight(listParent.position.y, scrollsize, uIViewport);
        
		UIDragCamera[] dragCameras = base.transform.root.FindChild("HelperBoxList").GetComponentsInChildren<UIDragCamera>();
		itemListScrollBar.alpha = dragCameras.Length <= 4 ? 0 : 1;
		foreach(UIDragCamera dragCamera in dragCameras)
			dragCamera.enabled = (dragCameras.Length <= 4 ? 0 : 1) == 1;
    }

    /// <summary>
    /// Adds a box for the player's sub attack guardian when one is set. The box is skipped when one
    /// flagged as the player's sub guardian already exists, so a second call adds nothing.
    /// </summary>
    void AddHelperBoxMyGuardian()
    {
        if (GHGlobal.instance.userInfo.subAttackGuardianUID != 0)
        {
			// 리스트에 이미 있으면 추가하지 않는다.
			if (HelperBox.HelperBoxs.Find(x => x.GetIsMySubGuardian() == true) != null)
				return;

			GameObject newItemBox = (GameObject)TG.Instantiate(baseHelperBox.gameObject);
			newItemBox.name = string.Format("{0}(My)", baseHelperBox.name);
			newItemBox.transform.parent = listParent;
			newItemBox.transform.localScale = Vector3.one;
			newItemBox.transform.localPosition = itemNextPosition;
			itemNextPosition.y -= 100;
			newItemBox.SetActive(true);
			
			HelperBox helperBoxComponent = newItemBox.GetComponent<HelperBox>();
			helperBoxComponent.InitMySubGuardian();
			boxCount++;
			
            if (GHGlobal.ShowDebugLog)
                Debug.Log("boxCount = " + boxCount);
        }
    }
    #endregion

    #region EnterStage Functions
    /// <summary>
    /// Loads the scene named by the current window dungeon info, without sending a stage enter
    /// request.
    /// </summary>
    void EnterWindowDungeon()
    {
        SceneLoader.LoadScene(GHGlobal.windowdungeonData.currentWindowDungeonInfo.SceneName);
    }

    /// <summary>
    /// Requires isReady. For premium normal dungeons, once 10 free entries are used, entry costs a
    /// key if one is held (the prompt shows how many) or crystals; below 10 it is free. Event
    /// dungeons need positive day stamina. Every other type enters directly. Only the key and
    /// crystal prompts continue later through ConfirmUI callbacks.
    /// </summary>
    void PlayStage()
    {
        if (isReady)
        {
            DungeonType dungeonType = StageInfoManager.instance.dungeonType;

            if (dungeonType == Server.DungeonType.PremiumNormal)
            {
                if (GHGlobal.instance.userInfo.guerrillaDungeonInCount >= 10)
                {
                    // A paid premium entry resets the starting-again flag that PlayStageCB sets.
                    GHGlobal.instance.SetIsStartingAgain(false);
                    int ticketID = GlobalData.instance.dungeonAttributeMap[selectMapID].TicketUse;
                    GHGlobal.ItemCount dungeonKeyCount = new GHGlobal.ItemCount (ticketID);

                    if (dungeonKeyCount.Count > 0)
                    { 
						ConfirmUI.ShowDefaultConfirm( EnterPremiumStageDungeonKey,
							GetLoc.Get("던전 열쇠 사용"),
							string.Format(GetLoc.Get("던전 열쇠 사용 내용"),dungeonKeyCount.Count), 
							Modalable.ModalType.Modal );
                    }
                    else
                    { 
                        ConfirmUI.ConfirmUIMaps[UISceneType.MenuAttackMonsterUI][ConfirmUI.ConfirmTypes.PremiumDungeonUseCrystalEnter].ShowConfirmUI(
                            EnterPremiumStagePaidCrystal,
							GetLoc.Get("_던젼입장제한_제목"),
                            GetLoc.Get("_던젼입장제한_내용1"),
                            GetLoc.Get("_던젼입장제한_내용2"),
                            GetLoc.Get("_던젼입장제한_내용3"),
                            null,
                            Modalable.ModalType.Modal,
                            GetLoc.Get("확인"),
                            GetLoc.Get("취소"),
                            true
                        );
                    }
                }
                else
                {
                    EnterPremiumStageFree();
                }
            }
            else if (dungeonType == Server.DungeonType.Event)
            {
                if (0 >= GHGlobal.instance.CurrentCharacterDayDungeonStamina)
                {
					ConfirmUI.ShowOnlyConfirm( null,
						GetLoc.Get("안내"),
						GetLoc.Get("요일던전 입장횟수 부족"), 
						Modalable.ModalType.Modal );
                    return;
                }

                HelperBox.IsSelectMarkAll(false);
                EnterStageCB(ConfirmUI.QueryType.Yes);

            }
            else
            {
                //not premium stage
                HelperBox.IsSelectMarkAll(false);
                EnterStageCB(ConfirmUI.QueryType.Yes);
            }
        }
        else
        {
			ConfirmUI.ShowOnlyConfirm( null,
				GetLoc.Get("_용병 설정"),
				GetLoc.Get("헬퍼가디언을 선택해 주세요."),
				Modalable.ModalType.Modal );
        }
    }

    /// <summary>
    /// Callback for the auto-retry prompt. Yes marks the start as a retry and runs PlayStage again;
    /// any other answer does nothing.
    /// </summary>
    void PlayStageCB(ConfirmUI.QueryType queryType)
    {
        if (ConfirmUI.QueryType.Yes == queryType)
        {
            GHGlobal.instance.SetIsStartingAgain(true);
            PlayStage();
        }
    }

    /// <summary>
    /// Performs the same maintenance check as MessageEnterStage but skips the retry confirmation
    /// and goes straight to PlayStage.
    /// </summary>
    public void AutoEnterStage()
    {
        // When attackMonster is false, only the maintenance notice is shown and no entry happens.
        if (GHGlobal.instance.attackMonster == false)
        {
            ConfirmUI.ShowOnlyConfirm( null, 
				GetLoc.Get("점검_타이틀"), 
				GetLoc.Get("_점검가이드"), 
				Modalable.ModalType.Modal, 
				GetLoc.Get("_확인") );
            return;
        }


        PlayStage(); // 프리셋 입장이면 바로 PlayStage
    }

    void MessageEnterStage()
    {
        if (GHGlobal.instance.attackMonster == false)
        {
            ConfirmUI.ShowOnlyConfirm(null,
                GetLoc.Get("점검_타이틀"),
                GetLoc.Get("_점검가이드"),
                Modalable.ModalType.Modal,
                GetLoc.Get("_확인"));
            return;
        }

        // With auto restart on, the player confirms first, and PlayStageCB continues only on Yes.
        if (GHGlobal.instance.GetisReStartDungeon())
            ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(PlayStageCB, 
				GetLoc.Get("자동재도전확인_타이틀"), 
				GetLoc.Get("자동재도전확인_내용"));
        else
            PlayStage();     // 프리셋 입장이면 바로 PlayStage

    }

    /// <summary>
    /// Key route: on Yes the entry is sent as a key entry; any other answer leaves everything
    /// unchanged.
    /// </summary>
    void EnterPremiumStageDungeonKey(ConfirmUI.QueryType query)
    {
        if (query == ConfirmUI.QueryType.Yes)
        {
            useCrystal = StageEnterCostType.PremiumDungeonKey;
            EnterStage(ConfirmUI.QueryType.Yes);
        }
    }

    /// <summary>
    /// Fewer than 10 premium entries used, so the entry is sent as a normal one with no prompt.
    /// </summary>
    void EnterPremiumStageFree()
    {
        useCrystal = StageEnterCostType.NotUseCrystalEnterStage;
        EnterStage(ConfirmUI.QueryType.Yes);
    }

    /// <summary>
    /// RefreshUIOnBuyCash runs first on any answer and turns the start button back on. When
    /// crystals are short, CashBuyWindow opens with the same refresh as its callback, and entering
    /// needs another tap after buying.
    /// </summary>
    void EnterPremiumStagePaidCrystal(ConfirmUI.QueryType query)
    {
        RefreshUIOnBuyCash();
        if (query == ConfirmUI.QueryType.No)
            return;

        if (GHGlobal.instance.UserCrystal < GHGlobal.instance.userInfo.GetCrystalCostEnterGuerrillaDungeon())
        {
			CashBuyWindow.Show(REWARD_TYPE.eREWARD_CRYSTAL, RefreshUIOnBuyCash);
        }
        else
        {
            //예를 눌렀으니 스테이지 접속 보냄.
            useCrystal = StageEnterCostType.UseCrystalEnterPremium;
            EnterStage(query);
        }
    }

    public void RefreshUIOnBuyCash()
    {
        SetStartButton(true);
        return;
    }

    /// <summary>
    /// Event and non-premium entries are always sent as normal, cost-free entries.
    /// </summary>
    void EnterStageCB(ConfirmUI.QueryType queryType)
    {
        useCrystal = StageEnterCostType.NotUseCrystalEnterStage;
        EnterStage(queryType);
    }

    /// <summary>
    /// One-second debounce. The timestamp is advanced before the No check, so declining also blocks
    /// another entry for a second. SceneEnd then tears down the list before the request goes out.
    /// </summary>
    void EnterStage(ConfirmUI.QueryType queryType)
    {
        if( nextEnableTime > Time.realtimeSinceStartup)
        {
            return;
        }

        nextEnableTime = Time.realtimeSinceStartup + 1.0f;

        if (queryType == ConfirmUI.QueryType.No)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("return : QueryType.No");
            return;
        }


        SceneEnd();

        if ((StageResultUI.instance) && (StageResultUI.instance.gameObject.activeInHierarchy))
            StageResultUI.instance.InitValue();

        // Clearing the recommendations makes the next ShowHelperList fetch a fresh list. The
        // chosen friend is stored globally so OnEnterStageResult can credit medal points for it.
        GHGlobal.instance.recommendFriendInfos.Clear();
        GHGlobal.instance.HelperUserInfo = friendInfo;

        if (MenuAttackMonster.instance)
            MenuAttackMonster.instance.SetLatestPlayedStage();

        StartEnterStage(useCrystal);
    }

    /// <summary>
    /// Sends the map ID and cost route; the reply arrives in OnEnterStageResult.
    /// </summary>
    public void StartEnterStage(StageEnterCostType userCrystal)
    {
        if (GHGlobal.ShowDebugLog)
            Debug.LogWarning(selectMapID);

        ServerMessage.instance.SendStageEnter(selectMapID, userCrystal, Definition.Protocol.CGNETMESSAGE_RESULT_ENTER_STAGE, OnEnterStageResult);
    }

    /// <summary>
    /// When ShowErrorConfirmMessage reports the result as an error, the method stops here and no
    /// local state changes.
    /// </summary>
    public void OnEnterStageResult(byte[] receiveData)
    {
        SMESSAGE_RESULT_ENTER_STAGE sMESSAGE_RESULT_ENTER_STAGE = new SMESSAGE_RESULT_ENTER_STAGE(receiveData);

        int nResult = sMESSAGE_RESULT_ENTER_STAGE.nResult;
        if (ErrorDefinition.ShowErrorConfirmMessage(nResult))
            return;

        GlobalData.DungeonAttribute dungeonAttribute = GlobalData.instance.dungeonAttributeMap[selectMapID];

        if (dungeonAttribute.DungeonType == DungeonType.PremiumNormal)
        {
            // If the server's entry count equals the local one, this entry was not counted as a
            // free one. When a ticket is held, one is taken from the local inventory slot, and the
            // slot is removed once its count reaches zero.
            if(GHGlobal.instance.userInfo.guerrillaDungeonInCount == sMESSAGE_RESULT_ENTER_STAGE.nGuerrillaDungeon_InCount)
            {
                int ticketID = GlobalData.instance.dungeonAttributeMap[selectMapID].TicketUse;
                GHGlobal.ItemCount dungeonKeyCount = new GHGlobal.ItemCount(ticketID);

                if (dungeonKeyCount.Count > 0)
                {
                    Client.InventorySlotData slotData = GHGlobal.inventoryItemUIDMap[dungeonKeyCount.UID()];
                    slotData.count--;

                    if (GHGlobal.ShowDebugLog)
                        Debug.Log(slotData);

                    if (slotData.count <= 0)
                    { 
                        GHGlobal.inventoryItemUIDMap.Remove(dungeonKeyCount.UID());
                    }
                }
            }

            // The server's count replaces the local one, and any crystals it reports as spent are
            // subtracted locally.
            GHGlobal.instance.userInfo.guerrillaDungeonInCount = sMESSAGE_RESULT_ENTER_STAGE.nGuerrillaDungeon_InCount;
            if (sMESSAGE_RESULT_ENTER_STAGE.nSubCrystalCount > 0) 
            {
                GHGlobal.instance.UserCrystal -= sMESSAGE_RESULT_ENTER_STAGE.nSubCrystalCount;
            }

            if (GHGlobal.ShowDebugLog)
                Debug.LogWarning( string.Format( "소모된 크리스탈 : {0}", sMESSAGE_RESULT_ENTER_STAGE.nSubCrystalCount ) );
        }
        else if (dungeonAttribute.DungeonType == DungeonType.Event)
        {
            // Event dungeons take the day-dungeon stamina straight from the reply.
            GHGlobal.instance.CurrentCharacterDayDungeonStamina = sMESSAGE_RESULT_ENTER_STAGE.nDayDungeonStamina;
        }


        GHGlobal.instance.mobGold = sMESSAGE_RESULT_ENTER_STAGE.mobGold;
        GHGlobal.instance.mobExp = sMESSAGE_RESULT_ENTER_STAGE.mobExp;



		// The drop list is cleared on every entry and filled from the reply only for non-event
		// dungeons, so event stages start with it empty.
		GHGlobal.instance.dropGuardianID.Clear();
		if (dungeonAttribute.DungeonType != DungeonType.Event)
		{
			for (int i = 0; i < sMESSAGE_RESULT_ENTER_STAGE.aDropCollectID.Count; i++)
			{
				GHGlobal.instance.dropGuardianID.Add(sMESSAGE_RESULT_ENTER_STAGE.aDropCollectID[i]);
			}

			if (GHGlobal.ShowDebugLog)
			{
				for(int i = 0; i < sMESSAGE_RESULT_ENTER_STAGE.aDropCollectID.Count; i++)
				{
					Debug.LogWarning(string.Format("Server drop {0}", sMESSAGE_RESULT_ENTER_STAGE.aDropCollectID[i]));
				}
				Debug.LogWarning(string.Format("Gold : {0}, Exp : {1}", sMESSAGE_RESULT_ENTER_STAGE.mobGold, sMESSAGE_RESULT_ENTER_STAGE.mobExp));
			}
		}


        // Stamina is set from the server's value together with its last-refresh and current times.
        GHGlobal.instance.UpdateCurrentCharacterStamina(sMESSAGE_RESULT_ENTER_STAGE.nUpdateStamina
            , TG.GetDateTimeFromSystemTime( sMESSAGE_RESULT_ENTER_STAGE.timeLastRefreshStamina )
            , TG.GetDateTimeFromSystemTime( sMESSAGE_RESULT_ENTER_STAGE.timeCurrentTime ));

        
		// Besides the use-time log, a friend helper earns 10 medal points. The total is capped at
		// 10000, so 9995 plus 10 becomes 10000.
		if (GHGlobal.instance.HelperUserInfo != null)
		{
			long helperUID = GHGlobal.instance.HelperUserInfo.friendUID;

			// 사용 시간 
			GHGlobal.AddLogFriendUseTime(helperUID);

			// 친구가 아닐시 5포인트
			bool isFriend = (GHGlobal.instance.friendInfos.Find(p => p.friendUID == helperUID) != null);
			int useMedalPoint = isFriend == false ? 5 : 10;
			GHGlobal.instance.UserMedalPoint += useMedalPoint;
			GHGlobal.instance.UserMedalPoint = System.Math.Min(GHGlobal.instance.UserMedalPoint, 10000);
		}

        // Entering clears this map's new-stage alarm for the current class and records the map for
        // difficulty handling.
        GHGlobal.instance.newStageAlarm[GHGlobal.instance.userInfo.startCharacterClassType].Remove(selectMapID);
		GHGlobal.instance.applyDifficultyMapID = selectMapID;

		// The first dungeon event whose stage number matches this dungeon becomes the current one;
		// later matches are ignored.
		if (GHGlobal.instance.ActiveEventList != null)
		{
			foreach (var data in GHGlobal.instance.ActiveEventList.dungeonEventList)
			{
				if (data.nStageNumber == dungeonAttribute.Stagenumber)
				{
					if (GHGlobal.ShowDebugLog)
						Debug.Log(string.Format("{0}, {1}", data.nEventType, data.nStageNumber));
					GHGlobal.instance.dungeonEvent = data;
					break;
				}
			}
		}

        TG.SetActiveFirstChild(transform.root, false);
        SceneLoader.LoadScene(GlobalData.instance.dungeonAttributeMap[selectMapID].LoadName);
    }
    #endregion

    #region MessageClose Function
    /// <summary>
    /// Hides the mini guardian info, if present, and deactivates the children of
    /// SelectHelperUIRoot.
    /// </summary>
    public void CloseParent()
    {
        if (MiniGuardianInfo.instance != null)
        {
            MiniGuardianInfo.instance.HideItemInfo();
        }

        SelectHelperUIRoot.instance.SetActiveChild(false);
    }

    /// <summary>
    /// Same steps as CloseParent; this is the variant SceneEnd calls.
    /// </summary>
    public void CloseParentOnCloseScene()
    {
        if (MiniGuardianInfo.instance != null)
        {
            MiniGuardianInfo.instance.HideItemInfo();
        }

        SelectHelperUIRoot.instance.SetActiveChild(false);
    }
    #endregion

    #region HelperBoxs Functions

    /// <summary>
    /// Used by a click on the friend panel. Since isSelectInList is false, this.friendInfo and the
    /// box marks stay as they are, and the panel is redrawn from the stored friend.
    /// </summary>
    void SetFriendHelper()
    {
        SetFriendHelper(null, null, false);
    }

    public void SetFriendHelper(Client.FriendInfo friendInfo, GameObject NewSelectHelperBox, bool isSelectInList)
    {
        SetFriendHelper(friendInfo, NewSelectHelperBox, isSelectInList, false);
    }

    /// <summary>
    /// Only a list click replaces this.friendInfo and clears the previous box's mark. The call then
    /// branches to the sub guardian path or the friend path.
    /// </summary>
    public void SetFriendHelper(Client.FriendInfo friendInfo, GameObject NewSelectHelperBox, bool isSelectInList, bool isMyHelperGuardian)
    {
        if (isSelectInList)
            this.friendInfo = friendInfo;

        if (enchantIcon2)
            Destroy(enchantIcon2);

        if (selectedHelperBox != null)
        {
		    if (isSelectInList) 
            {
		    	HelperBox hb = selectedHelperBox.GetComponent<HelperBox>();
		    	hb.isSelectMark(false);			
		    }
        }

        if (isMyHelperGuardian)
        {
            SetFriendHelperSubGuardain(NewSelectHelperBox, isSelectInList);
        }
        else
        {
            SetFriendHelperCommon(NewSelectHelperBox, isSelectInList);
        }

    }

	void SetFriendHelperSubGuardain(GameObject newSelectHelperBox, bool isSelectInList)
	{
        // Choosing a box other than the selected one shows the player's own sub guardian: the box
        // is marked, the panel is filled from guardianInfoMap and the start button is turned on.
        // Choosing the same box again deselects it and clears the panel.
        if (selectedHelperBox != newSelectHelperBox)
		{
			HelperBox hb = newSelectHelperBox.GetComponent<HelperBox>();
			hb.isSelectMark(true);
			selectedHelperBox = newSelectHelperBox;
			
			// 정보창 갱신.
            Client.GuardianInfo info = GHGlobal.instance.guardianInfoMap.GetByUID(GHGlobal.instance.userInfo.subAttackGuardianUID);

            GlobalData.MonsterAttribute monster = info.monsterAttribute;
			SetStartButton(true);
            
			BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad( friendHelperClassIconM, monster.IconIndex, StagePropertie.AlphaTest, false) );
			
			int minLevel = System.Math.Min(GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level, info.lev);
			friendHelperLevel.text = string.Format("Lv {0}", minLevel);
			
			if (info.skillLev > 1)
				friendHelperSkillLevel.text = string.Format("+{0}", info.skillLev - 1);
			else
				friendHelperSkillLevel.text = string.Empty;
			
            GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(info.guardianID);

            FriendHelperStarGradeBg.SetActive(false);

            // Looked up again here instead of using the field cached in SettingPrefabs.
            faceRectFriend = transform.FindChild("FriendHelper/FriendHelperFaceRect").GetComponent<UISprite>();
			GHGlobal.instance.SetGuardianBoxEtcInfo(faceRectFriend, guardianAttribute, starGradeGroupFriendHelper, info.awakeLev, 0f);
            
            GHGlobal.ChangeLevelBgColor(ref guardianAttribute, ref friendHelperLevelBg);

			// Picking the player's own guardian drops any friend from the shared user info, so the
			// friend level goes back to 0.
			GHGlobal.instance.userInfo.friendInfo = null;
			GHGlobal.instance.userInfo.friendAattackerGuardianLevel = 0;


            Data.GuardianParameter find = GHGlobal.GuardianParameterList.Find(x => x.m_GuardianID == info.guardianID);
            if(find != null)
            {
                if(find.m_PlaceStage == 1)
                {
                    StartCoroutine(CopyEnchanSlot2Effect());
                }
            }

            GHGlobal.instance.SelectAttackBtn();
		}
		else
		{
			selectedHelperBox = null;
            this.friendInfo = null;
			
			ClearFriendGuardianInfo();
		}

	}

    /// <summary>
    /// A new box, or any call not coming from the list, fills the panel from this.friendInfo. A
    /// repeated click on the selected box deselects it, except while a tutorial is running, when
    /// the selection stays.
    /// </summary>
    void SetFriendHelperCommon(GameObject newSelectHelperBox, bool isSelectInList)
    {
        if ((selectedHelperBox != newSelectHelperBox) || isSelectInList == false)
        {
			if ( isSelectInList ) 
            {
				HelperBox hb = newSelectHelperBox.GetComponent<HelperBox>();
				hb.isSelectMark(true);
				selectedHelperBox = newSelectHelperBox;
			}
            
			// 정보창 갱신.
			if (this.friendInfo.guardianID == 0)
            {
                if (GHGlobal.ShowDebugLog)
                    Debug.Log("this.friendInfo.guardianID == 0");
                return;
            }

            int GuardianBaseID = GlobalData.GetGuardianAttributeByGuardianID(this.friendInfo.guardianID).GuardianBaseID;
			// A base ID missing from monsterAttributeMap means there is no icon data, so the panel
			// is cleared and the start button turned off.
			if (!GlobalData.instance.monsterAttributeMap.ContainsKey(GuardianBaseID))
            {
                ClearFriendGuardianInfo();
            	return;
            }
			
			GlobalData.MonsterAttribute monster = GlobalData.GetMonsterAttributeByGuardianID(this.friendInfo.guardianID);
                    
			SetStartButton(true);
			BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad( friendHelperClassIconM, monster.IconIndex, StagePropertie.AlphaTest, false) );
			
			int minLevel = System.Math.Min(GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType].Level, this.friendInfo.guardianLevel);
			friendHelperLevel.text = string.Format("Lv {0}", minLevel);
			
			if (this.friendInfo.guardianSkillLevel > 1)
				friendHelperSkillLevel.text = string.Format("+{0}", this.friendInfo.guardianSkillLevel - 1);
			else
				friendHelperSkillLevel.text = string.Empty;
			
			GlobalData.GuardianAttribute conversion_data =
				GlobalData.GetGuardianAttributeByGuardianID(this.friendInfo.guardianID);
			
			FriendHelperStarGradeBg.SetActive(false);

            // Removes an awaken effect left on the face frame by a previous friend before
            // SetGuardianBoxEtcInfo redraws the frame for this one.
            if ((bool)faceRectFriend.transform.FindChild("AwakenIconEffect"))
            {
                Destroy(faceRectFriend.transform.FindChild("AwakenIconEffect").gameObject);
            }

            GHGlobal.instance.SetGuardianBoxEtcInfo(faceRectFriend, conversion_data, starGradeGroupFriendHelper, this.friendInfo.guardianAwakeLevel, 0f);
			
			// The capped level and the chosen friend are stored on the shared user info for use by
			// the stage.
			GHGlobal.instance.userInfo.friendAattackerGuardianLevel = minLevel;
			GHGlobal.instance.userInfo.friendInfo = this.friendInfo;
            
			GHGlobal.ChangeLevelBgColor(ref conversion_data, ref friendHelperLevelBg);




			// 인첸트
			Data.GuardianParameter find = GHGlobal.GuardianParameterList.Find(x => x.m_GuardianID == this.friendInfo.guardianID);
			if(find != null)
			{
				if(find.m_PlaceStage == 1)
				{
					StartCoroutine(CopyEnchanSlot2Effect());
				}
			}
		
        }
        else if( TutorialProcess.instance == null )
        {
            selectedHelperBox = null;
            this.friendInfo = null;
            ClearFriendGuardianInfo();

            GHGlobal.instance.userInfo.friendInfo = null;
            GHGlobal.instance.userInfo.friendAattackerGuardianLevel = 0;
        }
    }

    /// <summary>
    /// During tutorial steps 1300 through 1900, the first recommended entry is overwritten with a
    /// fixed guardian at level 1 and skill level 1, user ID 0 and a localized nickname, so the
    /// tutorial always offers the same helper.
    /// </summary>
    internal static void InsertRecommendFriendList(SMESSAGE_RESULT_RECOMMEND_FRIEND_LIST recommendFriendInfoData)
    {
        if (instance == null)
            return;

        if (TutorialProcess.instance && (1300 <= TutorialProcess.instance.currentStep.Index) && (TutorialProcess.instance.currentStep.Index <= 1900))
        {
            recommendFriendInfoData.recommendFriends[0].cidPartnerGuardian = 800163;
            recommendFriendInfoData.recommendFriends[0].iPartnerGuardianLev = 1;
            recommendFriendInfoData.recommendFriends[0].iPartnerGuardianSkillLev = 1;
            recommendFriendInfoData.recommendFriends[0].eidUser = 0;
            recommendFriendInfoData.recommendFriends[0].szNickName = GetLoc.Get("모험가");

        }

        // The recommended list is rebuilt from scratch each time, and players already on the
        // friend list are skipped by UID.
        GHGlobal.instance.recommendFriendInfos.Clear();

        for (int i = 0; i < recommendFriendInfoData.recommendFriends.Count; ++i)
        {
            RECOMMEND_FRIEND recommendFriend = recommendFriendInfoData.recommendFriends[i];
            Client.FriendInfo infoData = new Client.FriendInfo(recommendFriend);

            Client.FriendInfo containsCurrentFriend = GHGlobal.instance.friendInfos.Find(x => x.friendUID == infoData.friendUID);
            if (containsCurrentFriend != null)
            {
                if (GHGlobal.ShowDebugLog)
                    Debug.Log(string.Format("{0}는 친구로 등록되어 있는 유저로 추천친구 리스트에서 제외 합니다.", containsCurrentFriend.friendUID));
                continue;
            }


            GHGlobal.instance.recommendFriendInfos.Add(infoData);
        }

        if (instance != null)
            instance.RefreshHelperBoxList(GHGlobal.instance.recommendFriendInfos, false);
    
    }
    #endregion

    #region Message From UIButton

    void MessageMyHelperInfo()
    {
    }

    /// <summary>
    /// Acts only when the friend panel shows a level text, meaning a friend or the sub guardian is
    /// displayed.
    /// </summary>
    void MessageFriendHelperInfo()
    {
        if (friendHelperLevel.text != string.Empty)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log(friendHelperLevel.text);

            SetFriendHelper();
        }
    }

	/// <summary>
	/// premiumCost turns red whenever UserCrystal is below the premium crystal price and white
	/// otherwise, in both button states. isReady follows isEnable and gates PlayStage.
	/// </summary>
	void SetStartButton(bool isEnable)
	{
		Color onEffectColor = isEnable ? Color.white : UIColor.tr20;
		attackStart.color = onEffectColor;
		attackStartBg.color = onEffectColor;
		
		int crystalNeedCount = GHGlobal.instance.userInfo.GetCrystalCostEnterGuerrillaDungeon();
		if (isEnable == true)
		{
			if (GHGlobal.instance.UserCrystal < crystalNeedCount)
			{	
				premiumCost.color = Color.red;	
			}
			else
			{
				premiumCost.color = Color.white;
			}
		}
		else
		{
			if (GHGlobal.instance.UserCrystal < crystalNeedCount)
			{
				premiumCost.color = Color.red;	
			}
			else
			{
				premiumCost.color = Color.white;
			}
		}
		
		
		isReady = isEnable;
	}

    /// <summary>
    /// First hides the auto restart checkbox, shows its explanation label and sets the checked
    /// state from the saved flag. It then clicks the first non-null box, so one helper is
    /// preselected on every showing.
    /// </summary>
    void AutoBoxOnOff()
    {
        bool isReStartDungeon = GHGlobal.instance.GetisReStartDungeon();

        m_autoRestartStageButton.gameObject.SetActive(false);

         m_autoRestartBtnText.SetActive(false);
         m_autoRestartBtnCheckBoxText.gameObject.SetActive(true);
        
        m_autoRestartStageButton.isChecked = isReStartDungeon;

        int index;
        for( index = 0 ; index < HelperBox.HelperBoxs.Count ; index++ )
        {
            if (HelperBox.HelperBoxs[index] == null)
                continue;

            HelperBox.HelperBoxs[index].PlayClickEvent();
            break;
        }

		ClassAttribute classAttribute = GHGlobal.classAttributeMap[GHGlobal.instance.userInfo.startCharacterClassType];
        GlobalData.DungeonAttribute dungeonAttribute = GlobalData.instance.dungeonAttributeMap[selectMapID];


        // The progress byte comes from the normal, hard or elite quest table, depending on the
        // dungeon type, and is indexed by stage number.
        var dungeonProgressState = default(byte);
        if ((dungeonAttribute.DungeonType == Server.DungeonType.StageNormal)
             || (dungeonAttribute.DungeonType == Server.DungeonType.PremiumNormal)
             || (dungeonAttribute.DungeonType == Server.DungeonType.SecondContinentNormal)
             || (dungeonAttribute.DungeonType == Server.DungeonType.Event)
            )
        {
            dungeonProgressState = classAttribute.stageQuestInfo[dungeonAttribute.Stagenumber];
        }
        else if ((dungeonAttribute.DungeonType == Server.DungeonType.StageHard)
            || (dungeonAttribute.DungeonType == Server.DungeonType.PremiumHard)
            || (dungeonAttribute.DungeonType == Server.DungeonType.SecondContinentHard))
        {
            dungeonProgressState = classAttribute.hardStageQuestInfo[dungeonAttribute.Stagenumber];
        }
        else
        { 
            dungeonProgressState = classAttribute.eliteStageQuestInfo[dungeonAttribute.Stagenumber];
        }

        // Bits 0, 1 and 2 flag the three stage quests. A byte of 5 (binary 101) marks quests one
        // and three, giving a count of 2 for a dungeon with three quests.
        bool[] isQuests = new bool[3] { ByteFlags.IsSet(dungeonProgressState, (byte)(1 << 0)), ByteFlags.IsSet(dungeonProgressState, (byte)(1 << 1)), ByteFlags.IsSet(dungeonProgressState, (byte)(1 << 2)) };

        var isActiveQuestCount = 0;
        for (int i = 0; i < dungeonAttribute.questInfos.Count; i++)
        {
            if (isQuests[i])
                isActiveQuestCount++;
        }
        
        // Auto restart is offered only for premium normal or hard dungeons with all three quests
        // done, judged by StageInfoManager's dungeon type. Otherwise the checkbox is hidden and
        // unchecked, and the label explains why.
        if ((StageInfoManager.instance.dungeonType == Server.DungeonType.PremiumHard) || (StageInfoManager.instance.dungeonType == Server.DungeonType.PremiumNormal))
        {
            if ( isActiveQuestCount == 3)
            {
                m_autoRestartStageButton.gameObject.SetActive(true);

                m_autoRestartBtnText.SetActive(true);
                m_autoRestartBtnCheckBoxText.gameObject.SetActive(false);
            }
            else
            {
                m_autoRestartStageButton.gameObject.SetActive(false);

                m_autoRestartBtnText.SetActive(false);
                m_autoRestartBtnCheckBoxText.gameObject.SetActive(true);
                m_autoRestartBtnCheckBoxText.text = GetLoc.Get("_AutoRepeat_DontHave3Star");
                m_autoRestartStageButton.isChecked = false;
            }
        }
        else
        {
            m_autoRestartStageButton.gameObject.SetActive(false);

            m_autoRestartBtnText.SetActive(false);
            m_autoRestartBtnCheckBoxText.gameObject.SetActive(true);
            
            m_autoRestartBtnCheckBoxText.text = GetLoc.Get("_AutoRepeat_NotPremiumDungeon");
            m_autoRestartStageButton.isChecked = false;
        }
    }

    /// <summary>
    /// Checkbox callback that stores the auto restart flag MessageEnterStage reads.
    /// </summary>
    void MessageAutoRestart(bool isChecked)
    {
        GHGlobal.instance.SetisReStartDungeon(isChecked);
    }

    /// <summary>
    /// Opens a modal help popup with the localized help text for this screen.
    /// </summary>
    void MessageHelp()
    {
        ConfirmUI.ShowOnlyConfirm(null, 
			GetLoc.Get("도움말"), 
			GetLoc.Get("_SelectHelperHelpBtn"),
			Modalable.ModalType.Modal );
    }
    #endregion
}
