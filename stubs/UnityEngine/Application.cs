// Stand-in for UnityEngine.Application. platform and persistentDataPath are settings of the host:
// the game runs as an Android player, and its saves go where the host points them.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string identifier = "com.bubbleshooter.babies";
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath = Environment.GetEnvironmentVariable("BUBBLE_SAVE_DIR")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), identifier);

		public static event Action quitting;

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			if (quitting != null) {
				quitting();
			}
		}
	}
}
