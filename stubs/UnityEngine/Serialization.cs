// Engine stand-in: what the engine's serializer gives a component: defaults for its serialized
// fields, and the copy that Instantiate makes of a whole object with its children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Serialization
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

		static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

		/// <summary>Public or [SerializeField] fields of the game's types; every field of the stand-in's own.</summary>
		static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list;
			if (cache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (f.IsPublic || IsEngineType(t) || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			}
			cache[type] = list;
			return list;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		internal static void ApplyDefaults(object target, int depth)
		{
			// Nesting stops after five levels in this stub, unlike Unity, whose serializer goes
			// down to a depth limit of ten.
			if (depth > 4) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (t == typeof(string)) f.SetValue(target, string.Empty);
					else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
					else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
					else if (IsSerializableClass(t))
					{
						object created = Activator.CreateInstance(t, true);
						ApplyDefaults(created, depth + 1);
						f.SetValue(target, created);
					}
				}
				else if (IsSerializableClass(t)) ApplyDefaults(value, depth + 1);
				else if (t.IsArray && IsSerializableClass(t.GetElementType()))
				{
					foreach (object element in (Array)value) if (element != null) ApplyDefaults(element, depth + 1);
				}
			}
		}

		/// <summary>Copies the tree outside the scene (its root is a prefab until the caller says otherwise), with every reference into the original remapped to the copy.</summary>
		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyObject(source, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
				{
					f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map, 0));
				}
				Behaviour from = pair.Key as Behaviour;
				if (from != null) ((Behaviour)pair.Value).enabled = from.enabled;
				ApplyDefaults(pair.Value, 0);
			}
			return copy;
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			if (parent == null) go.prefab = true;
			else go.transform.SetParent(parent, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.active = source.active;
			Transform from = source.transform, to = go.transform;
			// Only local position, scale and Euler angles, plus sizeDelta for a RectTransform,
			// carry over here; Unity's Instantiate copies every serialized transform property,
			// anchors and pivot included.
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			to.localEulerAngles = from.localEulerAngles;
			if (from is RectTransform) ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
			map[source] = go;
			map[from] = to;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				made.gameObject = go;
				go.components.Add(made);
				map[c] = made;
				pairs.Add(new KeyValuePair<Component, Component>(c, made));
			}
			foreach (Transform child in from.children) CopyObject(child.gameObject, to, map, pairs);
			return go;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : value;
			}
			Type t = value.GetType();
			// Past five levels a class, array or list is shared with the original instead of
			// copied, unlike Unity, which copies nested serializable data down to its depth limit
			// of ten.
			if (t.IsValueType || t == typeof(string) || depth > 4) return value;
			if (t.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (IsList(t))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object element in (IList)value) copy.Add(CopyValue(element, map, depth + 1));
				return copy;
			}
			if (IsSerializableClass(t))
			{
				object copy = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}
}
