// Stand-in for UnityEngine.RigidbodyInterpolation2D.
namespace UnityEngine
{
	public enum RigidbodyInterpolation2D
	{
		None,
		Interpolate,
		Extrapolate
	}
}
