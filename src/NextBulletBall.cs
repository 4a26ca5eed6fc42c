/*
 * Holds the colour of the next ball to shoot. At start it rolls colours 1 to 8 until
 * GameplayControl reports that colour is still on the board. Every type change updates the sprite.
 */
using UnityEngine;

public class NextBulletBall : MonoBehaviour {

	BallSpriteDefine.BallSpriteType _type;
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

	void Start(){
		type = (BallSpriteDefine.BallSpriteType)Random.Range(1, 9);
		while (!GameplayControl.instance.CheckHaveColorInBoard(type)){
			type = (BallSpriteDefine.BallSpriteType)Random.Range(1, 9);
		}
	}

	void Init(){
		if (render == null){
			render = GetComponent<SpriteRenderer>();
		}
		render.sprite = BallSpriteDefine.ballSpriteDic[type];
	}
}
