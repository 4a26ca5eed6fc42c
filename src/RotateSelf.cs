using UnityEngine;

public class RotateSelf : MonoBehaviour
{

	// Update is called once per frame
	void Update()
	{
		// Angle follows the frame count, so spin speed depends on frame rate: one degree per
		// frame.
		transform.localEulerAngles = new Vector3(0, 0, Time.frameCount);
	}
}
