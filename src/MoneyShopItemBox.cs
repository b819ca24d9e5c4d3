/*
 * Fills one shop entry's labels, icon and bonus badge from a shop table row, and turns a tap into
 * a purchase request. Init compares the row's rate with a base rate from
 * GlobalData.changeMoneyAttributes to get the bonus amount and percentage, then formats the
 * amount, total and price text and starts the icon load. MessageBuy checks the shared
 * CashBuyWindow.waitForServerResult flag and the crystal balance, then calls ShowConfirmUI, which
 * passes the row and price to CashBuyWindow. Awake must run before Init, because Init writes to
 * the text meshes that Awake looks up.
 */
using UnityEngine;

public class MoneyShopItemBox : MonoBehaviour {

	public TextMesh buyAmount;
	public TextMesh price;
	public UITexture productIcon;
	public GameObject discountMark;
	public TextMesh discountText;
	public TextMesh discountRatioText;
	
	public CashBuyWindow cashBuyWindow;
	TextMesh totalText;

	public CashBuyWindow.ShopItemTable itemTable;
	float fPrice;
	string fPricestr = string.Empty;

	void Awake() {
		// ProductIcon gets a newly added UITexture, and the icon coroutine started in Init draws
		// into it.
		this.productIcon = this.transform.FindChild("ProductIcon").gameObject.AddComponent<UITexture>();
		this.buyAmount = this.transform.FindChild("BuyAmonut").GetComponent<TextMesh>();
		this.price = this.transform.FindChild("buyButton/PriceText").GetComponent<TextMesh>();
		this.discountMark = this.transform.FindChild ("DiscountMark").gameObject;
		this.discountText = this.transform.FindChild ("DiscountText").GetComponent<TextMesh>();
		this.discountRatioText = this.transform.FindChild("DiscountRatioText").GetComponent<TextMesh>();
		this.totalText = this.transform.FindChild("TotalText").GetComponent<TextMesh>();
	}

	public void Init(CashBuyWindow.ShopItemTable shopItemTable) {
		itemTable = shopItemTable;
		cashBuyWindow = CashBuyWindow.instance;

		fPrice = 0;
		fPricestr = string.Empty;
		string productCurrency = string.Empty;
		int buyAmout = 0;
		
		fPrice = shopItemTable.price;
		fPricestr = shopItemTable.pricestr;
		productCurrency = shopItemTable.productCurrency;
		buyAmout = shopItemTable.buyAmount;

		// The row's own rate comes from its index. The base rate is entry 0, except that crystal
		// rows take the first entry whose Group matches the row's group.
		GlobalData.ChangeMoneyAttribute attribute_buyAmount = GlobalData.instance.changeMoneyAttributes[this.itemTable.index];
		GlobalData.ChangeMoneyAttribute attribute_default = GlobalData.instance.changeMoneyAttributes[0];

		if(shopItemTable.shopType == REWARD_TYPE.eREWARD_CRYSTAL) {
			for (int idx = 0; idx < GlobalData.instance.changeMoneyAttributes.Length ; ++idx) {
				if (GlobalData.instance.changeMoneyAttributes[idx].Group == shopItemTable.group) {
					attribute_default = GlobalData.instance.changeMoneyAttributes[idx];
					break;
				}
			}
		}

		float base_costCrystal = 0;
		float min_costCrystal = 0;
		float amount = 0;
		float discountAmount = 0;

		// amount is how many units one base cost unit buys. For gold, a base Gold of 1000 at
		// GoldCostCrystal 10 gives amount 100.
		switch (shopItemTable.shopType) {
		case REWARD_TYPE.eREWARD_GOLD:
			base_costCrystal = attribute_default.GoldCostCrystal;
			min_costCrystal = attribute_buyAmount.GoldCostCrystal;
			
			amount = attribute_default.Gold / base_costCrystal;
			break;
		case REWARD_TYPE.eREWARD_CRYSTAL:
			base_costCrystal = attribute_default.AndroidCrystalWon;
			min_costCrystal = attribute_buyAmount.AndroidCrystalWon;
			
			amount = attribute_default.Crystal / base_costCrystal;
			break;
		case REWARD_TYPE.eREWARD_STAMINA:
			base_costCrystal = attribute_default.StageStaminaCostCrystal;
			min_costCrystal = attribute_buyAmount.StageStaminaCostCrystal;
			
			amount = attribute_default.StageStamina / base_costCrystal;
			break;
		}

		// Continuing with amount 100: price 50 gives 5000, which is the price's value at the base
		// rate. With buyAmount 6000 and a row cost of 50, discountAmount is 6000 - 50*100 = 1000.
		float discounted_costCrystal = shopItemTable.price * amount;
		discountAmount = shopItemTable.buyAmount - (min_costCrystal * amount);
		
		float discountRate = 0f;

		// The rate is computed only when that value is neither 0 nor 1; otherwise it stays 0 and
		// no badge is shown. In the example, (6000 / 5000 - 1) * 100 gives 20.
		if (discounted_costCrystal != 0f && discounted_costCrystal != 1f) {
			discountRate = (shopItemTable.buyAmount / discounted_costCrystal - 1f) * 100f;
		}

		// The badge needs a non-zero rate and a positive bonus amount. Otherwise the text is
		// emptied and the mark is hidden, while the shown branch only swaps the mark's shader.
		if (discountRate != 0 && discountAmount > 0) {
			if (shopItemTable.shopType == REWARD_TYPE.eREWARD_CRYSTAL) {
				// The localized _qty text is first placed into "+{0} Bonus", and the result then
				// serves as the format for the bonus amount and the localized unit name.
				discountText.text = string.Format (string.Format ("+{0} Bonus", GetLoc.Get("_qty")), discountAmount, GetLoc.Get("크리스탈"));
			} else if (shopItemTable.shopType == REWARD_TYPE.eREWARD_GOLD) {
				discountText.text = string.Format (string.Format ("+{0} Bonus", GetLoc.Get("_qty")), discountAmount, GetLoc.Get("골드"));
			} else if (shopItemTable.shopType == REWARD_TYPE.eREWARD_STAMINA) {
				discountText.text = string.Format (string.Format ("+{0} Bonus", GetLoc.Get("_qty")), discountAmount, GetLoc.Get("스테미너"));
			}
			discountRatioText.text = string.Format ("+{0:n0}%", discountRate);
			discountMark.GetComponent<UITexture>().shader = StagePropertie.AlphaTest;
		} else {
			discountText.text = string.Empty;
			discountMark.SetActive(false);
		}
		
		// Stamina icons get a weapon suffix for the selected class, and unknown classes use the
		// warrior's suffix.
		if(shopItemTable.shopType == REWARD_TYPE.eREWARD_STAMINA) {
			switch(GHGlobal.SelectPlayerType) {
			case Server.ClassType.PC_Warrior:
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(productIcon, shopItemTable.iconName + "Sword", StagePropertie.AlphaTest, false));
				break;
			case Server.ClassType.PC_Archer:
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(productIcon, shopItemTable.iconName + "Arrow", StagePropertie.AlphaTest, false));
				break;
			case Server.ClassType.PC_Magician:
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(productIcon, shopItemTable.iconName + "Staff", StagePropertie.AlphaTest, false));
				break;
			default:
				BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(productIcon, shopItemTable.iconName + "Sword", StagePropertie.AlphaTest, false));
				break;
			}
		} else {
			BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(productIcon, shopItemTable.iconName, StagePropertie.AlphaTest, false));
		}

		// The unit label comes from the row type's localization key and gets per-language wording
		// before it is used in the amount and total lines.
		string cashType = GetLoc.Get(ConvertCashUnit(shopItemTable.shopType));
		if (cashType == "Crystal") cashType = "Crystals";
		if (cashType == "水晶" && null != Localization.instance) {
			if (Localization.instance.currentLanguage == "ChineseS") {
				cashType = "个水晶";				
			} else if (Localization.instance.currentLanguage == "ChineseT") {
				cashType = "個水晶";
			}
		}
		
		// Crystal rows show their title. Other rows show the amount without the bonus (6000 - 1000
		// = 5000 in the example), while the total line shows 6000.
		if(shopItemTable.shopType == REWARD_TYPE.eREWARD_CRYSTAL) {
			buyAmount.text = shopItemTable.title;
		} else {
			buyAmount.text = string.Format("{0:n0} {1}", buyAmout - discountAmount, cashType);
		}
		totalText.text = string.Format("{0:n0} {1}", buyAmout, cashType);
		
		// pricestr may be overwritten for the crystal price text below, so it is saved here and
		// put back at the end of Init.
		string pricestr_bak = shopItemTable.pricestr;
		if (shopItemTable.shopType == REWARD_TYPE.eREWARD_CRYSTAL) {
			float fnumber = 0;
			// Only the numeric part of the store price is parsed. flag chooses between numeric
			// formatting and the raw string.
			string numberString = CashBuyWindow.GetNumberString(fPricestr);
			bool flag = false;
			flag = float.TryParse(numberString, out fnumber);

			// For KRW, a backslash, the won sign or an empty currency, the price is multiplied by
			// 1.1 (1000 becomes 1100) and also written into pricestr for the fallback branches.
			if(productCurrency == "KRW"
			   || productCurrency == "\\"
			   || productCurrency == string.Empty
			   || productCurrency == "₩") {
				fnumber = fnumber + (fnumber * 0.1f);
				shopItemTable.pricestr = fnumber.ToString();
			}

			// When a Price_ entry exists for the currency, it is used as the format for the
			// number; otherwise the currency code is placed before the number.
			string key = "Price_" + productCurrency;
			if(Localization.instance.ContainsKey(key)) {
				if(flag == true) {
					price.text = string.Format(GetLoc.Get(key), fnumber);
				} else {
					price.text = shopItemTable.pricestr;
				}
			} else if(flag == true) {
				price.text = string.Format("{0} {1}", productCurrency, fnumber);
			} else {
				price.text = shopItemTable.pricestr;
			}
		} else {
			price.text = string.Format("{0} {1:n0}", productCurrency, fPrice);
		}
		// Tells the shop window that this entry has finished loading.
		if (null != CashBuyWindow.instance) {
			CashBuyWindow.instance.Change_isMoneyShopLoadEnd(true);
		}
		shopItemTable.pricestr = pricestr_bak;
	}

	/// <summary>
	/// Maps a row type to the localization key for its unit. Unknown types give an empty string.
	/// ConvertRewardUnit returns the same keys.
	/// </summary>
	public static string ConvertCashUnit(REWARD_TYPE cashType) {
		string cashUnit = string.Empty;
		switch(cashType) {
		case REWARD_TYPE.eREWARD_CRYSTAL: cashUnit = "크리스탈"; break;
		case REWARD_TYPE.eREWARD_STAMINA: cashUnit = "스테미너"; break;
		case REWARD_TYPE.eREWARD_GOLD: cashUnit = "골드"; break;
		case REWARD_TYPE.eREWARD_MEDAL: cashUnit = "메달"; break;
		default :
			if(GHGlobal.ShowDebugLog) {
				Debug.Log("error not define CashType");
			}
			break;
		}
		return cashUnit;
	}

	public static string ConvertRewardUnit(REWARD_TYPE rewardType) {
		string cashUnit = string.Empty;
		switch(rewardType) {
		case REWARD_TYPE.eREWARD_CRYSTAL: cashUnit = "크리스탈"; break;
		case REWARD_TYPE.eREWARD_STAMINA: cashUnit = "스테미너"; break;
		case REWARD_TYPE.eREWARD_GOLD: cashUnit = "골드"; break;
		case REWARD_TYPE.eREWARD_MEDAL: cashUnit = "메달"; break;
		default :
			if(GHGlobal.ShowDebugLog) {
				Debug.Log("error not define REWARD_TYPE");
			}
			break;
		}
		return cashUnit;
	}

	/// <summary>
	/// Confirm dialog callback: Yes opens the crystal shop and No does nothing.
	/// HidePopupShowItemList behaves the same way apart from its debug log.
	/// </summary>
	void MoveCrystalShopQueryBox(ConfirmUI.QueryType quaryType)
	{
		switch(quaryType) {
		case ConfirmUI.QueryType.Yes:
			CashBuyWindow.Show(REWARD_TYPE.eREWARD_CRYSTAL);
			break;
		case ConfirmUI.QueryType.No:
			break;
		}
	}

	void HidePopupShowItemList(ConfirmUI.QueryType quaryType) {
		if(GHGlobal.ShowDebugLog) {
			Debug.Log ("팝업창은 닫고, 아이템 리스트를 보여준다");
		}
		switch(quaryType) {
		case ConfirmUI.QueryType.Yes:
			CashBuyWindow.Show(REWARD_TYPE.eREWARD_CRYSTAL);
			break;
		case ConfirmUI.QueryType.No:
			break;
		}
	}

	/// <summary>
	/// The flag is shared by every entry, so further taps are ignored until it is cleared. The
	/// low-balance path clears it again before showing the alert.
	/// </summary>
	void MessageBuy() {
		if(CashBuyWindow.waitForServerResult) {
			if(GHGlobal.ShowDebugLog) {
				Debug.Log("BuyOkCancelCallbackFn::CashBuyWindow.waitForServerResult == true");
			}
			return ;
		}
		CashBuyWindow.waitForServerResult = true;
		// Gold and stamina cost crystals, so the balance must cover price. Crystal rows go
		// straight to confirmation.
		if(itemTable.shopType == REWARD_TYPE.eREWARD_GOLD || itemTable.shopType == REWARD_TYPE.eREWARD_STAMINA) {
			if(GHGlobal.instance.UserCrystal >= itemTable.price) {
				ShowConfirmUI ();
				if( StagePropertie.instance.gameMode == GHGlobal.GameMode.AttackMonster )
				{
					if(itemTable.shopType == REWARD_TYPE.eREWARD_STAMINA)
						CashBuyWindow.instance.Change_isStaminaRecovery(true);
				}
			} else {
				CashBuyWindow.waitForServerResult = false;
				CashBuyWindow.instance.ShowAlertWindow();
				return ;
			}
		}
		
		if(itemTable.shopType == REWARD_TYPE.eREWARD_CRYSTAL) {
			ShowConfirmUI ();
		}
	}

	/// <summary>
	/// Uses the price string cached by Init when it parses. Otherwise the price is looked up by
	/// productID, and gold and stamina rows show the table price instead.
	/// </summary>
	void ShowConfirmUI() {
		float fPrice = 0f;
		if(false == string.IsNullOrEmpty(fPricestr) && CashBuyWindow.GetNumber(fPricestr, out fPrice)) {
			CashBuyWindow.instance.ShowBuyWindow(itemTable, price.text, (float)fPrice);
		}
		else {
			string productPrice = string.Empty;
			string productTitle = string.Empty;
			string productDescription = string.Empty;
			float fNumber = 0f;
			CashBuyWindow.GetCashItemInfo(itemTable.productID, out productPrice, out productTitle, out productDescription);
			CashBuyWindow.GetNumber(productPrice, out fNumber);

			if(itemTable.shopType == REWARD_TYPE.eREWARD_GOLD || itemTable.shopType == REWARD_TYPE.eREWARD_STAMINA) {
				productPrice = itemTable.price.ToString();
			}

			CashBuyWindow.instance.ShowBuyWindow(itemTable, productPrice, (float)fNumber);
		}
	}
}
