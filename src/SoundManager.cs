/*
 * Plays sound effects and music on two separate AudioSources. An effect is found by searching
 * audioClipList for its type and played as a one-shot, so several can overlap. Each toggle flips
 * one source's mute, writes it to PlayerPrefs at once, and returns the matching button sprite.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds and its music. The sound and music switches are kept between starts.
/// </summary>
public class SoundManager : MonoBehaviour {

	public enum AudioClipType {
		AC_BOMB,
		AC_BREAK,
		AC_DRAGON_RESCURE,
		AC_GET_STAR,
		AC_ICE_BREAK,
		AC_LIGHTING_1,
		AC_LOSE,
		AC_POWER_SHOT,
		AC_SAME_SOUND,
		AC_SHOOT_DRAGON,
		AC_STAR_GIVE_1,
		AC_STAR_GIVE_2,
		AC_STAR_GIVE_3,
		AC_TOUCH_BALL,
		AC_WIN
	}

	[System.Serializable]
	public struct AudioClipPair {
		public AudioClipType type;
		public AudioClip clip;
	}

	public static SoundManager instance;
	public AudioClipPair[] audioClipList;
	public AudioSource soundSource;
	public AudioSource musicSource;
	public Sprite soundOn, soundOff, musicOn, musicOff;

	void Awake() {
		instance = this;
		// A missing key reads as 1, so on the first start both sound and music are on; a stored 0
		// means muted.
		soundSource.mute = PlayerPrefs.GetInt("sound", 1) == 0;
		musicSource.mute = PlayerPrefs.GetInt("music", 1) == 0;
	}

	void Start() {
		musicSource.Play();
	}

	public void PlaySound(AudioClipType type) {
		PlaySoundVolume(type, 1f);
	}

	public void PlaySoundVolume(AudioClipType type, float volume) {
		// The first pair with a matching type plays; a type with no pair plays nothing.
		foreach (AudioClipPair pair in audioClipList) {
			if (pair.type == type) {
				soundSource.PlayOneShot(pair.clip, volume);
				return;
			}
		}
	}

	public void StopMusic() {
		musicSource.Stop();
	}

	public Sprite ChangeSoundStatus() {
		soundSource.mute = !soundSource.mute;
		PlayerPrefs.SetInt("sound", soundSource.mute ? 0 : 1);
		PlayerPrefs.Save();
		return GetSoundStatus();
	}

	public Sprite ChangeMusicStatus() {
		musicSource.mute = !musicSource.mute;
		PlayerPrefs.SetInt("music", musicSource.mute ? 0 : 1);
		PlayerPrefs.Save();
		return GetMusicStatus();
	}

	public Sprite GetSoundStatus() {
		return soundSource.mute ? soundOff : soundOn;
	}

	public Sprite GetMusicStatus() {
		return musicSource.mute ? musicOff : musicOn;
	}
}
