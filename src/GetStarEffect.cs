using System.Collections;
using UnityEngine;

/// <summary>
/// A star won on the score bar: it flies to its place on the bar, shows the star there, and goes.
/// </summary>
public class GetStarEffect : MonoBehaviour {

	public void MoveToTarget(int index) {
		StartCoroutine(MoveToTargetCoroutine(LevelControl.instance.scoreStar[index]));
	}

	IEnumerator MoveToTargetCoroutine(GameObject star) {
		Vector3 startPos = transform.position;
		float t = 0;
		while (t < 1) {
			t += Time.deltaTime * 2;
			transform.position = Vector3.Lerp(startPos, star.transform.position, t);
			yield return null;
		}
		star.SetActive(true);
		Destroy(gameObject);
	}
}
