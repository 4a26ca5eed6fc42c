/*
 * A bouncing ball that starts moving diagonally up-left or up-right and reverses its horizontal
 * speed on touching a Wall-tagged trigger. It picks a random type at start.
 */
using UnityEngine;

public class EndlessDragon : MonoBehaviour {

	public Rigidbody2D rig2d;

	public GameObject ball;

	[SerializeField]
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

	void Awake(){
		rig2d = GetComponent<Rigidbody2D>();
		// The sprite lives on the child ball object; Init falls back to this object's own renderer
		// only if this lookup left nothing.
		render = ball.GetComponent<SpriteRenderer>();
	}
	void Init(){
		if (render == null){
			render = GetComponent<SpriteRenderer>();
		}
		render.sprite = BallSpriteDefine.ballSpriteDic[type];
	}

	void Start(){
		// r runs 0 to 99, so 51 to 99 (49 in 100) sends it left.
		int r = Random.Range(0, 100);
		if (r > 50){
			rig2d.velocity = new Vector2(-2, 2);
		} else {
			rig2d.velocity = new Vector2(2, 2);
		}
		r = Random.Range(0, 100);
		// A 2 in 100 chance gives types 1 to 4; otherwise types 6 to 27 are drawn. Any roll inside
		// the B_BLACK to B_PINK or B_GRAY to B_LIGHT_BLUE ranges is redrawn from 17 to 19; &&
		// binds before ||, so these are two separate ranges.
		if (r < 2){
			type = (BallSpriteDefine.BallSpriteType)Random.Range(1, 5);
		} else {
			type = (BallSpriteDefine.BallSpriteType)Random.Range(6, 28);
			if (type >= BallSpriteDefine.BallSpriteType.B_BLACK && type <= BallSpriteDefine.BallSpriteType.B_PINK || type >= BallSpriteDefine.BallSpriteType.B_GRAY && type <= BallSpriteDefine.BallSpriteType.B_LIGHT_BLUE){
				type = (BallSpriteDefine.BallSpriteType)Random.Range(17, 20);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.gameObject.tag == "Wall"){
			rig2d.velocity = new Vector3(-rig2d.velocity.x, rig2d.velocity.y, 0);
		}
	}
}
