using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A firework that flies in a wobbling arc to a ball and clears it on arrival.
/// </summary>
public class FireworkMove : MonoBehaviour {

	ParticleSystem particle;
	TrailRenderer trail;

	void Awake(){
		particle = GetComponent<ParticleSystem>();
		trail = GetComponent<TrailRenderer>();
		trail.sortingOrder = 100;
	}

	/// <summary>
	/// Setting the target starts the flight; there is no getter.
	/// </summary>
	public Ball target{
		set{
			StartCoroutine(MoveToTarget(value));
		}
	}
	IEnumerator MoveToTarget(Ball target){
		float t = 0;

		Vector3 startPos = transform.position;

		float Height = Random.Range(-0.5f, 0.5f);
		float Width = Random.Range(-0.5f, 0.5f);

		// Range is given high-to-low; the step is 2 to 3 fixed steps per frame, independent of
		// frame time.
		float tPlus = Random.Range(Time.fixedDeltaTime * 3, Time.fixedDeltaTime * 2);


		while (t < 1) {


			t += tPlus; // increment the counter by a fixed step.
			Vector3 pos = Vector3.Lerp(startPos, target.transform.position, t); // Straight lerp

			pos.y += Height * Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI); // Clamp Y, then throw a half sine wave upwards onto that position.
			// The cosine shift starts at +Width and ends at -Width, so the path curves sideways
			// and comes back.
			pos.x += Width * Mathf.Cos(Mathf.Clamp01(t) * Mathf.PI); // then add a half cosine wave sideways.

			transform.position = pos; // Finally, apply the calculated position.

			yield return null; // wait for a frame then go back where we left.
		}

		target.ActiveSpecialEffect();
		if (target.isSwitch){
			target.isSwitch = false;
		}
		target.Clear(0, true);
		// Shortens the match-clear timer so the clear is handled almost at once.
		GameplayControl.instance.clearAllMatchedTimer = 0.1f;

		Destroy(gameObject);
	}
}
