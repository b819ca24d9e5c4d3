/*
 * Drives one confirmation popup that shows a purchase (a shop item, an inventory-extension slot, a
 * random-shop reward or a guardian) and then runs a callback with the user's choice. Each Show or
 * Extend method fills the shared labels, icons and layout and stores a callback in excuteFn.
 * Confirm and Cancle hide the popup, re-enable the item list cameras and pass Yes or No to that
 * callback. The buy callbacks check the user's balance and then buy locally or send a server
 * request. buyCount links the quantity slider to the purchase. The Show methods use references
 * that OnEnable gathers, so the object must be enabled before they are called.
 */
using UnityEngine;
using QueryType = ConfirmUI.QueryType;
using Server;
using Client;
using static Server.MsgStruct;

public class TradingConfirmUI : GHSingleton<TradingConfirmUI, TradingConfirmUIAttribute> {

	UITexture itemIcon;
	UITexture itemIconBG;
	UISprite cashTypeIcon;
	TextMesh itemName;
	TextMesh grade;
	UILabel textSellPriceValue;
	UILabel labelEnchant;
	UILabel labelCount;
	UISlider slider;
	TextMesh sliderCountTextMesh;


	UICamera itemListUICamera;
	Camera itemListCamera;

	Transform cancelButton;
	Transform confirmButton;
	Transform bGSprite;



	/// <summary>
	/// Chooses which branch BuyCallBackFn takes. Item covers every non-guardian show method,
	/// including the random shop and slot extension.
	/// </summary>
	enum TradingType {
		Item,
		Guardian,
	}
	TradingType tradingType;

	/// <summary>
	/// Receives Yes or No from Confirm or Cancle. Each show method stores its own handler in
	/// excuteFn, replacing the previous one.
	/// </summary>
	public delegate void ExcuteFn(ConfirmUI.QueryType quaryType);
	ExcuteFn excuteFn;

	public TextMesh title;
	public TextMesh description;
	InventorySlotData inventorySlotData;
	_BOSSRAIDSHOP_EVENT_INFO_HEAD randomShopInfo;
	GuardianInfo guardianInfo;
	/// <summary>
	/// Quantity shared by the slider, the item purchase and the random-shop path. OnEnable resets
	/// it to 1, and the random-shop show overwrites it with the reward amount.
	/// </summary>
	int buyCount = 1;


	/// <summary>
	/// Maps the slider fraction to a count by rounding val × numberOfSteps up, with a floor of 1.
	/// For example, with 10 steps and val 0.35, ceil(3.5) gives 4, and a PriceBuy of 100 shows
	/// "400". A val of 0 gives 0, which is raised to 1.
	/// </summary>
	void OnValueChange(float val)
	{
		buyCount = (int)Mathf.Ceil((val * slider.numberOfSteps));
		if (buyCount == 0) {
			buyCount = 1;
		}
		sliderCountTextMesh.text = string.Format("{0:n0}", buyCount);
		textSellPriceValue.text = string.Format("{0:n0}", inventorySlotData.attribute.PriceBuy * buyCount);
	}



	/// <summary>
	/// Frees the two icon textures and clears the singleton instance so later lookups do not reach
	/// a destroyed object.
	/// </summary>
	void OnDestroy() {
		GHGlobal.Release(itemIcon);
		GHGlobal.Release(itemIconBG);
		GHSingleton<TradingConfirmUI, TradingConfirmUIAttribute>.instance = null;
	}

	/// <summary>
	/// Looks up child widgets by name on every enable, so a renamed child leaves its field null and
	/// breaks every show method. The slider starts hidden here, and only the multi-quantity item
	/// path turns it on.
	/// </summary>
	void SettingPrefabs()
	{
		itemListCamera = GameObject.Find ("MenuMainItemListUI/Camera").GetComponent<Camera>();
		itemListUICamera = itemListCamera.GetComponent<UICamera>();

		labelEnchant = transform.FindChild("LabelEnchant").GetComponent<UILabel>();
		labelCount = transform.FindChild("LabelCount").GetComponent<UILabel>();

		itemIcon = transform.FindChild("ItemIcon").GetComponent<UITexture>();
		itemIconBG = transform.FindChild("ItemIconBG").GetComponent<UITexture>();
		cashTypeIcon = transform.FindChild("CashTypeIcon").GetComponent<UISprite>();
		itemName = transform.FindChild("ItemName").GetComponent<TextMesh>();
		grade = transform.FindChild("Grade").GetComponent<TextMesh>();
		textSellPriceValue = transform.FindChild("TextSellMoneyValue").GetComponent<UILabel>();
		slider = transform.FindChild("Slider").GetComponent<UISlider>();
		slider.gameObject.SetActive(false);
		sliderCountTextMesh = transform.FindChild("sliderCount").GetComponent<TextMesh>();
		cancelButton = transform.FindChild("CancelButton");
		confirmButton = transform.FindChild("ConfirmButton");
		bGSprite = transform.FindChild("BG");
	}

	/// <summary>
	/// Registers Cancle as this popup's close handler on the shared closer stack, keyed by instance
	/// ID. A generic close therefore behaves like pressing Cancel and reports No. OnDisable removes
	/// the same key.
	/// </summary>
	void OnEnable()
	{
		GHGlobal.UIScaleTween(this.gameObject);

		GHGlobal.UICloser uiCloser = new GHGlobal.UICloser (gameObject.GetInstanceID ());
		uiCloser.closeFn = Cancle;
		uiCloser.tr = transform;
		GHGlobal.PushUiCloserStack (uiCloser);
		buyCount = 1;
		SettingPrefabs();
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack (gameObject.GetInstanceID ());
	}

	/// <summary>
	/// Sets up the slot-extension prompt. The name text depends only on whether the Id equals
	/// 500030. The icon is fixed, the price is the single PriceBuy, and the caller's callback is
	/// used directly, so BuyCallBackFn is never reached from here. inventorySlotData is left as an
	/// earlier call set it.
	/// </summary>
	public void ExtendInventoryItem(ExcuteFn excuteFn,
	                                               string description,
	                                                GlobalData.NormalItemAttribute normalItemAttribute)
	{
		tradingType = TradingType.Item;

		StagePropertie.RegisteUnload (this, false, null);


		if(GHGlobal.ShowDebugLog)
			Debug.Log(normalItemAttribute.Name);
		if(GHGlobal.ShowDebugLog)
			Debug.Log(normalItemAttribute.Id);
		if(GHGlobal.ShowDebugLog)
			Debug.Log(normalItemAttribute.PriceBuy);

		if (normalItemAttribute.Id==500030)
		{
			itemName.text = string.Format("{0}", GetLoc.Get ("가디언보관함확장"));
		}
		else
		{
			itemName.text = string.Format("{0}", GetLoc.Get ("아이템보관함확장"));
		}

		BundleManager.instance.StartCoroutine(
			BundleManager.BundleTextureLoad(itemIcon, "iconExtendInventory", StagePropertie.AlphaTest));

		textSellPriceValue.text = string.Format("{0:n0}", normalItemAttribute.PriceBuy);
		cashTypeIcon.spriteName = "IconCrystal";
		grade.text = GetLoc.Get("슬롯 5칸");
		labelCount.text = string.Empty;
		labelEnchant.text = string.Empty;

		

		this.excuteFn = excuteFn;

		title.text = GetLoc.Get ("슬롯 확장");
		this.description.text = description;
		// Only the count text is hidden here. The slider itself was already hidden by
		// SettingPrefabs during OnEnable.
		sliderCountTextMesh.gameObject.SetActive (false);

		// Short layout: buttons at y −92 on a 305-high background. The slider layout uses −176 and
		// 388 instead.
		cancelButton.localPosition = new Vector3 (-112f, -92f, -1f);
		confirmButton.localPosition = new Vector3 (112f, -92f, -1f);
		bGSprite.localScale = new Vector3 (547f, 305f, 1f);
	}

	public void ShowConfirmUI(string title,
	                          string description,
	                          InventorySlotData inventorySlotData)
	{
		tradingType = TradingType.Item;

		StagePropertie.RegisteUnload (this, false, null);

		excuteFn = BuyCallBackItem;
		this.title.text = title;
		this.description.text = GetLoc.Get(description);
		this.inventorySlotData = inventorySlotData;
		GlobalData.NormalItemAttribute itemAttribute = inventorySlotData.attribute;

		// A BuyMaxCount other than 1 turns on the quantity slider with one step per unit. The
		// slider starts at 0 and calls OnValueChange once, so buyCount becomes 1 and the price
		// text shows one unit before any drag.
		if(itemAttribute.BuyMaxCount!=1)
		{
			slider.numberOfSteps = itemAttribute.BuyMaxCount;
			slider.gameObject.SetActive(true);
			sliderCountTextMesh.gameObject.SetActive(true);
			slider.sliderValue = 0;
			slider.onValueChange = OnValueChange;
			OnValueChange(slider.sliderValue);
			grade.text = string.Empty;

			cancelButton.localPosition = new Vector3 (-112f, -176f, -1f);
			confirmButton.localPosition = new Vector3 (112f, -176f, -1f);
			bGSprite.localScale = new Vector3 (547f, 388f, 1f);
		}
		else
		{
			slider.gameObject.SetActive(false);
			sliderCountTextMesh.gameObject.SetActive(false);

			// Skins show no grade text. Other single-quantity items show their localized grade.
			if (itemAttribute.ItemType == Server.ITEM_TYPE.Skin)
			{
				grade.text = string.Empty;
			}
			else
			{
				grade.text = GetLoc.Get(GlobalData.NormalItemAttribute.GradeToString(itemAttribute));
			}
			

			cancelButton.localPosition = new Vector3 (-112f, -92f, -1f);
			confirmButton.localPosition = new Vector3 (112f, -92f, -1f);
			bGSprite.localScale = new Vector3 (547f, 305f, 1f);
		}

		itemName.text = string.Format(GetLoc.Get("TradingConfirmUI_구매"), GetLoc.Get(itemAttribute.Name));
		
		BundleManager.instance.StartCoroutine(
			BundleManager.BundleTextureLoad(itemIcon, inventorySlotData.attribute.IconIndex, StagePropertie.AlphaTest));
		BundleManager.instance.StartCoroutine(
			BundleManager.BundleTextureLoad(itemIconBG, GHGlobal.LoadIconBgByGrade(inventorySlotData.attribute.Grade), 
			                                StagePropertie.AlphaTest));

		// Hides the stack count when it is exactly 1, so only multiples show a number.
		labelCount.text = inventorySlotData.count!=1 ? inventorySlotData.count.ToString() : string.Empty;
		labelEnchant.text = string.Empty;

		cashTypeIcon.spriteName = GlobalData.NormalItemAttribute.GetCashSpriteNameFromItemInfo (inventorySlotData.attribute);

		textSellPriceValue.text = string.Format("{0:n0}", inventorySlotData.attribute.PriceBuy);


		// The crystal icon gets a narrower scale (30 wide) than every other currency sprite (35
		// wide).
		if (cashTypeIcon.spriteName != "IconCrystal") {
			cashTypeIcon.transform.localScale = new Vector3 (35f, 34f, 1f);	
		}
		else {
			cashTypeIcon.transform.localScale = new Vector3 (30f, 34f, 1f);	
		}
	}

	/// <summary>
	/// Fills the popup from a random-shop entry. The reward amount becomes buyCount and also
	/// appears after the name. Only item-like rewards and runes change the name and icons, and only
	/// when their CID is in the matching attribute map. Otherwise the name and icons keep whatever
	/// an earlier show set.
	/// </summary>
	public void ShowConfirmUIRandomShop(string title,
	                          string description,
	                          _BOSSRAIDSHOP_EVENT_INFO_HEAD _randomShopInfo)
	{
		randomShopInfo = _randomShopInfo;
		buyCount = _randomShopInfo.nRewardAdditionalInfo;

		tradingType = TradingType.Item;

		StagePropertie.RegisteUnload(this, false, null);

		// Guardian, guardian ticket and group-item rewards are also looked up in
		// itemAttributesMap, the same as plain items.
		switch ((REWARD_TYPE)randomShopInfo.nRewardType) {
		case REWARD_TYPE.eREWARD_ITEM:
		case REWARD_TYPE.eREWARD_GUARDIAN:
		case REWARD_TYPE.eREWARD_TICKET_GUARDIAN:
		case REWARD_TYPE.eREWARD_GROUPITEM:
			if (GlobalData.instance.itemAttributesMap.ContainsKey (randomShopInfo.nRewardCID)) 
			{
				string customItemName = string.Format ("{0} {1}{2}"
				                                       , GetLoc.Get (GlobalData.instance.itemAttributesMap [randomShopInfo.nRewardCID].Name)
				                                       , randomShopInfo.nRewardAdditionalInfo
				                                       , GetLoc.Get ("개"));
				itemName.text = string.Format (GetLoc.Get ("TradingConfirmUI_구매"), customItemName);
				BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (itemIcon
				                                                                        , GlobalData.instance.itemAttributesMap [randomShopInfo.nRewardCID].IconIndex
				                                                                        , StagePropertie.AlphaTest));
				BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (itemIconBG
				                                                                        , GHGlobal.LoadIconBgByGrade (GlobalData.instance.itemAttributesMap [randomShopInfo.nRewardCID].Grade)
				                                                                        , StagePropertie.AlphaTest));
			}
			break;
		// Runes use their own map, and RuneGrade picks the icon background.
		case REWARD_TYPE.eREWARD_RUNE:
			if (GlobalData.instance.runeInfoAttributeMap.ContainsKey (randomShopInfo.nRewardCID)) 
			{
				string customItemName = string.Format ("{0} {1}{2}"
				                                       , GetLoc.Get (GlobalData.instance.runeInfoAttributeMap [randomShopInfo.nRewardCID].Name)
				                                       , randomShopInfo.nRewardAdditionalInfo
				                                       , GetLoc.Get ("개"));
				itemName.text = string.Format (GetLoc.Get ("TradingConfirmUI_구매"), customItemName);
				BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (itemIcon
				                                                                        , GlobalData.instance.runeInfoAttributeMap [randomShopInfo.nRewardCID].IconIndex
				                                                                        , StagePropertie.AlphaTest));
				BundleManager.instance.StartCoroutine (BundleManager.BundleTextureLoad (itemIconBG
				                                                                        , GHGlobal.LoadIconBgByGrade (GlobalData.instance.runeInfoAttributeMap [randomShopInfo.nRewardCID].RuneGrade)
				                                                                        , StagePropertie.AlphaTest));
			}
			break;
		}

		excuteFn = BuyRandomShopItem;
		this.title.text = title;
		this.description.text = description;

		slider.gameObject.SetActive(false);
		sliderCountTextMesh.gameObject.SetActive(false);

		cancelButton.localPosition = new Vector3 (-112f, -92f, -1f);
		confirmButton.localPosition = new Vector3 (112f, -92f, -1f);
		bGSprite.localScale = new Vector3 (547f, 305f, 1f);

		labelCount.text = string.Empty;
		labelEnchant.text = string.Empty;

		// Maps the entry's currency to a sprite. A value outside these four cases leaves the
		// previous sprite name, which then also drives the scale check below.
		switch ((REWARD_TYPE)randomShopInfo.nCashType) {
		case REWARD_TYPE.eREWARD_GOLD:
			cashTypeIcon.spriteName = "IconGold";
			break;
		case REWARD_TYPE.eREWARD_CRYSTAL:
			cashTypeIcon.spriteName = "IconCrystal";
			break;
		case REWARD_TYPE.eREWARD_HUNTER_POINT:
			cashTypeIcon.spriteName = "iconRaidPoint";
			break;

		case REWARD_TYPE.eREWARD_MEDAL:
			cashTypeIcon.spriteName = "iconMedal";
			break;

		}

		textSellPriceValue.text = string.Format("{0:n0}", randomShopInfo.nPrice);

		if (cashTypeIcon.spriteName != "IconCrystal") {
			cashTypeIcon.transform.localScale = new Vector3 (35f, 34f, 1f);	
		}
		else {
			cashTypeIcon.transform.localScale = new Vector3 (30f, 34f, 1f);	
		}
	}

	/// <summary>
	/// Shows a guardian purchase priced in hunter points or crystals. The buyType selects the
	/// price, the icon and the callback. Any other buyType leaves excuteFn, the price text and the
	/// icon from an earlier show. The icon background always uses grade 0.
	/// </summary>
	public void ShowConfirmUI(string title,
	                          string description,
	                          GuardianInfo guardianInfo,
	                          ECashType buyType) {
		tradingType = TradingType.Guardian;

		StagePropertie.RegisteUnload (this, false, null);
		this.title.text = title;
		this.description.text = GetLoc.Get(description);
		this.guardianInfo = guardianInfo;

		slider.gameObject.SetActive(false);
		sliderCountTextMesh.gameObject.SetActive(false);

		grade.text = string.Empty;

		cancelButton.localPosition = new Vector3 (-112f, -92f, -1f);
		confirmButton.localPosition = new Vector3 (112f, -92f, -1f);
		bGSprite.localScale = new Vector3 (547f, 305f, 1f);

		
		itemName.text = string.Format(GetLoc.Get("TradingConfirmUI_구매"), GetLoc.Get(guardianInfo.monsterAttribute.Name));

		BundleManager.instance.StartCoroutine(
			BundleManager.BundleTextureLoad(itemIcon, guardianInfo.monsterAttribute.IconIndex, 
			                                StagePropertie.AlphaTest));
		BundleManager.instance.StartCoroutine(
			BundleManager.BundleTextureLoad(itemIconBG, GHGlobal.LoadIconBgByGrade(0), 
			                                StagePropertie.AlphaTest));

		labelCount.text = string.Empty;
		labelEnchant.text = string.Empty;


		GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID);
		
		switch (buyType) {
			case ECashType.eHUNTER_POINT:
				cashTypeIcon.spriteName = "iconRaidPoint";
				excuteFn = BuyCallBackRaidPoint;
				textSellPriceValue.text = string.Format("{0:n0}", guardianAttribute.BuyPriceHunterPoint);
				break;
			case ECashType.eCRYSTAL:
				cashTypeIcon.spriteName = "IconCrystal";
				excuteFn = BuyCallBackCrystal;
				textSellPriceValue.text = string.Format("{0:n0}", guardianAttribute.BuyPriceCrystal);
				break;
		}		
	}


	void ExcuteHide()
	{
		gameObject.SetActive(false);
	}

	void Close()
	{

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Close runs first, so OnDisable removes the closer entry before the callback can open another
	/// popup. The cameras are turned back on only when the list camera was found.
	/// </summary>
	void Confirm()
	{
		Close();

		if (this.itemListCamera) {
			itemListCamera.enabled = true;
			itemListUICamera.enabled = true;
		}

		if (excuteFn!=null) {
			excuteFn(QueryType.Yes);
		}
	}

	/// <summary>
	/// Unlike Confirm, this also restores the popup list camera before passing No on.
	/// </summary>
	void Cancle()
	{
		PopupListCamera.Show(true);
		Close();

		if (this.itemListCamera) {
			itemListCamera.enabled = true;
			itemListUICamera.enabled = true;
		}

		if(excuteFn!=null) {
			excuteFn(QueryType.No);
		}
	}

	/// <summary>
	/// Passes both Yes and No, together with the stored entry, to RandomShop, which decides what
	/// each answer does.
	/// </summary>
	void BuyRandomShopItem(QueryType quaryType)
	{
		RandomShop.instance.BuyRandomShopItem(quaryType, randomShopInfo);
	}

	#region BuyCallBack
	void BuyCallBackItem(QueryType quaryType) {
		BuyCallBackFn(quaryType, ECashType.eNone);
	}
	
	void BuyCallBackRaidPoint(QueryType quaryType) {
		BuyCallBackFn(quaryType, ECashType.eHUNTER_POINT);
	}
	
	void BuyCallBackCrystal(QueryType quaryType) {
		BuyCallBackFn(quaryType, ECashType.eCRYSTAL);
	}

	/// <summary>
	/// Does nothing on No. For items, a failed balance check for buyCount units opens a modeless
	/// prompt whose answer goes to MoveCashShowCB, and the purchase stops. For guardians, the local
	/// balance is compared with the attribute price before the server request, and a shortage shows
	/// a modal notice instead.
	/// </summary>
	void BuyCallBackFn(QueryType quaryType, ECashType buyType) {
		if (quaryType == QueryType.No) return;
		
		// Relies on inventorySlotData set by the item ShowConfirmUI. The extension popup never
		// routes here.
		if (tradingType == TradingType.Item) {
			if(!ItemUseMgr.IsEnoughCash(inventorySlotData.attribute, buyCount))
			{
				string cash = GlobalData.NormalItemAttribute.GetCashNameFromCashType(inventorySlotData.attribute.CashType, true);
				
				ConfirmUI.confirmUIMap[ConfirmUI.ConfirmTypes.defaultConfirm].ShowConfirmUI
					(
						MoveCashShowCB, 
						GetLoc.Get(string.Format("{0} 부족"
						                         , GlobalData.NormalItemAttribute.GetCashNameFromCashType(inventorySlotData.attribute.CashType))), 
						string.Format(GetLoc.Get("TradingConfirmUI_캐쉬부족"), GetLoc.Get(cash)), 
						Modalable.ModalType.Modeless, 
						GetLoc.Get("확인"), 
						GetLoc.Get("취소")
						);
				return;
			}
			
			ItemUseMgr.BuyItem(inventorySlotData.attribute, buyCount);
		}
		else if (tradingType == TradingType.Guardian) {
			GlobalData.GuardianAttribute guardianAttribute = GlobalData.GetGuardianAttributeByGuardianID(guardianInfo.guardianID);
			if (GHGlobal.ShowDebugLog) print("가디언 구매 시작");
			switch (buyType) {
				case ECashType.eHUNTER_POINT:
					if (GHGlobal.instance.userInfo.HunterPoint < guardianAttribute.BuyPriceHunterPoint) {
						ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_HunterPointShortage"), GetLoc.Get("_HunterPointShortageText")
		                                          , Modalable.ModalType.Modal);
						return;
					}
					
					// The request result arrives in BuyGuardianResultCB, and buyType is passed
					// along with it.
					ServerMessage.instance.BuyGuardianByHunterPoint(guardianInfo.guardianID, BuyGuardianResultCB, buyType);
					break;
				case ECashType.eCRYSTAL:
					if (GHGlobal.instance.UserCrystal < guardianAttribute.BuyPriceCrystal) {
						ConfirmUI.ShowOnlyConfirm(null, GetLoc.Get("_CrystalShortage"), GetLoc.Get("_CrystalShortageText")
		                                          , Modalable.ModalType.Modal);
						return;
					}
					
					if (GHGlobal.ShowDebugLog) print("크리스탈 사용해서 가디언 구매, 서버로 보내는 패킷정해지면 작업 시작");
					ServerMessage.instance.BuyGuardianByHunterPoint(guardianInfo.guardianID, BuyGuardianResultCB, buyType);
					break;
			}
		}
	}
	#endregion BuyCallBack
	
	/// <summary>
	/// Parses the server reply, then subtracts nCost + nCost2 from the balance chosen by sType. For
	/// example, crystal with 300 and 50 lowers UserCrystal by 350. An unknown sType only logs a
	/// warning and changes no balance, but the guardian is still added to the map and flagged as
	/// new.
	/// </summary>
	void BuyGuardianResultCB(byte[] receiveByte) {
		SMESSAGE_RESULT_BUY_GUARDIAN smessage = new SMESSAGE_RESULT_BUY_GUARDIAN(receiveByte);
		switch (smessage.cost.sType) {
			case (int)ECashType.eCRYSTAL:
				GHGlobal.instance.UserCrystal -= (smessage.cost.nCost + smessage.cost.nCost2);
				break;
			case (int)ECashType.eHUNTER_POINT:
				GHGlobal.instance.UserHunterPoint -= (smessage.cost.nCost + smessage.cost.nCost2);
				break;
			default:
				Debug.LogWarning(string.Format("Invalid Type : {0}, Value : {1}", smessage.cost.sType, smessage.cost.nCost + smessage.cost.nCost2));
				break;
		}
		
		// The random-item window is notified only if its instance already exists, so no window is
		// created here.
		if (GetRandomItemWindow.IsInitInstance) {
			GetRandomItemWindow.instance.InitGetZombie(smessage.buyGuardianID);
		}
		GHGlobal.instance.guardianInfoMap.AddGuardian(new GuardianInfo(smessage.i64GuardianUID, smessage.buyGuardianID, smessage.guardianLev, 1, 0));
		GHGlobal.instance.newGuardianAlarm.AddID(smessage.i64GuardianUID);
	}
	
	/// <summary>
	/// Answer to the insufficient-funds prompt. Yes opens the cash purchase window for the item's
	/// currency. No only restores the popup list camera.
	/// </summary>
	void MoveCashShowCB(QueryType quaryType) 
	{
		switch (quaryType) 
		{
		case QueryType.Yes:
			CashBuyWindow.Show (inventorySlotData.attribute.CashType, PopupListCamera.ShowCameraVoidCB);
			
			break;
		case QueryType.No:
			PopupListCamera.Show(true);
			break;
		}
	}

	/// <summary>
	/// When buyCount is above 1, lowers it by 2 and sets the slider to buyCount / (steps − 1). For
	/// example, 5 with 10 steps becomes 3 and a slider value of 3/9 ≈ 0.333.
	/// </summary>
	void MessageMinus()
	{
		if (buyCount > 1) {
			buyCount -= 2;
			this.slider.sliderValue = (float)buyCount / ((float)slider.numberOfSteps - 1);
		}
	}
	/// <summary>
	/// Only acts while buyCount is below numberOfSteps, and sets the slider to buyCount / (steps −
	/// 1). For example, 4 with 10 steps gives 4/9 ≈ 0.444, which OnValueChange's ceil(0.444 × 10)
	/// would read as 5.
	/// </summary>
	void MessagePlus()
	{
		if (this.slider.numberOfSteps > this.buyCount) {
			this.slider.sliderValue = (float)buyCount / ((float)slider.numberOfSteps - 1);
		}
	}
}
