// Stand-in for the Unity engine's Object: identity, destroyed-equals-null, Instantiate as a deep copy, Destroy at frame end, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj) Engine.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
		}

		/// <summary>
		/// allowDestroyingAssets is ignored here, unlike Unity, which refuses to destroy an asset
		/// when it is false.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		// Copies a GameObject hierarchy (or a component's, or a plain asset such as a texture).
		static Object Clone(Object original, bool pose, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null)
			{
				Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
				copy.id = ++nextId;
				map[original] = copy;
				CopyFields(original, copy, map, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<Component> comps = new List<Component>();
			GameObject root = CopyTree(src, null, map, comps);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = pose ? position : src.transform.position;
			root.transform.localRotation = pose ? rotation : src.transform.rotation;
			root.transform.localScale = src.transform.localScale;
			foreach (Component c in comps)
				CopyFields(c, map[c], map, false);
			Engine.Created(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, GameObject parent, Dictionary<object, object> map, List<Component> comps)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.isStatic = src.isStatic;
			g.activeField = src.activeField;
			map[src] = g;
			map[src.transform] = g.transform;
			Transform t = g.transform;
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			if (parent != null) t.AttachTo(parent.transform);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				if (c is Behaviour) ((Behaviour)n).isEnabled = ((Behaviour)c).isEnabled;
				map[c] = n;
				comps.Add(c);
			}
			foreach (Transform ch in src.transform.children)
				CopyTree(ch.gameObject, g, map, comps);
			return g;
		}

		// Engine types (namespace UnityEngine) copy every field; game scripts only what Unity would serialize.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool every = all || t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (every || Serialized(f))
						f.SetValue(dst, CopyValue(f.GetValue(src), map));
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			// Containers may nest here, so an array of arrays or a List of Lists is copied. Unity
			// does not serialize nested container types, so it does not copy them.
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine") return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// References into the copied hierarchy point at the copies; outside references stay; other data is copied deep.
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object c;
			if (v is Object) return map.TryGetValue(v, out c) ? c : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Type || v is Delegate) return v;
			// A plain object reached from several fields is copied once and stays shared, through
			// map. In Unity, custom classes are serialized inline, so each field gets its own
			// copy.
			if (map.TryGetValue(v, out c)) return c;
			Array a = v as Array;
			if (a != null)
			{
				Array n = (Array)a.Clone();
				map[v] = n;
				if (a.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			IDictionary d = v as IDictionary;
			if (d != null)
			{
				PropertyInfo cp = t.GetProperty("Comparer");
				object cmp = cp != null ? cp.GetValue(v) : null;
				IDictionary n = (IDictionary)(cmp != null ? Activator.CreateInstance(t, cmp) : Activator.CreateInstance(t));
				map[v] = n;
				foreach (DictionaryEntry e in d) n.Add(CopyValue(e.Key, map), CopyValue(e.Value, map));
				return n;
			}
			IList l = v as IList;
			if (l != null && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in l) n.Add(CopyValue(e, map));
				return n;
			}
			c = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = c;
			CopyFields(v, c, map, true);
			return c;
		}
	}
}
