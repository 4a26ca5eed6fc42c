// Stand-in for UnityEngine.CircleCollider2D.
namespace UnityEngine
{
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float worldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			}
		}

		internal override bool Overlaps(Collider2D other)
		{
			if (other is CircleCollider2D) {
				return Vector2.Distance(center, other.center) < worldRadius + ((CircleCollider2D)other).worldRadius;
			}
			return other.Overlaps(this);
		}

		internal override bool Contains(Vector3 point)
		{
			return Vector2.Distance(center, point) <= worldRadius;
		}
	}
}
