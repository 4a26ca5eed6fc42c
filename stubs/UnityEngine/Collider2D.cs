// Stand-in for UnityEngine.Collider2D: a shape that Engine.Step tests for contacts.
namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger = true;

		internal Vector3 center { get { return transform.position + (Vector3)offset; } }

		internal abstract bool Overlaps(Collider2D other);

		internal abstract bool Contains(Vector3 point);
	}
}
