// Stand-in for UnityEngine.ParticleSystem: keeps the time it has been played for.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float time;

		public void Simulate(float t, bool withChildren, bool restart)
		{
			time = restart ? t : time + t;
		}
	}
}
