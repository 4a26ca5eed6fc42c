// Stand-in for UnityEngine.UI.Image: a UI picture, with how much of it is filled.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}
}
