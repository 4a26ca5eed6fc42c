// Stand-in for UnityEngine.UI.Button: a UI button whose onClick the host presses.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();

		public Image image { get { return GetComponent<Image>(); } }
	}
}
