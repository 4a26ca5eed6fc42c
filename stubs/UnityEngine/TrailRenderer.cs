// Stand-in for UnityEngine.TrailRenderer.
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
	}
}
