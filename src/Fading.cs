using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen-wide cover that fades the scene in when it starts and out before another loads; it
/// runs in real time, so it fades while the game is paused.
/// </summary>
public class Fading : MonoBehaviour {

	public static Fading instance;
	public Image fadeImage;
	public float fadeSpeed = 2f;
	public float alpha = 1f;
	int fadeDir = -1;

	void Awake() {
		instance = this;
	}

	void Update() {
		alpha = Mathf.Clamp01(alpha + fadeDir * fadeSpeed * Time.unscaledDeltaTime);
		fadeImage.color = new Color(0, 0, 0, alpha);
	}

	/// <summary>
	/// 1 fades out, -1 fades in; returns how many seconds the fade takes.
	/// </summary>
	public float BeginFade(int direction) {
		fadeDir = direction;
		return 1f / fadeSpeed;
	}
}
