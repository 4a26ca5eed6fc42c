// Stand-in for UnityEngine.EventSystems.EventSystem: knows the UI object pressed last.
namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		static EventSystem _current;

		/// <summary>
		/// Scanned for on first read; Unity tracks EventSystems as they enable.
		/// </summary>
		public static EventSystem current {
			get {
				if (_current == null) {
					foreach (GameObject go in Engine.objects) {
						EventSystem e = go.isPrefab ? null : go.GetComponent<EventSystem>();
						if (e != null && go.activeInHierarchy) {
							_current = e;
						}
					}
				}
				return _current;
			}
		}

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}
	}
}
