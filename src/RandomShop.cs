/*
 * Drives a rotating shop panel. Init finds the template box and the timer label, activates the
 * panel and asks the server for the shop state. The reply handler stores the purchase records, the
 * offered goods and the refresh count, prices the next refresh from the code table, clones one
 * item box per offered entry and starts a countdown to the next six-hour boundary. A confirmed
 * refresh and a purchase each go back to the server and apply the reply to local currency and to
 * the boxes. The boxes read gShopUserInfo through the singleton while they initialise, so it must
 * be set before CreateItemBoxs runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Server.MsgStruct;
using UnityEngine;

public class RandomShop : GHSingleton< RandomShop, RandomShopAttribute >
{
	private GameObject							m_go;
	private GameObject							m_ItemBox;

	private UILabel								m_RefreshTime;
	
	/// <summary>
	/// These two lists are filled together in CreateItemBoxs: the cloned GameObjects, which are
	/// destroyed on teardown, and their box scripts, which are searched after a purchase.
	/// </summary>
	private BetterList< GameObject >			itemBoxs = new BetterList< GameObject >();
	private List< RandomShopItemBox >			randomShopitemBoxs = new List< RandomShopItemBox >();

	/// <summary>
	/// This is public so each RandomShopItemBox can check its own purchase record during Init.
	/// </summary>
	public List< BOSSRAIDSHOP_INFO >		gShopUserInfo; 
	public List< _BOSSRAIDSHOP_EVENT_INFO_HEAD >	gShopItemInfo;
	public int									gRefreshCount;
	/// <summary>
	/// Holds the crystal cost of the next refresh, looked up from the BossShop code table by the
	/// current refresh count.
	/// </summary>
	private int									gNecessaryCrystal;

	private void OnDestroy()
	{
		DestroyItemBox();

		if( m_instance == this )
			instance = null;
	}

	/// <summary>
	/// Deactivating the panel, as CloseFn does, destroys the boxes, so they are rebuilt only from
	/// the next server reply.
	/// </summary>
	private void OnDisable()
	{
		DestroyItemBox();
	}

	private void DestroyItemBox()
	{
		if( itemBoxs != null )
		{
			foreach( GameObject item in itemBoxs )
			{
				Destroy( item );
			}

			// Both lists are emptied so that a later CreateItemBoxs starts from index 0 and no
			// stale script is left to be matched by a purchase reply.
			itemBoxs.Release();
			randomShopitemBoxs.Clear();
		}
	}

	private void SettingPrefab()
	{
		// The child named RandomShopItemBox is the template that CreateItemBoxs clones; the
		// template itself is never added to itemBoxs.
		m_ItemBox = transform.FindChild( "RandomShopItemBox" ).gameObject;
		m_RefreshTime = transform.FindChild( "RefreshTime" ).GetComponent< UILabel >();
	}

	public void Init()
	{
		m_go = gameObject;

		SettingPrefab();
		
		gameObject.SetActive( true );

		GetRandomShopInfoFromServer();
	}

	private void GetRandomShopInfoFromServer()
	{
		ServerMessage.instance.RequestBossraidShopInfo( OnReceiveRandomShopInfo );
	}

	private void OnReceiveRandomShopInfo( byte[] receiveByte )
	{
		SMESSAGE_RESULT_VIEW_BOSSRAIDSHOP	viewBossraidShop = new SMESSAGE_RESULT_VIEW_BOSSRAIDSHOP( receiveByte );
	
		List< BOSSRAIDSHOP_INFO >	_ShopUserInfo = new List< BOSSRAIDSHOP_INFO >( viewBossraidShop.ShopUserInfo.Count );
		List< _BOSSRAIDSHOP_EVENT_INFO_HEAD >	_ShopItemInfo = new List< _BOSSRAIDSHOP_EVENT_INFO_HEAD >( viewBossraidShop.ShopItemInfo.Count );
		
		int											_View_nRefreshBossShopCount = viewBossraidShop.nRefreshBossShopCount;
		
		foreach( BOSSRAIDSHOP_INFO item in viewBossraidShop.ShopUserInfo )
		{
			_ShopUserInfo.Add( item );
		}
		
		foreach( _BOSSRAIDSHOP_EVENT_INFO_HEAD item in viewBossraidShop.ShopItemInfo )
		{
			_ShopItemInfo.Add( item );
		}

		gShopUserInfo = _ShopUserInfo;
		gShopItemInfo = _ShopItemInfo;
		gRefreshCount = _View_nRefreshBossShopCount;
		gNecessaryCrystal = ( int )GHGlobal.GetCodeTableReturnFloatValue ( "BossShop", "RefreshCrystal", gRefreshCount );

		CreateItemBoxs();

		// Unity cannot start a coroutine on an inactive object, so the countdown starts only when
		// the panel is visible. The string form is used so that RefreshPlay can stop the coroutine
		// by name.
		if( m_go != null && m_go.activeInHierarchy == true )
		{			
			StartCoroutine( "CoroutineRefeshTimeAnimation" );
		}
	}

	IEnumerator CoroutineRefeshTimeAnimation()
	{
		DateTime	now = GHGlobal.GetCurrentRealDateTime();
		// This is the next multiple of 6 strictly after the current hour. At 14:25:10, 14/6 is 2,
		// and (2+1)*6 gives 18, so the target becomes 18:00:00 and the span is 3:34:50.
		int			nowNormalizeHour = ( now.Hour / 6 + 1 ) * 6;
		DateTime	resetTime = now;
		
		// At hour 22 the target is 24, so AddHours moves past midnight into the next day before
		// the minutes and seconds are cleared.
		resetTime = resetTime.AddHours( -resetTime.Hour + nowNormalizeHour );
		resetTime = resetTime.AddMinutes( -resetTime.Minute );
		resetTime = resetTime.AddSeconds( -resetTime.Second );
		
		TimeSpan	span = resetTime - now;
		
		while( true )
		{
			now = GHGlobal.GetCurrentRealDateTime();
			span = resetTime - now;

			// Once the boundary passes, the loop ends and the label keeps its last text. The
			// countdown runs again only when RefreshPlay or a new server reply restarts it.
			if( span.TotalMilliseconds <= 0 )
			{
				resetTime = resetTime.AddHours( -resetTime.Hour + nowNormalizeHour );
				resetTime = resetTime.AddMinutes( -resetTime.Minute );
				resetTime = resetTime.AddSeconds( -resetTime.Second );
				
				break;
			}
			
			// span.Hours is enough here because the target is never more than six hours away.
			m_RefreshTime.text = string.Format( "[a7927f]{0} :[-] [00ff00]{1:00}:{2:00}:{3:00}[-]", GetLoc.Get( "_RemainTimeNextGoods" ), span.Hours, span.Minutes, span.Seconds );
			
			yield return new WaitForSeconds( 1.0f );
		}
	}

	private void CreateItemBoxs()
	{
		int		myWidth = 284;
		int		myHeight = 197;
		
		for( int i = 0; i < gShopItemInfo.Count; i++ )
		{
			GameObject	newItemBox = ( GameObject )TG.Instantiate( m_ItemBox );
			newItemBox.name = string.Format( "{0}{1}", m_ItemBox.name, i );
			newItemBox.transform.parent = transform;
			// Boxes are laid out as a 3-by-2 grid: columns come from i%3 and rows from i%2. i=0
			// goes to (-284,10), i=1 to (0,-187), i=2 to (284,10), i=3 to (-284,-187), i=4 to
			// (0,10) and i=5 to (284,-187).
			newItemBox.transform.localPosition = new Vector3( -myWidth + i % 3 * myWidth, 10 + i % 2 * -myHeight, 0.0f );
			newItemBox.transform.localScale = Vector3.one;
			newItemBox.SetActive( true );
			
			itemBoxs.Add( newItemBox );
			
			RandomShopItemBox	scriptRandomShopItemBox = newItemBox.GetComponent< RandomShopItemBox >();
			
			// Init reads RandomShop.instance.gShopUserInfo, so that list must be current before
			// this loop runs.
			scriptRandomShopItemBox.Init( gShopItemInfo[ i ] );
			
			randomShopitemBoxs.Add( scriptRandomShopItemBox );
		}
	}

	private void MessageRefresh()
	{
		RefreshFn();
	}

	private void RefreshFn()
	{
		// Only the balance is checked here; the crystals are deducted locally once the server
		// confirms the refresh.
		if( GHGlobal.instance.userInfo.allCrystal >= gNecessaryCrystal )
		{
			ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI( RefreshItemList, GetLoc.Get( "랜덤상점_리프레시" ),
			                                                                              string.Format( GetLoc.Get( "랜덤상점_리프레시비용소모알림" ), gNecessaryCrystal.ToString(), StringConverter.ConvertToCashName( REWARD_TYPE.eREWARD_CRYSTAL ) ),
			                                                                              Modalable.ModalType.Modal );
		}
		else
		{
			ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get( "안내" ),
			                          string.Format( GetLoc.Get( "StageInfoUI_캐쉬부족" ), GetLoc.Get( GlobalData.NormalItemAttribute.GetCashNameFromCashType( REWARD_TYPE.eREWARD_CRYSTAL, true ) ) ),
			                          Modalable.ModalType.Modal );
		}
	}

	/// <summary>
	/// This is the callback for the confirm dialog; any answer other than Yes leaves the shop
	/// unchanged.
	/// </summary>
	private void RefreshItemList( ConfirmUI.QueryType quaryType )
	{
		if( quaryType == ConfirmUI.QueryType.Yes )
		{
			RefreshPlay();
		}		
	}

	private void RefreshPlay()
	{
		ServerMessage.instance.RefreshRandomShopItem( Definition.Protocol.CGNETMESSAGE_RESULT_REFRESH_COUNT_BOSSRAIDSHOP, ( byte[] datas ) =>
    	{
			SMESSAGE_RESULT_UPDATE_LIST_BOSSRAIDSHOP	bossUpdateList = new SMESSAGE_RESULT_UPDATE_LIST_BOSSRAIDSHOP( datas );
			
			// The deduction uses the cost that was shown and checked before this reply, so it has
			// to come before gNecessaryCrystal is replaced.
			GHGlobal.instance.UserCrystal -= gNecessaryCrystal;
			
			gNecessaryCrystal			= bossUpdateList.nUseCrytal;
			gShopItemInfo				= bossUpdateList.ShopItemInfo;
			gShopUserInfo				= bossUpdateList.ShopUserInfo;
			gRefreshCount				= bossUpdateList.RefreshShopCount;
			// The final price comes from the code table for the new refresh count and replaces the
			// value taken from the reply.
			gNecessaryCrystal			= ( int )GHGlobal.GetCodeTableReturnFloatValue ( "BossShop", "RefreshCrystal", gRefreshCount );
			
			// Old boxes are destroyed before new ones are created. The countdown is stopped before
			// it restarts, so two copies never update the label at once.
			DestroyItemBox();
			CreateItemBoxs();
			
			StopCoroutine( "CoroutineRefeshTimeAnimation" );
			StartCoroutine( "CoroutineRefeshTimeAnimation" );
		} );
	}

	public void CloseFn()
	{
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Receives the answer from a purchase confirm dialog together with the chosen goods; a No
	/// answer returns without contacting the server.
	/// </summary>
	public void BuyRandomShopItem( ConfirmUI.QueryType _quaryType, _BOSSRAIDSHOP_EVENT_INFO_HEAD _Info )
	{
		if( _quaryType == ConfirmUI.QueryType.No )
			return;

		ServerMessage.instance.BuyRandomShopItem( _Info.nGroupID, _Info.eidUID, Definition.Protocol.CGNETMESSAGE_RESULT_BUY_BOSSRAIDSHOP,
		                                          ( byte[] datas ) =>
        	{
			SMESSAGE_RESULT_BUY_BOSSRAIDSHOP	bossBuyGoods = new SMESSAGE_RESULT_BUY_BOSSRAIDSHOP( datas );
			RewardManager.instance.AddReceiveItem( bossBuyGoods.sItemInfo, GHGlobal.instance.userInfo.startCharacterClassType );
			
			// The cost reported by the server is subtracted from the matching local balance; any
			// other cost type changes no balance.
			switch( ( REWARD_TYPE )bossBuyGoods.sCost.sType )
			{
			case REWARD_TYPE.eREWARD_GOLD:					GHGlobal.instance.UserGold -= bossBuyGoods.sCost.nCost; break;
			case REWARD_TYPE.eREWARD_CRYSTAL:				GHGlobal.instance.UserCrystal -= bossBuyGoods.sCost.nCost; break;
			case REWARD_TYPE.eREWARD_HUNTER_POINT:			GHGlobal.instance.UserHunterPoint -= bossBuyGoods.sCost.nCost; break;
			case REWARD_TYPE.eREWARD_MEDAL:					GHGlobal.instance.UserMedalPoint -= bossBuyGoods.sCost.nCost; break;
			}
			
			for( int i = 0; i < randomShopitemBoxs.Count; i++ )
			{
				// Destroyed Unity objects compare equal to null, so entries whose boxes are gone
				// are skipped.
				if( randomShopitemBoxs[ i ] == null )
					continue;
				
				// Matching is by item UID only. Every box showing that UID is marked bought, and
				// CloseItem then shows the purchase-complete dialog for it.
				if( randomShopitemBoxs[ i ].goodsInfo.eidUID == bossBuyGoods.eidShopItem )
				{
					randomShopitemBoxs[ i ].isBought = true;
					randomShopitemBoxs[ i ].CloseItem();
				}
			}
		} );
	}
}
