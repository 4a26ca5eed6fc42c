using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buys the gem shop's products through the store. A paid gem product adds its gems and the no-ads
/// product removes the ads, saved at once; an unpaid purchase changes nothing.
/// </summary>
public class IAPManager : IStoreListener {

	ShopGemControl.ProductInfo[] products;
	StoreController store;

	public IAPManager(ShopGemControl.ProductInfo[] products) {
		this.products = products;
		store = new StoreController(this);
	}

	public void BuyProductId(string productId) {
		store.InitiatePurchase(productId);
	}

	public void ProcessPurchase(string productId) {
		foreach (ShopGemControl.ProductInfo product in products) {
			if (product.productID == productId) {
				if (product.purchaseType == ShopGemControl.PurchaseType.BUY_GEM) {
					GameManager.dataSave.gem += product.purchaseValue;
				} else {
					GameManager.dataSave.isRemovedAds = true;
				}
				GameManager.SaveData();
			}
		}
	}

	public void OnPurchaseFailed(string productId, string reason) {
		Debug.Log("Purchase of " + productId + " failed: " + reason);
	}
}
