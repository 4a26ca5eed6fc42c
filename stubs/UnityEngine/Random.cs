// Stand-in for UnityEngine.Random; InitState seeds it, so the start and the tests can replay a game.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		public static float value { get { return (float)random.NextDouble(); } }

		// Whole numbers: the upper end is left out, as in Unity.
		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
