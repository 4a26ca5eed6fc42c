// Stand-in for UnityEngine.SpriteRenderer: holds the sprite and tint an object shows.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
