// The host's part of the scenes: builds scn_play and scn_home as the engine would load them, with
// their objects, the game's components and inspector values, prefabs, tags, button handlers, and
// blank placeholder sprites for the art. Game rules are not here.
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of scn_play and scn_home in code when SceneManager asks, wiring the game's
/// components to each other, to generated sprites and to buttons. Build clears the popups and
/// prefabs tables, marks the engine as loading, and calls Engine.EndLoad even for an unknown name
/// or a throw. Both scenes start from Common; BuildPlay then fills the sprite defines, builds the
/// prefabs under Engine.prefabMode, lays out the field and level panel, and calls BuildPopups.
/// Effect and Popup register what they make by name, and later wiring reads prefabs back from that
/// table, so each prefab must be built before it is looked up.
/// </summary>
public static class SceneBuilder
{
	/// <summary>The popups of the scene built last, by the name the start shows.</summary>
	public static Dictionary<string, GameObject> popups = new Dictionary<string, GameObject>();

	/// <summary>The prefabs of the scene built last, by name.</summary>
	public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Kept across builds, unlike the two tables above, so a name gives the same Sprite in every
	/// scene.
	/// </summary>
	static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	/// <summary>Builds the named scene; false for a scene that has no code in this project.</summary>
	public static bool Build(string sceneName)
	{
		// Clearing first makes the tables describe only the scene being built; Status reads popups
		// to list what is open.
		popups.Clear();
		prefabs.Clear();
		// The finally runs EndLoad on the false path and when a build throws, so loading is not
		// left set.
		Engine.loading = true;
		try {
			if (sceneName == "scn_play") {
				BuildPlay();
			} else if (sceneName == "scn_home") {
				BuildHome();
			} else {
				return false;
			}
		} finally {
			Engine.EndLoad();
		}
		return true;
	}

	/// <summary>
	/// Makes one blank Sprite per name on first request and returns that same Sprite afterwards.
	/// </summary>
	static Sprite Art(string name)
	{
		Sprite sprite;
		if (!sprites.TryGetValue(name, out sprite)) {
			sprite = new Sprite(name);
			sprites[name] = sprite;
		}
		return sprite;
	}

	/// <summary>
	/// x and y are local to the parent, because SetParent keeps local values and the position is
	/// set afterwards; z is always 0. A null parent leaves the object at the root.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x, float y, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null) {
			go.transform.SetParent(parent, false);
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// Puts SpriteRenderer first in the component list and gives it the art of the same name. The
	/// object is stored in prefabs under that name, replacing any earlier entry.
	/// </summary>
	static GameObject Effect(string name, params Type[] components)
	{
		List<Type> types = new List<Type>(components);
		types.Insert(0, typeof(SpriteRenderer));
		GameObject go = Obj(name, null, 0, 0, types.ToArray());
		go.GetComponent<SpriteRenderer>().sprite = Art(name);
		prefabs[name] = go;
		return go;
	}

	/// <summary>An effect that an animation event removes after its clip.</summary>
	static GameObject ShortEffect(string name, float length)
	{
		// The Animator's event calls Clear length seconds in: 0.5 for ballClearEffect and 1 for
		// puzzlePieceTarget.
		GameObject go = Effect(name, typeof(Animator), typeof(ClearBallEffect));
		go.GetComponent<Animator>().eventFunction = "Clear";
		go.GetComponent<Animator>().eventTime = length;
		return go;
	}

	static Text Label(string name, Transform parent)
	{
		return Obj(name, parent, 0, 0, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
	}

	static Image Picture(string name, Transform parent, float x = 0, float y = 0)
	{
		Image image = Obj(name, parent, x, y, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
		image.sprite = Art(name);
		return image;
	}

	static Button Press(string name, Transform parent, UnityAction action, float x = 0, float y = 0)
	{
		// A null action leaves onClick empty, for buttons whose listener is added later or not at
		// all here.
		GameObject go = Obj(name, parent, x, y, typeof(RectTransform), typeof(Image), typeof(Button));
		go.GetComponent<Image>().sprite = Art(name);
		Button button = go.GetComponent<Button>();
		if (action != null) {
			button.onClick.AddListener(action);
		}
		return button;
	}

	/// <summary>
	/// Popups start inactive and are keyed by name, so a later popup with the same name replaces
	/// the entry.
	/// </summary>
	static GameObject Popup(string name, Transform parent, params Type[] components)
	{
		List<Type> types = new List<Type>(components);
		types.Insert(0, typeof(RectTransform));
		GameObject go = Obj(name, parent, 0, 0, types.ToArray());
		go.SetActive(false);
		popups[name] = go;
		return go;
	}

	static GameObject Common()
	{
		// The MainCamera tag is what Camera.main finds, which Program.Point uses to convert
		// positions. The EventSystem is what PressButton selects through.
		Obj("Main Camera", null, 0, 0, typeof(Camera)).tag = "MainCamera";
		Obj("EventSystem", null, 0, 0, typeof(EventSystem));
		GameObject sound = Obj("SoundManager", null, 0, 0, typeof(SoundManager));
		SoundManager soundManager = sound.GetComponent<SoundManager>();
		// Puts two AudioSources on one object: the first for sounds, the second for looping music.
		soundManager.soundSource = sound.AddComponent<AudioSource>();
		soundManager.musicSource = sound.AddComponent<AudioSource>();
		soundManager.musicSource.loop = true;
		soundManager.musicSource.clip = new AudioClip("music");
		List<SoundManager.AudioClipPair> clips = new List<SoundManager.AudioClipPair>();
		// Makes one clip per AudioClipType value, named after it, so every type has an entry.
		foreach (SoundManager.AudioClipType type in Enum.GetValues(typeof(SoundManager.AudioClipType))) {
			clips.Add(new SoundManager.AudioClipPair { type = type, clip = new AudioClip(type.ToString()) });
		}
		soundManager.audioClipList = clips.ToArray();
		soundManager.soundOn = Art("sound_on");
		soundManager.soundOff = Art("sound_off");
		soundManager.musicOn = Art("music_on");
		soundManager.musicOff = Art("music_off");
		GameObject canvas = Obj("Canvas", null, 0, 0, typeof(RectTransform));
		// The canvas holds the Fading overlay and is returned as the parent for the scene's UI.
		Fading fading = Obj("Fading", canvas.transform, 0, 0, typeof(RectTransform), typeof(Image), typeof(Fading)).GetComponent<Fading>();
		fading.fadeImage = fading.GetComponent<Image>();
		return canvas;
	}

	static void BuildHome()
	{
		Transform canvas = Common().transform;
		BottomControl bottom = Obj("BottomControl", canvas, 0, -4.5f, typeof(RectTransform), typeof(BottomControl)).GetComponent<BottomControl>();
		// The settings panel is a popup, so Status lists it when shown. The bar starts hidden,
		// with the sound and music buttons inside it.
		bottom.settingBarPanel = Popup("settingBarPanel", canvas);
		bottom.settingBar = Obj("settingBar", bottom.transform, 0, 1.5f, typeof(RectTransform), typeof(Animator));
		bottom.settingBar.SetActive(false);
		bottom.settingBarAni = bottom.settingBar.GetComponent<Animator>();
		bottom.bSetting = Press("bSetting", bottom.transform, bottom.bSettingClick);
		bottom.bSound = Press("bSound", bottom.settingBar.transform, bottom.ChangeSoundStatus, 0, 1);
		bottom.bMusic = Press("bMusic", bottom.settingBar.transform, bottom.ChangeMusicStatus, 0, 2);
		Press("bNext", bottom.transform, bottom.Next, 1.5f, 0);
		Press("bMenu", bottom.transform, bottom.GotoMenu, -1.5f, 0);
		Press("bQuit", bottom.transform, bottom.QuitGame, 2.5f, 0);
	}

	static void BuildPlay()
	{
		Transform canvas = Common().transform;

		// Every BallSpriteType value gets the art of its own name; ItemsDefine below is filled the
		// same way.
		BallSpriteDefine ballSprites = Obj("BallSpriteDefine", null, 0, 0, typeof(BallSpriteDefine)).GetComponent<BallSpriteDefine>();
		List<BallSpriteDefine.BallSprite> ballSpriteList = new List<BallSpriteDefine.BallSprite>();
		foreach (BallSpriteDefine.BallSpriteType type in Enum.GetValues(typeof(BallSpriteDefine.BallSpriteType))) {
			ballSpriteList.Add(new BallSpriteDefine.BallSprite { type = type, sprite = Art(type.ToString()) });
		}
		ballSprites.ballSpriteList = ballSpriteList.ToArray();

		ItemsDefine items = Obj("ItemsDefine", null, 0, 0, typeof(ItemsDefine)).GetComponent<ItemsDefine>();
		List<ItemsDefine.ItemSprite> itemSprites = new List<ItemsDefine.ItemSprite>();
		foreach (ItemsDefine.ItemType type in Enum.GetValues(typeof(ItemsDefine.ItemType))) {
			itemSprites.Add(new ItemsDefine.ItemSprite { type = type, sprite = Art(type.ToString()) });
		}
		items.itemSpriteList = itemSprites.ToArray();

		// prefabMode is on only while prefabs are built, and the finally resets it even if one
		// throws.
		Engine.prefabMode = true;
		try {
			BuildPrefabs();
		} finally {
			Engine.prefabMode = false;
		}

		// The field: walls at the sides, the board with its top, the cannon and the queue.
		GameplayControl gameplay = Obj("GameplayControl", null, 0, 0, typeof(GameplayControl)).GetComponent<GameplayControl>();
		// The walls are 1×20 boxes tagged Wall at x = ±3.4852, so their inner edges sit at ±2.9852
		// and the field between them is about 5.97 units wide.
		GameObject left = Obj("WallLeft", null, -3.4852f, 0, typeof(BoxCollider2D));
		GameObject right = Obj("WallRight", null, 3.4852f, 0, typeof(BoxCollider2D));
		foreach (GameObject wall in new[] { left, right }) {
			wall.tag = "Wall";
			wall.GetComponent<BoxCollider2D>().size = new Vector2(1, 20);
		}
		// The board's height comes from GameplayControl's own boardTopY. BoardTop is a 6×0.8 box
		// tagged Board, 0.5 above the board's origin.
		gameplay.Board = Obj("Board", null, 0, gameplay.boardTopY);
		GameObject top = Obj("BoardTop", gameplay.Board.transform, 0, 0.5f, typeof(BoxCollider2D));
		top.tag = "Board";
		top.GetComponent<BoxCollider2D>().size = new Vector2(6, 0.8f);
		// These keys must match names given in BuildPrefabs, or the lookup throws.
		gameplay.ballPrefap = prefabs["ball"];
		gameplay.bulletBallPrefap = prefabs["bulletBall"];
		gameplay.bulletBallChangeEffectPrefap = prefabs["bulletBallChangeEffect"];
		gameplay.directDotPrefap = prefabs["directDot"];
		gameplay.bulletBall = Obj("Cannon", null, 0, -3.8f).transform;
		gameplay.charSekeletonAnimation = Obj("Character", null, 1.6f, -4f, typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>();
		// A radius of 0.35 around (-1.1, -4.2), the same spot as the next-ball display made below;
		// the swap command taps there.
		gameplay.changeBallButton = Obj("ChangeBall", null, -1.1f, -4.2f, typeof(CircleCollider2D), typeof(ChangeBall));
		gameplay.changeBallButton.GetComponent<CircleCollider2D>().radius = 0.35f;

		// The level's panel: shots, score bar and stars, the target counter, the power-up slots.
		LevelControl level = Obj("LevelControl", null, 0, 0, typeof(LevelControl)).GetComponent<LevelControl>();
		level.tNumBall = Label("tNumBall", canvas);
		level.tScore = Label("tScore", canvas);
		level.tTargetValue = Label("tTargetValue", canvas);
		level.targetImage = Picture("targetImage", canvas, -2.2f, 4.8f);
		level.scoreBar = Picture("scoreBar", canvas, 0, 4.8f);
		// Places three stars at x 0, 0.5 and 1 on the top row at y 4.8.
		level.scoreStar = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			level.scoreStar[i] = Picture("scoreStar" + (i + 1), canvas, 0.5f * i, 4.8f).gameObject;
		}
		level.listMissionSprites = new List<Sprite> { Art("mission_babies"), Art("mission_create"), Art("mission_dragon"), Art("mission_time") };
		level.getStarEffectPrefap = prefabs["getStarEffect"];
		level.dropBallPrefap = prefabs["dropBall"];
		// LevelControl and GameplayControl share this one object.
		level.bChangeBall = gameplay.changeBallButton;
		level.warning = Picture("warning", canvas).gameObject;
		level.ingamePowerUpList = new List<IngamePowerUp>();
		// Makes five slots named slot1 to slot5 at x -2 to 2 on y -4.8, which the slot command
		// presses by name. Each button carries an IngamePowerUp whose icon is the button's image
		// and whose Use runs on click.
		for (int i = 0; i < 5; i++) {
			Button slot = Press("slot" + (i + 1), canvas, null, -2f + i, -4.8f);
			IngamePowerUp powerUp = slot.gameObject.AddComponent<IngamePowerUp>();
			powerUp.icon = slot.image;
			powerUp.tQuantity = Label("tQuantity", slot.transform);
			slot.onClick.AddListener(powerUp.Use);
			level.ingamePowerUpList.Add(powerUp);
		}
		Press("bPause", canvas, level.Pause, 2.5f, 4.8f);
		Press("bUndo", canvas, gameplay.Undo, 2.5f, -4.8f);

		BuildPopups(canvas, level, gameplay);

		// Made with Obj rather than Popup, so it starts active. It is still added to popups as
		// tutorial, so Status lists it while it is shown.
		TutorialManager tutorial = Obj("TutorialManager", canvas, 0, 0, typeof(RectTransform), typeof(TutorialManager)).GetComponent<TutorialManager>();
		tutorial.tStep = Label("tStep", tutorial.transform);
		popups["tutorial"] = tutorial.gameObject;

		// Made after LevelControl, whose Start lays the board: the queue picks colours on the board.
		gameplay.nextBulletBall = Obj("NextBulletBall", null, -1.1f, -4.2f, typeof(SpriteRenderer), typeof(NextBulletBall));
		gameplay.nextBulletBallscr = gameplay.nextBulletBall.GetComponent<NextBulletBall>();
		// The next-of-next display sits further left and lower, at (-1.7, -4.4).
		gameplay.nextOfNextBulletBallScr = Obj("NextOfNextBulletBall", null, -1.7f, -4.4f, typeof(SpriteRenderer), typeof(NextBulletBall)).GetComponent<NextBulletBall>();

		PowerBar powerBar = Obj("PowerBar", canvas, -2.6f, 0, typeof(RectTransform), typeof(PowerBar)).GetComponent<PowerBar>();
		powerBar.powerBar = Picture("powerBarFill", powerBar.transform);
		// powerBarBall was registered by Effect during BuildPrefabs.
		powerBar.ballPrefaps = prefabs["powerBarBall"];
	}

	static void BuildPopups(Transform canvas, LevelControl level, GameplayControl gameplay)
	{
		// The pause popup's buttons call PausePopup methods, and LevelControl reaches the popup
		// through pausePopup.
		PausePopup pause = Popup("pause", canvas, typeof(PausePopup)).GetComponent<PausePopup>();
		pause.tTittle = Label("tTittle", pause.transform);
		pause.tMap = Label("tMap", pause.transform);
		pause.tResume = Label("tResume", pause.transform);
		pause.tReplay = Label("tReplay", pause.transform);
		Press("bResume", pause.transform, pause.Close);
		Press("bReplay", pause.transform, pause.Replay);
		Press("bMap", pause.transform, pause.GotoMenu);
		pause.bSound = Press("bSound", pause.transform, pause.ChangeSoundStatus);
		pause.bMusic = Press("bMusic", pause.transform, pause.ChangeMusicStatus);
		level.pausePopup = pause.gameObject;

		// The rate popup is shared: LevelControl holds it and the win/lose banner below gets it
		// too.
		GameObject rate = Popup("rate", canvas, typeof(RatePopup));
		RatePopup ratePopup = rate.GetComponent<RatePopup>();
		ratePopup.tRate = Label("tRate", rate.transform);
		ratePopup.tRateDescription = Label("tRateDescription", rate.transform);
		ratePopup.tYes = Label("tYes", rate.transform);
		ratePopup.tNo = Label("tNo", rate.transform);
		Press("bRate", rate.transform, ratePopup.Rate);
		Press("bNotNow", rate.transform, ratePopup.NotNow);
		level.popupRate = rate;

		OutOfBallControl outOfBall = Popup("outOfBalls", canvas, typeof(OutOfBallControl)).GetComponent<OutOfBallControl>();
		outOfBall.loseIcon = Picture("loseIcon", outOfBall.transform);
		outOfBall.tCountDownValue = Label("tCountDownValue", outOfBall.transform);
		outOfBall.tBabiesRemain = Label("tBabiesRemain", outOfBall.transform);
		outOfBall.tBuy8ExtraBubbles = Label("tBuy8ExtraBubbles", outOfBall.transform);
		outOfBall.listLoseIcon = new List<OutOfBallControl.LoseIconStruct>();
		// Makes one lose icon per LoseType value, each with the art of its name.
		foreach (LevelControl.LoseType type in Enum.GetValues(typeof(LevelControl.LoseType))) {
			outOfBall.listLoseIcon.Add(new OutOfBallControl.LoseIconStruct { loseType = type, sprite = Art(type.ToString()) });
		}
		// The out-of-balls title and gem label are wired to LevelControl rather than
		// OutOfBallControl, and the buy and no-thanks buttons also call LevelControl.
		level.outOffBallTitle = Label("tTitle", outOfBall.transform);
		level.outOffBallCoinValue = Label("tGemValue", outOfBall.transform);
		Press("bBuyBalls", outOfBall.transform, level.BuyMoreBall);
		Press("bNoThanks", outOfBall.transform, level.CloseOutOffBall);
		level.outOffBall = outOfBall.gameObject;

		WinLoseNotification notification = Popup("banner", canvas, typeof(Image), typeof(Animator), typeof(WinLoseNotification)).GetComponent<WinLoseNotification>();
		notification.tWinLose = Label("tWinLose", notification.transform);
		notification.spr = new[] { Art("banner_win"), Art("banner_lose") };
		notification.popupRate = rate;
		level.winLoseNotification = notification;

		WinLosePopup result = Popup("result", canvas, typeof(Animator), typeof(WinLosePopup)).GetComponent<WinLosePopup>();
		result.panelAnimator = result.GetComponent<Animator>();
		result.tTittle = Label("tTittle", result.transform);
		result.tScore = Label("tScore", result.transform);
		result.tBest = Label("tBest", result.transform);
		result.tCoin = Label("tCoin", result.transform);
		result.tBPlayText = Label("tBPlayText", result.transform);
		result.tInfo = Label("tInfo", result.transform);
		result.tPrize = Label("tPrize", result.transform);
		result.tX2 = Label("tX2", result.transform);
		// tX2, the light effect and the three stars all start hidden.
		result.tX2.gameObject.SetActive(false);
		result.tNext = Label("tNext", result.transform);
		result.tScoreText = Label("tScoreText", result.transform);
		result.tCoinAward = Label("tCoinAward", result.transform);
		result.tGemAward = Label("tGemAward", result.transform);
		result.tPuzzlePieceAward = Label("tPuzzlePieceAward", result.transform);
		result.tAllPuzzlePiece = Label("tAllPuzzlePiece", result.transform);
		result.lightEffect = Obj("lightEffect", result.transform, 0, 1, typeof(RectTransform), typeof(RotateSelf));
		result.lightEffect.SetActive(false);
		result.starInstanceEffectPrefap = prefabs["starInstanceEffect"];
		result.puzzlePieceRewardIcon = Picture("puzzlePieceRewardIcon", result.transform).gameObject;
		result.allPuzzlePieceIcon = Picture("allPuzzlePieceIcon", result.transform).gameObject;
		result.puzzlePieceBar = Picture("puzzlePieceBar", result.transform);
		result.stars = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// Places the stars at x -1, 0 and 1, y 2, relative to the popup.
			result.stars[i] = Picture("star" + (i + 1), result.transform, i - 1, 2).gameObject;
			result.stars[i].SetActive(false);
		}
		// The bResult prefix keeps these names distinct from the pause popup's bReplay and bMap
		// when a button is looked up by name.
		result.bClose = Press("bResultClose", result.transform, result.Close);
		result.bMenu = Press("bResultMenu", result.transform, result.GotoMenu).gameObject;
		result.bNext = Press("bResultNext", result.transform, result.GotoNextLevel).gameObject;
		result.bReplay = Press("bResultReplay", result.transform, result.Replay).gameObject;
		level.winLosePopup = result;

		GiftBoxControl gift = Popup("giftBox", canvas, typeof(Animator), typeof(GiftBoxControl)).GetComponent<GiftBoxControl>();
		gift.ani = gift.GetComponent<Animator>();
		gift.tTapToOpen = Label("tTapToOpen", gift.transform);
		// Makes three reward slots at x -1, 0 and 1 in itemGroup, each with an icon and a text
		// kept at the same index in the two lists.
		gift.itemGroup = (RectTransform)Obj("itemGroup", gift.transform, 0, 0, typeof(RectTransform)).transform;
		gift.rewardItemList = new List<Image>();
		gift.rewardItemTextList = new List<Text>();
		for (int i = 0; i < 3; i++) {
			GameObject reward = Obj("reward" + (i + 1), gift.itemGroup, i - 1, 0, typeof(RectTransform));
			gift.rewardItemList.Add(Picture("rewardIcon", reward.transform));
			gift.rewardItemTextList.Add(Label("rewardText", reward.transform));
		}
		Press("bOpenGift", gift.transform, gift.OpenGiftBox);
		// The gift box is reachable only through the result popup's GiftBox.
		result.GiftBox = gift.gameObject;

		level.shopCoin = Popup("coinStore", canvas);
		// Closing the coin store just deactivates it.
		Press("bCloseCoinStore", level.shopCoin.transform, () => level.shopCoin.SetActive(false));

		ShopControl shop = Popup("shop", canvas, typeof(Animator), typeof(ShopControl)).GetComponent<ShopControl>();
		shop.tCoinValue = Label("tCoinValue", shop.transform);
		shop.tElectricNum = Label("tElectricNum", shop.transform);
		shop.tBombNum = Label("tBombNum", shop.transform);
		shop.tColorNum = Label("tColorNum", shop.transform);
		shop.tWatchVideo = Label("tWatchVideo", shop.transform);
		shop.itemElectric = Obj("itemElectric", shop.transform, 0, 0, typeof(Item)).GetComponent<Item>();
		shop.ItemBomb = Obj("itemBomb", shop.transform, 0, 0, typeof(Item)).GetComponent<Item>();
		shop.ItemColor = Obj("itemColor", shop.transform, 0, 0, typeof(Item)).GetComponent<Item>();
		shop.getFreeCoins = Popup("freeCoins", canvas);
		Press("bCloseFreeCoins", shop.getFreeCoins.transform, () => shop.getFreeCoins.SetActive(false));
		Press("bBuyElectric", shop.transform, shop.BuyElectric);
		Press("bBuyBomb", shop.transform, shop.BuyBomb);
		Press("bBuyColor", shop.transform, shop.BuyColor);
		Press("bWatchVideo", shop.transform, shop.ViewVideo);
		Press("bGetFreeCoins", shop.transform, shop.GetMoreFreeCoins);
		Press("bBuyCoin", shop.transform, shop.BuyCoin);
		Press("bCloseShop", shop.transform, shop.Close);
		// bShop sits on the canvas outside the shop, so it can open the shop while the shop is
		// hidden.
		Press("bShop", canvas, () => shop.gameObject.SetActive(true), 1.5f, 4.8f);

		ShopGemControl gemShop = Popup("gemShop", canvas, typeof(ShopGemControl)).GetComponent<ShopGemControl>();
		gemShop.tGemValue = Label("tGemValue", gemShop.transform);
		gemShop.tTitle = Label("tTitle", gemShop.transform);
		gemShop.tFreeGems = Label("tFreeGems", gemShop.transform);
		gemShop.getMoreFreeCoin = Popup("freeGems", canvas);
		Press("bCloseFreeGems", gemShop.getMoreFreeCoin.transform, () => gemShop.getMoreFreeCoin.SetActive(false));
		// Builds three products from parallel arrays by index: gem_10 worth 10, gem_50 worth 50,
		// and no_ads worth 0. Only no_ads is NonConsumable with purchase type NO_ADS. defaultPrice
		// runs 1, 2, 3. Each buy button gets tBuy and tValue labels but no listener.
		string[] ids = { "gem_10", "gem_50", "no_ads" };
		int[] values = { 10, 50, 0 };
		gemShop.productsList = new ShopGemControl.ProductInfo[ids.Length];
		for (int i = 0; i < ids.Length; i++) {
			Button buy = Press("bBuy_" + ids[i], gemShop.transform, null);
			gemShop.productsList[i] = new ShopGemControl.ProductInfo {
				productID = ids[i],
				productType = ids[i] == "no_ads" ? UnityEngine.Purchasing.ProductType.NonConsumable : UnityEngine.Purchasing.ProductType.Consumable,
				purchaseValue = values[i],
				purchaseType = ids[i] == "no_ads" ? ShopGemControl.PurchaseType.NO_ADS : ShopGemControl.PurchaseType.BUY_GEM,
				bBuy = buy,
				bBuyText = Label("tBuy", buy.transform),
				tPurchaseValue = Label("tValue", buy.transform),
				defaultPrice = i + 1,
				OS = RuntimePlatform.Android
			};
		}
		Press("bFreeGems", gemShop.transform, gemShop.GetMoreFreeCoin);
		Press("bCloseGemShop", gemShop.transform, gemShop.Close);
	}

	static void BuildPrefabs()
	{
		// The clear effect is built first because the drop effect and the ball prefab both point
		// at it.
		GameObject clear = ShortEffect("ballClearEffect", 0.5f);
		GameObject numbers = Obj("scoreNumber", null, 0, 0, typeof(NumberSprites));
		NumberSprites numberSprites = numbers.GetComponent<NumberSprites>();
		// Makes four digit renderers, with digit i at x = 2·charDistance·i, so they are evenly
		// spaced from 0 using the component's own charDistance. Ten sprites number_0 to number_9
		// follow, and the ball reuses them.
		numberSprites.numbers = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			numberSprites.numbers[i] = Obj("digit" + i, numbers.transform, numberSprites.charDistance * 2 * i, 0, typeof(SpriteRenderer));
		}
		numberSprites.sprNumber = new Sprite[10];
		for (int i = 0; i < 10; i++) {
			numberSprites.sprNumber[i] = Art("number_" + i);
		}
		// Built with Obj, not Effect, so it is registered by hand; the same holds for firework,
		// starInstanceEffect, ball, bulletBall and endlessDragon.
		prefabs["scoreNumber"] = numbers;

		GameObject drop = Effect("dropBall", typeof(Rigidbody2D), typeof(DropBallEffect));
		drop.tag = "DropBall";
		drop.GetComponent<DropBallEffect>().ballClearEffectprefaps = clear;

		PlusPoisonEffect plusPoison = Effect("plusPoisonEffect", typeof(PlusPoisonEffect)).GetComponent<PlusPoisonEffect>();
		plusPoison.add3 = Art("plus_3");
		plusPoison.sub3 = Art("minus_3");

		// Its Animator calls Destroy 0.3 seconds in. The electricRow effect it holds is registered
		// by Effect, which is why prefabs["electricRow"] can be read for the ball below.
		GameObject electricExplosive = Effect("electricExplosive", typeof(Animator), typeof(ElectricExplosiveEffect));
		electricExplosive.GetComponent<Animator>().eventFunction = "Destroy";
		electricExplosive.GetComponent<Animator>().eventTime = 0.3f;
		electricExplosive.GetComponent<ElectricExplosiveEffect>().electricPrefap = Effect("electricRow");

		GameObject spider = Effect("spider", typeof(Rigidbody2D));
		// Spider, bullet and dragon bodies get gravityScale 0, so gravity does not pull them down.
		spider.GetComponent<Rigidbody2D>().gravityScale = 0;

		FireworkMove firework = Obj("firework", null, 0, 0, typeof(ParticleSystem), typeof(TrailRenderer), typeof(FireworkMove)).GetComponent<FireworkMove>();
		prefabs["firework"] = firework.gameObject;
		GameObject clown = Effect("clown", typeof(CannonEffect), typeof(ClownNewBallEffect));
		Effect("getStarEffect", typeof(GetStarEffect));
		GameObject starEffect = Obj("starInstanceEffect", null, 0, 0, typeof(SimulateParticle));
		Obj("particles", starEffect.transform, 0, 0, typeof(ParticleSystem));
		prefabs["starInstanceEffect"] = starEffect;
		Effect("powerBarBall");

		// The ball's collider has radius 0.22 and it is tagged Ball. Its flag, lock and
		// puzzle-piece children start hidden, and the flag child shows the baby art.
		GameObject ball = Obj("ball", null, 0, 0, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Ball));
		ball.tag = "Ball";
		ball.GetComponent<CircleCollider2D>().radius = 0.22f;
		prefabs["ball"] = ball;
		Ball b = ball.GetComponent<Ball>();
		b.sprite = Obj("sprite", ball.transform, 0, 0, typeof(SpriteRenderer));
		b.flagSprite = Obj("flag", ball.transform, 0, 0, typeof(SpriteRenderer));
		b.flagSprite.GetComponent<SpriteRenderer>().sprite = Art("baby");
		b.flagSprite.SetActive(false);
		b.lockActiveObjs = Obj("lock", ball.transform, 0, 0, typeof(SpriteRenderer));
		b.lockActiveObjs.SetActive(false);
		b.puzzlePieceSpr = Obj("puzzlePiece", ball.transform, 0, 0, typeof(SpriteRenderer));
		b.puzzlePieceSpr.SetActive(false);
		b.giftEffectPrefap = Effect("giftBubbleEffect", typeof(GiftBubbleEffect));
		b.fireworkEffectPrefap = firework.gameObject;
		b.switchLightPrefap = Effect("switchLight");
		b.switchSpr = Art("switch");
		b.lightSpr = Art("light");
		b.snowPrefap = Effect("snow");
		b.snowEmitPrefap = Effect("snowEmit");
		b.doomEffectPrefap = Effect("doomEffect");
		b.twinklingEffectPrefap = Effect("twinkling");
		b.electricAuraPrefap = Effect("electricAura");
		b.cannonSpr = Art("cannon");
		b.cannonEffect1 = Art("cannonEffect1");
		b.cannonEffect2 = Art("cannonEffect2");
		b.cannonEffectPrefap = clown;
		b.mudEffectPrefap = Effect("mudEffect");
		b.poisonSprite = Art("poison");
		b.plusSprite = Art("plus");
		b.chain20Spr = Art("chain20");
		// The ball reuses the score digits' ten sprites instead of having its own set.
		b.numberSprite = numberSprites.sprNumber;
		b.poisonAuraPrefap = Effect("poisonAura");
		b.puzzlePieceTargetEffectPrefap = ShortEffect("puzzlePieceTarget", 1f);
		b.plusPoisonEffectPrefap = plusPoison.gameObject;
		b.chainObj = Effect("chain");
		b.bombPrefap = Effect("bomb");
		b.electricExposivePrefap = electricExplosive;
		b.electricPrefap = prefabs["electricRow"];
		b.iceClearEffectPrefap = Effect("iceClearEffect");
		b.scoreEffectNumberPrefap = numbers;
		b.dragonPrefap = Effect("dragon");
		b.fourStarPrefaps = Effect("fourStar");
		b.ballClearEffect = clear;
		b.ballDropEffectPrefap = drop;
		b.spdrPrefap = spider;
		b.targetFourStarPrefap = Effect("targetBaby", typeof(TargetEffect));
		b.targetDragonPrefap = Effect("targetDragon", typeof(TargetEffect));
		b.targetEggBallPrefap = Effect("targetEgg", typeof(TargetEffect));

		GameObject bullet = Obj("bulletBall", null, 0, 0, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(BulletBall));
		bullet.tag = "Bullet";
		bullet.GetComponent<Rigidbody2D>().gravityScale = 0;
		// The bullet's collider radius of 0.2 is slightly smaller than a board ball's 0.22.
		bullet.GetComponent<CircleCollider2D>().radius = 0.2f;
		prefabs["bulletBall"] = bullet;
		BulletBall shot = bullet.GetComponent<BulletBall>();
		shot.fanBallEffect = Effect("fanBallEffect", typeof(FanBallEffect));
		shot.powerBallEffect = Effect("powerBallEffect");
		// The bomb, electric, ice-clear, gift and doom prefabs are the same objects the ball
		// holds.
		shot.bombPrefap = b.bombPrefap;
		shot.electricPrefaps = b.electricPrefap;
		shot.iceClearEffectPrefap = b.iceClearEffectPrefap;
		shot.giftEffectPrefap = b.giftEffectPrefap;
		shot.rainbowEffectPrefap = Effect("rainbowEffect");
		shot.fireworkPrefap = firework.gameObject;
		shot.doomEffectPrefap = b.doomEffectPrefap;
		shot.firebombEffectPrefap = Effect("firebombEffect");

		// The DirectDot tag is what the console's aim command searches for.
		Effect("directDot", typeof(Animator), typeof(DirectDot)).tag = "DirectDot";
		Effect("bulletBallChangeEffect", typeof(BulletBallChangeEffect));

		GameObject dragon = Obj("endlessDragon", null, 0, 0, typeof(Rigidbody2D), typeof(EndlessDragon));
		dragon.GetComponent<Rigidbody2D>().gravityScale = 0;
		EndlessDragon endless = dragon.GetComponent<EndlessDragon>();
		// The dragon's ball is a child with a 0.22 collider tagged DragonBall; rig is the parent's
		// Rigidbody2D.
		endless.ball = Obj("ball", dragon.transform, 0, 0, typeof(SpriteRenderer), typeof(CircleCollider2D));
		endless.ball.tag = "DragonBall";
		endless.ball.GetComponent<CircleCollider2D>().radius = 0.22f;
		endless.rig = dragon.GetComponent<Rigidbody2D>();
		prefabs["endlessDragon"] = dragon;
	}
}
