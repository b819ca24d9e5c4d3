/*
 * Fills a confirm popup, derived from ConfirmUI, for three cash-shop cases: a purchase prompt with
 * icon and price (CachBuyUI), a purchase-complete notice (CashBuyConfirmUI) and a crystal-shortage
 * notice (ShortageCrystalUI). Each entry point looks up its child objects by name on every call,
 * writes the localized text and stores the caller's callback in the base class's ExcuteFunction.
 * While enabled, the window has an entry on GHGlobal's UI closer stack under its instance ID, with
 * a close action chosen from confirmName, and OnDisable removes that entry.
 */
using System;
using UnityEngine;

public class ConfirmUICash : ConfirmUI
{
	private UITexture uITexture;

	private TextMesh textTitleTextMesh;

	private TextMesh textContent;

	private UISprite priceType;

	private TextMesh pricetext;

	/// <summary>
	/// Static, so it holds the price from the latest CachBuyUI call across all instances.
	/// </summary>
	private static double iPrice;

	private void OnEnable()
	{
		GHGlobal.UIScaleTween(base.gameObject);
		GHGlobal.UICloser uICloser = new GHGlobal.UICloser(base.gameObject.GetInstanceID());
		// onlyConfirm and ShopConfirmBuyCash close by confirming, confirmClose by MessageClose,
		// and every other type by cancelling.
		switch (this.confirmName)
		{
		case ConfirmUI.ConfirmTypes.onlyConfirm:
		case ConfirmUI.ConfirmTypes.ShopConfirmBuyCash:
			uICloser.closeFn = new GHGlobal.ReturnVoidFn(this.Confirm);
			break;

		case ConfirmUI.ConfirmTypes.confirmClose:
			uICloser.closeFn = new GHGlobal.ReturnVoidFn(this.MessageClose);
			break;

		default:
			uICloser.closeFn = new GHGlobal.ReturnVoidFn(this.Cancle);
			break;
		}
		uICloser.tr = base.transform;
		GHGlobal.PushUiCloserStack(uICloser);
	}

	private void OnDisable()
	{
		// Same instance ID as the UICloser pushed in OnEnable, so only this window's entry is
		// removed.
		GHGlobal.RemoveUiCloseStack(base.gameObject.GetInstanceID());
	}

	public void CachBuyUI(ConfirmUI.ExcuteFn excuteFn, string cashIcon, string productCash, string cashName, float fPrice, string pricestr, string priceIcon, REWARD_TYPE cashType)
	{
		this.uITexture = base.transform.FindChild("CashIcon").GetComponent<UITexture>();
		this.priceType = base.transform.FindChild("PriceType").GetComponent<UISprite>();
		this.textContent = base.transform.FindChild("TextContent").GetComponent<TextMesh>();
		this.priceType = base.transform.FindChild("PriceType").GetComponent<UISprite>();
		this.pricetext = base.transform.FindChild("PriceText").GetComponent<TextMesh>();
		ConfirmUICash.iPrice = (double)fPrice;
		if (GHGlobal.ShowDebugLog)
		{
			UnityEngine.Debug.Log(string.Format("iPrice, pricestr, price::{0}, {1}, {2}", ConfirmUICash.iPrice, pricestr, fPrice));
		}
		// The load runs on BundleManager's instance rather than on this component, so it does not
		// need this object to be active.
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.uITexture, cashIcon, StagePropertie.AlphaTest, false));
		this.textContent.text = string.Format(GetLoc.Get("ConfirmUICash_구매"), productCash);
		// Non-crystal prices show the price-type sprite and get leading spaces before the text;
		// crystal prices hide the sprite and use pricestr unchanged.
		if (REWARD_TYPE.eREWARD_CRYSTAL != cashType)
		{
			this.pricetext.text = string.Format("     {0:n0}", pricestr);
		}
		else
		{
			this.pricetext.text = pricestr;
		}
		this.priceType.enabled = (REWARD_TYPE.eREWARD_CRYSTAL != cashType);
		this.priceType.spriteName = priceIcon;
		base.ExcuteFunction = excuteFn;
	}

	public void CashBuyConfirmUI(ConfirmUI.ExcuteFn excuteFn, string cashIcon, string productCash, string cashName)
	{
		// Leaves the popup untouched when the inherited m_go is null.
		if (object.Equals(this.m_go, null))
		{
			return;
		}
		base.gameObject.SetActive(true);
		// SetActive(true) cannot make the window active while a parent is inactive, and in that
		// case nothing is filled in.
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		this.uITexture = base.transform.FindChild("CashIcon").GetComponent<UITexture>();
		this.textContent = base.transform.FindChild("TextContent").GetComponent<TextMesh>();
		BundleManager.instance.StartCoroutine(BundleManager.BundleTextureLoad(this.uITexture, cashIcon, StagePropertie.AlphaTest, false));
		this.textContent.text = string.Format(GetLoc.Get("ConfirmUICash_구매완료"), productCash);
		// A purchase made during stamina recovery also marks that recovery as ended in
		// CashBuyWindow.
		if (CashBuyWindow.instance.Get_isStaminaRecovery())
		{
			CashBuyWindow.instance.Change_isStaminaRecoveryEnd(true);
		}
		base.ExcuteFunction = excuteFn;
	}

	public void ShortageCrystalUI(ConfirmUI.ExcuteFn excuteFn)
	{
		base.gameObject.SetActive(true);
		this.textTitleTextMesh = base.transform.FindChild("TextTitle").GetComponent<TextMesh>();
		this.textContent = base.transform.FindChild("TextContent").GetComponent<TextMesh>();
		this.textTitleTextMesh.text = GetLoc.Get("크리스탈 부족");
		this.textContent.text = GetLoc.Get("크리스탈부족안내");
		base.ExcuteFunction = excuteFn;
	}

	/// <summary>
	/// Hides this popup, then opens CashBuyWindow for crystals.
	/// </summary>
	private void MessageConfirm()
	{
		base.gameObject.SetActive(false);
		CashBuyWindow.Show(REWARD_TYPE.eREWARD_CRYSTAL);
	}

	private void MessageCancel()
	{
		base.gameObject.SetActive(false);
	}
}
