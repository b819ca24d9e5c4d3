/*
 * Fills one shop slot from a goods entry and lets the player buy it. Init caches the child widgets
 * and shows the reward's name and icon, the currency icon, the quantity and the price. It then
 * checks the shared purchase records on RandomShop to decide whether the slot starts greyed out as
 * bought. A click on an unbought slot checks the matching local balance and opens the trading
 * confirm dialog. RandomShop performs the purchase and calls CloseItem once the server answers.
 */
using static Server.MsgStruct;
using UnityEngine;

public class RandomShopItemBox : MonoBehaviour
{
	private UILabel												m_Price;
	private UILabel												m_Number;
	private UISprite											m_GoodsIconSprite;
	private UITexture											m_ItemIconTexture;
	private TextMesh											m_Title;
	private UISprite											m_DontUsedBG;
	
	/// <summary>
	/// Init sets this from the purchase records, and RandomShop sets it after a confirmed buy.
	/// OnClick ignores clicks while it is true.
	/// </summary>
	public	bool												isBought;
	public _BOSSRAIDSHOP_EVENT_INFO_HEAD					goodsInfo;
	private SYSTEMTIME									lastBoughtTime;

	private void SettingPrefab()
	{
		m_Title = transform.FindChild( "Title" ).GetComponent< TextMesh >();
		m_DontUsedBG = transform.FindChild( "DontUsedBG" ).GetComponent< UISprite >();
		m_Price = transform.FindChild( "Goods/Price" ).GetComponent< UILabel >();
		m_Number = transform.FindChild( "Goods/Number" ).GetComponent< UILabel >();
		m_GoodsIconSprite = transform.FindChild( "Goods/GoodsIcon" ).GetComponent< UISprite >();
		// The texture component is added rather than looked up, so this box owns the UITexture
		// that the bundle loader fills in.
		m_ItemIconTexture = transform.FindChild( "Goods/Icon" ).gameObject.AddComponent< UITexture >();
	}

	public void Init( _BOSSRAIDSHOP_EVENT_INFO_HEAD _info )
	{
		goodsInfo = _info;
		isBought = false;

		SettingPrefab();
		
		m_DontUsedBG.enabled = false;

		// Item-like rewards and runes take their name and icon index from different GlobalData
		// maps. An unknown id, or any other reward type, shows the enum name and the id instead,
		// such as "eREWARD_ITEM : 5", and no icon is loaded.
		switch( ( REWARD_TYPE )_info.nRewardType )
		{
		case REWARD_TYPE.eREWARD_ITEM:
		case REWARD_TYPE.eREWARD_GUARDIAN:
		case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
		case REWARD_TYPE.eREWARD_GROUPITEM:
			if( GlobalData.instance.itemAttributesMap.ContainsKey( _info.nRewardCID ) == true )
			{
				m_Title.text = GlobalData.instance.itemAttributesMap[ _info.nRewardCID ].Name;
				// The texture loads in a coroutine on BundleManager, so the icon appears later and
				// the load continues even if this box is disabled first.
				BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad( m_ItemIconTexture, GlobalData.instance.itemAttributesMap[ _info.nRewardCID ].IconIndex ) );
			}
			else
			{
				m_Title.text = string.Format( "{0} : {1}", ( REWARD_TYPE )_info.nRewardType, _info.nRewardCID.ToString() );
			}
			break;
		case REWARD_TYPE.eREWARD_RUNE:
			if( GlobalData.instance.runeInfoAttributeMap.ContainsKey( _info.nRewardCID ) == true )
			{
				m_Title.text = GlobalData.instance.runeInfoAttributeMap[ _info.nRewardCID ].Name;
				BundleManager.instance.StartCoroutine( BundleManager.BundleTextureLoad ( m_ItemIconTexture, GlobalData.instance.runeInfoAttributeMap[ _info.nRewardCID ].IconIndex ) );
			}
			else
			{
				m_Title.text = string.Format( "{0} : {1}", ( REWARD_TYPE )_info.nRewardType, _info.nRewardCID.ToString() );
			}
			break;
		default:
			m_Title.text = string.Format( "{0} : {1}", ( REWARD_TYPE )_info.nRewardType, _info.nRewardCID.ToString() );
			break;
		}

		// Currency types outside these four leave the sprite as it was set in the prefab.
		switch( ( REWARD_TYPE )_info.nCashType )
		{
		case REWARD_TYPE.eREWARD_GOLD:
			m_GoodsIconSprite.spriteName = "IconGold";
			m_GoodsIconSprite.transform.localScale = new Vector3( 40.0f, 40.0f, 1.0f );
			break;
		case REWARD_TYPE.eREWARD_CRYSTAL:
			m_GoodsIconSprite.spriteName = "IconCrystal";
			m_GoodsIconSprite.transform.localScale = new Vector3( 36.0f, 40.0f, 1.0f );
			break;
		case REWARD_TYPE.eREWARD_HUNTER_POINT:
			m_GoodsIconSprite.spriteName = "iconRaidPoint";
			m_GoodsIconSprite.transform.localScale = new Vector3( 43.0f, 43.0f, 1.0f );
			break;
		case REWARD_TYPE.eREWARD_MEDAL:
			m_GoodsIconSprite.spriteName = "iconMedal";
			m_GoodsIconSprite.transform.localScale = new Vector3( 33.0f, 40.0f, 1.0f );
			break;
		}
		
		// Quantities of 0 or 1 show no number; 1500 shows as 1,500, using the current culture's
		// group separator.
		if( _info.nRewardAdditionalInfo > 1 )
		{
			m_Number.text = string.Format( "{0:n0}", _info.nRewardAdditionalInfo );
		}
		else
		{
			m_Number.text = string.Empty;
		}

		m_Price.text = string.Format( "{0:n0}", _info.nPrice );

		// A record counts as a purchase only when both the UID and the group match and its time
		// differs from 1970-01-01 00:00:00. A record with exactly that time leaves the slot
		// buyable. If several records match, the last one sets lastBoughtTime.
		for( int i = 0; i < RandomShop.instance.gShopUserInfo.Count; i++ )
		{
			if( RandomShop.instance.gShopUserInfo[ i ].ShopItemUID == goodsInfo.eidUID &&
			    RandomShop.instance.gShopUserInfo[ i ].nGroupID == goodsInfo.nGroupID &&
			    !CheckAbleGoodsHardCord( RandomShop.instance.gShopUserInfo[ i ].timeLastUpdateTime ) )
			{
				isBought = true;
				lastBoughtTime = RandomShop.instance.gShopUserInfo[ i ].timeLastUpdateTime;
			}
		}
		
		if( isBought == true )
		{
			m_Title.color = UIColor.gray150;
			m_DontUsedBG.enabled = true;
		}
	}

	/// <summary>
	/// Returns true only when every field from year to second equals that date; milliseconds and
	/// day of week are not compared.
	/// </summary>
	private bool CheckAbleGoodsHardCord( SYSTEMTIME _lastUpdateTime )
	{
		bool	isAble = false;
		
		if( _lastUpdateTime.wYear == 1970 &&
		   _lastUpdateTime.wMonth == 1 &&
		   _lastUpdateTime.wDay == 1 &&
		   _lastUpdateTime.wHour == 0 &&
		   _lastUpdateTime.wMinute == 0 &&
		   _lastUpdateTime.wSecond == 0 )
		{
			isAble = true;
		}
		
		return isAble;
	}
	
	/// <summary>
	/// RandomShop calls this after the server confirms a purchase; it does nothing unless isBought
	/// was set first.
	/// </summary>
	public void CloseItem()
	{
		if( isBought )
		{
			m_Title.color = UIColor.gray150;
			m_DontUsedBG.enabled = true;
				
			ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get( "_구입완료" ), string.Format( GetLoc.Get( "GHGlobal_아이템구입완료" ), m_Title.text ), Modalable.ModalType.Modal );
		}
	}

	private void OnClick()
	{
		if( isBought == false )
		{
			BuyItem();
		}
	}
	
	/// <summary>
	/// Only the four listed currency types can pass the check; any other cash type stays not
	/// buyable and shows the shortage notice. Crystal prices are checked against allCrystal, the
	/// same total that RefreshFn uses.
	/// </summary>
	public void BuyItem()
	{
		bool	isBuyable = false;
		
		REWARD_TYPE	cashType = ( REWARD_TYPE )goodsInfo.nCashType;
		
		switch( cashType )
		{
		case REWARD_TYPE.eREWARD_GOLD:
			if( GHGlobal.instance.userInfo.Gold >= goodsInfo.nPrice )
				isBuyable = true;
			break;
		case REWARD_TYPE.eREWARD_CRYSTAL:
			if( GHGlobal.instance.userInfo.allCrystal >= goodsInfo.nPrice )
				isBuyable = true;
			break;
		case REWARD_TYPE.eREWARD_HUNTER_POINT:
			if( GHGlobal.instance.userInfo.HunterPoint >= goodsInfo.nPrice )
				isBuyable = true;
			break;
		case REWARD_TYPE.eREWARD_MEDAL:
			if( GHGlobal.instance.userInfo.MedalPoint >= goodsInfo.nPrice )
				isBuyable = true;
			break;
		}
		
		if( isBuyable == true )
		{
			TradingConfirmUI.instance.ShowConfirmUIRandomShop( GetLoc.Get( "_구매확인" ), GetLoc.Get( "구매 가격" ), goodsInfo );
		}
		else
		{
			ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get( "안내" ),
			                           string.Format( GetLoc.Get ( "StageInfoUI_캐쉬부족" ), GetLoc.Get( GlobalData.NormalItemAttribute.GetCashNameFromCashType( cashType, true ) ) ),
			                           Modalable.ModalType.Modal );
		}
	}
}
