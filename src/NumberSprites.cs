/*
 * Shows a non-negative integer as up to four digit sprites that float up, pop in size and fade
 * out, then destroy their object. Setting number, including on editor validation, lays out the
 * digits, and Start then animates them from that position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NumberSprites : MonoBehaviour
{

	public GameObject[] numbers;
	public Sprite[] sprNumber;
	private SpriteRenderer spr;
	[SerializeField] private int _number;
	public int number {
		get {
			return _number;
		}
		set {
			_number = value;
			TextInit();
		}
	}
	public Vector3 startPosition;
	public float charDistance = 0.15f;

	private void OnValidate() {
		number = _number;
	}

	void Start()
	{
		StartCoroutine(MoveUp());
	}
	public void TextInit() {
		gameObject.name = "number_" + number;
		// Negative values hide the object and skip the layout.
		if (number < 0) {
			gameObject.SetActive(false);
			return;
		}
		char[] numText = number.ToString().ToCharArray();

		for (int i = 0; i < 4; i++) {

			if (i < numText.Length) {
				if (!numbers[i].activeInHierarchy) {
					numbers[i].SetActive(true);
				}
				// Each digit character indexes sprNumber, so "305" uses entries 3, 0 and 5.
				numbers[i].GetComponent<SpriteRenderer>().sprite = sprNumber[int.Parse(numText[i].ToString())];
			} else {
				numbers[i].SetActive(false);
			}
		}
		// Shifts left by charDistance for each extra digit, so three digits at 0.15 move 0.3.
		transform.position = startPosition + new Vector3(-(numText.Length - 1) * charDistance, 0, 0);
	}

	private SpriteRenderer[] numberRender = new SpriteRenderer[4];
	/// <summary>
	/// Starting colours are kept so each frame's alpha is computed from the original, not
	/// compounded.
	/// </summary>
	private Color[] numberColors = new Color[4];
	IEnumerator MoveUp()
	{
		var startPos = transform.position;
		var endPos = transform.position + new Vector3(0, 1, 0);

		for (int i = 0; i < numbers.Length; i++) {
			numberRender[i] = numbers[i].GetComponent<SpriteRenderer>();
			numberColors[i] = numberRender[i].color;
		}
		for (float t = 0; t < 1f; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(startPos, endPos, t);
			if (t < 0.1f) {
				transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1.4f, 1.4f, 1.4f), t * 10);
			} else if (t >= 0.1f && t < 0.3f) {
				// Shrinks from 1.4 at t = 0.1 to 1 at t = 0.3.
				transform.localScale = Vector3.Lerp(new Vector3(1.4f, 1.4f, 1.4f), Vector3.one, (t - 0.1f) * 5);
			}
			for (int i = 0; i < numbers.Length; i++) {
				// Alpha falls by elapsed time, so an opaque digit nears zero as t reaches 1.
				var alpha = numberColors[i].a - t;
				var color = new Color(numberColors[i].r, numberColors[i].g, numberColors[i].b, alpha);
				numberRender[i].color = color;
			}
			yield return null;
		}
		Destroy(this.gameObject);
	}
}
