/*
 * Rate prompt with translated labels. Rate opens the store page for the platform, records the app
 * identifier in listPakagesInstalled, sets isClickOnRateButton and logs an analytics event. NotNow
 * hides the prompt and logs a different event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RatePopup : MonoBehaviour {
	public Text tRate;
	public Text tRateDescription;
	public Text tYes;
	public Text tNo;
	public void OnEnable(){
		tRate.text = LanguageManager.GetText("rate");
		tRateDescription.text = LanguageManager.GetText("rate_description");
		tYes.text = LanguageManager.GetText("btn_yes");
		tNo.text = LanguageManager.GetText("btn_no");
	}
	public void Rate(){
		// On Android the store link is built from Application.identifier. iPhone and Windows
		// players get one fixed link, and other platforms open nothing.
		if (Application.platform == RuntimePlatform.Android){
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsPlayer){
			Application.OpenURL("https://itunes.apple.com/us/app/your-app/idYOUR_APP_ID?ls=1&mt=8");
		}

		// The popup hides only when the identifier is added for the first time; if it is already
		// listed, the popup stays open.
		if (!GameManager.dataSave.listPakagesInstalled.Contains(Application.identifier)){
			GameManager.dataSave.listPakagesInstalled.Add(Application.identifier);
			
			gameObject.SetActive(false);
		}

		LevelControl.instance.isClickOnRateButton = true;
		SUGame.Get<SUAnalytics>().LogEvent("Rate", "RateGame", 1L);
	}
	public void NotNow(){
		gameObject.SetActive(false);
		SUGame.Get<SUAnalytics>().LogEvent("Rate", "NotRate", 1L);
	}
}
