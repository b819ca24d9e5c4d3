/*
 * Button that moves to the scene set in stageKind after a chain of checks in OnClick. Depending on
 * game mode, a click may instead open a give-up confirmation, end a window dungeon, show a
 * capacity or duplicate-guardian notice, open a boss raid or add-friend window, or ask about
 * missing potions; each of these returns without loading. Only a click that passes every check
 * sets the next top menu where needed and calls SceneLoader.LoadScene. The confirm callbacks
 * continue from there: CheckPotionCB loads the scene, and GiveUpStageCB sends the give-up request.
 */
using UnityEngine;
using System;

public class SceneLoadButton : MonoBehaviour
{
    /// <summary>
    /// Static reference to the last awakened or clicked button; any instance's OnDestroy clears it,
    /// even when another instance is held.
    /// </summary>
    public static SceneLoadButton instance;
    public StageKind stageKind;

#region View Curtain Close
    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
#endregion

#region Scene Load When Click Button
    void OnClick()
    {
        // Points instance at the clicked button, so the static follows the click when several
        // buttons exist.
        instance = this;

        // 스테이지 스타트에서만 버튼 동작하도록
        if (StagePropertie.instance.StageStart == false) return;

        // 이벤트 UI가 유입되면 아무런 반응 없도록
        if (GHGlobal.instance.ingWaitAttendEventUI) return;

        if (GHGlobal.instance)
            GHGlobal.instance.Set_isAttackMenuBack(true);

        if (MiniItemInfo.instance)
            MiniItemInfo.instance.HideItemInfo();


        // In normal stages, main-menu and map-select give-up both open the same confirmation, and
        // only while the current menu is Menu; otherwise the click does nothing.
        if (GHStage.instance && GHGlobal.GameMode.Stage == StagePropertie.GameMode && stageKind == StageKind.GiveUpStageAndMoveMain)
        {
            if (UIManager.instance.GetCurrentMenu() != UIManager.MenuType.Menu) return;
            GiveUpStage.instance.Init(new ConfirmUI.ExcuteFn(GiveUpStageCB));
            return;
        }
        else if (GHStage.instance && GHGlobal.GameMode.Stage == StagePropertie.GameMode && stageKind == StageKind.GiveUpStageAndMoveMapSelect)
        {
            if (UIManager.instance.GetCurrentMenu() != UIManager.MenuType.Menu) return;

            GiveUpStage.instance.Init(new ConfirmUI.ExcuteFn(GiveUpStageCB));
            return;
        }
        else if (GHStage.instance && GHGlobal.GameMode.WindowDungeon == StagePropertie.GameMode)
        {
            // In a window dungeon the result window is always closed; only GiveUpStageAndMoveMain
            // sends the give-up and stops, while other kinds go on to the checks below.
            WindowDungeonResult.instance.MessageClose();

            if (stageKind == StageKind.GiveUpStageAndMoveMain)
            {
                GHStage.instance.SendStageGiveUpRequestWindowDungeon();
                WindowDungeonPause.instance.MessageGiveUp();
                return;
            }
        }

        if (GHStage.instance && StagePropertie.IsStageRaidOrBoss && stageKind == StageKind.GiveUpStageAndMoveMain)
        {
            GiveUpStage.instance.Init(new ConfirmUI.ExcuteFn(GiveUpStageCB));
            return;
        }

        #region Inventory and Guardain Over
        // Reaching the maximum already blocks entry: with a limit of 100 items and 100 held, the
        // item-limit notice appears.
        if (stageKind == StageKind.SelectStage && StagePropertie.IsStageOrStageRaid)
        {
            if (GHGlobal.instance.userInfo.maxHaveItemCount <= GHGlobal.instance.GetInventoryHaveItemCount() )
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_아이템소지제한"), GetLoc.Get("가방용량초과_마을에서정리요망") , Modalable.ModalType.Modal);
                return;
            }
            else if (GHGlobal.instance.userInfo.maxHaveGuardianCount <= GHGlobal.instance.guardianInfoMap.Count )
            {
                ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_가디언소지상한"),  GetLoc.Get("뽑기_가디언인벤부족"), Modalable.ModalType.Modal);
                return;
            }
        }
        #endregion
        
        // The next top menu is forced to the main menu only for MenuMain in stage and raid modes;
        // other combinations leave it unchanged.
        switch (StagePropertie.GameMode)
        {
            case GHGlobal.GameMode.StageRaid:
            case GHGlobal.GameMode.StageRaidBoss:
            case GHGlobal.GameMode.Stage:
                switch (stageKind)
                {
                    case StageKind.MenuMain:
                        MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MainMenu;
                        break;
                }
                break;
        }

        if (GHGlobal.GameMode.Stage == StagePropertie.GameMode && GHStage.instance.IsStageClear)
        {
            // After a cleared stage, a discovered boss raid opens its window once;
            // IsOpendRaidWindow lets the next click skip it and continue.
            if (StageResultUI.instance && StageResultUI.instance.BossRaidEidDiscovered != 0 &&
                StageResultUI.instance.IsOpendRaidWindow == false)
            {
                BossRaidAppear.instance.Init(StageResultUI.instance.BossRaidEidDiscovered);
                StageResultUI.instance.IsOpendRaidWindow = true;
                return;
            }
            else if (TutorialProcess.instance != null && GHGlobal.instance.HelperUserInfo != null)
            {
                // During a tutorial the helper is dropped, so no friend request follows.
                GHGlobal.instance.HelperUserInfo = null;
            }

            // A helper who is not yet a friend gets an add-friend window instead of the scene
            // load; RequestFriend clears the helper, so the next click goes on.
            if (GHGlobal.instance.HelperUserInfo != null && GHGlobal.instance.HelperUserInfo.friendUID != 0)
            {
                if (GHGlobal.instance.friendInfos.Find(p => p.friendUID == GHGlobal.instance.HelperUserInfo.friendUID) == null)
                {
                    if (StageResultUI.instance)
                        StageResultUI.instance.gameObject.SetActive(false);
                    RequestFriend();
                    return;
                }
            }
        }

        #region NoMonster, Inventory, Guardian Query
        // Applies only from the menu and outside a tutorial; the first failing check returns, in
        // this order: monster flag, item capacity, guardian capacity, duplicate guardians,
        // potions.
        if (stageKind == StageKind.SelectStage && GHGlobal.GameMode.Menu == StagePropertie.GameMode && TutorialProcess.instance == null)
        {
            if (GHGlobal.instance.attackMonster == false)
            {
                MenuBtnUI.ShowMaintainance();
                return;
            }
            
            if (GHGlobal.instance.userInfo.maxHaveItemCount <= GHGlobal.instance.GetInventoryHaveItemCount() )
            {
                if(GHGlobal.ShowDebugLog)
                {
                    Debug.Log("//인벤토리가 가득 찼습니다. \n인벤토리를 정리 후 입장해 주세요.");
                }
                
                GHSingleton<EnterGuide, EnterGuideAttribute>.instance.Init(MenuMainCastle.UIType.Inventory);
                return;
            }
            else if (GHGlobal.instance.userInfo.maxHaveGuardianCount <= GHGlobal.instance.guardianInfoMap.Count )
            {
                if(GHGlobal.ShowDebugLog)
                {
                    Debug.Log("//가디언보관함이 가득 찼습니다.\n보관함을 정리 후 입장해 주세요.");
                }
                GHSingleton<EnterGuide, EnterGuideAttribute>.instance.Init(MenuMainCastle.UIType.GuardianMenu);
                return;
            }
            
            // 같은 가디언 배치 점검
            if( GHGlobal.instance.userInfo.subAttackGuardianUID != 0 )
            {
                // Main and sub guardians are compared by guardian ID, not UID, so two copies of
                // the same guardian count as a clash.
                var mainGuardainID = GHGlobal.instance.guardianInfoMap.GetByUID( GHGlobal.instance.userInfo.attackGuardianUID ).guardianID;
                var subGuardainID = GHGlobal.instance.guardianInfoMap.GetByUID( GHGlobal.instance.userInfo.subAttackGuardianUID ).guardianID;

                if( mainGuardainID == subGuardainID )
				{
                    ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get("_구성오류"), GetLoc.Get("동일가디언배치시_교체문구") , Modalable.ModalType.Modal);
                    return;
				}
            }
	
			// 포션 확인
			bool isPortion1 = (GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[Server.ITEM_TYPE.POTION1] != null);
			bool isPortion2 = (GHGlobal.classAttributeMap[MenuMainCastle.SelectCharacterType].equipItemMap[Server.ITEM_TYPE.POTION2] != null);
			
			// If either potion slot is empty, the player is asked before entering; CheckPotionCB
			// continues the load on Yes.
			if( !isPortion2 || !isPortion1)
			{
				ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ]
						.ShowConfirmUI( new ConfirmUI.ExcuteFn( CheckPotionCB ), GetLoc.Get("포션_타이틀_미착용알림"), GetLoc.Get("포션_미착용알림"), Modalable.ModalType.Modal, GetLoc.Get( "확인" ), string.Format( "{0}    ", GetLoc.Get("_상점으로"))  );
				return;
			}
			
            MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MenuAttackMonster;
        }
        #endregion


        SceneLoader.LoadScene(stageKind);
    }
#endregion

	/// <summary>
	/// Yes repeats the last steps of OnClick, setting the next menu and then loading; any other
	/// answer switches the menu button to LuckyBox.
	/// </summary>
	private void CheckPotionCB( ConfirmUI.QueryType queryType )
	{
		if( queryType == ConfirmUI.QueryType.Yes )
		{
			MenuBtnTopUI.NextMenuUI = MenuBtnTopUI.TopMenuMode.MenuAttackMonster;
			
			SceneLoader.LoadScene(stageKind);
		}
		else
		{
			MenuBtnUI.SetButton(MenuMainCastle.UIType.LuckyBox);
		}
	}
		

    /// <summary>
    /// Only Yes sends the give-up request for stageKind; any other answer does nothing.
    /// </summary>
    private void GiveUpStageCB(ConfirmUI.QueryType queryType)
    {
        if (queryType == ConfirmUI.QueryType.Yes)
        {
            GHStage.instance.SendStageGiveUpRequest(stageKind);
        }
    }

    static void RequestFriend()
    {
        // Fills a find-user result from the helper's data for the add-friend window, narrowing the
        // levels to short.
        Server.MsgStruct.SMESSAGE_RESULT_FIND_USER findUser = new Server.MsgStruct.SMESSAGE_RESULT_FIND_USER();
        findUser.eidFind = GHGlobal.instance.HelperUserInfo.friendUID;
        findUser.cidPartnerGuardian = GHGlobal.instance.HelperUserInfo.guardianID;
        findUser.sPartnerGuardianLev = (short)GHGlobal.instance.HelperUserInfo.guardianLevel;
        findUser.strNickName = GHGlobal.instance.HelperUserInfo.userNickName;
        findUser.sPartnerGuardianSkillLev = (short)GHGlobal.instance.HelperUserInfo.guardianSkillLevel;
        findUser.sPartnerGuardianAwakeLev = (short)GHGlobal.instance.HelperUserInfo.guardianAwakeLevel;

        AddFriendWindow.instance.Init(findUser, AddFriendWindow.AddFriendWindowType.AddHelperUser);
        GHGlobal.instance.HelperUserInfo = null;
    }
}
