// Stand-in for UnityEngine.Rigidbody2D: a body that Engine.Step moves by its velocity and gravity.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public RigidbodyInterpolation2D interpolation;
	}
}
