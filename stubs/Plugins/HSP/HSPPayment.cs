// Stand-in for the HSP platform SDK's payment (HSPPayment, HSPPaymentProductInfo, HSPPaymentItemInfo, GoogleProductInfo, StoreProductInfo,
// GoogleSubscriptionInfo, HSPItemDelivery): nothing is paid. A purchase answers "not paid" (HSP_RESULT_CODE_USER_CANCELED) unless a test sets
// PurchaseSucceeds; the store lists the products the game's table sells (assets/GlobalData.json), with the table's price;
// the item delivery box is empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class HSPPayment
{
	/// <summary>Set by a test's own call to make purchases answer success; the default is false: "not paid".</summary>
	public static bool PurchaseSucceeds { get; set; }

	public interface HSPPurchaseCB
	{
		void OnPurchase(HSPResult result);
	}

	public interface HSPProductInfosCB
	{
		void onProductInfos(List<HSPPaymentProductInfo> productInfoList, HSPResult result);
	}

	public interface HSPStoreProductInfoCB
	{
		void onProductInfos(List<StoreProductInfo> productInfoList);
	}

	public interface HSPGoogleProductInfoCB
	{
		void onProductInfos(List<GoogleProductInfo> productInfoList);
	}

	public interface HSPGoogleSubscriptionInfoCB
	{
		void OnSubscriptionInfo(List<GoogleSubscriptionInfo> subscriptionInfoList);
	}

	static List<KeyValuePair<string, string>> catalogue;

	/// <summary>The store's products: the crystal bundles (androidProductID, price androidCrystalWon) and packages (itemIDGoogle..., price itemTable.price) of the table.</summary>
	internal static List<KeyValuePair<string, string>> Catalogue()
	{
		if (catalogue != null)
			return catalogue;
		catalogue = new List<KeyValuePair<string, string>>();
		string path = Path.Combine(UnityEngine.Engine.AssetsPath, "GlobalData.json");
		if (!File.Exists(path))
			return catalogue;
		using (JsonDocument table = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
		{
			foreach (JsonProperty rows in table.RootElement.GetProperty("fields").EnumerateObject())
				if (rows.Value.ValueKind == JsonValueKind.Array)
					foreach (JsonElement row in rows.Value.EnumerateArray())
						if (row.ValueKind == JsonValueKind.Object)
							foreach (JsonProperty field in row.EnumerateObject())
								if ((field.Name == "androidProductID" || field.Name.StartsWith("itemIDGoogle")) && !string.IsNullOrEmpty(field.Value.GetString()))
									catalogue.Add(new KeyValuePair<string, string>(field.Value.GetString(), TablePrice(row)));
		}
		return catalogue;
	}

	// A crystal bundle's androidCrystalWon, or a package's itemTable price (CashBuyWindow.ShopItemTable.price).
	static string TablePrice(JsonElement row)
	{
		if (row.TryGetProperty("androidCrystalWon", out JsonElement won))
			return won.ToString();
		if (row.TryGetProperty("itemTable", out JsonElement table) && table.TryGetProperty("price", out JsonElement price))
			return price.ToString();
		return "0";
	}

	public static void LoadProductInfos(HSPProductInfosCB callback)
	{
		List<HSPPaymentProductInfo> products = new List<HSPPaymentProductInfo>();
		for (int i = 0; i < Catalogue().Count; i++)
			products.Add(new HSPPaymentProductInfo(i));
		if (callback != null)
			callback.onProductInfos(products, HSPResult.Success());
	}

	public static void LoadGoogleIabProductInfos(List<string> productIds, HSPGoogleProductInfoCB callback)
	{
		List<GoogleProductInfo> products = new List<GoogleProductInfo>();
		foreach (KeyValuePair<string, string> product in Catalogue())
			if (productIds.Contains(product.Key))
				products.Add(new GoogleProductInfo { mProductId = product.Key, mPrice = product.Value, mCurrencyCode = string.Empty, mTitle = string.Empty });
		if (callback != null)
			callback.onProductInfos(products);
	}

	public static void Purchase(string productId, HSPPurchaseCB callback)
	{
		Purchase(productId, null, callback);
	}

	public static void Purchase(string productId, string payload, HSPPurchaseCB callback)
	{
		if (callback == null)
			return;
		if (PurchaseSucceeds)
			callback.OnPurchase(HSPResult.Success());
		else
			callback.OnPurchase(HSPResult.Failure(HSPResult.HSPResultCode.HSP_RESULT_CODE_USER_CANCELED, "Not paid: " + productId));
	}

	/// <summary>The receipt of the last purchase; none was made.</summary>
	public static string GetPurchaseInfo()
	{
		return string.Empty;
	}

	public static void Redeem(List<string> productIds, Action<HSPResult> callback)
	{
		if (callback != null)
			callback(HSPResult.Failure(HSPResult.HSPResultCode.HSP_RESULT_CODE_APP_ERROR, "Nothing to redeem"));
	}
}

public class HSPPaymentProductInfo : IDisposable
{
	private readonly int handle;

	public HSPPaymentProductInfo(int handle)
	{
		this.handle = handle;
	}

	public string GetProductID() { return handle < HSPPayment.Catalogue().Count ? HSPPayment.Catalogue()[handle].Key : string.Empty; }
	public string GetProductName() { return string.Empty; }
	public string GetProductInformation() { return string.Empty; }
	public string GetProductDescription() { return string.Empty; }
	public double GetPrice() { return handle < HSPPayment.Catalogue().Count ? double.Parse(HSPPayment.Catalogue()[handle].Value, System.Globalization.CultureInfo.InvariantCulture) : 0; }
	public string GetCurrency() { return string.Empty; }
	public string GetValidStartDate() { return string.Empty; }
	public string GetValidEndDate() { return string.Empty; }
	public List<HSPPaymentItemInfo> GetItemInfoList() { return new List<HSPPaymentItemInfo>(); }

	public void Dispose()
	{
	}
}

public class HSPPaymentItemInfo
{
	public string GetItemID() { return string.Empty; }
	public string GetItemName() { return string.Empty; }
	public string GetItemInfomation() { return string.Empty; }
	public string GetItemDescription() { return string.Empty; }
	public string GetItemProvideType() { return string.Empty; }
	public int GetItemQuantity() { return 0; }
	public string GetItemUseType() { return string.Empty; }
}

public class GoogleProductInfo
{
	public string mProductId;
	public string mType;
	public string mPrice;
	public string mPriceAmountMicro;
	public string mCurrencyCode;
	public string mTitle;
	public string mDescription;
}

public class StoreProductInfo
{
	public string mProductIdentifier;
	public string mlocalizedTitle;
	public string mlocalizedDescription;
	public string mPrice;
	public string mPriceLocale;
	public string mCurrencyCode;
	public string mCurrencyIsoCode;
}

public class GoogleSubscriptionInfo
{
	public string orderId;
	public string sku;
	public long purchaseTime;
	public int purchaseState;
	public string developerPayload;
	public string token;
	public string autoRenewing;
	public string signature;
}

public static class HSPItemDelivery
{
	public interface HSPRequestItemDeliveryCB
	{
		void OnRequestItemDelivery(HSPResult result, long itemClientSeq, List<HSPItemInfo> itemInfoList, string extraInfo);
	}

	public class HSPItemInfo
	{
		private readonly string itemId;
		private readonly long itemSequence;
		private readonly int quantity;
		private readonly string storeId;
		private readonly long sentMemberNo;

		public HSPItemInfo(string itemId, long itemSequence, int quantity, string storeId, long sentMemberNo)
		{
			this.itemId = itemId;
			this.itemSequence = itemSequence;
			this.quantity = quantity;
			this.storeId = storeId;
			this.sentMemberNo = sentMemberNo;
		}

		public string GetItemId() { return itemId; }
		public long GetItemSequence() { return itemSequence; }
		public int GetQuantity() { return quantity; }
		public string GetStoreId() { return storeId; }
		public long GetSentMemberNo() { return sentMemberNo; }
	}

	/// <summary>Nothing was bought, so nothing waits for delivery: an empty list.</summary>
	public static void RequestItemDelivery(HSPRequestItemDeliveryCB callback)
	{
		if (callback != null)
			callback.OnRequestItemDelivery(HSPResult.Success(), 0, new List<HSPItemInfo>(), string.Empty);
	}

	public static void FinishItemDelivery(long itemClientSeq, List<long> itemSequences)
	{
	}
}
