/*
 * Shows a payment screen that starts purchases, loads product lists from the payment service and
 * the store, and redeems promotion products. It also requests item deliveries and finishes them.
 * Button handlers call static HSPPayment and HSPItemDelivery methods and pass this component, and
 * its callback methods format the results into textString for the right-hand panel.
 * HSPExample.exampleType and HSPConfiguration.MarketCode decide whether a purchase sends a JSON
 * payload. Finishing a delivery needs the transaction ID stored by a successful delivery request,
 * so Request item delivery must succeed first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseExample : MonoBehaviour, 
	HSPPayment.HSPStoreProductInfoCB, HSPPayment.HSPGoogleProductInfoCB, HSPPayment.HSPProductInfosCB, HSPPayment.HSPPurchaseCB,
	HSPItemDelivery.HSPRequestItemDeliveryCB {
	/// <summary>
	/// Starts disabled, and the main example screen enables it when it is needed.
	/// </summary>
	void Awake() {
		enabled = false;
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
	}

	private Vector2 scrollPosition = Vector2.zero;
	private string textString = string.Empty;
	/// <summary>
	/// These fields keep the text box contents across OnGUI calls, and the product ID boxes start
	/// with a placeholder string.
	/// </summary>
	private string purchaseProductId = "product_id";
	private string storeProductId = "product_id";
	private string googlePromoProductId = "product_id";
	private string itemSeq1 = string.Empty;
	private string itemSeq2 = string.Empty;
	
	void OnGUI() {
		
		HSPGUI.PresetGUI();
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		
		GUILayout.BeginVertical();
		
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Moved)
			{
				// A touch drag adds the finger's vertical travel to the scroll offset one-to-one.
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
			}
		}
		
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
		if (HSPGUI.Button("Back to main"))
		{
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
		GUILayout.Space(10);
		
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Product ID", ref purchaseProductId);
		if (HSPGUI.Button("Purchase"))
		{
			// For the OnebuildforCN example type the purchase carries a payload chosen by market
			// code, and the other types use the overload without one.
			if (GetComponent<HSPExample>().exampleType == HSPExample.ExampleType.OnebuildforCN)
			{
				string payload = null;
				// Each branch builds a JSON object by hand from fixed test values. CU and CI send
				// the same two fields, giving {"roleName":"test_user","roleId":"1234"}. For any
				// other code the payload stays null and is passed as null.
				if (HSPConfiguration.MarketCode == "CU")
				{
					payload = "{";
					payload += string.Format("\"{0}\":\"{1}\",", "roleName", "test_user");
					payload += string.Format("\"{0}\":\"{1}\"", "roleId", "1234");
					payload += "}";
				}
				else if (HSPConfiguration.MarketCode == "CI")
				{
					payload = "{";
					payload += string.Format("\"{0}\":\"{1}\",", "roleName", "test_user");
					payload += string.Format("\"{0}\":\"{1}\"", "roleId", "1234");
					payload += "}";
				}
				else if (HSPConfiguration.MarketCode == "CX")
				{
					// CX adds a level field and four more fields with empty values, seven fields
					// in all.
					payload = "{";
					payload += string.Format("\"{0}\":\"{1}\",", "roleName", "test_user");
					payload += string.Format("\"{0}\":\"{1}\",", "roleId", "1234");
					payload += string.Format("\"{0}\":\"{1}\",", "lv", "10");
					payload += string.Format("\"{0}\":\"{1}\",", "serverName", string.Empty);
					payload += string.Format("\"{0}\":\"{1}\",", "guildName", string.Empty);
					payload += string.Format("\"{0}\":\"{1}\",", "vip", string.Empty);
					payload += string.Format("\"{0}\":\"{1}\"", "balance", string.Empty);
					payload += "}";
				}
				else if (HSPConfiguration.MarketCode == "CA")
				{
					// CA adds level, server name and server ID fields to the two role fields.
					payload = "{";
					payload += string.Format("\"{0}\":\"{1}\",", "roleName", "test_user");
					payload += string.Format("\"{0}\":\"{1}\",", "roleId", "1234");
					payload += string.Format("\"{0}\":\"{1}\",", "lv", "10");
					payload += string.Format("\"{0}\":\"{1}\",", "serverName", "test_server");
					payload += string.Format("\"{0}\":\"{1}\",", "serverId", "01");
					payload += "}";
				}

				// An empty product ID cancels the purchase after the payload has been built.
				if (!string.IsNullOrEmpty(purchaseProductId))
				{
					// The cast decides which callback interface the call receives, because this
					// object implements several HSPPayment callback interfaces.
					HSPPayment.Purchase(purchaseProductId, payload, (HSPPayment.HSPPurchaseCB)this);
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(purchaseProductId))
				{
					HSPPayment.Purchase(purchaseProductId, (HSPPayment.HSPPurchaseCB)this);
				}
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Request\n product info"))
		{
			// The product list comes back through onProductInfos, the overload that takes an
			// HSPResult.
			HSPPayment.LoadProductInfos(this);
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Get\n purchase info"))
		{
			// When the first call returns text, GetPurchaseInfo is called a second time to display
			// it.
			if (string.IsNullOrEmpty(HSPPayment.GetPurchaseInfo()))
			{
				textString = "Not exit purchase info";
			}
			else
			{
				textString = HSPPayment.GetPurchaseInfo();
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Product ID", ref storeProductId);
		if (HSPGUI.Button("Request Google\n product info"))
		{
			// The list holds at most the one ID from the field, and an empty field means no
			// request is sent.
			List<string> productIds = new List<string>();
			
			if (!string.IsNullOrEmpty(storeProductId))
			{
				productIds.Add(storeProductId);
			}
			
			if (productIds.Count > 0)
			{
				HSPPayment.LoadGoogleIabProductInfos (productIds, this);
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Product ID", ref googlePromoProductId);
		if (HSPGUI.Button("Redeem with\n Google Promotion"))
		{
			List<string> productIds = new List<string>();
			
			if (!string.IsNullOrEmpty(googlePromoProductId))
			{
				productIds.Add(googlePromoProductId);
			}
			
			if (productIds.Count > 0)
			{
				// The redeem result comes back through an inline delegate rather than a callback
				// interface and shows only its status.
				HSPPayment.Redeem(productIds, delegate(HSPResult result) {
					textString = HSPExampleUtil.GetDisplayHSPResult (result);
				});
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Request\n item delivery"))
		{
			// A successful result stores the transaction ID that Finish item delivery needs.
			HSPItemDelivery.RequestItemDelivery(this);
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Item sequence 1", ref itemSeq1);
		HSPGUI.LabelAndTextField("Item sequence 2", ref itemSeq2);
		if (HSPGUI.Button("Finish\n item delivery"))
		{
			// deliveryTxId stays 0 until OnRequestItemDelivery succeeds, so this button does
			// nothing before then.
			if (deliveryTxId != 0)
			{
				// The sequence numbers come from the Item Seq values shown after a delivery
				// request and are parsed to long. Empty fields are skipped, and if both are empty
				// nothing is sent.
				List<long> itemSeqList = new List<long>();
				
				if (!string.IsNullOrEmpty(itemSeq1))
				{
					itemSeqList.Add(System.Convert.ToInt64(itemSeq1));
				}
				if (!string.IsNullOrEmpty(itemSeq2))
				{
					itemSeqList.Add(System.Convert.ToInt64(itemSeq2));
				}
				
				if (itemSeqList.Count > 0)
				{
					// No callback is passed here, so this call does not update the panel.
					HSPItemDelivery.FinishItemDelivery(deliveryTxId, itemSeqList);
				}
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical();
		Rect rect = GUILayoutUtility.GetRect(Screen.width/2, Screen.height);
		GUI.TextArea(rect, textString);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		
		HSPGUI.RestoreGUI();
	}
	
	///////////////////////////////////////////////////////////////////
	// HSPPayment.HSPPurchaseCB
	public void OnPurchase(HSPResult result) {
		// Only the result status is shown, replacing any earlier text.
		textString = HSPExampleUtil.GetDisplayHSPResult (result);
	}
	
	// HSPPayment.HSPProductInfosCB
	public void onProductInfos(List<HSPPaymentProductInfo> productInfos, HSPResult result) {
		// On success, each product is listed with its item entries below it, and each product info
		// is disposed once it has been printed.
		textString = HSPExampleUtil.GetDisplayHSPResult (result);
		if (result.IsSuccess ()) {
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Total count", productInfos.Count);
			
			foreach (HSPPaymentProductInfo off in productInfos) {
				textString += HSPExampleUtil.GetDisplayCallbackResult ("ID", off.GetProductID ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Name", off.GetProductName ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Info", off.GetProductInformation ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Description", off.GetProductDescription ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Price", off.GetPrice ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Currency", off.GetCurrency ());
				// The validity period is shown as start ~ end.
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Valid date", string.Format ("{0} ~ {1}", off.GetValidStartDate (), off.GetValidEndDate ()));
				foreach(HSPPaymentItemInfo info in off.GetItemInfoList() ){
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Item ID", info.GetItemID(), true);
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Item name", info.GetItemName(), true);
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Item info", info.GetItemInfomation(), true);
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Item desc", info.GetItemDescription(), true);
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Provide type", info.GetItemProvideType (), true);
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Item quantity", info.GetItemQuantity (), true);
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Item use type", info.GetItemUseType (), true);
				}
				textString += "\n";

				off.Dispose();
			}
		}
	}
	
	/// <summary>
	/// These entries arrive without an HSPResult, so the handler shows only the count and each
	/// entry, replacing the earlier text.
	/// </summary>
	public void onProductInfos(List<GoogleProductInfo> googleProductInfoList) {
		textString = HSPExampleUtil.GetDisplayCallbackResult ("Product count", googleProductInfoList.Count);
		
		foreach (GoogleProductInfo off in googleProductInfoList) {
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Product ID", off.mProductId);
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Title", off.mTitle);
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Desc.", off.mDescription);
			// Price and currency code are joined with no separator.
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Price", off.mPrice+off.mCurrencyCode);
            textString += HSPExampleUtil.GetDisplayCallbackResult ("Type", off.mType);
            textString += HSPExampleUtil.GetDisplayCallbackResult ("Price amount(micro)", off.mPriceAmountMicro);

            textString += "\n";
		}
	}

    /// <summary>
    /// Handles StoreProductInfo entries the same way and adds their price locale.
    /// </summary>
    public void onProductInfos(List<StoreProductInfo> storeProductInfoList)
    {
        textString = HSPExampleUtil.GetDisplayCallbackResult("Product count", storeProductInfoList.Count);

        foreach (StoreProductInfo off in storeProductInfoList)
        {
            textString += HSPExampleUtil.GetDisplayCallbackResult("Product ID", off.mProductIdentifier);
            textString += HSPExampleUtil.GetDisplayCallbackResult("Title", off.mlocalizedTitle);
            textString += HSPExampleUtil.GetDisplayCallbackResult("Desc.", off.mlocalizedDescription);
            textString += HSPExampleUtil.GetDisplayCallbackResult("Price", off.mPrice + off.mCurrencyCode);
            textString += HSPExampleUtil.GetDisplayCallbackResult("Price locale", off.mPriceLocale);

            textString += "\n";
        }
    }

	///////////////////////////////////////////////////////////////////
	// HSPItemDelivery.HSPRequestItemDeliveryCB
	private long deliveryTxId = 0;
	/// <summary>
	/// The transaction ID is stored only on success, and that unlocks Finish item delivery. The
	/// panel lists each item's sequence number so it can be typed into the finish fields.
	/// </summary>
	public void OnRequestItemDelivery(HSPResult result, long transactionId, List<HSPItemDelivery.HSPItemInfo> itemInfoList, string receipt){
		textString = HSPExampleUtil.GetDisplayHSPResult (result);
		if (result.IsSuccess ()) {
			deliveryTxId = transactionId;
			
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Delivery transaction ID", transactionId);
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Total count", itemInfoList.Count);
			textString += HSPExampleUtil.GetDisplayCallbackResult ("Receipt", receipt);
			
			// Each item's ID, sequence, quantity, sender member number and store ID are appended,
			// with a blank line after each item.
			foreach (HSPItemDelivery.HSPItemInfo off in itemInfoList) {
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Item ID", off.GetItemId ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Item Seq", off.GetItemSequence ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Quantity", off.GetQuantity ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Sent member No", off.GetSentMemberNo ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Store ID", off.GetStoreId ());
				textString += "\n";
			}
		}
	}
}
