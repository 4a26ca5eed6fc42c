/*
 * Runs the item shop panel, which keeps the game paused while it is visible and spends saved coins
 * on power-up items. OnEnable and Update force the time scale to zero, and Close sets it back to
 * one. Each Buy method checks the coin total in GameManager.dataSave. If there are enough coins it
 * subtracts the price, adds one item, refreshes the labels and saves. If not, it opens
 * LevelControl's coin shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopControl : MonoBehaviour {

	public Text tCoinValue;
	public static ShopControl instance;
	public Text tElectricNum, tBombNum, tColorNum;
	public Item itemElectric;
	public Item ItemBomb;
	public Item ItemColor;
	public Text tWatchVideo;
	public GameObject getFreeCoins;
	private Animator ani;

	void Awake () {
		instance = this;
		ani = GetComponent<Animator> ();
	}

	/// <summary>
	/// OnEnable runs on every activation, and before Start on the first one, so the counts are
	/// refreshed each time the panel is shown.
	/// </summary>
	void OnEnable() {
		Time.timeScale = 0f;
		SetText ();
	}

	void Update() {
		tCoinValue.text = GameManager.dataSave.coin.ToString ();
		// If anything sets the time scale back to one while the panel is visible, for example
		// ShopGemControl.Close, the game is paused again on the next frame.
		if (gameObject.activeInHierarchy && Time.timeScale > 0) {
			Time.timeScale = 0; 
		}
	}

	void Start () {
		SetText ();
	}

	public void BuyElectric () {
		// With 200 coins a purchase leaves 50 and adds one item. With 149 coins nothing changes
		// and the coin shop opens. SetText runs before SaveData, so the labels update even if
		// saving fails.
		if (GameManager.dataSave.coin >= 150) {
			GameManager.dataSave.coin -= 150;
			GameManager.dataSave.numItemElectric++;
			SetText ();
			GameManager.SaveData ();
		} else {
			LevelControl.instance.shopCoin.SetActive (true);
		}
	}

	public void BuyBomb () {
		if (GameManager.dataSave.coin >= 150) {
			GameManager.dataSave.coin -= 150;
			GameManager.dataSave.numItemBomb++;
			SetText ();
			GameManager.SaveData ();
		} else {
			LevelControl.instance.shopCoin.SetActive (true);
		}
	}

	public void BuyColor () {
		if (GameManager.dataSave.coin >= 100) {
			GameManager.dataSave.coin -= 100;
			GameManager.dataSave.numItemColor++;
			SetText ();
			GameManager.SaveData ();
		} else {
			LevelControl.instance.shopCoin.SetActive (true);
		}
	}

	public void ViewVideo () {
	}

	/// <summary>
	/// Without this reset the scene would stay frozen after the panel is hidden.
	/// </summary>
	public void Close() {
		Time.timeScale = 1f;
		gameObject.SetActive (false);
	}

	public void GetMoreFreeCoins () {
		getFreeCoins.SetActive (true);
	}

	public void BuyCoin() {
		LevelControl.instance.shopCoin.SetActive (true);
	}

	/// <summary>
	/// Copies the saved counts into both the labels and each Item's num, so the gameplay items
	/// match the saved inventory.
	/// </summary>
	void SetText () {
		//item ui.
		tCoinValue.text = GameManager.dataSave.coin.ToString ();
		tElectricNum.text = GameManager.dataSave.numItemElectric.ToString ();
		itemElectric.num = GameManager.dataSave.numItemElectric;
		tBombNum.text = GameManager.dataSave.numItemBomb.ToString ();
		ItemBomb.num = GameManager.dataSave.numItemBomb;
		tColorNum.text = GameManager.dataSave.numItemColor.ToString ();
		ItemColor.num = GameManager.dataSave.numItemColor;
	}
}
