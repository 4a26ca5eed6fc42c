// Stand-in for UnityEngine.RectTransform: the transform of a UI object, with its anchored position.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}
}
