/*
 * Shows the end-of-level result screen and applies the rewards. Awake pauses the game, and all
 * waits use real time. The first isWiner assignment runs SetWin or SetLose. SetWin can double the
 * score and award mastery gems, updates the best score, levelMax and stars, adds coins by star
 * count and starts the star and puzzle-piece animations. SetLose awards the coin value at index 0
 * and records the endless-mode best score. The navigation buttons restore the time scale, may show
 * an ad and load a scene chosen by game mode and result.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class WinLosePopup : MonoBehaviour {
	public Animator panelAnimator;
	public static WinLosePopup instance;
	public Text tTittle;
	public Text tScore, tBest, tCoin, tBPlayText;
	public Text tInfo, tPrize, tX2, tNext, tScoreText, tCoinAward, tGemAward, tPuzzlePieceAward, tAllPuzzlePiece;
	public GameObject lightEffect;
	public GameObject starInstanceEffectPrefap;
	public GameObject puzzlePieceRewardIcon;
	public GameObject allPuzzlePieceIcon;
	private int _puzzlePiece;
	/// <summary>
	/// Uses the prize entry at index nextGiftBoxOpen. With puzzlePieceNeed 10 and a value of 4, the
	/// label reads "4/10" and the bar fills to 0.4.
	/// </summary>
	public int puzzlePiece {
		get {
			return _puzzlePiece;
		}
		set {
			_puzzlePiece = value;
			tAllPuzzlePiece.text = value.ToString () + "/" + GameManager.puzzlePiecePrizeList [GameManager.dataSave.nextGiftBoxOpen].puzzlePieceNeed;
			puzzlePieceBar.fillAmount = (float)value / GameManager.puzzlePiecePrizeList [GameManager.dataSave.nextGiftBoxOpen].puzzlePieceNeed;
		}
	}
	public GameObject GiftBox;
	public Image puzzlePieceBar;
	public Button bClose;
	public GameObject bMenu, bNext, bReplay;
	public GameObject[] stars;
	private bool isSetWinLose = false;
	private int score;
	private int bestScore;
	private int coin;
	private Animator ani;
	private bool _isWiner;
	/// <summary>
	/// Only the first assignment applies the result. Later assignments just update the stored flag,
	/// which GotoNextLevel reads.
	/// </summary>
	public bool isWiner {
		get { 
			return _isWiner;
		}
		set { 
			_isWiner = value;
			if (value == true && !isSetWinLose) {
				SetWin ();
				isSetWinLose = true;
			} else if (value == false && !isSetWinLose){
				SetLose ();
				isSetWinLose = true;
			}
		}
	}

	void Awake() {
		instance = this;
		Time.timeScale = 0;
	}

	/// <summary>
	/// Shows the saved piece total before PuzzlePieceIncreaseEffect adds this round's pieces.
	/// </summary>
	void OnEnable() {
		SoundManager.instance.StopMusic ();
		tPuzzlePieceAward.text = GameplayControl.instance.puzzlePieceQuantity.ToString();
		puzzlePiece = GameManager.dataSave.puzzlePiece;
		tScoreText.text = LanguageManager.GetText ("score");
	}

	void SetWin () {
		SUGame.Get<SUAnalytics> ().LogScreen ("Win_Level_" + GameManager.curretnLevel);

		bClose.gameObject.SetActive (false);
		tNext.text = LanguageManager.GetText ("btn_next");
		// The score is doubled before the best-score comparison, so the doubled value can become
		// the new best.
		if (GameplayControl.instance.isUsingSuperScore) {
			Debug.Log ("using SuperScore " + LevelControl.instance.score);
			LevelControl.instance.score *= 2;
			Debug.Log ("using SuperScore " + LevelControl.instance.score);
			tX2.gameObject.SetActive (true);
		}
		// With nextGiftBoxOpen 3, the label reads "Prize 2/5".
		tPrize.text = "Prize " + (GameManager.dataSave.nextGiftBoxOpen - 1).ToString() + "/" + 5;
		tInfo.text = "You saved all babies !";
		StartCoroutine (PuzzlePieceIncreaseEffect ());
		SoundManager.instance.PlaySoundVolume (SoundManager.AudioClipType.AC_WIN, 0.3f);

		tTittle.text = LanguageManager.GetText ("completed");
		lightEffect.SetActive (true);
		// Gems are awarded only when clearing the highest unlocked level. This check must come
		// before levelMax is incremented below, or the two values would no longer match.
		if (GameManager.dataSave.levelMax == GameManager.curretnLevel) {
			int masteryGemAward = GameManager.dataDic [GameManager.curretnLevel].levelDataJSON.levelMasteryGemAwared;
			tGemAward.text = masteryGemAward.ToString();
			GameManager.dataSave.gem += masteryGemAward;
		} else {
			tGemAward.text = "0";
		}

		if (LevelControl.instance.bestScore < LevelControl.instance.score) {
			LevelControl.instance.bestScore = LevelControl.instance.score;

			GameManager.dataSave.stageDatas [GameManager.curretnLevel].bestScore = LevelControl.instance.bestScore;
		}
		if (GameManager.curretnLevel == GameManager.dataSave.levelMax) {
			GameManager.dataSave.levelMax++;
		}
		// Keeps the highest star count earned on this level.
		if (GameManager.dataSave.stageDatas [GameManager.curretnLevel].star < LevelControl.instance.star) {
			GameManager.dataSave.stageDatas [GameManager.curretnLevel].star = LevelControl.instance.star;
		}
		tScore.text = LevelControl.instance.score.ToString ();
		tBest.text = LevelControl.instance.bestScore.ToString ();
		StartCoroutine (StarShowEffect ());
		// Coins are looked up by star count, so 2 stars reads coinsAwarded[2]. A loss reads index
		// 0.
		coin = GameManager.dataDic [GameManager.curretnLevel].levelDataJSON.coinsAwarded [LevelControl.instance.star];
		tCoinAward.text = coin.ToString ();
		GameManager.dataSave.coin += coin;
		// One save stores the gems, best score, levelMax, stars and coins together.
		GameManager.SaveData ();
	}

	private IEnumerator StarShowEffect () {
		yield return new WaitForSecondsRealtime (0.5f);
		// Stars appear one after another, each waiting for its StarEffect to finish. Only the
		// first three play a distinct sound.
		for (int i = 0; i < LevelControl.instance.star; i++) {
			stars [i].SetActive (true);
			if (i == 0) {
				SoundManager.instance.PlaySound (SoundManager.AudioClipType.AC_STAR_GIVE_1);
			} else if (i == 1) {
				SoundManager.instance.PlaySound (SoundManager.AudioClipType.AC_STAR_GIVE_2);
			} else if (i == 2) {
				SoundManager.instance.PlaySound (SoundManager.AudioClipType.AC_STAR_GIVE_3);
			}
			Instantiate (starInstanceEffectPrefap, stars [i].transform.position, Quaternion.identity);
			yield return StartCoroutine(StarEffect(stars[i]));
		}
	}

	/// <summary>
	/// Shrinks the star in two phases: from scale 20 to 1, then from 0.3 to 1. Progress adds
	/// fixedDeltaTime each frame, so it still advances while the time scale is zero. With a
	/// fixedDeltaTime of 0.02, the first phase lasts about 10 frames and the second about 17.
	/// </summary>
	private IEnumerator StarEffect (GameObject star) {
		Vector3 startScale = new Vector3 (20f, 20f, 1f);
		Vector3 endScale = Vector3.one;
		Color startCol = new Color (1f, 1f, 1f, 0f);
		Color endCol = new Color (1f, 1f, 1f, 0.5f);
		float t = 0;
		while (t < 1f) {
			t += Time.fixedDeltaTime * 5f;
			star.transform.localScale = Vector3.Lerp (startScale, endScale, t);
			star.gameObject.GetComponent<Image> ().color = Color.Lerp (startCol, endCol, 1f);
			yield return null;
		}
		t = 0f;
		startScale = new Vector3 (0.3f, 0.3f, 1f);
		endScale = Vector3.one;
		startCol = new Color (1f, 1f, 1f, 0.5f);
		endCol = Color.white;
		while (t < 1f) {
			t += Time.fixedDeltaTime * 3f;
			star.transform.localScale = Vector3.Lerp (startScale, endScale, t);
			star.gameObject.GetComponent<Image> ().color = Color.Lerp (startCol, endCol, 1f);
			yield return null;
		}

	}

	/// <summary>
	/// Adds 5 coins and saves, then counts the label up by one every 0.05 real seconds until it
	/// reaches the saved total.
	/// </summary>
	private IEnumerator CoinIncreaseEffect () {
		GameManager.dataSave.coin += 5;
		GameManager.SaveData ();
		yield return new WaitForSecondsRealtime (1f);
		while (coin < GameManager.dataSave.coin) {
			coin++;
			tCoin.text = coin.ToString();
			yield return new WaitForSecondsRealtime (0.05f);
		}
	}

	private IEnumerator PuzzlePieceIncreaseEffect() {
		// The pieces are added and saved before the animation, so the reward is kept even if the
		// player leaves during the effect.
		GameManager.dataSave.puzzlePiece += GameplayControl.instance.puzzlePieceQuantity;
		GameManager.SaveData ();
		yield return new WaitForSecondsRealtime (1f);
		int _puzzlePieceQuantity = GameplayControl.instance.puzzlePieceQuantity;
		// Spawns one flying piece effect per collected piece, 0.05 seconds apart.
		while (_puzzlePieceQuantity > 0) {
			_puzzlePieceQuantity--;
			GameObject puzzlePieceEffect = Instantiate (Ball.instance.puzzlePieceTargetEffectPrefap, puzzlePieceRewardIcon.transform.position, Quaternion.identity);
			puzzlePieceEffect.transform.localScale = new Vector3 (0.16f, 0.16f, 1f);
			yield return new WaitForSecondsRealtime (0.05f);
		}
		Debug.Log ("nextGiftOpen : " + GameManager.dataSave.nextGiftBoxOpen);
		Debug.Log ("List : " + GameManager.puzzlePiecePrizeList);
		Debug.Log ("puzzlePiece : " + GameManager.dataSave.puzzlePiece + "     PuzzlePieceNeed : " + GameManager.puzzlePiecePrizeList [GameManager.dataSave.nextGiftBoxOpen].puzzlePieceNeed);
		// The gift box appears once the saved total reaches the requirement for the next box.
		if (GameManager.dataSave.puzzlePiece >= GameManager.puzzlePiecePrizeList [GameManager.dataSave.nextGiftBoxOpen].puzzlePieceNeed) {
			GiftBox.SetActive (true);
		}
	}

	void SetLose () {
		SUGame.Get<SUAnalytics> ().LogScreen ("Lose_Level_" + GameManager.curretnLevel);
		bClose.gameObject.SetActive (true);
		tNext.text = LanguageManager.GetText ("btn_replay");
		SoundManager.instance.PlaySound (SoundManager.AudioClipType.AC_LOSE);

		tScore.text = LevelControl.instance.score.ToString ();
		// Shows the stored endless-mode best score. It is replaced below if this run beats it.
		tBest.text = GameManager.dataSave.bestScoreEndlessMode.ToString();

		tInfo.text = "You ran out of bubbles ! ";

		tTittle.text = LanguageManager.GetText ("failed");
		tPrize.text = "Prize " + (GameManager.dataSave.nextGiftBoxOpen - 1).ToString() + "/" + 5;
		int coinAward = GameManager.dataDic [GameManager.curretnLevel].levelDataJSON.coinsAwarded [0];
		tCoinAward.text = coinAward.ToString ();
		GameManager.dataSave.coin += coinAward;
		tGemAward.text = "0";

		Debug.Log (tTittle.text);
		lightEffect.SetActive (false);

		//If endless mode ,set best score.
		if (GameManager.gameMode == GameManager.GameModeType.ENDLESS && LevelControl.instance.score > GameManager.dataSave.bestScoreEndlessMode) {
			// A new best is recorded only in endless mode.
			GameManager.dataSave.bestScoreEndlessMode = LevelControl.instance.score;
			tBest.text = LevelControl.instance.score.ToString();
			GameManager.SaveData ();
		}

		// This save also stores the loss coin award, which the endless branch may not cover.
		GameManager.SaveData ();
	}

	public void GotoMenu () {
		// The time scale is global and survives scene loads, so it must be reset to one before
		// loading.
		Time.timeScale = 1f;
		SceneManager.LoadScene ("scn_home");
	}

	public void Close () {
		// No ad is shown if ads were removed or the rate button was clicked.
		if (!GameManager.dataSave.isRemovedAds && !LevelControl.instance.isClickOnRateButton) {
			SUGame.Get<SUAdmob> ().ShowIads ();
		}
		Time.timeScale = 1f;
		SceneManager.LoadScene ("scn_selectLevel");
	}

	public void GotoNextLevel () {
		if (!GameManager.dataSave.isRemovedAds && !LevelControl.instance.isClickOnRateButton) {
			SUGame.Get<SUAdmob> ().ShowIads ();
		}
		Time.timeScale = 1f;
		// In normal mode a win returns to level selection and a loss replays the level. Other
		// modes return to the home scene.
		if (GameManager.gameMode == GameManager.GameModeType.NORMAL) {
			if (isWiner) {
				SceneManager.LoadScene ("scn_selectLevel");
			} else {
				SceneManager.LoadScene ("scn_play");
			}
		} else {
			SceneManager.LoadScene("scn_home");
		}
	}

	public void Replay () {
		if (!GameManager.dataSave.isRemovedAds && !LevelControl.instance.isClickOnRateButton) {
			SUGame.Get<SUAdmob> ().ShowIads ();
		}
		Time.timeScale = 1f;
		SceneManager.LoadScene ("scn_play");
	}
	private IEnumerator RotateLight() {
		float t = 0;
		while (true) {
			lightEffect.transform.localRotation = Quaternion.Euler (0, 0, t -= 1);
			yield return null;
		}
	}
}
