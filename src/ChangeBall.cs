/*
 * Forwards a click on this object's collider to GameplayControl.ChangeBallClick.
 */
using UnityEngine;

public class ChangeBall : MonoBehaviour {


	void OnMouseDown(){
		GameplayControl.instance.ChangeBallClick();
	}

}
