/*
 * Shows the gem purchase panel and links each configured product button to in-app purchasing. In
 * Awake, each ProductInfo gets its price label, a loading caption and one click listener. An
 * IAPManager is then built from the same product list, and BuyGem forwards a product ID to it.
 * Like the item shop, the panel keeps the time scale at zero while it is active. Close or the
 * Escape key restores normal time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopGemControl : MonoBehaviour {

	public GameObject getMoreFreeCoin;
	public IAPManager IAPmng;
	public Text tGemValue;
	public Text tTitle;
	public static ShopGemControl instance;
	public Text tFreeGems;
    public ProductInfo[] productsList;

	/// <summary>
	/// Because the instance is set in the constructor, it exists as soon as the component object is
	/// created, before Awake runs.
	/// </summary>
	public ShopGemControl() {
		instance = this;
	}

	private void Awake() {
        foreach (ProductInfo item in productsList)
        {
            // The product is copied into a variable declared inside the loop, so each lambda
            // captures its own product ID and platform.
            ProductInfo product = item;
            product.tPurchaseValue.text = product.purchaseValue.ToString();
            product.bBuyText.text = LanguageManager.GetText("loading");
            // Existing listeners are cleared first, so a click triggers exactly one purchase
            // request.
            product.bBuy.onClick.RemoveAllListeners();
            product.bBuy.onClick.AddListener(() => {
                // A click buys only on the product's target platform or in the Windows editor. On
                // any other platform it does nothing.
                if (Application.platform == product.OS || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    BuyGem(product.productID);
                }
            });
        }
        IAPmng = new IAPManager(productsList);
		Debug.Log ("timeScale  :");
	}

	public void GetMoreFreeCoin () {
		getMoreFreeCoin.SetActive (true);
		gameObject.SetActive (false);
	}

	public void BuyGem (string productID) {
		IAPmng.BuyProductId(productID);
	}

	void OnEnable() {
		tFreeGems.text = LanguageManager.GetText ("get_free_gems");
		tTitle.text = LanguageManager.GetText ("buy_gems");
		tGemValue.text = GameManager.dataSave.gem.ToString ();
	}

	public void Close() {
		Time.timeScale = 1f;
		gameObject.SetActive (false);
	}

	void Update() {
		// Escape goes through Close, so the time scale is restored as it is for the close button.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Close ();
		}
		tGemValue.text = GameManager.dataSave.gem.ToString ();
		if (gameObject.activeInHierarchy && Time.timeScale > 0) {
			Time.timeScale = 0; 
		}
	}

    #region INAPP
    [System.Serializable]
    public struct ProductInfo
    {
        public string productID;
        public UnityEngine.Purchasing.ProductType productType;
        public int purchaseValue;
        public PurchaseType purchaseType;
        public Button bBuy;
        public Text bBuyText;
        public Text tPurchaseValue;
        public int defaultPrice;
        public RuntimePlatform OS;
    }

    public enum PurchaseType
    {
        BUY_GEM,
        NO_ADS
    }
    #endregion
}
