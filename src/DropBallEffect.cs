/*
 * A ball knocked loose from the board. It is launched with a small random sideways speed under
 * double gravity. Once it falls below two units above the bullet ball, it scores and clears itself
 * after a short random delay. Falling below y -20 removes it regardless.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropBallEffect : MonoBehaviour {

	public GameObject ballClearEffectprefaps;

	BallSpriteDefine.BallSpriteType _type;
	public BallSpriteDefine.BallSpriteType type{
		get{return _type;}
		set{
			_type = value;
			Init();
		}
	}

	public Rigidbody2D rig;
	SpriteRenderer render;
	bool isClearing;

	void Update(){
		if (transform.position.y < -20){
			Destroy(gameObject);
		}
		// The isClearing flag makes Clear start only once, and only while the ball is moving
		// downward.
		if (transform.position.y < (GameplayControl.instance.bulletBall.position.y + 2)){
			if (rig.velocity.y < 0 && !isClearing){
				isClearing = true;
				StartCoroutine(Clear());
			}
		}
	}

	void Awake(){
		render = GetComponent<SpriteRenderer>();
		rig = GetComponent<Rigidbody2D>();
		rig.gravityScale = 2;
		// Integer Random.Range gives -3 to 2.
		float rx = Random.Range(-3, 3);
		Vector2 newAddForce = new Vector2(rx, 0.8f); 
		rig.velocity = newAddForce;
	}

	void Init(){
		if (render == null){
			render = GetComponent<SpriteRenderer>();
		}
		render.sprite = BallSpriteDefine.ballSpriteDic[type];
	}

	IEnumerator Clear(){

		float time = Random.Range(0.01f, 0.6f);
		yield return new WaitForSeconds(time);
		GameObject scoreEffect = Instantiate(Ball.instance.scoreEffectNumberPrefap, transform.localPosition, Quaternion.identity);
		NumberSprites scoreEffectScr = scoreEffect.GetComponent<NumberSprites>();

		scoreEffectScr.startPosition = transform.position;
		// Each dropped ball is worth a flat 550, added to both score and power.
		int number = 550;
		scoreEffectScr.number = number;
		LevelControl.instance.score += number;
		GameplayControl.instance.power += number;

		GameObject clearEffect = Instantiate(Ball.instance.ballClearEffect, transform.position, Quaternion.identity);
		Destroy(clearEffect, 1);
		Destroy(gameObject);
	}
}
