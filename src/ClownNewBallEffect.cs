/*
 * Spawns under the board with a random colour still on the board, then flies toward targetBall
 * while growing. On arrival it gives targetBall its colour, activates it, adds it to
 * listEnabledBalls and destroys itself. targetBall has to be assigned before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClownNewBallEffect : MonoBehaviour {

	BallSpriteDefine.BallSpriteType _type;
	public BallSpriteDefine.BallSpriteType type{
		get{return _type;}
		set{
			_type = value;
			Init();
		}
	}

	public Ball targetBall;
	SpriteRenderer render;

	void Awake(){
		transform.parent = GameplayControl.instance.Board.transform;
		render = GetComponent<SpriteRenderer>();

		// Rolls colours 1 to 8; after 30 misses the last roll is kept.
		BallSpriteDefine.BallSpriteType newType = (BallSpriteDefine.BallSpriteType)Random.Range(1, 9);
		int count = 0;
		while (!GameplayControl.instance.CheckHaveColorInBoard(newType) && count < 30){
			newType = (BallSpriteDefine.BallSpriteType)Random.Range(1, 9);
			count++;
		}
		type = newType;
	}

	void Start(){
		StartCoroutine(MoveToTarget());
	}

	void Init(){
		render.sprite = BallSpriteDefine.ballSpriteDic[_type];
	}

	IEnumerator MoveToTarget(){

		Vector3 startPos = transform.position;

		Vector3 startScale = Vector3.zero;
		Vector3 endScale = targetBall.transform.localScale;

		float t = 0; // A counter from 0.0 to 1.0
		while (t < 1) {
			// t climbs 3 per second until it passes 0.9 (about 0.3 s), then 1/3 per second, so the
			// last tenth takes about another 0.3 s. Lerp clamps t, and the end point follows the
			// target's current position.
			if (t <= 0.9f){
				t += Time.deltaTime * 3; // increment the counter by delta time * speed of the jump.
			} else {
				t += Time.deltaTime / 3; 
			}
			transform.position = Vector3.Lerp(startPos, targetBall.transform.position, t); // Straight lerp
			transform.localScale = Vector3.Lerp(startScale, endScale, t); // Straight lerp

			yield return null; // wait for a frame then go back where we left.
		}
		targetBall.type = type;
		targetBall.gameObject.SetActive(true);
		GameplayControl.instance.listEnabledBalls.Add(targetBall);
		Destroy(gameObject);
	}
}
