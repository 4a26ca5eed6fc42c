/*
 * Shows a short win or lose banner and then hands over to the full result popup. Setting isWinner
 * logs the level to analytics, sets the banner text and starts MoveOut. MoveOut waits in real
 * time, so it runs while the game is paused. It may show a rating popup and waits for it to close,
 * then shows an interstitial ad unless the player has just rated. Finally it plays the out
 * animation, hides the banner and opens LevelControl's WinLosePopup with the same result.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using TinyJSON;
using UnityEngine.EventSystems;

public class WinLoseNotification : MonoBehaviour {
	private bool _isWinner;
	private Animator ani;
	public GameObject popupRate;
	public Text tWinLose;
	public Sprite[] spr;
	private Image img;

	public bool isWinner {
		get { 
			return _isWinner;
		}
		// The setter has side effects on every assignment, so assigning it twice starts two
		// MoveOut coroutines.
		set { 
			_isWinner = value;
			if (_isWinner) {
				SetWin ();
			} else {
				SetLose ();
			}
		}
	}

	private void Awake() {
		img = GetComponent<Image> ();
		ani = GetComponent<Animator>();
	}

	void SetWin () {
		SUGame.Get<SUAnalytics> ().LogScreen ("Win_Level_" + GameManager.curretnLevel);
		tWinLose.text = LanguageManager.GetText ("you_win");
		StartCoroutine (MoveOut ());
	}

	void SetLose () {
		SUGame.Get<SUAnalytics> ().LogScreen ("Lose_Level_" + GameManager.curretnLevel);
		tWinLose.text = LanguageManager.GetText ("you_lose");
		StartCoroutine (MoveOut ());
	}
	private IEnumerator MoveOut() {
		bool isShowRatePopup = false;
		int minLevelShowRate = SUGame.Get<SUCrossPromotion> ().Config.minLevelShowRate;
		Debug.Log ("minLevelShowRate : " + minLevelShowRate);
		yield return new WaitForSecondsRealtime (1f);
		// With minLevelShowRate 3, a win at level 3 or above with gameplayCount 13 gives (13-3)%5
		// == 0, and the popup is eligible. A gameplayCount of 14 is not eligible.
		if (GameManager.curretnLevel >= minLevelShowRate && (GameManager.gameplayCount - minLevelShowRate) % 5 == 0 && isWinner) {
			if (!GameManager.dataSave.listPakagesInstalled.Contains (Application.identifier)) {
				popupRate.SetActive (true);
				isShowRatePopup = true;
			} else {
				Debug.Log ("Da rate roi , khong hien popup nua");
			}
		} else {
			Debug.Log ("lan choi thu : " + GameManager.gameplayCount);
		}
		// Polls once per frame until the rating popup is closed.
		while (popupRate.activeInHierarchy) {
			yield return null;
		}
		//Display ads even though player don't ratae.
		if (isShowRatePopup && GameManager.dataSave.listPakagesInstalled.Contains (Application.identifier)) {
			//Player has rated.-> Ignored Admob
			yield return null;
		} else {
			// The ad is skipped only when the rating popup was shown and the app identifier is now
			// in the installed-packages list.
			SUGame.Get<SUAdmob> ().ShowIads ();
		}
		ani.SetBool ("isOut", true);
		yield return new WaitForSecondsRealtime (1f);
		gameObject.SetActive (false);
		// The popup object is activated before isWiner is set, so its OnEnable runs before SetWin
		// or SetLose.
		EnableWinLosePopup ();
	}

	void EnableWinLosePopup () {
		LevelControl.instance.winLosePopup.gameObject.SetActive (true);
		LevelControl.instance.winLosePopup.isWiner = isWinner;
	}
}
