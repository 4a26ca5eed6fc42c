// Stand-in for UnityEngine.UI.Text: a label.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text = "";
	}
}
