// Stand-in for UnityEngine.TextAsset: a text file shipped with the game.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
	}
}
