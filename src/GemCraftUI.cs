/*
 * Shows one piece of equipment with its three gem sockets, and runs socket expansion, gem removal
 * and gem option changes through confirm dialogs and server requests. Init caches the child
 * widgets once through SettingPrefabs, then RefreshUI rebuilds the item icon box and fills the
 * name line, the level and class line, and each slot through SloatTypySetting and SloatSetting.
 * Removal relies on the detachLeft, detachMid and detachRight fields as shared state. A
 * MessageRemove*Gem method marks one slot with 0, the confirm callback reads that mark to pick the
 * gem id, and the server reply rebuilds the item entry in GHGlobal.inventoryItemUIDMap and resets
 * all three marks to -1. After each server reply, the updated item is handed to the GemInventoryUI
 * singleton, which then refreshes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Client;

public class GemCraftUI : GHSingleton<GemCraftUI, GemCraftUIAttribute>
{
	#region prefabs
	private Transform   _ItemIconPos    ;
	private UILabel     _lblItemName    ;
	private UILabel     _lblItemInfo    ;
	
	/// <summary>
	/// Chooses which widget group SloatTypySetting uses: Left is the GemSlot1 fields, Mid is
	/// GemSlot2 and Right is GemSlot3.
	/// </summary>
	enum SlotType
	{
		Left,
		Mid,
		Right,
	}
	/// <summary>
	/// Left slot widgets. SloatSetting shows either Exist or Empty depending on the socket style,
	/// and dims BG to half alpha while the socket is not opened.
	/// </summary>
	private GameObject  _GemSlot1Exist      ;
	private GameObject  _GemSlot1Empty      ;
	private GameObject  _GemSlot1RemoveBtn  ;
	private GameObject  _GemSlot1SwapBtn    ;
	private UISprite    _GemSlot1BG         ;
	private UILabel     _GemSlot1Name       ;
	private UILabel     _GemSlot1Option1    ;
	private UILabel     _GemSlot1Option2    ;
	private UITexture   _GemSlot1Icon       ;
	private UITexture   _GemSlot1IconBG     ;
	/// <summary>
	/// Set to true by MessageChangeOptionLeft when the option window opens for the left gem, and
	/// cleared by every RefreshUI; it has a public setter, so other code can change it too.
	/// </summary>
	public	 bool		changeLeft {get;set;}
	
	/// <summary>
	/// Middle slot widgets, filled the same way as the left slot.
	/// </summary>
	private GameObject  _GemSlot2Exist      ;
	private GameObject  _GemSlot2Empty      ;
	private GameObject  _GemSlot2RemoveBtn  ;
	private GameObject  _GemSlot2SwapBtn    ;
	private UISprite    _GemSlot2BG         ;
	private UILabel     _GemSlot2Name       ;
	private UILabel     _GemSlot2Option1    ;
	private UILabel     _GemSlot2Option2    ;
	private UITexture   _GemSlot2Icon       ;
	private UITexture   _GemSlot2IconBG     ;
	/// <summary>
	/// Set to true by MessageChangeOptionMid and cleared by RefreshUI.
	/// </summary>
	public	 bool		changeMid {get;set;}
	
	/// <summary>
	/// Right slot widgets, filled the same way as the left slot.
	/// </summary>
	private GameObject  _GemSlot3Exist      ;
	private GameObject  _GemSlot3Empty      ;
	private GameObject  _GemSlot3RemoveBtn  ;
	private GameObject  _GemSlot3SwapBtn    ;
	private UISprite    _GemSlot3BG         ;
	private UILabel     _GemSlot3Name       ;
	private UILabel     _GemSlot3Option1    ;
	private UILabel     _GemSlot3Option2    ;
	private UITexture   _GemSlot3Icon       ;
	private UITexture   _GemSlot3IconBG     ;
	/// <summary>
	/// Set to true by MessageChangeOptionRight and cleared by RefreshUI.
	/// </summary>
	public	 bool		changeRight {get;set;}
	#endregion
	
	#region variable
	/// <summary>
	/// The equipment currently shown. RefreshUI sets it and MessageClose sets it back to null;
	/// while it is null, the three remove methods do nothing.
	/// </summary>
	private Client.InventorySlotData _InventorySlotData = null;
	/// <summary>
	/// The icon box created under _ItemIconPos. It is destroyed and replaced on every refresh.
	/// </summary>
	private ItemBox_General _ItemIconBox = null;
	#endregion
	
	/// <summary>
	/// Sets the prefabs.
	/// </summary>
	private bool IsSettingPrefabs = false;
	/// <summary>
	/// Looks up every child widget by a path relative to this transform and caches it in the fields
	/// above.
	/// </summary>
	private void SettingPrefabs()
	{
		// The lookups run only until one pass completes; later Init calls reuse the cached
		// references.
		if (IsSettingPrefabs) { return; }
		
		// If a path is missing, the lookup returns null and the chained GetComponent or gameObject
		// access throws. That leaves IsSettingPrefabs false, so the next call tries again.
		this._ItemIconPos = base.transform.FindChild("TargetItemInfo/IconPos") ;
		this._lblItemName = base.transform.FindChild("TargetItemInfo/lblName").GetComponent<UILabel>();
		this._lblItemInfo = base.transform.FindChild("TargetItemInfo/lblItemInfo").GetComponent<UILabel>();
		
		this._GemSlot1Exist     = base.transform.FindChild("GemSlot1/Exist").gameObject;
		this._GemSlot1Empty     = base.transform.FindChild("GemSlot1/Empty").gameObject;
		this._GemSlot1BG        = base.transform.FindChild("GemSlot1/BG").GetComponent<UISprite>();
		this._GemSlot1RemoveBtn = base.transform.FindChild("GemSlot1/Exist/RemoveBtn").gameObject;
		this._GemSlot1SwapBtn   = base.transform.FindChild("GemSlot1/Exist/SwapBtn").gameObject;
		this._GemSlot1Name      = base.transform.FindChild("GemSlot1/Exist/lblGemName").GetComponent<UILabel>();		
		this._GemSlot1Option1   = base.transform.FindChild("GemSlot1/Exist/Option1/lblOption").GetComponent<UILabel>();
		this._GemSlot1Option2   = base.transform.FindChild("GemSlot1/Exist/Option2/lblOption").GetComponent<UILabel>();
		this._GemSlot1Icon      = base.transform.FindChild("GemSlot1/Exist/Icon/GemIcon").GetComponent<UITexture>();
		this._GemSlot1IconBG    = base.transform.FindChild("GemSlot1/Exist/Icon/GemIconBG").GetComponent<UITexture>();
		
		this._GemSlot2Exist     = base.transform.FindChild("GemSlot2/Exist").gameObject;
		this._GemSlot2Empty     = base.transform.FindChild("GemSlot2/Empty").gameObject;
		this._GemSlot2BG        = base.transform.FindChild("GemSlot2/BG").GetComponent<UISprite>();
		this._GemSlot2RemoveBtn = base.transform.FindChild("GemSlot2/Exist/RemoveBtn").gameObject ;
		this._GemSlot2SwapBtn   = base.transform.FindChild("GemSlot2/Exist/SwapBtn").gameObject   ;
		this._GemSlot2Name      = base.transform.FindChild("GemSlot2/Exist/lblGemName").GetComponent<UILabel>();		
		this._GemSlot2Option1   = base.transform.FindChild("GemSlot2/Exist/Option1/lblOption").GetComponent<UILabel>()	 ;
		this._GemSlot2Option2   = base.transform.FindChild("GemSlot2/Exist/Option2/lblOption").GetComponent<UILabel>()	 ;
		this._GemSlot2Icon      = base.transform.FindChild("GemSlot2/Exist/Icon/GemIcon").GetComponent<UITexture>()       ;
		this._GemSlot2IconBG    = base.transform.FindChild("GemSlot2/Exist/Icon/GemIconBG").GetComponent<UITexture>()     ;
		
		this._GemSlot3Exist     = base.transform.FindChild("GemSlot3/Exist").gameObject;
		this._GemSlot3Empty     = base.transform.FindChild("GemSlot3/Empty").gameObject;
		this._GemSlot3BG        = base.transform.FindChild("GemSlot3/BG").GetComponent<UISprite>();
		this._GemSlot3RemoveBtn = base.transform.FindChild("GemSlot3/Exist/RemoveBtn").gameObject ;
		this._GemSlot3SwapBtn   = base.transform.FindChild("GemSlot3/Exist/SwapBtn").gameObject   ;
		this._GemSlot3Name      = base.transform.FindChild("GemSlot3/Exist/lblGemName").GetComponent<UILabel>();		
		this._GemSlot3Option1   = base.transform.FindChild("GemSlot3/Exist/Option1/lblOption").GetComponent<UILabel>()	 ;
		this._GemSlot3Option2   = base.transform.FindChild("GemSlot3/Exist/Option2/lblOption").GetComponent<UILabel>()	 ;
		this._GemSlot3Icon      = base.transform.FindChild("GemSlot3/Exist/Icon/GemIcon").GetComponent<UITexture>()       ;
		this._GemSlot3IconBG    = base.transform.FindChild("GemSlot3/Exist/Icon/GemIconBG").GetComponent<UITexture>()     ;
		
		// Set only after every lookup has succeeded.
		this.IsSettingPrefabs   = true;
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	/// <param name="p_InventorySlotData">P_ inventory slot data.</param>
	public void Init( Client.InventorySlotData p_InventorySlotData )
	{
		// Called on every Init, before any widget is touched.
		StagePropertie.RegisteUnload(this);
		// Must come before RefreshUI, which writes to the cached labels and slot widgets.
		this.SettingPrefabs();
		this.RefreshUI(p_InventorySlotData);
	}
	
	/// <summary>
	/// Refreshs the U.
	/// </summary>
	/// <param name="p_InventorySlotData">P_ inventory slot data.</param>
	public void RefreshUI( Client.InventorySlotData p_InventorySlotData )
	{
		// Removes the old icon so repeated refreshes don't pile icons up under _ItemIconPos. Unity
		// destroys the object at the end of the frame.
		this.DestroyBox();
		// A refresh cancels any pending option-change marks for all three slots.
		changeLeft = false;
		changeMid = false;
		changeRight = false;
		
		this._InventorySlotData = p_InventorySlotData;
		// The new box is built from the item passed in here, so the icon and the labels always
		// show the same item.
		this._ItemIconBox = this.ItemBoxCreate(this._InventorySlotData);
		
		
		//[1] 장비 특성에 대한 정보 표시.
		this._ItemIconBox.SetActiveGemSlot( false );
		
		// The name color comes from the item's grade.
		this._lblItemName.text  = GetLoc.Get( this._InventorySlotData.attribute.Name );
		this._lblItemName.color = GlobalData.NormalItemAttribute.ColorByItemGrade( this._InventorySlotData.attribute );
		// Uses NGUI color tags: [RRGGBB] starts a color and [-] ends it. For example, a level 30
		// item renders as "Lv 30 / " followed by the class text in the second color.
		this._lblItemInfo.text = string.Format( "[9F937C]Equip[-] [DDD6C8]Lv {0} / {1}[-]",
		                                       this._InventorySlotData.attribute.Lv,
		                                       StringConverter.ConvertToClassString( this._InventorySlotData.attribute.EquipClass ) );
		
		//[2] 보석 슬롯 등록
		this.SloatTypySetting( GemCraftUI.SlotType.Left );
		// All three slots are redrawn on every refresh, whether or not they changed.
		this.SloatTypySetting( GemCraftUI.SlotType.Mid );
		this.SloatTypySetting( GemCraftUI.SlotType.Right );
	}
	
	/// <summary>
	/// Sloats the typy setting.
	/// </summary>
	/// <param name="p_Type">P_ type.</param>
	private void SloatTypySetting( GemCraftUI.SlotType p_Type )
	{
		// Pairs each slot's widget group with the matching style and mounted gem id from
		// _InventorySlotData. A value outside the three cases changes nothing.
		switch( p_Type )
		{
		case GemCraftUI.SlotType.Left:
			// The socket style is cast to int because SloatSetting takes it as an int.
			this.SloatSetting( this._GemSlot1Exist, 
			                  this._GemSlot1Empty,
			                  this._GemSlot1BG,
			                  this._GemSlot1RemoveBtn,
			                  this._GemSlot1SwapBtn ,
			                  this._GemSlot1Name,
			                  this._GemSlot1Option1,
			                  this._GemSlot1Option2,
			                  this._GemSlot1Icon,
			                  this._GemSlot1IconBG,
			                  (int)this._InventorySlotData.leftStyle,
			                  this._InventorySlotData.eidGemLeftStyle );
			
			break;
		case GemCraftUI.SlotType.Mid:
			this.SloatSetting(
				this._GemSlot2Exist    ,
				this._GemSlot2Empty    ,
				this._GemSlot2BG       ,
				this._GemSlot2RemoveBtn,
				this._GemSlot2SwapBtn  ,
				this._GemSlot2Name     ,
				this._GemSlot2Option1  ,
				this._GemSlot2Option2  ,
				this._GemSlot2Icon     ,
				this._GemSlot2IconBG   ,
				(int)this._InventorySlotData.midStyle,
				this._InventorySlotData.eidGemMidStyle );
			break;
		case GemCraftUI.SlotType.Right:
			this.SloatSetting(
				this._GemSlot3Exist    ,
				this._GemSlot3Empty    ,
				this._GemSlot3BG       ,
				this._GemSlot3RemoveBtn,
				this._GemSlot3SwapBtn  ,
				this._GemSlot3Name     ,
				this._GemSlot3Option1  ,
				this._GemSlot3Option2  ,
				this._GemSlot3Icon     ,
				this._GemSlot3IconBG   ,
				(int)this._InventorySlotData.rightStyle,
				this._InventorySlotData.eidGemRightStyle );
			break;
		}
		
		
	}
	
	/// <summary>
	/// Sloats the setting.
	/// </summary>
	/// <param name="p_GemSlotExist">P_ gem slot exist.</param>
	/// <param name="p_GemSlotEmpty">P_ gem slot empty.</param>
	/// <param name="p_GemSlotRemoveBtn">P_ gem slot remove button.</param>
	/// <param name="p_GemSlotSwapBtn">P_ gem slot swap button.</param>
	/// <param name="p_GemSlotName">P_ gem slot name.</param>
	/// <param name="p_GemSlotOption1">P_ gem slot option1.</param>
	/// <param name="p_GemSlotOption2">P_ gem slot option2.</param>
	/// <param name="p_GemSlotIcon">P_ gem slot icon.</param>
	/// <param name="p_GemSlotIconBG">P_ gem slot icon B.</param>
	/// <param name="p_GemStyle">P_ gem style.</param>
	/// <param name="p_eidGemStyle">P_PID gem style.</param>
	private void SloatSetting( GameObject p_GemSlotExist, 
	                          GameObject p_GemSlotEmpty,
	                          UISprite   p_GemSlotBG,
	                          GameObject p_GemSlotRemoveBtn, 
	                          GameObject p_GemSlotSwapBtn,
	                          UILabel    p_GemSlotName,
	                          UILabel    p_GemSlotOption1,
	                          UILabel    p_GemSlotOption2,
	                          UITexture  p_GemSlotIcon,
	                          UITexture  p_GemSlotIconBG,
	                          int p_GemStyle,
	                          long p_eidGemStyle
	                          )
	{
		// Style 0 shows only the Empty object and draws the background at half transparency.
		if(  p_GemStyle == 0 )  //프레임 없는 상태.
		{
			p_GemSlotExist.SetActive(false);
			p_GemSlotEmpty.SetActive(true);
			p_GemSlotBG.alpha = 0.5f;
		}
		else                    //프레임 있는 상태 
		{
			// Any non-zero style opens the socket. The frame image is chosen by the equipment's
			// item type and style.
			p_GemSlotExist.SetActive(true);
			p_GemSlotEmpty.SetActive(false);
			p_GemSlotBG.alpha = 1f;
			
			// Only WEAPON and ARMOR items get a frame texture here; for any other type, the icon
			// background keeps its earlier texture.
			if( this._InventorySlotData.attribute.ItemType == Server.ITEM_TYPE.WEAPON )
			{
				p_GemSlotIconBG.mainTexture = GlobalData.GemInfoAttribute.LoadEmptyGemIconStyleWeapon( p_GemStyle );
				// The shader is set together with each texture.
				p_GemSlotIconBG.shader = StagePropertie.AlphaTest;
			}
			else if( this._InventorySlotData.attribute.ItemType == Server.ITEM_TYPE.ARMOR )
			{
				p_GemSlotIconBG.mainTexture = GlobalData.GemInfoAttribute.LoadEmptyGemIconStyleArmor( p_GemStyle );
				p_GemSlotIconBG.shader = StagePropertie.AlphaTest;
			}
			
			// A gem id of 0 or below means an open socket with no gem. The labels are blanked, and
			// the swap button, remove button and icon are hidden.
			if( p_eidGemStyle <= 0 )
			{
				p_GemSlotName.text         = string.Empty;
				p_GemSlotOption1.text      = string.Empty;
				p_GemSlotOption2.text      = string.Empty;
				p_GemSlotSwapBtn.SetActive(false);
				p_GemSlotRemoveBtn.SetActive(false);
				p_GemSlotIcon.gameObject.SetActive( false );
			}
			else
			{
				// The swap button's state set here is overridden just below according to the gem's
				// grade.
				p_GemSlotSwapBtn.SetActive(true);
				p_GemSlotRemoveBtn.SetActive(true);
				p_GemSlotIcon.gameObject.SetActive( true );
				// Name, icon, option text and swap visibility all come from this entry in the
				// global gem map, found by the mounted gem id.
				Client.GemInventorySlotData l_GemInventorySlotData = GHGlobal.inventoryGemUIDMap[ p_eidGemStyle ];
				string l_IconIndex = l_GemInventorySlotData.attribute.IconIndex;
				int    l_iStyle     = l_GemInventorySlotData.iStyle;
				
				string l_GemAttriType = GlobalData.GemInfoAttribute.GetGemAttributeType( l_GemInventorySlotData.attribute );
				string l_GemAttriPower = GlobalData.GemInfoAttribute.GetGemAttributePower( l_GemInventorySlotData.attribute );
				
				// Grade 0 gems hide only the swap button; the remove button stays visible.
				if(  l_GemInventorySlotData.attribute.GemGrade == 0  ) //데일리
				{
					p_GemSlotSwapBtn.SetActive(false);
				}
				else
				{
					p_GemSlotSwapBtn.SetActive(true);
				}
				
				// PartsType 0 takes shape names from the weapon table and 1 from the armor table.
				// Any other value leaves the name label with its previous text.
				if( l_GemInventorySlotData.attribute.PartsType == 0 )
				{
					p_GemSlotName.text = string.Format( GetLoc.Get( l_GemInventorySlotData.attribute.Name ), GlobalData.GemInfoAttribute.GetShapeNameFromiStyleWeaponGem(l_GemInventorySlotData.iStyle) );
				}
				else if( l_GemInventorySlotData.attribute.PartsType == 1 )
				{
					p_GemSlotName.text = string.Format( GetLoc.Get( l_GemInventorySlotData.attribute.Name ), GlobalData.GemInfoAttribute.GetShapeNameFromiStyleArmorGem(l_GemInventorySlotData.iStyle) );
				}
				// The icon key is the icon index followed by the shape text from iStyle. For
				// example, index "g1" with shape "b" gives "g1b".
				p_GemSlotIcon.mainTexture = TG.GetIcon( string.Format("{0}{1}",l_IconIndex, GlobalData.GemInfoAttribute.GetShapeFromiStyle( l_iStyle )));
				p_GemSlotIcon.shader = StagePropertie.AlphaTest;
				// Option1 follows the same PartsType split as the name, filling in the attribute
				// type and power. Other PartsType values leave the previous text.
				if( l_GemInventorySlotData.attribute.PartsType == 0 )  //무기
				{
					p_GemSlotOption1.text = string.Format(GetLoc.Get("_속성에게_추가데미지"), l_GemAttriType, l_GemAttriPower);
				}
				else if( l_GemInventorySlotData.attribute.PartsType == 1 ) //방어구
				{
					p_GemSlotOption1.text = string.Format(GetLoc.Get("_속성에게_피해감소"), l_GemAttriType, l_GemAttriPower);
				}
				
				// Stays 0 when the gem has no first option (iOptionType1 of 0 or below), and that
				// 0 is still formatted into Option2 for gems above grade 0.
				float l_GemSkillLeve = 0;
				
				if (l_GemInventorySlotData.iOptionType1 > 0)
				{
					// Turns the option type and level into the number shown in the skill
					// description.
					GlobalData.GemSkillAttribute l_GemSkillAtt = GlobalData.instance.gemSkillAttributesMap[l_GemInventorySlotData.iOptionType1];
					l_GemSkillLeve = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level(l_GemSkillAtt, l_GemInventorySlotData.iOptionLev1);
				}
					
				// Reads the same gem from the map again. Grade above 0 shows the skill
				// description; grade 0 leaves Option2 empty.
				if(   GHGlobal.inventoryGemUIDMap[p_eidGemStyle].attribute.GemGrade > 0 ) //Daily 아닌 경우에 보여주자.
				{
					string l_ExplainText =  GlobalData.GemSkillAttribute.GetGemSkillTypeExplain(l_GemInventorySlotData.attribute.HunterType, l_GemInventorySlotData.iOptionType1);
					p_GemSlotOption2.text = string.Format( GetLoc.Get(l_ExplainText ), l_GemSkillLeve );
				
				}
				else
					p_GemSlotOption2.text = string.Format( "" );
			}
		}
	}
	
	/// <summary>
	/// Items the box create.
	/// </summary>
	/// <returns>The box create.</returns>
	/// <param name="_inventorySlotData">_inventory slot data.</param>
	private ItemBox_General ItemBoxCreate(Client.InventorySlotData _inventorySlotData)
	{
		// Only UseSelfPanel is set; the other BoxBasicInfo fields keep their default values.
		Boxinterface.BoxBasicInfo temp = default(Boxinterface.BoxBasicInfo);
		temp.UseSelfPanel    = true;
		return BoxFctoryManager.instance.CreateItemBox_General(temp,
		                                                       this._ItemIconPos,
		                                                       _inventorySlotData );
	}
	
	/// <summary>
	/// Messages the expand slot.
	/// </summary>
	private void MessageExpandSlot()
	{
		// Shows a modeless yes/no dialog and sends the answer to ExpandGemSlotCB.
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(this.ExpandGemSlotCB
		                                                                ,GetLoc.Get("_홈확장")
		                                                                ,GetLoc.Get("_홈확장확인메시지")
		                                                                ,Modalable.ModalType.Modeless
		                                                                ); 
	}
	
	/// <summary>
	/// Expands the gem slot C.
	/// </summary>
	/// <param name="queryType">Query type.</param>
	private void ExpandGemSlotCB(ConfirmUI.QueryType queryType)
	{
		// Only Yes starts a request; No just returns.
		if( queryType == ConfirmUI.QueryType.Yes )
		{
			// Reads the tool's item id from the attribute map entry with key 500078, then counts
			// how many the user holds.
			int l_iHammer = GlobalData.instance.itemAttributesMap[ 500078 ].Id;
			GHGlobal.ItemCount l_UserSlotHammerItem = new GHGlobal.ItemCount( l_iHammer );
			// With none held, a modal notice is shown and no request is sent.
			if( l_UserSlotHammerItem.Count > 0 )
			{
				// Captured here so the reply handler can decrease this stack.
				Client.InventorySlotData l_HammerSlotData = GHGlobal.inventoryItemUIDMap[ l_UserSlotHammerItem.UID() ];
				
				Server.MsgStruct.SMESSAGE_REQUEST_NEWSOCKET_GEM smsg = new Server.MsgStruct.SMESSAGE_REQUEST_NEWSOCKET_GEM();
				
				
				// The request names the equipment that gets the new socket and the tool item that
				// pays for it.
				smsg.eidItem = this._InventorySlotData.itemUID;
				smsg.eidSocketTool = l_HammerSlotData.itemUID;
				// Runs when the reply for this protocol arrives and updates the local inventory
				// from the reply.
				ServerMessage.instance.SendToServer( smsg, Definition.Protocol.CGNETMESSAGE_RESULT_NEWSOCKET_GEM, 
				                                    ( byte[] rByte ) => {
					Server.MsgStruct.SMESSAGE_RESULT_NEWSOCKET_GEM Rmsg = new Server.MsgStruct.SMESSAGE_RESULT_NEWSOCKET_GEM( rByte );
					
					
					// One tool is used up locally. When the stack reaches 0, its entry is removed
					// from the item map.
					l_HammerSlotData.count -= 1;
					if( l_HammerSlotData.count <= 0 )
					{
						GHGlobal.inventoryItemUIDMap.Remove( l_UserSlotHammerItem.UID() );
					}
					
					// The equipment entry is rebuilt. Count and all three socket styles come from
					// the reply, while attribute, enchant index and mounted gem ids are kept from
					// the existing entry.
					long l_itemUID_TEMP = Rmsg.eItem.eid;
					
					GlobalData.NormalItemAttribute l_attribut_TEMP = GHGlobal.inventoryItemUIDMap[Rmsg.eItem.eid].attribute;
					int l_enchantIndex_TEMP = GHGlobal.inventoryItemUIDMap[Rmsg.eItem.eid].enchantIndex;
					int l_count_TEMP = Rmsg.eItem.nCount;
					int l_leftStyle_TEMP = Rmsg.eItem.iGemLeftStyle;
					int l_midStyle_TEMP = Rmsg.eItem.iGemMidStyle;
					int l_rightStyle_TEMP = Rmsg.eItem.iGemRightStyle;
					long l_eidGemLeftStyle = GHGlobal.inventoryItemUIDMap[Rmsg.eItem.eid].eidGemLeftStyle;
					long l_eidGemMidStyle = GHGlobal.inventoryItemUIDMap[Rmsg.eItem.eid].eidGemMidStyle;
					long l_eidGemRightStyle = GHGlobal.inventoryItemUIDMap[Rmsg.eItem.eid].eidGemRightStyle;
					GHGlobal.inventoryItemUIDMap[Rmsg.eItem.eid] = new Client.InventorySlotData(l_attribut_TEMP,
					                                                                              l_count_TEMP,
					                                                                              l_enchantIndex_TEMP, 
					                                                                              l_itemUID_TEMP,
					                                                                              l_leftStyle_TEMP,
					                                                                              l_midStyle_TEMP,
					                                                                              l_rightStyle_TEMP,
					                                                                              l_eidGemLeftStyle,
					                                                                              l_eidGemMidStyle,
					                                                                              l_eidGemRightStyle );
					
					// The new entry goes to the gem inventory, which refreshes in its current tab
					// and mode.
					Client.InventorySlotData _InventorySlotData_TEMP = GHGlobal.inventoryItemUIDMap[Rmsg.eItem.eid];
					
					GemInventoryUI tempGemInventoryUI = GHSingleton< GemInventoryUI, GemInventoryUIAttribute>.instance;
					tempGemInventoryUI.SetSelectedSlotData( _InventorySlotData_TEMP );
					tempGemInventoryUI.TapRefreshUI( tempGemInventoryUI.InvenTapType, tempGemInventoryUI.InvenMode );
				});
			}
			else 
			{
				ConfirmUI.ShowOnlyConfirm( null, GetLoc.Get("안내"), GetLoc.Get("소켓망치부족"), Modalable.ModalType.Modal );
			}
			
		}
		else if( queryType == ConfirmUI.QueryType.No )
		{
			return;
		}
	}
	
	/// <summary>
	/// Messages the result equip gem.
	/// </summary>
	/// <param name="_inventorySlotData">_inventory slot data.</param>
	public void MessageResultEquipGem( Client.InventorySlotData _inventorySlotData )
	{
		// Public entry point. It passes the given item to the gem inventory and refreshes it in
		// GemCraftMode, keeping the current tab.
		GemInventoryUI tempGemInventoryUI = GHSingleton< GemInventoryUI, GemInventoryUIAttribute>.instance;
		tempGemInventoryUI.SetSelectedSlotData( _inventorySlotData );
		tempGemInventoryUI.TapRefreshUI( tempGemInventoryUI.InvenTapType, GemInventoryUI.eGemInvenMode.GemCraftMode );
	}
	
	/// <summary>
	/// Removal marks per slot: 0 marks the slot chosen for removal and -1 means not chosen. Both
	/// the confirm callback and the reply handler read them, so they must stay set until the reply
	/// arrives.
	/// </summary>
	int detachLeft = -1;
	int detachMid = -1;
	int detachRight = -1;
	/// <summary>
	/// Grade of the gem last checked for removal; it is the index into the DetachGold code list.
	/// </summary>
	int gradeNum;
	/// <summary>
	/// Messages the remove left gem.
	/// </summary>
	private void MessageRemoveLeftGem()
	{
		if( this._InventorySlotData != null )
		{
			// The grade selects the cost: for example, grade 2 reads the third DetachGold entry,
			// which is then parsed as an integer.
			gradeNum = GHGlobal.inventoryGemUIDMap[ this._InventorySlotData.eidGemLeftStyle ].attribute.GemGrade;
			
			// Equal gold is enough: with 1000 gold and a cost of 1000, removal is offered.
			if( GHGlobal.instance.UserGold >= int.Parse(CodeMGR.GetCode("Gem","DetachGold", true )[gradeNum]) )
			{
				// Marks the left slot for MessageRemoveGemCB; the cost is looked up again only to
				// show it in the message.
				detachLeft = 0;
				int l_temp = int.Parse(CodeMGR.GetCode("Gem","DetachGold", true )[gradeNum]);

				ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI(this.MessageRemoveGemCB
				                                                                              ,GetLoc.Get("_보석제거")
				                                                                              ,string.Format(GetLoc.Get("_보석제거확인메시지"), l_temp)
				                                                                              ,Modalable.ModalType.Modeless
				                                                                              ); 
				
			}
			else
			{
				// The shortage dialog is modal; Yes opens the gold purchase window through
				// OnNeedMoneyConfirmCB.
				ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI(OnNeedMoneyConfirmCB
				                                                                              ,GetLoc.Get("골드 부족")
				                                                                              ,GetLoc.Get("골드 부족_상점유도")
				                                                                              ,Modalable.ModalType.Modal
				                                                                              ); 
				
			}
		}
	}
	/// <summary>
	/// Messages the remove mid gem.
	/// </summary>
	private void MessageRemoveMidGem()
	{
		// Works the same way as the left version, but for the middle gem, using detachMid.
		if( this._InventorySlotData != null )
		{
			gradeNum = GHGlobal.inventoryGemUIDMap[ this._InventorySlotData.eidGemMidStyle ].attribute.GemGrade;
			
			if( GHGlobal.instance.UserGold >= int.Parse(CodeMGR.GetCode("Gem","DetachGold", true )[gradeNum]) )
			{
				detachMid = 0;
				int l_temp = int.Parse(CodeMGR.GetCode("Gem","DetachGold", true )[gradeNum]);
				ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI(this.MessageRemoveGemCB
				                                                                              ,GetLoc.Get("_보석제거")
				                                                                              ,string.Format(GetLoc.Get("_보석제거확인메시지"), l_temp)
				                                                                              ,Modalable.ModalType.Modeless
				                                                                              ); 
			}
			else
			{
				ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI(OnNeedMoneyConfirmCB
				                                                                              ,GetLoc.Get("골드 부족")
				                                                                              ,GetLoc.Get("골드 부족_상점유도")
				                                                                              ,Modalable.ModalType.Modal
				                                                                              ); 
			}
		}
	}
	/// <summary>
	/// Messages the remove right gem.
	/// </summary>
	private void MessageRemoveRightGem()
	{
		// Works the same way as the left version, but for the right gem, using detachRight.
		if( this._InventorySlotData != null )
		{
			gradeNum = GHGlobal.inventoryGemUIDMap[ this._InventorySlotData.eidGemRightStyle ].attribute.GemGrade;
			
			if( GHGlobal.instance.UserGold >= int.Parse(CodeMGR.GetCode("Gem","DetachGold", true )[gradeNum]) )
			{
				detachRight = 0;
				int l_temp = int.Parse(CodeMGR.GetCode("Gem","DetachGold", true )[gradeNum]);
				ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI(this.MessageRemoveGemCB
				                                                                              ,GetLoc.Get("_보석제거")
				                                                                              ,string.Format(GetLoc.Get("_보석제거확인메시지"), l_temp)
				                                                                              ,Modalable.ModalType.Modeless
				                                                                              );
			}
			else
			{
				ConfirmUI.confirmUIMap[ ConfirmUI.ConfirmTypes.defaultConfirm ].ShowConfirmUI(OnNeedMoneyConfirmCB
				                                                                              ,GetLoc.Get("골드 부족")
				                                                                              ,GetLoc.Get("골드 부족_상점유도")
				                                                                              ,Modalable.ModalType.Modal
				                                                                              ); 
			}
			
		}
	}
	/// <summary>
	/// Ons the need money confirm C.
	/// </summary>
	/// <param name="queryType">Query type.</param>
	private void OnNeedMoneyConfirmCB(ConfirmUI.QueryType queryType)
	{
		// Only Yes opens the purchase window; any other answer does nothing.
		if ( ConfirmUI.QueryType.Yes == queryType  )
		{
			CashBuyWindow.Show( REWARD_TYPE.eREWARD_GOLD );
		}
	}
	/// <summary>
	/// Messages the remove gem C.
	/// </summary>
	/// <param name="queryType">Query type.</param>
	private void MessageRemoveGemCB(ConfirmUI.QueryType queryType)
	{
		if( queryType == ConfirmUI.QueryType.Yes )
		{
			// The checks run left, middle, right, and a later match overwrites an earlier one. So
			// if several marks are 0, the right slot wins over the middle and the middle over the
			// left; with no mark set, eid stays 0.
			long eid = 0;
			
			if( detachLeft == 0 )
				eid = this._InventorySlotData.eidGemLeftStyle;
			if( detachMid == 0 )
				eid = this._InventorySlotData.eidGemMidStyle;
			if( detachRight == 0 )
				eid = this._InventorySlotData.eidGemRightStyle;
			
			Server.MsgStruct.SMESSAGE_REQUEST_DETACH_GEM smsg = new Server.MsgStruct.SMESSAGE_REQUEST_DETACH_GEM();
			
			smsg.eidItem = this._InventorySlotData.itemUID;
			smsg.eidMountedGem = eid;
			// The reply handler reads the detach marks as they are when the reply arrives, not as
			// they were when the request was sent.
			ServerMessage.instance.SendToServer( smsg, Definition.Protocol.CGNETMESSAGE_RESULT_DETACH_GEM, 
			                                    ( byte[] rByte ) => {
				
				Server.MsgStruct.SMESSAGE_RESULT_DETACH_GEM Rmsg = new Server.MsgStruct.SMESSAGE_RESULT_DETACH_GEM( rByte );
				
				// The equipment entry is rebuilt with count 1, keeping its attribute, enchant
				// index and socket styles.
				long l_itemUID_TEMP = Rmsg.eidItem;
				
				int nSubGold_TMP = Rmsg.nSubGold;
				GlobalData.NormalItemAttribute l_attribut_TEMP = GHGlobal.inventoryItemUIDMap[Rmsg.eidItem].attribute;
				int l_enchantIndex_TEMP = GHGlobal.inventoryItemUIDMap[Rmsg.eidItem].enchantIndex;
				long l_leftStyle_TEMP = GHGlobal.inventoryItemUIDMap[Rmsg.eidItem].leftStyle;
				long l_midStyle_TEMP = GHGlobal.inventoryItemUIDMap[Rmsg.eidItem].midStyle;
				long l_rightStyle_TEMP = GHGlobal.inventoryItemUIDMap[Rmsg.eidItem].rightStyle;
				long l_eidGemLeftStyle = GHGlobal.inventoryItemUIDMap[Rmsg.eidItem].eidGemLeftStyle;
				long l_eidGemMidStyle = GHGlobal.inventoryItemUIDMap[Rmsg.eidItem].eidGemMidStyle;
				long l_eidGemRightStyle = GHGlobal.inventoryItemUIDMap[Rmsg.eidItem].eidGemRightStyle;
				
				// The mark is 0 at this point, so assigning it sets that slot's gem id to 0, which
				// SloatSetting then draws as an open, empty socket.
				if( detachLeft == 0 )
					l_eidGemLeftStyle = detachLeft;
				if( detachMid == 0 )
					l_eidGemMidStyle = detachMid;
				if( detachRight == 0 )
					l_eidGemRightStyle = detachRight;
				
				GHGlobal.inventoryItemUIDMap[Rmsg.eidItem] = new Client.InventorySlotData(l_attribut_TEMP,
				                                                                            1,
				                                                                            l_enchantIndex_TEMP, 
				                                                                            l_itemUID_TEMP,
				                                                                            l_leftStyle_TEMP,
				                                                                            l_midStyle_TEMP,
				                                                                            l_rightStyle_TEMP,
				                                                                            l_eidGemLeftStyle,
				                                                                            l_eidGemMidStyle,
				                                                                            l_eidGemRightStyle );
				
				Client.InventorySlotData _InventorySlotData_TEMP = GHGlobal.inventoryItemUIDMap[Rmsg.eidItem];
				
				GemInventoryUI tempGemInventoryUI = GHSingleton< GemInventoryUI, GemInventoryUIAttribute>.instance;
				
				tempGemInventoryUI.SetSelectedSlotData( _InventorySlotData_TEMP );
				// Gold is reduced locally by the amount the server reports.
				GHGlobal.instance.UserGold -= nSubGold_TMP;
				// All marks are cleared before the refresh, so the next removal starts with no
				// slot chosen.
				detachLeft = -1;
				detachMid = -1;
				detachRight = -1;
				tempGemInventoryUI.TapRefreshUI( tempGemInventoryUI.InvenTapType, GemInventoryUI.eGemInvenMode.GemCraftMode );
			});
		}
		else if( queryType == ConfirmUI.QueryType.No )
		{
			// No clears the marks without sending anything.
			detachLeft = -1;
			detachMid = -1;
			detachRight = -1;
			return;
		}
	}
	
	/// <summary>
	/// Marks the left slot as having a pending option change, then opens the option window on its
	/// mounted gem, limited to the OnlySpecial tab.
	/// </summary>
	private void MessageChangeOptionLeft()
	{
		changeLeft = true;
		ChangeGemOptionWindow tempChangeGemWillOpen = GHSingleton< ChangeGemOptionWindow, ChangeGemOptionWindowAttribute>.instance;
		tempChangeGemWillOpen.ShowItem( GHGlobal.inventoryGemUIDMap[this._InventorySlotData.eidGemLeftStyle], ChangeGemOptionWindow.TabType.OnlySpecial );
	}
	/// <summary>
	/// Same as the left version, for the middle gem.
	/// </summary>
	private void MessageChangeOptionMid()
	{
		changeMid = true;
		ChangeGemOptionWindow tempChangeGemWillOpen = GHSingleton< ChangeGemOptionWindow, ChangeGemOptionWindowAttribute>.instance;
		tempChangeGemWillOpen.ShowItem( GHGlobal.inventoryGemUIDMap[this._InventorySlotData.eidGemMidStyle], ChangeGemOptionWindow.TabType.OnlySpecial );
	}
	/// <summary>
	/// Same as the left version, for the right gem.
	/// </summary>
	private void MessageChangeOptionRight()
	{
		changeRight = true;
		ChangeGemOptionWindow tempChangeGemWillOpen = GHSingleton< ChangeGemOptionWindow, ChangeGemOptionWindowAttribute>.instance;
		tempChangeGemWillOpen.ShowItem( GHGlobal.inventoryGemUIDMap[this._InventorySlotData.eidGemRightStyle], ChangeGemOptionWindow.TabType.OnlySpecial );
	}
	
	/// <summary>
	/// Destroies the box.
	/// </summary>
	private void DestroyBox()
	{
		// Does nothing until a box has been created. The field is not cleared afterwards;
		// RefreshUI replaces it right after calling this.
		if( this._ItemIconBox != null )
		{
			UnityEngine.Object.Destroy( this._ItemIconBox.gameObject );
		}
	}
	
	/// <summary>
	/// Messages the close.
	/// </summary>
	public void MessageClose()
	{
		// After this, the remove actions do nothing until RefreshUI supplies a new item.
		this.DestroyBox();
		this.gameObject.SetActive(false);
		this._InventorySlotData = null;
	}
}
