using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a level's tutorial steps one at a time, with the game held still; a tap goes to the next
/// step, and after the last the object hides and the game goes on.
/// </summary>
public class TutorialManager : MonoBehaviour {

	public static TutorialManager instance;
	public Text tStep;
	public int count;
	public int lastCount;

	List<string> _tutorialStepList = new List<string>();

	public List<string> tutorialStepList {
		get {
			return _tutorialStepList;
		}
		set {
			_tutorialStepList = value;
			count = 0;
			if (value.Count > 0) {
				gameObject.SetActive(true);
				Time.timeScale = 0;
				tStep.text = LanguageManager.GetText(value[0]);
			}
		}
	}

	void Awake() {
		instance = this;
		gameObject.SetActive(false);
	}

	void Update() {
		// The step goes on when the tap ends, so the same tap does not also aim a shot.
		if (Input.GetMouseButtonUp(0)) {
			lastCount = count;
			count += 1;
		}
		if (count >= _tutorialStepList.Count) {
			Time.timeScale = 1;
			gameObject.SetActive(false);
			return;
		}
		tStep.text = LanguageManager.GetText(_tutorialStepList[count]);
	}
}
