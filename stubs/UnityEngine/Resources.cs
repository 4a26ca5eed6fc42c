// Stand-in for UnityEngine.Resources: loads the game's text files from the Resources folder
// shipped beside the program.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) {
				return null;
			}
			TextAsset asset = new TextAsset();
			asset.name = path;
			asset.text = File.ReadAllText(file);
			return (T)(Object)asset;
		}
	}
}
