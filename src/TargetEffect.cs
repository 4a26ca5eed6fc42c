using System.Collections;
using UnityEngine;

/// <summary>
/// A freed target (a baby, a dragon or an egg of the given type) flying to the target counter,
/// which counts it when it arrives.
/// </summary>
public class TargetEffect : MonoBehaviour {

	public BallSpriteDefine.BallSpriteType type;

	void Start() {
		StartCoroutine(MoveToTarget());
	}

	IEnumerator MoveToTarget() {
		Vector3 startPos = transform.position;
		float t = 0;
		while (t < 1) {
			t += Time.deltaTime * 1.5f;
			transform.position = Vector3.Lerp(startPos, LevelControl.instance.targetImage.transform.position, t);
			yield return null;
		}
		LevelControl.instance.targetValue += 1;
		Destroy(gameObject);
	}
}
