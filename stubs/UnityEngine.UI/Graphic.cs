// Stand-in for UnityEngine.UI.Graphic: a UI element with a colour and a rect transform.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
}
