// Stand-in for UnityEngine.AudioSource: there is no sound device here, so nothing is heard.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
		{
		}
	}
}
