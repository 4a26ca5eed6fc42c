/*
 * Pause popup. Enabling it fills in translated labels, shows the audio button states and freezes
 * time; Close unfreezes time and hides the popup. Escape leaves to level select. Every scene
 * change fades out on real time and sets time back to 1 before loading, so the next scene does not
 * start frozen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PausePopup : MonoBehaviour {

	public Text tTittle;
	public Text tMap;
	public Text tResume;
	public Text tReplay;
	public Button bSound;
	public Button bMusic;
	void OnEnable () {
		tTittle.text = LanguageManager.GetText("pause");
		InitAudioStatus();
		Time.timeScale = 0;
		tMap.text = LanguageManager.GetText("btn_map");
		tResume.text = LanguageManager.GetText("btn_resume");
		tReplay.text = LanguageManager.GetText("btn_replay");
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)){
			GotoMenu();
		}
	}

	public void Close(){
		Time.timeScale = 1;
		gameObject.SetActive(false);
	}

	public void Replay(){
		StartCoroutine(LoadSceneCoroutine("scn_play"));
	}

	public void Next(){
		StartCoroutine(LoadSceneCoroutine("scn_selectLevel"));
	}

	public void GotoMenu(){
		StartCoroutine(LoadSceneCoroutine("scn_selectLevel"));
	}

	public void ChangeSoundStatus(){
		// The clicked button is the selected object, so its own Image gets the sprite returned by
		// the toggle.
		EventSystem.current.currentSelectedGameObject.GetComponent<Image>().sprite = SoundManager.instance.ChangeSoundStatus();
	}

	public void ChangeMusicStatus(){
		EventSystem.current.currentSelectedGameObject.GetComponent<Image>().sprite = SoundManager.instance.ChangeMusicStatus();
	}


	IEnumerator LoadSceneCoroutine(string sceneName){
		Fading.instance.alpha = 0;
		// Waits on real time, since time is frozen while this popup is open.
		yield return new WaitForSecondsRealtime(Fading.instance.BeginFade(1));
		Time.timeScale = 1;
		SceneManager.LoadScene(sceneName);
	}

	public void InitAudioStatus(){
		bSound.image.sprite = SoundManager.instance.GetSoundStatus();
		bMusic.image.sprite = SoundManager.instance.GetMusicStatus();
	}
}
