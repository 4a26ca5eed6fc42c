// Stand-in for UnityEngine.GameObject: a named, tagged object holding components, active or not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool isPrefab;
		internal bool activeSelfInternal = true;
		public string tag = "Untagged";
		public int layer;

		public Transform transform { get; private set; }

		public GameObject(string name = "GameObject", params Type[] componentTypes)
		{
			this.name = name;
			bool rect = Array.IndexOf(componentTypes ?? new Type[0], typeof(RectTransform)) >= 0;
			transform = rect ? new RectTransform() : new Transform();
			Attach(transform);
			isPrefab = Engine.prefabMode;
			Engine.Register(this);
			foreach (Type t in componentTypes ?? new Type[0]) {
				if (t != null && t != typeof(RectTransform)) {
					AddComponent(t);
				}
			}
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf {
			get { return activeSelfInternal; }
			internal set { activeSelfInternal = value; }
		}

		public bool activeInHierarchy {
			get { return activeSelfInternal && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfInternal == value) {
				return;
			}
			activeSelfInternal = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) {
				Engine.behaviours.Add((MonoBehaviour)c);
			}
		}

		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			Engine.Refresh(this);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) {
				if (c is T && !c.destroyed) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Inactive objects are searched too; Unity's GetComponentInParent without includeInactive
		/// returns only components on active objects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) {
					return c;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found)
		{
			if (!t.gameObject.activeInHierarchy) {
				return;
			}
			foreach (Component c in t.gameObject.components) {
				if (c is T) {
					found.Add((T)(object)c);
				}
			}
			foreach (Transform child in t.children) {
				Collect(child, found);
			}
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.objects) {
				if (!go.isPrefab && go.tag == tag && go.activeInHierarchy) {
					found.Add(go);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Matches the whole name only; Unity's Find also takes a slash-separated path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects) {
				if (!go.isPrefab && go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			SendMessageWith(methodName, null);
		}

		/// <summary>
		/// A message nobody handles passes silently, where Unity's SendMessage by default logs an
		/// error.
		/// </summary>
		internal void SendMessageWith(string methodName, object argument)
		{
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour && ((MonoBehaviour)c).live) {
					Engine.Call((MonoBehaviour)c, methodName, argument);
				}
			}
		}
	}
}
