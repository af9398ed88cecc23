// Stand-in for the Unity engine's GameObject: name, tag, layer, active state, components, Find and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeField = true;
		internal bool isAsset;
		Transform trans;

		/// <summary>
		/// A plain field in this stub, so any string is kept, unlike Unity, whose tag setter fails
		/// for a tag not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept in this stub, unlike Unity, which accepts only layers 0 to 31 and logs
		/// an error for others.
		/// </summary>
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.prefabDepth > 0;
			trans = new Transform();
			Attach(trans);
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return trans; } }

		public bool activeSelf { get { return activeField; } }

		public bool activeInHierarchy { get { return activeField && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeField == value) return;
			bool was = activeInHierarchy;
			activeField = value;
			Engine.ActiveChanged(this, was);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && Engine.Messages(this) && activeInHierarchy) Engine.Awaken(b);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component { return Cast<T>(GetComponents(typeof(T))); }

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (includeInactive || go.activeInHierarchy)
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform ch in go.trans.children)
				Collect(ch.gameObject, type, includeInactive, list);
		}

		static T[] Cast<T>(Component[] cs) where T : Component
		{
			T[] r = new T[cs.Length];
			for (int i = 0; i < cs.Length; i++) r[i] = (T)cs[i];
			return r;
		}

		// Active scene objects only; "a/b" matches b whose parent is a, "/a/b" also needs a at the root.
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.trans;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.name != parts[i]) break;
				}
				if (i < 0 && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag just gives an empty array in this stub, unlike Unity, which throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		public void SendMessage(string methodName) { Engine.Message(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, object value) { Engine.Message(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Message(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Message(this, methodName, value, true, options, 0); }
		public void BroadcastMessage(string methodName) { Engine.Message(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, object parameter) { Engine.Message(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Message(this, methodName, null, false, options, 1); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Engine.Message(this, methodName, parameter, true, options, 1); }
		public void SendMessageUpwards(string methodName) { Engine.Message(this, methodName, null, false, SendMessageOptions.RequireReceiver, 2); }
		public void SendMessageUpwards(string methodName, object value) { Engine.Message(this, methodName, value, true, SendMessageOptions.RequireReceiver, 2); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { Engine.Message(this, methodName, null, false, options, 2); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Engine.Message(this, methodName, value, true, options, 2); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}
}
