/*
 * Looks up a fixed set of template box objects under the scene's MenuUI hierarchy, caches each one
 * on first use, and builds reward-display boxes from them. Each Create method first resolves its
 * template through a _Find helper and passes it to TG.Instantiate. It then activates the result,
 * parents it under the caller's transform at local origin and unit scale, copies the parent's
 * layer, and initializes the box component with the reward data. The guardian and item Init
 * methods are public, so an existing box can be filled the same way without creating a new one.
 */
using UnityEngine ;


using Client ;
using Server ;


/// <summary>
/// BoxFctoryManager
/// 
/// 등록한 상자를 찾은후
/// 원하는 상자를 반환
/// </summary>
internal class BoxFctoryManager
{
	private Transform		_MenuUI				= null ;

	/// <summary>
	/// Each template is resolved once from a fixed child path and then reused. A null field makes
	/// the next request look it up again, and that includes a template Unity has destroyed, because
	/// destroyed objects compare equal to null.
	/// </summary>
	private GameObject		_SimpleItemBox_General	= null ;
	private GameObject		_GuardianBox_General	= null ;
	private GameObject		_ItemBox_General		= null ;
	private GameObject		_RuneBox_General		= null ;
	private GameObject		_GemBox_General			= null ;


	/// <summary>
	/// Singleton Pattern
	/// </summary>
	private BoxFctoryManager() {}
	/// <summary>
	/// Created when the class is first used; the private constructor keeps it the only instance, so
	/// all callers share the cached templates.
	/// </summary>
	public static readonly BoxFctoryManager instance = new BoxFctoryManager();


	// Find MenuUI
	private void	_FindMenuUI()
	{
		// GameObject.Find only returns an active object named MenuUI; if there is none, reading
		// .transform throws, so every box request needs the menu UI loaded and active first.
		if( _MenuUI == null )		_MenuUI	= GameObject.Find( "MenuUI" ).transform ;
	}

	// Find SimpleItemBox
	private void	_FindSimpleItemBox()
	{
		// GeneralUI 찾기
		_FindMenuUI() ;

		// FindChild takes a slash-separated path relative to MenuUI; a missing child gives null
		// and the .gameObject access throws. The other helpers follow the same pattern with their
		// own last path segment.
		if( _SimpleItemBox_General == null )
			_SimpleItemBox_General = _MenuUI.FindChild( "MenuConfirmUI/Camera/Panel/MiddleAnchor/GeneralUI/SimpleItemBox_General" ).gameObject ;
	}

	// Find GuardianBox
	private void	_FindGuardianBox()
	{
		// GeneralUI 찾기
		_FindMenuUI() ;


		if( _GuardianBox_General == null )
			_GuardianBox_General	= _MenuUI.FindChild( "MenuConfirmUI/Camera/Panel/MiddleAnchor/GeneralUI/GuardianBox_General" ).gameObject ;
	}

	// Find ItemBox
	private void	_FindItemBox()
	{
		// GeneralUI 찾기
		_FindMenuUI() ;


		if( _ItemBox_General == null )
			_ItemBox_General	= _MenuUI.FindChild( "MenuConfirmUI/Camera/Panel/MiddleAnchor/GeneralUI/ItemBox_General" ).gameObject ;
	}

	// Find RuneBox
	private void	_FindRuneBox()
	{
		// GeneralUI 찾기
		_FindMenuUI() ;


		if( _RuneBox_General == null )
			_RuneBox_General	= _MenuUI.FindChild( "MenuConfirmUI/Camera/Panel/MiddleAnchor/GeneralUI/RuneBox_General" ).gameObject ;
	}

	// Find GemBox
	private void	_FindGemBox()
	{
		// GeneralUI 찾기
		_FindMenuUI() ;


		if( _GemBox_General == null )
			_GemBox_General	= _MenuUI.FindChild( "MenuConfirmUI/Camera/Panel/MiddleAnchor/GeneralUI/GemBox_General" ).gameObject ;
	}

	// Get SimpleItemBox_General
	public GameObject	GetSimpleItemBox_General()
	{
		_FindSimpleItemBox() ;


		return _SimpleItemBox_General ;
	}

	// Get GuardianBox_General
	public GameObject	GetGuardianBox_General()
	{
		_FindGuardianBox() ;


		return _GuardianBox_General ;
	}

	// Get ItemBox_General
	public GameObject	GetItemBox_General()
	{
		_FindItemBox() ;


		return _ItemBox_General ;
	}

	// Get RuneBox_General
	public GameObject	GetRuneBox_General()
	{
		_FindRuneBox() ;


		return _RuneBox_General ;
	}

	// Get GemBox_General
	public GameObject	GetGemBox_General()
	{
		_FindGemBox() ;


		return _GemBox_General ;
	}




	// CreateSimpleItemBox_General
	public SimpleItemBox_General	CreateSimpleItemBox_General( Boxinterface.BoxBasicInfo p_RewardInfo, Transform p_Parent )
	{
		_FindSimpleItemBox() ;

		// The template goes through TG.Instantiate and the result is cast to GameObject; only that
		// returned object is changed by the steps below.
		var				simpleitembox_general	= (GameObject)TG.Instantiate( GetSimpleItemBox_General() ) ;

		// Activated explicitly so the new box shows even when its template sits inactive in the
		// hierarchy.
		simpleitembox_general.SetActive( true ) ;

		var				trans					= simpleitembox_general.transform ;
		// Assigning parent keeps the world position and scale, so the next two lines reset the
		// local values to place the box at the parent's origin at its own size.
		trans.parent							= p_Parent ;
		trans.localScale						= Vector3.one ;
		trans.localPosition						= Vector3.zero ;
		// NGUITools.SetLayer applies the parent's layer to the box and its children, so the camera
		// that draws the parent also draws the box.
		NGUITools.SetLayer( simpleitembox_general, p_Parent.gameObject.layer ) ;

					// Init gets ClassType.LastClassIndex as its second argument; the custom
					// variant below passes icon names instead.
					simpleitembox_general.GetComponent< SimpleItemBox_General >().Init( p_RewardInfo, ClassType.LastClassIndex ) ;


		return simpleitembox_general.GetComponent< SimpleItemBox_General >() ;
	}

	/// <summary>
	/// Same creation steps as CreateSimpleItemBox_General, but initialized through CustomInit with
	/// optional icon and icon background names, which are null when omitted.
	/// </summary>
	public SimpleItemBox_General	CreateSimpleCustomItemBox_General( Boxinterface.BoxBasicInfo p_RewardInfo, Transform p_Parent, string p_IconName = null, string p_IconBGName = null )
	{
		_FindSimpleItemBox() ;

		var				simpleitembox_general	= (GameObject)TG.Instantiate( GetSimpleItemBox_General() ) ;

		simpleitembox_general.SetActive( true ) ;

		var				trans					= simpleitembox_general.transform ;
		trans.parent							= p_Parent ;
		trans.localScale						= Vector3.one ;
		trans.localPosition						= Vector3.zero ;
		NGUITools.SetLayer( simpleitembox_general, p_Parent.gameObject.layer ) ;


					simpleitembox_general.GetComponent< SimpleItemBox_General >().CustomInit( p_RewardInfo, p_IconName, p_IconBGName ) ;


		return simpleitembox_general.GetComponent< SimpleItemBox_General >() ;
	}




	// CreateGuardianBox_General
	public GuardianBox_General		CreateGuardianBox_General( Boxinterface.BoxBasicInfo p_RewardInfo, Transform p_Parent )
	{
		_FindGuardianBox() ;


		var				simpleitembox_general	= (GameObject)TG.Instantiate( GetGuardianBox_General() ) ;

		simpleitembox_general.SetActive( true ) ;

		var				trans					= simpleitembox_general.transform ;
		trans.parent							= p_Parent ;
		trans.localScale						= Vector3.one ;
		trans.localPosition						= Vector3.zero ;
		NGUITools.SetLayer( simpleitembox_general, p_Parent.gameObject.layer ) ;


					var	guardianbox_general		= simpleitembox_general.GetComponent< GuardianBox_General >() ;

					// The bool result is not checked: if the guardian UID is not found, the box is
					// still returned, active and parented, but init has not run on it.
					InitGuardianBox_General( p_RewardInfo, guardianbox_general ) ;


		return guardianbox_general ;
	}

	/// <summary>
	/// For callers that already hold guardian data: the box is built from that record instead of a
	/// lookup by the reward's ItemEID, so a missing UID cannot stop it.
	/// </summary>
	public GuardianBox_General		CreateGuardianBox_General( Boxinterface.BoxBasicInfo p_RewardInfo, DATA_GUARDIAN_INFO p_GuardianInfo, Transform p_Parent )
	{
		_FindGuardianBox() ;


		var				simpleitembox_general	= (GameObject)TG.Instantiate( GetGuardianBox_General() ) ;

		simpleitembox_general.SetActive( true ) ;

		var				trans					= simpleitembox_general.transform ;
		trans.parent							= p_Parent ;
		trans.localScale						= Vector3.one ;
		trans.localPosition						= Vector3.zero ;
		NGUITools.SetLayer( simpleitembox_general, p_Parent.gameObject.layer ) ;


					var	guardianbox_general		= simpleitembox_general.GetComponent< GuardianBox_General >() ;

					InitGuardianBox_General( p_RewardInfo, p_GuardianInfo, guardianbox_general ) ;


		return guardianbox_general ;
	}

	public bool		InitGuardianBox_General( Boxinterface.BoxBasicInfo p_RewardInfo, GuardianBox_General p_GuardianBox )
	{
		GuardianInfo			guardianinfo	= GHGlobal.instance.guardianInfoMap.GetByUID( p_RewardInfo.ItemEID ) ;
		

		// The reward's ItemEID serves as the guardian UID; with no match the box is left untouched
		// and false tells a caller filling an existing box about the miss.
		if( guardianinfo == null )	return false ;
		

		// Every guardian box setup in this class passes the same display settings (no sort type,
		// true, star grouping and 0f); only the guardian source differs.
		p_GuardianBox.init( guardianinfo, MyGuardianList.SortType.None, true, p_RewardInfo, GuardianBox_General.BoxGroupType.eStarGroup, 0f ) ;


		return true ;
	}

	public void		InitGuardianBox_General( Boxinterface.BoxBasicInfo p_RewardInfo, DATA_GUARDIAN_INFO p_GuardianInfo, GuardianBox_General p_GuardianBox )
	{
		p_GuardianBox.init( new GuardianInfo(p_GuardianInfo), MyGuardianList.SortType.None, true, p_RewardInfo, GuardianBox_General.BoxGroupType.eStarGroup, 0f ) ;
	}

	// A friend's guardian: shown from the given info, as it is not among the player's own.
	public GuardianBox_General		CreateFriendGuardianBox_General( GuardianInfo p_GuardianInfo, Boxinterface.BoxBasicInfo p_RewardInfo, Transform p_Parent )
	{
		_FindGuardianBox() ;

		var				simpleitembox_general	= (GameObject)TG.Instantiate( GetGuardianBox_General() ) ;

		simpleitembox_general.SetActive( true ) ;

		var				trans					= simpleitembox_general.transform ;
		trans.parent							= p_Parent ;
		trans.localScale						= Vector3.one ;
		trans.localPosition						= Vector3.zero ;
		NGUITools.SetLayer( simpleitembox_general, p_Parent.gameObject.layer ) ;

					var	guardianbox_general		= simpleitembox_general.GetComponent< GuardianBox_General >() ;

					InitFriendGuardianBox_General( p_GuardianInfo, p_RewardInfo, guardianbox_general ) ;

		return guardianbox_general ;
	}

	public void		InitFriendGuardianBox_General( GuardianInfo p_GuardianInfo, Boxinterface.BoxBasicInfo p_RewardInfo, GuardianBox_General p_GuardianBox )
	{
		p_GuardianBox.init( p_GuardianInfo, MyGuardianList.SortType.None, true, p_RewardInfo, GuardianBox_General.BoxGroupType.eStarGroup, 0f ) ;
	}




	// CreateItemBox_General
	public ItemBox_General		CreateItemBox_General( Boxinterface.BoxBasicInfo p_RewardInfo, Transform p_Parent, InventorySlotData p_InventorySlotData )
	{
		_FindItemBox() ;


		var				simpleitembox_general	= (GameObject)TG.Instantiate( GetItemBox_General() ) ;

		simpleitembox_general.SetActive( true ) ;

		var				trans					= simpleitembox_general.transform ;
		trans.parent							= p_Parent ;
		trans.localScale						= Vector3.one ;
		trans.localPosition						= Vector3.zero ;
		NGUITools.SetLayer( simpleitembox_general, p_Parent.gameObject.layer ) ;


					var	itembox_general		= simpleitembox_general.GetComponent< ItemBox_General >() ;

					InitItemBox_General( p_RewardInfo, p_InventorySlotData, itembox_general ) ;


		return itembox_general ;
	}

	public void			InitItemBox_General( Boxinterface.BoxBasicInfo p_RewardInfo, InventorySlotData p_InventorySlotData, ItemBox_General p_ItemBox )
	{
					// ItemBox_General.Init takes the slot data first and the reward info second,
					// the reverse of this method's parameter order.
					p_ItemBox.Init( p_InventorySlotData, p_RewardInfo ) ;
	}
}
