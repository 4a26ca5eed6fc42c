// Stand-in for UnityEngine.BoxCollider2D: an upright box.
namespace UnityEngine
{
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		/// <summary>
		/// Ignores rotation; Unity's BoxCollider2D turns with its transform.
		/// </summary>
		Vector2 half {
			get {
				Vector3 s = transform.lossyScale;
				return new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
			}
		}

		internal override bool Overlaps(Collider2D other)
		{
			Vector3 c = center;
			Vector2 h = half;
			if (other is CircleCollider2D) {
				Vector3 o = other.center;
				float nx = Mathf.Clamp(o.x, c.x - h.x, c.x + h.x);
				float ny = Mathf.Clamp(o.y, c.y - h.y, c.y + h.y);
				return Vector2.Distance(new Vector2(nx, ny), o) < ((CircleCollider2D)other).worldRadius;
			}
			BoxCollider2D box = (BoxCollider2D)other;
			Vector3 oc = box.center;
			Vector2 oh = box.half;
			return Mathf.Abs(c.x - oc.x) < h.x + oh.x && Mathf.Abs(c.y - oc.y) < h.y + oh.y;
		}

		internal override bool Contains(Vector3 point)
		{
			Vector3 c = center;
			Vector2 h = half;
			return Mathf.Abs(point.x - c.x) <= h.x && Mathf.Abs(point.y - c.y) <= h.y;
		}
	}
}
