// Stand-in for UnityEngine.Renderer: what draws an object; nothing is drawn here.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}
}
