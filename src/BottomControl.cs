/*
 * Drives the bottom bar's settings menu, audio toggles and scene exits. Opening the settings bar
 * freezes the game with Time.timeScale 0 and closing it sets it back to 1, so isShowSetting must
 * stay in step with that pair. On the home scene, a left click far from the settings button closes
 * the bar through the same toggle. Scene changes go through LoadSceneCoroutine, which fades out on
 * real time and unfreezes time before loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class BottomControl : MonoBehaviour {

	public GameObject settingBar;
	public bool isShowSetting;
	public Animator settingBarAni;
	int settingBarSpeed;

	public GameObject settingBarPanel;

	public Button bSound;
	public Button bMusic;
	public Button bSetting;
		
	void Awake () {
	
	}
	void Start(){
		InitAudioStatus();
	}

	/// <summary>
	/// Sets each audio button's sprite to the current state reported by SoundManager.
	/// </summary>
	public void InitAudioStatus(){
		bSound.image.sprite = SoundManager.instance.GetSoundStatus();
		bMusic.image.sprite = SoundManager.instance.GetMusicStatus();
	}

	void Update(){
		
		// Close the setting bar when clicking outside of it
		if (SceneManager.GetActiveScene().name == "scn_home" && Input.GetMouseButtonDown(0)){
			// Vector2.Distance drops z, so the camera depth that ScreenToWorldPoint returns does
			// not count. Only clicks more than 1.2 world units from the button close an open bar.
			Vector3 tPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			float tDistance = Vector2.Distance(bSetting.transform.position, tPos);
			if (tDistance > 1.2f && isShowSetting){
				bSettingClick();
			}
		}
	}

	/// <summary>
	/// Works as a toggle. Closing clears the animator flag and hides the panel, but leaves
	/// settingBar itself active.
	/// </summary>
	public void bSettingClick(){
		if (isShowSetting == false){
			settingBarPanel.SetActive(true);
			Time.timeScale = 0;

			isShowSetting = true;
			settingBar.SetActive(true);
			settingBarAni.SetBool("isOpen", true);
		} else {
			Time.timeScale = 1;

			isShowSetting = false;
			settingBarAni.SetBool("isOpen", false);
			settingBarPanel.SetActive(false);
		}
	}


	public void Next(){
		StartCoroutine(LoadSceneCoroutine("scn_selectLevel"));
	}

	/// <summary>
	/// Story mode returns to level select; any other mode returns to the home scene.
	/// </summary>
	public void GotoMenu(){
		if (GameManager.gameMode == GameManager.GameModeType.STORY){
			StartCoroutine(LoadSceneCoroutine("scn_selectLevel"));
		} else {
			StartCoroutine(LoadSceneCoroutine("scn_home"));
		}
	}

	public void ChangeSoundStatus(){
		EventSystem.current.currentSelectedGameObject.GetComponent<Image>().sprite = SoundManager.instance.ChangeSoundStatus();
	}

	public void ChangeMusicStatus(){
		EventSystem.current.currentSelectedGameObject.GetComponent<Image>().sprite = SoundManager.instance.ChangeMusicStatus();
	}

	public void QuitGame(){
		Application.Quit();
	}

	/// <summary>
	/// The wait uses real time because the caller may have frozen time. timeScale goes back to 1
	/// before loading so the next scene does not start frozen.
	/// </summary>
	IEnumerator LoadSceneCoroutine(string sceneName){
		Fading.instance.alpha = 0;
		yield return new WaitForSecondsRealtime(Fading.instance.BeginFade(1));
		Time.timeScale = 1;
		SceneManager.LoadScene(sceneName);
	}
}
