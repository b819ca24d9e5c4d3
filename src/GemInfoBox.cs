/*
 * Shows one selected gem in a singleton info panel and drives selling, option changing and
 * equipping from it. Show toggles the panel; when showing, Init finds the child widgets by path
 * and resets them through ClearItemInfo. ShowItemInfo then fills those widgets and sets up the
 * shared changeOptionButton according to the gem inventory's mode: in Default mode it forwards to
 * MessageChangeOption, and in GemCraftMode it forwards to MessageEquipGem. In craft mode it also
 * records in slotNum which socket of the target item the gem fits. Selling and equipping each pass
 * through a confirm dialog, then a server request whose reply updates global inventory data and
 * refreshes the owning UI.
 */
using Client;
using System.Collections.Generic;
using UnityEngine;

public class GemInfoBox : GHSingleton<GemInfoBox, GemInfoBoxAttribute>
{
	private UITexture itemIcon;

	private UITexture itemIconBG;

	private TextMesh itemName;

	private UILabel textAttribute;

	private UILabel textSkillOption;

	private GameObject btnSell;

	private UILabel lblPrice;

	private GameObject lblGemTip;

	private GameObject IconDot;

	[HideInInspector]
	public GemInventorySlotData gemInventorySlotData;

	/// <summary>
	/// The equipment item a gem would be mounted on in craft mode; ShowItemInfo only overwrites it
	/// when a non-null item is passed, so a call without one keeps the previous target.
	/// </summary>
	private InventorySlotData inventorySlotData;

	/// <summary>
	/// Socket picked by ShowItemInfo in craft mode (1 left, 2 mid, 3 right), which EquipGemSlotCB
	/// replaces with the gem's UID; it is not reset when no socket fits, but the equip button is
	/// hidden in that case.
	/// </summary>
	private int slotNum;

	/// <summary>
	/// One button serves both modes, so ShowItemInfo relabels, resizes and rewires it every time.
	/// </summary>
	private GameObject changeOptionButton;

	/// <summary>
	/// This class never reassigns it, so the option window always opens on the Normal tab from
	/// here.
	/// </summary>
	private ChangeGemOptionWindow.TabType changeOptionTabType = ChangeGemOptionWindow.TabType.Normal;

	public static void Show(bool visible)
	{
		// Requests are ignored while a stage exists but has not started; with no StagePropertie
		// instance the check is skipped.
		if (StagePropertie.instance != null && !StagePropertie.instance.StageStart)
		{
			return;
		}
		// Hiding a box that is not active returns early, so instance is never touched just to hide
		// it.
		if (!GHSingleton<GemInfoBox, GemInfoBoxAttribute>.IsActive && !visible)
		{
			return;
		}
		GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.gameObject.SetActive(visible);
		// Init runs on every show, so widgets are looked up again and any previous gem is cleared.
		if (visible)
		{
			GHSingleton<GemInfoBox, GemInfoBoxAttribute>.instance.Init();
		}
	}

	private void Init()
	{
		// The child paths must match the prefab hierarchy; a missing child leaves FindChild
		// returning null, and the chained call then throws.
		this.itemIcon = base.transform.FindChild("ItemIcon").GetComponent<UITexture>();
		this.itemIconBG = base.transform.FindChild("ItemIconBG").GetComponent<UITexture>();
		this.itemName = base.transform.FindChild("TextGemName").GetComponent<TextMesh>();
		this.textAttribute = base.transform.FindChild("TextAttributeName1").GetComponent<UILabel>();
		this.textSkillOption = base.transform.FindChild("TextAttributeName2").GetComponent<UILabel>();
		this.changeOptionButton = base.transform.FindChild("ChangeOptionButton").gameObject;
		this.btnSell = base.transform.FindChild("BtnSell").gameObject;
		this.lblPrice = base.transform.FindChild("BtnSell/lblPrice").GetComponent<UILabel>();
		this.lblGemTip = base.transform.FindChild("lblGemTip").gameObject;
		this.IconDot = base.transform.FindChild("IconDot").gameObject;
		// Leaves the panel empty with only the tip label showing until ShowItemInfo is called.
		this.ClearItemInfo();
	}

	public void ShowItemInfo(GemInventorySlotData _gemInventorySlotData, InventorySlotData _inventorySlotData = null)
	{
		// A UIPanel is added only once; later calls find the existing one.
		if (base.gameObject.transform.GetComponent<UIPanel>() == null)
		{
			base.gameObject.AddComponent<UIPanel>();
		}
		this.itemIcon.enabled = true;
		this.itemIconBG.enabled = true;
		StagePropertie.RegisteUnload(this, false, null);
		this.textSkillOption.text = string.Empty;
		this.btnSell.SetActive(false);
		this.lblGemTip.SetActive(false);
		if (_inventorySlotData != null)
		{
			this.inventorySlotData = _inventorySlotData;
		}
		this.gemInventorySlotData = _gemInventorySlotData;
		GlobalData.GemInfoAttribute attribute = this.gemInventorySlotData.attribute;
		// The buttons are set up only while the main castle shows the gem inventory; otherwise
		// changeOptionButton keeps its last state, which is hidden after Init.
		if (MenuMainCastle.instance.currentUI == MenuMainCastle.UIType.GemInventory)
		{
			if (GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.InvenMode == GemInventoryUI.eGemInvenMode.Default)
			{
				this.btnSell.SetActive(true);
				this.lblPrice.text = this.gemInventorySlotData.attribute.SellPrice.ToString();
				// Grade 0 gems have no option to change, so the button stays hidden for them.
				if (this.gemInventorySlotData.attribute.GemGrade > 0)
				{
					this.changeOptionButton.SetActive(true);
				}
				else
				{
					this.changeOptionButton.SetActive(false);
				}
				// Compact layout: the button calls MessageChangeOption through SendMessageParent,
				// and the background and collider are both 130 by 50 and centred.
				SendMessageParent component = this.changeOptionButton.GetComponent<SendMessageParent>();
				component.functionName = "MessageChangeOption";
				TextMesh component2 = this.changeOptionButton.transform.FindChild("Text").GetComponent<TextMesh>();
				component2.text = GetLoc.Get("_ChangeOption");
				component2.fontSize = 0x10;
				component2.transform.localPosition = new Vector3(0f, -3f, 0f);
				Transform transform = this.changeOptionButton.transform.FindChild("Background").transform;
				transform.transform.localScale = new Vector3(130f, 50f, 1f);
				transform.transform.localPosition = new Vector3(0f, 0f, 0f);
				BoxCollider component3 = this.changeOptionButton.GetComponent<BoxCollider>();
				component3.size = new Vector3(130f, 50f, 0f);
				component3.center = new Vector3(0f, 0f, -4.25f);
			}
			else if (GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.InvenMode == GemInventoryUI.eGemInvenMode.GemCraftMode)
			{
				// PartsType 0 gems fit only weapons and PartsType 1 gems only armor; any other
				// pairing hides the equip button.
				if (this.gemInventorySlotData.attribute.PartsType == 0)
				{
					if (this.inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.WEAPON)
					{
						// Sockets are tried left, mid, right, and the first whose style equals the
						// gem's iStyle and holds no gem (id 0) wins. For example, if left and mid
						// both match but left is occupied, slotNum becomes 2.
						if (this.gemInventorySlotData.iStyle == this.inventorySlotData.leftStyle && this.inventorySlotData.eidGemLeftStyle == 0L)
						{
							this.slotNum = 1;
							this.changeOptionButton.SetActive(true);
						}
						else if (this.gemInventorySlotData.iStyle == this.inventorySlotData.midStyle && this.inventorySlotData.eidGemMidStyle == 0L)
						{
							this.slotNum = 2;
							this.changeOptionButton.SetActive(true);
						}
						else if (this.gemInventorySlotData.iStyle == this.inventorySlotData.rightStyle && this.inventorySlotData.eidGemRightStyle == 0L)
						{
							this.slotNum = 3;
							this.changeOptionButton.SetActive(true);
						}
						else
						{
							this.changeOptionButton.SetActive(false);
						}
					}
					else
					{
						this.changeOptionButton.SetActive(false);
					}
				}
				else if (this.gemInventorySlotData.attribute.PartsType == 1)
				{
					if (this.inventorySlotData.attribute.ItemType == Server.ITEM_TYPE.ARMOR)
					{
						if (this.gemInventorySlotData.iStyle == this.inventorySlotData.leftStyle && this.inventorySlotData.eidGemLeftStyle == 0L)
						{
							this.slotNum = 1;
							this.changeOptionButton.SetActive(true);
						}
						else if (this.gemInventorySlotData.iStyle == this.inventorySlotData.midStyle && this.inventorySlotData.eidGemMidStyle == 0L)
						{
							this.slotNum = 2;
							this.changeOptionButton.SetActive(true);
						}
						else if (this.gemInventorySlotData.iStyle == this.inventorySlotData.rightStyle && this.inventorySlotData.eidGemRightStyle == 0L)
						{
							this.slotNum = 3;
							this.changeOptionButton.SetActive(true);
						}
						else
						{
							this.changeOptionButton.SetActive(false);
						}
					}
					else
					{
						this.changeOptionButton.SetActive(false);
					}
				}
				else
				{
					this.changeOptionButton.SetActive(false);
				}
				// Taller layout: the button calls MessageEquipGem, with the text dropped to y -30,
				// the background 130 by 90 at y -25, and the collider 130 by 100 centred at y -25.
				SendMessageParent component4 = this.changeOptionButton.GetComponent<SendMessageParent>();
				component4.functionName = "MessageEquipGem";
				TextMesh component5 = this.changeOptionButton.transform.FindChild("Text").GetComponent<TextMesh>();
				component5.text = GetLoc.Get("_EquipGem");
				component5.fontSize = 0x18;
				component5.transform.localPosition = new Vector3(0f, -30f, 0f);
				Transform transform2 = this.changeOptionButton.transform.FindChild("Background").transform;
				transform2.transform.localScale = new Vector3(130f, 90f, 1f);
				transform2.transform.localPosition = new Vector3(0f, -25f, 0f);
				BoxCollider component6 = this.changeOptionButton.GetComponent<BoxCollider>();
				component6.size = new Vector3(130f, 100f, 0f);
				component6.center = new Vector3(0f, -25f, -4.25f);
			}
			else
			{
				this.changeOptionButton.SetActive(false);
			}
		}
		// gemName stays empty for part types other than 0 and 1, and is localized again below.
		string gemName = string.Empty;
		if (this.gemInventorySlotData.attribute.PartsType == 0)
		{
			// The localized name template receives the shape name derived from iStyle as its first
			// argument.
			gemName = string.Format(GetLoc.Get(this.gemInventorySlotData.attribute.Name), GlobalData.GemInfoAttribute.GetShapeNameFromiStyleWeaponGem(this.gemInventorySlotData.iStyle));
		}
		else if (this.gemInventorySlotData.attribute.PartsType == 1)
		{
			gemName = string.Format(GetLoc.Get(this.gemInventorySlotData.attribute.Name), GlobalData.GemInfoAttribute.GetShapeNameFromiStyleArmorGem(this.gemInventorySlotData.iStyle));
		}
		this.itemName.text = GetLoc.Get(gemName);
		// The bundle name is the icon index followed immediately by the shape derived from iStyle,
		// with no separator.
		string bundleName = string.Format("{0}{1}", this.gemInventorySlotData.attribute.IconIndex, GlobalData.GemInfoAttribute.GetShapeFromiStyle(this.gemInventorySlotData.iStyle));
		// The load runs as a coroutine, so the icon texture can appear after this method has
		// returned.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.itemIcon, bundleName, StagePropertie.UnlitTransparentColored, false));
		// The background texture is chosen by gem grade, which lets the grade be read from the
		// icon frame.
		this.itemIconBG.mainTexture = GlobalData.GemInfoAttribute.LoadIconBgByGrade(attribute.GemGrade);
		this.itemIconBG.shader = StagePropertie.AlphaTest;
		bool flag = true;
		this.itemIcon.color = ((!flag) ? Color.red : Color.white);
		string attributeType = string.Empty;
		string attributePower = string.Empty;
		this.textAttribute.gameObject.SetActive(true);
		attributeType = GlobalData.GemInfoAttribute.GetGemAttributeType(attribute);
		attributePower = GlobalData.GemInfoAttribute.GetGemAttributePower(attribute);
		// Weapon and armor gems use separate templates; both take the attribute type as the first
		// argument and its power as the second.
		if (attribute.PartsType == 0)
		{
			this.textAttribute.text = string.Format(GetLoc.Get("_속성에게_추가데미지"), attributeType, attributePower);
		}
		else if (attribute.PartsType == 1)
		{
			this.textAttribute.text = string.Format(GetLoc.Get("_속성에게_피해감소"), attributeType, attributePower);
		}
		// explainLevel stays 0 when the gem has no first option (iOptionType1 of 0 or less);
		// otherwise it is derived from that option's skill data and level.
		float explainLevel = 0f;
		if (this.gemInventorySlotData.iOptionType1 > 0)
		{
			GlobalData.GemSkillAttribute gemSkillAttribute = GlobalData.instance.gemSkillAttributesMap[this.gemInventorySlotData.iOptionType1];
			UnityEngine.Debug.Log(gemSkillAttribute.OptionLevel1);
			explainLevel = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain_Level(gemSkillAttribute, this.gemInventorySlotData.iOptionLev1);
		}
		string gemSkillTypeExplain = string.Empty;
		// Only graded gems show the dot and the skill line. The else branch clears only the text,
		// so the dot relies on ClearItemInfo having hidden it.
		if (attribute.GemGrade > 0)
		{
			this.IconDot.SetActive(true);
			this.textSkillOption.gameObject.SetActive(true);
			gemSkillTypeExplain = GlobalData.GemSkillAttribute.GetGemSkillTypeExplain(attribute.HunterType, this.gemInventorySlotData.iOptionType1);
			this.textSkillOption.text = string.Format(GetLoc.Get(gemSkillTypeExplain), explainLevel);
		}
		else
		{
			this.textSkillOption.text = string.Empty;
		}
	}

	public void MessageChangeOption()
	{
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log(this + "gemInventorySlotData");
		}
		// Opens the option window for whichever gem ShowItemInfo last stored.
		GHSingleton<ChangeGemOptionWindow, ChangeGemOptionWindowAttribute>.instance.ShowItem(this.gemInventorySlotData, this.changeOptionTabType);
	}

	public void MessageSellGem()
	{
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log(this + "gemInventorySlotData");
		}
		// Opens a modal confirm; the player's answer arrives in SellConfirmBoxCB.
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(this.SellConfirmBoxCB), GetLoc.Get("_판매확인"), GetLoc.Get("_보석판매메시지"), Modalable.ModalType.Modal, string.Empty, string.Empty, true);
	}

	private void SellConfirmBoxCB(ConfirmUI.QueryType queryType)
	{
		// Any answer other than Yes sends nothing and leaves the gem unchanged.
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			GemInventorySlotData gemInventorySlotData = this.gemInventorySlotData;
			ServerMessage.instance.SendSellGem(gemInventorySlotData.itemUID, 0, Definition.Protocol.CGNETMESSAGE_RESULT_SELL_GEM, new ServerMessage.CallBackFn(this.SellGemResultCB));
		}
	}

	private void SellGemResultCB(byte[] byteData)
	{
		Server.MsgStruct.SMESSAGE_RESULT_SELL_GEM smessage_RESULT_SELL_GEM = new Server.MsgStruct.SMESSAGE_RESULT_SELL_GEM(byteData);
		// Only nResult 1 counts as success: the gem is removed by the id the server returned, the
		// added gold is credited, and the gem inventory is redrawn on its current tab in Default
		// mode.
		if (smessage_RESULT_SELL_GEM.nResult == 1)
		{
			GHGlobal.inventoryGemUIDMap.Remove(smessage_RESULT_SELL_GEM.eidGem);
			GHGlobal.instance.UserGold += smessage_RESULT_SELL_GEM.nAddGold;
			GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.TapRefreshUI(GHSingleton<GemInventoryUI, GemInventoryUIAttribute>.instance.InvenTapType, GemInventoryUI.eGemInvenMode.Default);
		}
	}

	public void MessageEquipGem()
	{
		// Unlike the sell confirm, this one is modeless; the answer arrives in EquipGemSlotCB.
		ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI(new ConfirmUI.ExcuteFn(this.EquipGemSlotCB), GetLoc.Get("_보석장착"), GetLoc.Get("_보석장착확인메시지"), Modalable.ModalType.Modeless, string.Empty, string.Empty, true);
	}

	private void EquipGemSlotCB(ConfirmUI.QueryType queryType)
	{
		if (queryType == ConfirmUI.QueryType.Yes)
		{
			// Starting from the item's current three gem ids means only the chosen socket changes.
			// For example, with slotNum 2 and gem UID 500, left and right keep their ids and mid
			// becomes 500.
			long leftGemEid = this.inventorySlotData.eidGemLeftStyle;
			long midGemEid = this.inventorySlotData.eidGemMidStyle;
			long rightGemEid = this.inventorySlotData.eidGemRightStyle;
			switch (this.slotNum)
			{
			case 1:
				leftGemEid = this.gemInventorySlotData.itemUID;
				break;
			case 2:
				midGemEid = this.gemInventorySlotData.itemUID;
				break;
			case 3:
				rightGemEid = this.gemInventorySlotData.itemUID;
				break;
			default:
				// A slotNum outside 1 to 3 only logs, and the request still goes out with all
				// sockets unchanged.
				UnityEngine.Debug.Log("error");
				break;
			}
			Server.MsgStruct.SMESSAGE_REQUEST_MOUNT_GEM smessage_REQUEST_MOUNT_GEM = new Server.MsgStruct.SMESSAGE_REQUEST_MOUNT_GEM();
			smessage_REQUEST_MOUNT_GEM.eidMountedItem = this.inventorySlotData.itemUID;
			smessage_REQUEST_MOUNT_GEM.eidLeftGem = leftGemEid;
			smessage_REQUEST_MOUNT_GEM.eidMidGem = midGemEid;
			smessage_REQUEST_MOUNT_GEM.eidRightGem = rightGemEid;
			// These locals are captured by the reply callback, which rebuilds the item entry from
			// the values taken when the request was sent.
			GlobalData.NormalItemAttribute attribute = this.inventorySlotData.attribute;
			int enchantIndex = this.inventorySlotData.enchantIndex;
			long itemUID = this.inventorySlotData.itemUID;
			long leftStyle = this.inventorySlotData.leftStyle;
			long midStyle = this.inventorySlotData.midStyle;
			long rightStyle = this.inventorySlotData.rightStyle;
			long eidLeftGem = leftGemEid;
			long eidMidGem = midGemEid;
			long eidRightGem = rightGemEid;
			ServerMessage.instance.SendToServer(smessage_REQUEST_MOUNT_GEM, Definition.Protocol.CGNETMESSAGE_RESULT_MOUNT_GEM, delegate(byte[] rByte)
			{
				Server.MsgStruct.SMESSAGE_RESULT_MOUNT_GEM smessage_RESULT_MOUNT_GEM = new Server.MsgStruct.SMESSAGE_RESULT_MOUNT_GEM(rByte);
				if (smessage_RESULT_MOUNT_GEM.nResult == 1)
				{
					// On success the item's global entry is replaced with a new InventorySlotData
					// carrying the new gem ids. It is then read back by the mounted item id so
					// GemCraftUI shows the updated sockets.
					GHGlobal.inventoryItemUIDMap[this.inventorySlotData.itemUID] = new InventorySlotData(attribute, 1, enchantIndex, itemUID, leftStyle, midStyle, rightStyle, eidLeftGem, eidMidGem, eidRightGem);
					InventorySlotData selectedInventorySlotData = GHGlobal.inventoryItemUIDMap[smessage_REQUEST_MOUNT_GEM.eidMountedItem];
					GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.MessageResultEquipGem(selectedInventorySlotData);
					GHSingleton<GemCraftUI, GemCraftUIAttribute>.instance.RefreshUI(selectedInventorySlotData);
				}
			}, true, true);
		}
	}

	internal void ClearItemInfo()
	{
		// The null check allows clearing before Init has found the button.
		if (this.changeOptionButton != null)
		{
			this.changeOptionButton.SetActive(false);
		}
		this.gemInventorySlotData = null;
		this.inventorySlotData = null;
		this.itemName.text = string.Empty;
		this.itemIcon.enabled = false;
		this.itemIconBG.enabled = false;
		this.textAttribute.text = string.Empty;
		this.textSkillOption.text = string.Empty;
		this.btnSell.SetActive(false);
		// In the cleared state the tip label replaces the gem details.
		this.lblGemTip.SetActive(true);
		this.IconDot.SetActive(false);
	}
}
