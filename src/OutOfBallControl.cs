/*
 * Popup shown when a level is lost. It shows the icon matching LevelControl.lostType, how many
 * babies are left and a 15-second countdown. It calls LevelControl.CloseOutOffBall when the count
 * runs out or Escape is pressed. The countdown runs on real time and pauses while the gem shop is
 * open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class OutOfBallControl : MonoBehaviour {

	[Serializable]
	public struct LoseIconStruct{
		public LevelControl.LoseType loseType;
		public Sprite sprite;
	}

	public Image loseIcon;

	public Text tCountDownValue;
	int _countDownValue;
	/// <summary>
	/// Setting the value also updates its label.
	/// </summary>
	public int countDownValue{
		get{return _countDownValue;}
		set{
			_countDownValue = value;
			tCountDownValue.text = value.ToString();
		}
	}

	public Text tBabiesRemain;
	public Text tBuy8ExtraBubbles;

	public List<LoseIconStruct> listLoseIcon;

	RectTransform rect;
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)){
			LevelControl.instance.CloseOutOffBall();
		}
	}

	void Awake(){
		rect = loseIcon.rectTransform;
	}

	void OnEnable () {
		loseIcon.gameObject.SetActive(true);
		foreach (LoseIconStruct pair in listLoseIcon){
			if (pair.loseType == LevelControl.instance.lostType){
				loseIcon.sprite = pair.sprite;
				break;
			}
		}
		// Each listed lose type has its own icon position, and LT_NO_MORE_BUBBLE hides the icon.
		// Other types keep whatever position was set last.
		switch (LevelControl.instance.lostType) {
		case LevelControl.LoseType.LT_MUD:
			rect.anchoredPosition = new Vector2(7.6f, 182);
			break;
		case LevelControl.LoseType.LT_SPDR:
			rect.anchoredPosition = new Vector2(2, 200);
			break;
		
		case LevelControl.LoseType.LT_DOOM:
			rect.anchoredPosition = new Vector2(1, 170);
			break;
		
		case LevelControl.LoseType.LT_NO_MORE_BUBBLE:
			loseIcon.gameObject.SetActive(false);
			break;
		}
		StartCoroutine(CountDown(15));
		tBuy8ExtraBubbles.text = LanguageManager.GetText("buy_8_extra_bubbles");
		tBabiesRemain.text = (LevelControl.instance.targetNeed - LevelControl.instance.targetValue).ToString() + " Babies left";
	}
		
	IEnumerator CountDown(int num){
		countDownValue = num;
		// Trace for 15: the label shows 14 at once and steps down once per real second. After
		// showing 0 it waits one more second before closing, so about 15 seconds plus any shop
		// time.
		while (countDownValue > 0){
			countDownValue -= 1;
			while(ShopGemControl.instance.gameObject.activeInHierarchy){
				yield return null;
			}
			yield return new WaitForSecondsRealtime(1);
		}
		LevelControl.instance.CloseOutOffBall();
	}
}
