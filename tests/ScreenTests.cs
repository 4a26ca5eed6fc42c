/*
 * Exercise popups and screens end to end. Each test starts a scene through Game, drives it with
 * scripted commands such as press, key, wait and tap, and checks popup visibility, Time.timeScale,
 * GameManager.dataSave and the active scene. Popups are looked up by name in SceneBuilder.popups.
 * Several tests call GameManager.LoadSavedData to show that a change reached storage and not only
 * memory. Purchases that need a paying store are switched on with StoreController.PayForTests
 * inside try/finally, so later tests run with it off.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using T = BallSpriteDefine.BallSpriteType;

public class ScreenTests
{
	static GameObject Popup(string name)
	{
		return SceneBuilder.popups[name];
	}

	[Fact]
	public void PauseStopsTimeAndItsButtonsResumeToggleAndLeave()
	{
		Game.Start("level 2");
		Game.Do("press bPause");
		Assert.True(Popup("pause").activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Resume", Popup("pause").GetComponent<PausePopup>().tResume.text);
		Game.Do("press bSound");
		Assert.Equal("sound_off", Popup("pause").GetComponent<PausePopup>().bSound.image.sprite.name);
		// The sound setting is kept in PlayerPrefs under "sound" with a default of 1, so reading 0
		// means the toggle was stored.
		Assert.Equal(0, PlayerPrefs.GetInt("sound", 1));
		Game.Do("press bResume");
		Assert.False(Popup("pause").activeSelf);
		Assert.Equal(1, Time.timeScale);
		Game.Do("press bPause");
		// Escape on the pause popup leaves to level select after a wait, and timeScale must be
		// back at 1 there, or the next scene would start frozen.
		Game.Do("key Escape");
		Game.Do("wait 1");
		Assert.Equal("scn_selectLevel", SceneManager.GetActiveScene().name);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TheCoinShopSellsPowerUpsAndOpensTheCoinStoreWhenShort()
	{
		Game.Start("level 2");
		Game.Do("press bShop");
		Assert.Equal(0, Time.timeScale);
		Game.Do("press bBuyElectric");
		Game.Do("press bBuyColor");
		// Level 2 starts with 300 coins; electric costs 150 and colour 100, leaving 50, which is
		// too few for the bomb, so that press opens the coin store instead.
		Assert.Equal(300 - 150 - 100, GameManager.dataSave.coin);
		Assert.Equal(1, GameManager.dataSave.numItemElectric);
		Assert.Equal(1, GameManager.dataSave.numItemColor);
		Assert.Equal("1", Popup("shop").GetComponent<ShopControl>().tElectricNum.text);
		Game.Do("press bBuyBomb");
		Assert.Equal(0, GameManager.dataSave.numItemBomb);
		Assert.True(Popup("coinStore").activeSelf);
		// Reloading from storage checks that the spend was saved.
		GameManager.LoadSavedData();
		Assert.Equal(50, GameManager.dataSave.coin);
		Game.Do("press bCloseShop");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ShotsAreBoughtWithEnoughGemsAndTheGemShopOpensWithout()
	{
		Game.Start("level 1");
		Game.Level.numBall = 1;
		// With numBall set to 1 this shot uses the last ball, which brings up the out-of-balls
		// offer.
		Game.ShootAt(0, 2, T.b_3, 4f);
		Game.Do("press bBuyBalls");
		// Buying the shots leaves 1 gem, sets numBall to 8 and closes the offer without declaring
		// a winner.
		Assert.Equal(1, GameManager.dataSave.gem);
		Assert.Equal(8, Game.Level.numBall);
		Assert.False(Game.Level.outOffBall.activeSelf);
		Assert.False(Game.Level._haveWinner);

		Game.Start("level 1");
		// Five gems are too few, so buying opens the gem shop and numBall stays 0.
		GameManager.dataSave.gem = 5;
		Game.Level.numBall = 1;
		Game.ShootAt(1, 2, T.b_3, 4f);
		Game.Do("press bBuyBalls");
		Assert.True(Popup("gemShop").activeSelf);
		Assert.Equal(0, Game.Level.numBall);
		// The offer's countdown holds while the gem shop is open.
		Game.Do("wait 20");
		Assert.True(Game.Level.outOffBall.activeSelf);
		Game.Do("press bCloseGemShop");
		// Once the gem shop closes the countdown runs again: the offer is still up 10 s later and
		// gone 6 s after that.
		Game.Do("wait 10");
		Assert.True(Game.Level.outOffBall.activeSelf);
		Game.Do("wait 6");
		Assert.False(Game.Level.outOffBall.activeSelf);
	}

	[Fact]
	public void GemPurchasesAreUnpaidUnlessTheStorePays()
	{
		Game.Start("level 1");
		Popup("gemShop").SetActive(true);
		Game.Do("press bBuy_gem_50");
		// Without a paying store the press grants nothing and gems stay at 10.
		Assert.Equal(10, GameManager.dataSave.gem);
		StoreController.PayForTests(true);
		try {
			Game.Do("press bBuy_gem_50");
			Game.Do("press bBuy_no_ads");
		} finally {
			StoreController.PayForTests(false);
		}
		// Only the paid gem_50 counts, 10 + 50 = 60, and no_ads sets isRemovedAds; the reload
		// shows the gems were saved.
		Assert.Equal(60, GameManager.dataSave.gem);
		Assert.True(GameManager.dataSave.isRemovedAds);
		GameManager.LoadSavedData();
		Assert.Equal(60, GameManager.dataSave.gem);
		Game.Do("key Escape");
		Assert.False(Popup("gemShop").activeSelf);
	}

	[Fact]
	public void RatingOpensTheStorePageAndIsRemembered()
	{
		Game.Start("level 1");
		StringWriter log = new StringWriter();
		// Debug output goes to a StringWriter so the store-page open and the analytics event can
		// be read from the log.
		Debug.console = log;
		Popup("rate").SetActive(true);
		Assert.Equal("Rate us", Popup("rate").GetComponent<RatePopup>().tRate.text);
		Game.Do("press bRate");
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + Application.identifier, log.ToString());
		Assert.Contains("Analytics event Rate RateGame 1", log.ToString());
		// The rating is recorded by adding the app's identifier to listPakagesInstalled in the
		// save.
		Assert.Contains(Application.identifier, GameManager.dataSave.listPakagesInstalled);
		Assert.False(Popup("rate").activeSelf);
		Assert.True(Game.Level.isClickOnRateButton);
	}

	[Fact]
	public void EnoughPuzzlePiecesOpenTheGiftBoxAndTheBoxesCycle()
	{
		Game.Start("level 1");
		// Six puzzle pieces let a win open the gift box; the shot at (-0.5, 3.5) wins level 1 and
		// bNotNow dismisses the prompt that follows.
		GameManager.dataSave.puzzlePiece = 6;
		Game.Do("shoot -0.5 3.5");
		Game.Do("wait 8");
		Game.Do("press bNotNow");
		Game.Do("wait 6");
		Assert.True(Popup("giftBox").activeSelf);
		// The first box gives gems, 10 + 2 + 5 = 17, and moves nextGiftBoxOpen to 1.
		Assert.Equal(10 + 2 + 5, GameManager.dataSave.gem);
		Assert.Equal(1, GameManager.dataSave.nextGiftBoxOpen);
		Game.Do("wait 8");
		Game.Do("tap 0 0");
		Assert.False(Popup("giftBox").activeSelf);

		// The next box shows both its rewards, centred, and gives an item that the save had none of.
		GiftBoxControl gift = Popup("giftBox").GetComponent<GiftBoxControl>();
		GameManager.dataSave.itemInInventoryList.RemoveAll(x => x.type == ItemsDefine.ItemType.I_RAINBOW);
		Popup("giftBox").SetActive(true);
		// Slot 1 shown and slot 2 hidden means exactly two reward slots are in use.
		Assert.True(gift.rewardItemList[1].transform.parent.gameObject.activeSelf);
		Assert.False(gift.rewardItemList[2].transform.parent.gameObject.activeSelf);
		Assert.Equal(100, gift.itemGroup.anchoredPosition.x);
		Assert.Equal(1, GameManager.dataSave.itemInInventoryList.Find(x => x.type == ItemsDefine.ItemType.I_RAINBOW).quantity);
		Assert.Equal(2, GameManager.dataSave.nextGiftBoxOpen);
		Popup("giftBox").SetActive(false);

		// Box 4 is the last: opening it wraps nextGiftBoxOpen to 0, spends all puzzle pieces and
		// adds one baby barrier to the count read before.
		GameManager.dataSave.nextGiftBoxOpen = 4;
		int barriers = GameManager.dataSave.itemInInventoryList.Find(x => x.type == ItemsDefine.ItemType.I_BABY_BARRIER).quantity;
		Popup("giftBox").SetActive(true);
		Assert.Equal(0, GameManager.dataSave.nextGiftBoxOpen);
		Assert.Equal(0, GameManager.dataSave.puzzlePiece);
		Assert.Equal(barriers + 1, GameManager.dataSave.itemInInventoryList.Find(x => x.type == ItemsDefine.ItemType.I_BABY_BARRIER).quantity);
	}

	[Fact]
	public void TheHomeBarOpensSettingsTogglesMusicAndLeaves()
	{
		Game.Start("home");
		Game.Do("press bSetting");
		Assert.True(Popup("settingBarPanel").activeSelf);
		Assert.Equal(0, Time.timeScale);
		Game.Do("press bMusic");
		// The home bar's music button changes its own sprite at once, and after going home the
		// BottomControl shows the same state, so the setting outlives the scene change.
		Assert.Equal("music_off", GameObject.Find("bMusic").GetComponent<Image>().sprite.name);
		Game.Do("tap 2 2");
		Assert.False(Popup("settingBarPanel").activeSelf);
		Assert.Equal(1, Time.timeScale);
		Game.Do("home");
		Assert.Equal("music_off", GameObject.Find("bSetting").transform.parent.GetComponent<BottomControl>().bMusic.image.sprite.name);
		// bMenu goes to scn_home in NORMAL mode and to scn_selectLevel in STORY mode.
		GameManager.gameMode = GameManager.GameModeType.NORMAL;
		Game.Do("press bMenu");
		Game.Do("wait 1");
		Assert.Equal("scn_home", SceneManager.GetActiveScene().name);
		GameManager.gameMode = GameManager.GameModeType.STORY;
		Game.Do("press bMenu");
		Game.Do("wait 1");
		Assert.Equal("scn_selectLevel", SceneManager.GetActiveScene().name);
		Game.Do("home");
		bool quit = false;
		// Quitting is observed through the Application.quitting event, as the test process itself
		// keeps running.
		Application.quitting += () => quit = true;
		Game.Do("press bQuit");
		Assert.True(quit);
	}

	[Fact]
	public void ProgressIsReadBackOnTheNextStart()
	{
		Game.Start("level 1");
		Game.Do("shoot -0.5 3.5");
		Game.Do("wait 8");
		Game.Do("press bNotNow");
		Game.Do("wait 4");
		int best = GameManager.dataSave.stageDatas[1].bestScore;
		// With dataSave nulled, the asserts after the next level load check the values read back
		// from storage, not the old object.
		GameManager.dataSave = null;
		Game.Do("level 2");
		Assert.Equal(2, GameManager.dataSave.levelMax);
		Assert.Equal(best, GameManager.dataSave.stageDatas[1].bestScore);
		Assert.Equal(3, GameManager.dataSave.stageDatas[1].star);
		Assert.Equal(350, GameManager.dataSave.coin);
	}

	[Fact]
	public void EffectsPlayAndGo()
	{
		Game.Start("level 1");
		Game.At(6, 2).flag = string.Empty;
		Game.Field.currentBulletBall.type = T.b_1;
		Game.Do("aim -0.5 3.5");
		Input.SetMouseButton(false);
		// Releasing the mouse fires; 0.75 s later the number_5 popup and dropping balls exist, and
		// 3 s after that both are gone.
		Engine.Run(0.75f);
		Assert.NotNull(GameObject.Find("number_5"));
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("DropBall"));
		Engine.Run(3f);
		Assert.Null(GameObject.Find("number_5"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("DropBall"));

		float fill = GameObject.Find("powerBarFill").GetComponent<Image>().fillAmount;
		Game.Do("key RightArrow");
		// RightArrow raises the power bar's fill.
		Assert.True(GameObject.Find("powerBarFill").GetComponent<Image>().fillAmount > fill);

		GameObject dragon = Object.Instantiate(SceneBuilder.prefabs["endlessDragon"], new Vector3(2.5f, 0, 0), Quaternion.identity);
		Engine.Run(1f);
		// A dragon spawned at x = 2.5 moves left: after 1 s its x is under 2.6, leaving a 0.1
		// margin, and its x velocity is negative.
		Assert.True(dragon.transform.position.x < 2.6f);
		Assert.True(dragon.GetComponent<Rigidbody2D>().velocity.x < 0);
	}
}
