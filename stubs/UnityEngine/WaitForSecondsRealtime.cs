// Stand-in for UnityEngine.WaitForSecondsRealtime: a coroutine waits this long in unscaled time.
namespace UnityEngine
{
	public class WaitForSecondsRealtime
	{
		internal float seconds;

		public WaitForSecondsRealtime(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
