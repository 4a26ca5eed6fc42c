// Stand-in for UnityEngine.AudioClip: a sound asset; the sound itself is not here.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}
}
