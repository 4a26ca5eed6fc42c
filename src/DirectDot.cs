/*
 * An aiming dot that takes the current bullet's colour each time it is enabled and restarts its
 * animator. StartAnimation restarts the animator after a delay instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirectDot : MonoBehaviour {

	public Animator ani;

	public bool isHitingOnBall;

	BallSpriteDefine.BallSpriteType _type;
	public BallSpriteDefine.BallSpriteType type{
		get{return _type;}
		set{
			_type = value;
			Init();
		}
	}

	SpriteRenderer render;

	void Init(){
		// The type setter can run before Awake, for example on an inactive instance, so the
		// renderer is fetched on demand.
		if (render == null){
			render = GetComponent<SpriteRenderer>();
		}
		render.sprite = BallSpriteDefine.ballSpriteDic[type];
	}

	void OnEnable(){
		if (GameplayControl.instance.currentBulletBall != null){
			type = GameplayControl.instance.currentBulletBall.type;
		}
		ani.enabled = true;
	}

	void Awake(){
		ani = GetComponent<Animator>();
		render = GetComponent<SpriteRenderer>();
	}

	public void StartAnimation(float time){
		StartCoroutine(StartAnimationCoroutine(time));
	}

	IEnumerator StartAnimationCoroutine(float time){
		// Uses scaled time, so the delay stretches or halts with Time.timeScale.
		yield return new WaitForSeconds(time);
		ani.enabled = true;
	}
}
