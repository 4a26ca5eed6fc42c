using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spirals into targetPos for one second of scaled time while shrinking to nothing, then destroys
/// itself.
/// </summary>
public class FanBallEffect : MonoBehaviour {

	BallSpriteDefine.BallSpriteType _type;
	public BallSpriteDefine.BallSpriteType type{
		get{return _type;}
		set{
			_type = value;
			Init();
		}
	}

	public Vector3 targetPos;
	SpriteRenderer render;

	void Awake(){
		render = GetComponent<SpriteRenderer>();
	}
	void Start(){
		StartCoroutine(Rotate());
	}

	void Init(){
		render.sprite = BallSpriteDefine.ballSpriteDic[_type];
	}

	IEnumerator Rotate(){
		float t = 0;
		while (t < 1){
			t += Time.deltaTime;
			// Each frame it turns 20·t degrees around the target and closes a twentieth of the
			// remaining distance, so the spin speeds up as t grows.
			transform.RotateAround(targetPos, -Vector3.forward, 20 * t);
			transform.localScale = Vector3.Lerp(new Vector3(1, 1, 0), Vector3.zero, t);
			transform.position += (targetPos - transform.position) / 20;
			yield return null;
		}
		Destroy(gameObject);
	}
}
