using System.Collections;
using UnityEngine;

/// <summary>
/// A gift bubble's item flying to the power-up slot that receives it.
/// </summary>
public class GiftBubbleEffect : MonoBehaviour {

	public ItemsDefine.ItemType itemType;
	public GameObject target;

	void Start() {
		GetComponent<SpriteRenderer>().sprite = ItemsDefine.itemsSpriteDic[itemType];
		StartCoroutine(MoveToTarget());
	}

	IEnumerator MoveToTarget() {
		Vector3 startPos = transform.position;
		float t = 0;
		while (t < 1) {
			t += Time.deltaTime * 1.5f;
			transform.position = Vector3.Lerp(startPos, target.transform.position, t);
			yield return null;
		}
		Destroy(gameObject);
	}
}
