// Stand-in for UnityEngine.SceneManagement.SceneManager: at the end of the frame, LoadScene
// destroys the objects of the scene and hands the new scene's name to the host, which builds it.
using System;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static string activeScene = "";
		static string pending;

		/// <summary>The host's builder; it returns false for a scene it has no code for.</summary>
		public static Func<string, bool> sceneBuilder;

		public static Scene GetActiveScene()
		{
			return new Scene { name = activeScene };
		}

		public static void LoadScene(string sceneName)
		{
			pending = sceneName;
		}

		internal static void LoadPending()
		{
			if (pending == null) {
				return;
			}
			string sceneName = pending;
			pending = null;
			Engine.Clear();
			activeScene = sceneName;
			if (sceneBuilder == null || !sceneBuilder(sceneName)) {
				Debug.Log("Scene '" + sceneName + "' is not in this build");
			}
		}
	}
}
