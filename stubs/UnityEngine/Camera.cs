// Stand-in for UnityEngine.Camera: an orthographic camera mapping screen pixels to world points.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int pixelWidth = 720;
		public int pixelHeight = 1280;

		/// <summary>
		/// Unlike Unity, a disabled camera tagged MainCamera can be returned.
		/// </summary>
		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = go.GetComponent<Camera>();
					if (c != null) {
						return c;
					}
				}
				return null;
			}
		}

		float unitsPerPixel { get { return orthographicSize * 2f / pixelHeight; } }

		/// <summary>
		/// Ignores the camera's rotation, unlike Unity.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (screen.x - pixelWidth / 2f) * unitsPerPixel, p.y + (screen.y - pixelHeight / 2f) * unitsPerPixel, p.z + screen.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 p = transform.position;
			return new Vector3((world.x - p.x) / unitsPerPixel + pixelWidth / 2f, (world.y - p.y) / unitsPerPixel + pixelHeight / 2f, world.z - p.z);
		}
	}
}
