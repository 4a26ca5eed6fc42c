// Part of the engine stand-in: Instantiate's copy of a hierarchy. Like Unity it copies the
// serialized fields (public or [SerializeField]) of each component, and a reference to an
// object inside the copied hierarchy points at its copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyObjects(source, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs) {
				CopyFields(pair.Key, pair.Value, map);
			}
			return copy;
		}

		static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : null);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelf = source.activeSelf;
			copy.transform.parentInternal = parent;
			if (parent != null) {
				parent.children.Add(copy.transform);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components) {
				if (component is Transform) {
					pairs.Add(new KeyValuePair<Component, Component>(component, copy.transform));
					continue;
				}
				Component c = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.Attach(c);
				if (component is Behaviour) {
					((Behaviour)c).enabledInternal = ((Behaviour)component).enabledInternal;
				}
				map[component] = c;
				pairs.Add(new KeyValuePair<Component, Component>(component, c));
			}
			foreach (Transform child in source.transform.children) {
				CopyObjects(child.gameObject, copy.transform, map, pairs);
			}
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType) {
				bool engine = t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("Spine"));
				if (t == typeof(Transform) || t == typeof(RectTransform)) {
					engine = false;
				}
				foreach (FieldInfo f in t.GetFields(Fields)) {
					if (f.IsInitOnly || f.IsLiteral || !Serializable(f.FieldType)) {
						continue;
					}
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) {
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) {
				return true;
			}
			if (t.IsArray) {
				return Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				return Serializable(t.GetGenericArguments()[0]);
			}
			// Any struct passes, and so do jagged arrays and lists of lists; Unity needs
			// [Serializable] on a custom struct and serializes no nested containers.
			return t.IsValueType || (t.IsDefined(typeof(SerializableAttribute), false) && !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) {
				return value;
			}
			object mapped;
			if (value is Object) {
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			if (t.IsArray) {
				Array source = (Array)value;
				Array array = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) {
					array.SetValue(CopyValue(source.GetValue(i), map), i);
				}
				return array;
			}
			if (value is IList) {
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) {
					list.Add(CopyValue(item, map));
				}
				return list;
			}
			object copy = t.IsValueType ? value : Activator.CreateInstance(t, true);
			// All fields of a serializable class are copied, private ones included; Unity copies
			// only its public and [SerializeField] fields.
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				f.SetValue(copy, CopyValue(f.GetValue(value), map));
			}
			return copy;
		}
	}
}
