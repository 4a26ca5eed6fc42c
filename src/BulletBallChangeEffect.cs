/*
 * Animates one ball flying in an arc from startObj to endObj, then hands out colours. Both slots
 * are hidden while this object, showing the colour taken from the start slot, rises on a half-sine
 * 0.5 units high over about 0.2 seconds. Afterwards the start slot may get a fresh colour. The end
 * slot gets the carried colour, rerolled if that colour is gone from the board, and this object
 * then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletBallChangeEffect : MonoBehaviour {

	public GameObject startObj, endObj;

	BallSpriteDefine.BallSpriteType _type;
	/// <summary>
	/// Setting the type also swaps the sprite, so render must already be set by Awake.
	/// </summary>
	public BallSpriteDefine.BallSpriteType type{
		get{return _type;}
		set{
			_type = value;
			Init();
		}
	}

	SpriteRenderer render;

	void Awake(){
		render = GetComponent<SpriteRenderer>();
	}

	void Init(){
		render.sprite = BallSpriteDefine.ballSpriteDic[type];
	}

	/// <summary>
	/// Positions are read before the coroutine hides both slots.
	/// </summary>
	public void Move(){
		Vector3 startPos = startObj.transform.position;
		Vector3 endPos = endObj.transform.position;
		StartCoroutine(Move(startPos, endPos));
	}

	IEnumerator Move(Vector3 startPos, Vector3 endPos){
		startObj.SetActive(false);
		endObj.SetActive(false);

		NextBulletBall startNextBulletBall = startObj.GetComponent<NextBulletBall>();
		if (startNextBulletBall != null){
			type = startNextBulletBall.type;
		} else {
			BulletBall startBulletBall = startObj.GetComponent<BulletBall>();
			if (startBulletBall != null){
				type = startBulletBall.type;
			}
		}


		float tHeight = 0.5f; // Height of the curve
		float t = 0; // A counter from 0.0 to 1.0
		while (t < 1) {
			// When the game has ended, jump straight to the end
			if (GameplayControl.instance.endGame){
				// Adding 1 puts t at 1 or more, so the lines below place the ball at endPos and
				// the loop ends after this frame.
				t += 1;
			} else {
				t += Time.deltaTime * 5; // increment the counter by delta time * speed of the jump.
			}
			Vector3 currentPos = Vector3.Lerp(startPos, endPos, t); // Straight lerp
			currentPos.y += tHeight * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI); // Clamp Y, then throw a half sine wave upwards onto that position.
			transform.position = currentPos; // Finally, apply the calculated position.
			yield return null; // wait for a frame then go back where we left.
		}
		// The start slot comes back only while more than one ball remains and it is not the
		// current bullet. Its new colour is 1 to 8, since integer Random.Range excludes 9, retried
		// up to 30 times to find one still on the board; after that the last roll is kept.
		if (LevelControl.instance.numBall > 1 && startObj != GameplayControl.instance.currentBulletBall.gameObject){
			startObj.SetActive(true);
			NextBulletBall startNextBall = startObj.GetComponent<NextBulletBall>();
			if (startNextBall != null){
				BallSpriteDefine.BallSpriteType newType = (BallSpriteDefine.BallSpriteType)Random.Range(1, 9);
				int count = 0;
				while (!GameplayControl.instance.CheckHaveColorInBoard(newType) && count < 30){
					newType = (BallSpriteDefine.BallSpriteType)Random.Range(1, 9);
					count++;
				}
				startNextBall.type = newType;
			}
		}

		BulletBall endBulletBall = endObj.GetComponent<BulletBall>();
		if (endBulletBall != null){
			int count = 0;
			// Rerolls only if the carried colour has left the board; after 30 tries the last roll
			// stands.
			while (!GameplayControl.instance.CheckHaveColorInBoard(type) && count < 30){
				count++;
				type = (BallSpriteDefine.BallSpriteType)Random.Range(1, 9);
			}
			// While numBall still equals the level's bubbleCount and startBubble is non-empty, the
			// level's startBubble colour replaces the carried one.
			if (LevelControl.instance.numBall == GameManager.dataDic[GameManager.curretnLevel].levelDataJSON.bubbleCount && GameManager.dataDic[GameManager.curretnLevel].levelDataJSON.startBubble != string.Empty){
				type = BallSpriteDefine.instance.ConvertDataCharToType(GameManager.dataDic[GameManager.curretnLevel].levelDataJSON.startBubble);
			}
			endBulletBall.type = type;
		} else {
			NextBulletBall nextBall = endObj.GetComponent<NextBulletBall>();
			int count = 0;
			while (!GameplayControl.instance.CheckHaveColorInBoard(type) && count < 30){
				count++;
				type = (BallSpriteDefine.BallSpriteType)Random.Range(1, 9);
			}
			nextBall.type = type;
		}
		endObj.SetActive(true);
		Destroy(gameObject);
	}
}
