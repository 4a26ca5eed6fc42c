// Stand-in for UnityEngine.Collision2D: colliders here are triggers, so no collision is reported.
namespace UnityEngine
{
	public class Collision2D
	{
		public GameObject gameObject;
	}
}
