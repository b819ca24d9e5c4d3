/*
 * Shows a singleton notice that an item or guardian inventory is full, and fills up to three
 * action buttons with localized labels, icons and handler names. Init must run before either
 * layout method, because it looks up every child component once. Each button's
 * SendMessageParent.functionName is then set to one of the Message methods here, and each of those
 * opens another menu and hides this object. OnEnable and OnDisable add and remove an entry in
 * GHGlobal's UI closer stack, whose close function also just hides the object.
 */
using UnityEngine;

/// <summary>
/// Gives GHSingleton the anchor path and prefab name for EnterGuide.
/// </summary>
public class EnterGuideAttribute : GHSingletonAttribute
{
	public override string OrigianlPath { get { return GHSingletonAttribute.MenuContentsUIMiddleAnchor; } }
	public override string PrefabName { get { return "EnterGuide"; } }	
}

public class EnterGuide : GHSingleton<EnterGuide, EnterGuideAttribute>
{
	TextMesh titleText;
	TextMesh guideText;
	
	TextMesh actionButton1Text;
	TextMesh actionButton2Text;
	TextMesh actionButton3Text;
	
	UISprite actionButton1Icon;
	UISprite actionButton2Icon;
	UISprite actionButton3Icon;
	
	SendMessageParent actionButton1Message;
	SendMessageParent actionButton2Message;
	SendMessageParent actionButton3Message;
	
	/// <summary>
	/// Kept separately because only the guardian layout uses a third button.
	/// </summary>
	GameObject actionButton3;
	
	/// <summary>
	/// Set after the first Init so the FindChild lookups run once per instance; the child paths
	/// must exist in the prefab, or the GetComponent calls on a missing child throw.
	/// </summary>
	bool initPrefab = false;

	void OnEnable()
	{
		GHGlobal.UIScaleTween(gameObject);
		
		// The closer is keyed by this object's instance ID, the same key OnDisable removes, so
		// each enable adds one entry and each disable takes it out.
		GHGlobal.UICloser closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		closer.closeFn = MessageClose;
		closer.tr = transform;
		GHGlobal.PushUiCloserStack(closer);				
	}
	
	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());		
	}

	public void Init(MenuMainCastle.UIType uiType)
	{
		if(initPrefab == false)
		{
			titleText = transform.FindChild("Title").GetComponent<TextMesh>();
			guideText = transform.FindChild("GuideText").GetComponent<TextMesh>();

			actionButton1Text = transform.FindChild("ButtonAction1/Text").GetComponent<TextMesh>();
			actionButton2Text = transform.FindChild("ButtonAction2/Text").GetComponent<TextMesh>();
			actionButton3Text = transform.FindChild("ButtonAction3/Text").GetComponent<TextMesh>();

			actionButton1Icon = transform.FindChild("ButtonAction1/Icon").GetComponent<UISprite>();
			actionButton2Icon = transform.FindChild("ButtonAction2/Icon").GetComponent<UISprite>();
			actionButton3Icon = transform.FindChild("ButtonAction3/Icon").GetComponent<UISprite>();

			actionButton1Message = transform.FindChild("ButtonAction1").GetComponent<SendMessageParent>();
			actionButton2Message = transform.FindChild("ButtonAction2").GetComponent<SendMessageParent>();
			actionButton3Message = transform.FindChild("ButtonAction3").GetComponent<SendMessageParent>();
			
			actionButton3 = transform.FindChild("ButtonAction3").gameObject;
			
			initPrefab = true;
		}
		
		// Any other UIType leaves the text, icons and handlers from the previous call in place.
		switch(uiType)
		{
		case MenuMainCastle.UIType.Inventory:
			ShortageItemInventory();
			break;
		case MenuMainCastle.UIType.GuardianMenu:
			ShrotageGuardianInventory();
			break;
		}
		
		StagePropertie.RegisteUnload(this, false);
	}
	
	void ShortageItemInventory()
	{
		if(GHGlobal.ShowDebugLog) Debug.Log("아이템 인벤토리 공간 부족");
		
		titleText.text = GetLoc.Get("인벤토리가 가득 찼습니다.");
		guideText.text = GetLoc.Get("스테이지입장시_인벤공간부족");
		
		actionButton1Text.text = GetLoc.Get("가방 열기"); actionButton1Icon.spriteName = "IconInventory"; actionButton1Icon.MakePixelPerfect(); actionButton1Message.functionName = "MessageOpenItemInventory";
		actionButton2Text.text = GetLoc.Get("슬롯 확장"); actionButton2Icon.spriteName = "iconExtendSlot"; actionButton2Icon.MakePixelPerfect(); actionButton2Message.functionName = "MessageItemInventoryExtend";
		// The same object is reused for both layouts, so each layout sets the third button's
		// active state itself.
		actionButton3.SetActive(false);
	}

	void ShrotageGuardianInventory()
	{
		Debug.Log("가디언 인벤토리 공간 부족");		
		
		titleText.text = GetLoc.Get("가디언 보관함이 가득 찼습니다.");
		guideText.text = GetLoc.Get("스테이지입장시_가디언인벤공간부족");

		actionButton1Text.text = GetLoc.Get("판매 하기"); actionButton1Icon.spriteName = "iconSell"; actionButton1Icon.MakePixelPerfect(); actionButton1Message.functionName = "MessageOpenSellGuardian";
		actionButton2Text.text = GetLoc.Get("강화 하기"); actionButton2Icon.spriteName = "iconUpgradeGuardian"; actionButton2Icon.MakePixelPerfect(); actionButton2Message.functionName = "MessageOpenGuardianEnchant";
		
		actionButton3.SetActive(true);
		actionButton3Text.text = GetLoc.Get("슬롯 확장"); actionButton3Icon.spriteName = "iconExtendSlot"; actionButton3Icon.MakePixelPerfect(); actionButton3Message.functionName = "MessageGuardianInventoryExtend";
	}
	
	/// <summary>
	/// Handlers are reached through the name strings assigned in the layout methods, so renaming
	/// one means changing its matching string too.
	/// </summary>
	void MessageOpenItemInventory()
	{
		MenuBtnUI.SetButton(MenuMainCastle.UIType.ItemSell, false);
		gameObject.SetActive(false);
	}
	
	void MessageOpenSellGuardian()
	{
		MyGuardianList.instance.Init(0, MyGuardianList.ListType.DeleteMode);
		gameObject.SetActive(false);
	}
	
	void MessageOpenGuardianEnchant()
	{
		MyGuardianList.instance.Init(0, MyGuardianList.ListType.Normal);
		gameObject.SetActive(false);
	}

	void MessageItemInventoryExtend()
	{
		NewInventoryUI.instance.MessageExtend();
		gameObject.SetActive(false);
	}
	
	void MessageGuardianInventoryExtend()
	{
		MyGuardianList.instance.MessageExtend();
		gameObject.SetActive(false);
	}
	
	void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
