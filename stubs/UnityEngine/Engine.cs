// The engine stand-in's own part: the frame loop that the host (the start, a test) drives with
// Step. It calls the scripts' messages as Unity does (Awake, OnEnable, Start, Update, OnDisable,
// OnMouseDown, OnTriggerEnter2D), runs coroutines and Invoke, moves 2D bodies, destroys objects
// and loads the scene that SceneManager.LoadScene names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static HashSet<long> contacts = new HashSet<long>();
		static Dictionary<Collider2D, long> ids = new Dictionary<Collider2D, long>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>While set, new objects are prefabs: assets that never run.</summary>
		public static bool prefabMode;

		/// <summary>While set, a scene is being built and its scripts wait for EndLoad.</summary>
		public static bool loading;

		public const float gravity = -9.81f;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		/// <summary>Ends a scene's building: its active scripts get Awake and OnEnable, in the order made.</summary>
		public static void EndLoad()
		{
			loading = false;
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				Refresh(b);
			}
		}

		/// <summary>Destroys every object, as a scene change does.</summary>
		public static void Clear()
		{
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null) {
					DestroyNow(go);
				}
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			contacts.Clear();
			ids.Clear();
		}

		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour) {
					Refresh((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				Refresh(child.gameObject);
			}
		}

		internal static void Refresh(MonoBehaviour b)
		{
			if (loading || b.gameObject.isPrefab || b.destroyed) {
				return;
			}
			if (!b.awoken && b.gameObject.activeInHierarchy) {
				b.awoken = true;
				Call(b, "Awake");
			}
			bool shouldLive = b.enabledInternal && b.gameObject.activeInHierarchy && !b.destroyed;
			if (shouldLive && !b.live) {
				b.live = true;
				Call(b, "OnEnable");
			} else if (!shouldLive && b.live) {
				b.live = false;
				Call(b, "OnDisable");
			}
			if (!b.gameObject.activeInHierarchy) {
				StopCoroutines(b);
			}
		}

		internal static void Call(MonoBehaviour b, string name, object argument = null)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) {
				return;
			}
			try {
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { argument });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		static MethodInfo Method(Type t, string name)
		{
			string key = t.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type type = t; type != null && m == null; type = type.BaseType) {
					foreach (MethodInfo candidate in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (candidate.Name == name && candidate.GetParameters().Length <= 1) {
							m = candidate;
							break;
						}
					}
				}
				methods[key] = m;
			}
			return m;
		}

		/// <summary>Runs one frame of dt seconds (unscaled).</summary>
		public static void Step(float dt = 1f / 60f)
		{
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.unscaledTime += dt;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			if (Input.GetMouseButtonDown(0) && Camera.main != null) {
				MouseDown(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			}
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && !b.started && !b.destroyed) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.live && b.started && !b.destroyed) {
					Call(b, "Update");
				}
			}
			Animations();
			// Physics comes after Update here, once per frame with the frame's dt, while Unity
			// steps it at a fixed interval before Update; this loop calls neither FixedUpdate nor
			// LateUpdate.
			Physics();
			Invokes();
			Coroutines();
			Destroys();
			Input.EndFrame();
			SceneManagement.SceneManager.LoadPending();
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			for (float t = 0; t < seconds; t += dt) {
				Step(dt);
			}
		}

		static void MouseDown(Vector3 point)
		{
			// The first containing collider in object order gets OnMouseDown; depth plays no part,
			// unlike Unity's ray test.
			foreach (Collider2D c in Colliders()) {
				if (c.Contains(point)) {
					c.gameObject.SendMessage("OnMouseDown");
					return;
				}
			}
		}

		static List<Collider2D> Colliders()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in objects) {
				if (!go.isPrefab && !go.destroyPending && go.activeInHierarchy) {
					foreach (Component c in go.components) {
						if (c is Collider2D && ((Collider2D)c).enabled && !c.destroyed) {
							list.Add((Collider2D)c);
						}
					}
				}
			}
			return list;
		}

		static void Animations()
		{
			foreach (GameObject go in objects.ToArray()) {
				Animator a = go.isPrefab ? null : go.GetComponent<Animator>();
				if (a != null && a.enabled && go.activeInHierarchy && a.eventFunction != null && !a.eventSent) {
					a.playedTime += Time.deltaTime;
					if (a.playedTime >= a.eventTime) {
						a.eventSent = true;
						go.SendMessage(a.eventFunction);
					}
				}
			}
		}

		static void Physics()
		{
			float dt = Time.deltaTime;
			if (dt <= 0) {
				return;
			}
			List<Collider2D> all = Colliders();
			foreach (GameObject go in objects.ToArray()) {
				Rigidbody2D body = go.isPrefab ? null : go.GetComponent<Rigidbody2D>();
				if (body == null || !go.activeInHierarchy || go.destroyPending) {
					continue;
				}
				body.velocity = new Vector2(body.velocity.x, body.velocity.y + gravity * body.gravityScale * dt);
				go.transform.localRotation = go.transform.localRotation * Quaternion.Euler(0, 0, body.angularVelocity * dt);
				float distance = body.velocity.magnitude * dt;
				int steps = Math.Max(1, (int)Math.Ceiling(distance / 0.05f));
				List<Collider2D> own = new List<Collider2D>(go.GetComponentsInChildren<Collider2D>());
				for (int i = 0; i < steps && !go.destroyPending && go.activeInHierarchy; i++) {
					go.transform.position += (Vector3)(body.velocity * (dt / steps));
					Contacts(own, all);
				}
			}
		}

		static void Contacts(List<Collider2D> own, List<Collider2D> all)
		{
			foreach (Collider2D a in own) {
				foreach (Collider2D b in all) {
					// isTrigger is not looked at, so any two overlapping colliders report a
					// trigger contact; Unity does that only when at least one is a trigger, and
					// otherwise reports a collision.
					if (own.Contains(b) || !a.enabled || !b.enabled || a.gameObject.destroyPending || b.gameObject.destroyPending || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) {
						continue;
					}
					long key = Math.Min(Id(a), Id(b)) * 1000000 + Math.Max(Id(a), Id(b));
					if (a.Overlaps(b)) {
						// Only the entry is reported: Unity also sends OnTriggerStay2D while the
						// pair overlaps and OnTriggerExit2D when it parts.
						if (contacts.Add(key)) {
							Trigger(a, b);
							Trigger(b, a);
						}
					} else {
						contacts.Remove(key);
					}
				}
			}
		}

		static long Id(Collider2D c)
		{
			long id;
			if (!ids.TryGetValue(c, out id)) {
				id = ids.Count + 1;
				ids[c] = id;
			}
			return id;
		}

		static void Trigger(Collider2D self, Collider2D other)
		{
			self.gameObject.SendMessageWith("OnTriggerEnter2D", other);
			Rigidbody2D body = self.gameObject.GetComponentInParent<Rigidbody2D>();
			if (body != null && body.gameObject != self.gameObject) {
				body.gameObject.SendMessageWith("OnTriggerEnter2D", other);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		static void Invokes()
		{
			foreach (Invocation i in invokes.ToArray()) {
				if (i.owner.destroyed) {
					invokes.Remove(i);
				} else if (Time.time >= i.time && invokes.Contains(i)) {
					if (i.repeat < 0) {
						invokes.Remove(i);
					} else {
						i.time += Math.Max(i.repeat, 0.0001f);
					}
					Call(i.owner, i.method);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines) {
				if (ReferenceEquals(c.owner, owner)) {
					c.done = true;
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Coroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || c.frame >= Time.frameCount) {
					continue;
				}
				if (c.waitFor != null ? c.waitFor.done : (c.realtime ? Time.unscaledTime : Time.time) >= c.resumeTime) {
					Advance(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Advance(Coroutine c)
		{
			while (true) {
				IEnumerator top = c.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (c.done) {
					return;
				}
				if (!moved) {
					c.stack.Pop();
					if (c.stack.Count == 0) {
						c.done = true;
						return;
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) {
					c.stack.Push((IEnumerator)y);
					continue;
				}
				c.frame = Time.frameCount;
				c.waitFor = y as Coroutine;
				c.realtime = y is WaitForSecondsRealtime;
				c.resumeTime = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds
					: y is WaitForSecondsRealtime ? Time.unscaledTime + ((WaitForSecondsRealtime)y).seconds : 0f;
				return;
			}
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
		}

		static void Destroys()
		{
			foreach (KeyValuePair<Object, float> pair in destroyQueue.ToArray()) {
				if (Time.time >= pair.Value) {
					destroyQueue.Remove(pair);
					DestroyNow(pair.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) {
				Component c = (Component)obj;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour) {
					Gone((MonoBehaviour)c);
				}
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				DestroyNow(child.gameObject);
			}
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour) {
					Gone((MonoBehaviour)c);
				}
				c.destroyed = true;
			}
			if (go.transform.parent != null) {
				go.transform.parent.children.Remove(go.transform);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Gone(MonoBehaviour b)
		{
			if (b.live) {
				b.live = false;
				Call(b, "OnDisable");
			}
			// OnDestroy is sent even to a script that never got Awake; Unity sends it only to
			// objects that were once active.
			Call(b, "OnDestroy");
			b.destroyed = true;
			StopCoroutines(b);
			behaviours.Remove(b);
		}
	}
}
