/*
 * Destroys its own game object when Clear is called.
 */
using UnityEngine;

public class ClearBallEffect : MonoBehaviour {

	public void Clear(){
		Destroy(gameObject);
	}
}
