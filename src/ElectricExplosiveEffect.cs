/*
 * Parents itself to the board. Its Destroy method spawns an electric effect at x 0 on its own row,
 * removes that effect after 0.4 seconds and destroys itself.
 */
using UnityEngine;

public class ElectricExplosiveEffect : MonoBehaviour {

	public GameObject electricPrefap;

	void Awake(){
		transform.parent = GameplayControl.instance.Board.transform;
	}

	public void Destroy () {
		Vector3 pos = new Vector3(0, transform.position.y, 0);

		GameObject effect = Instantiate(electricPrefap, pos, Quaternion.identity);
		effect.transform.parent = GameplayControl.instance.Board.transform;
		Destroy(effect, 0.4f);

		Destroy(gameObject);
	}
}
