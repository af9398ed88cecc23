// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (coroutines), and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

		// Called by the player loop once a frame after LateUpdate (engine components advance their time here).
		protected internal virtual void EngineUpdate() {}

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
		/// <summary>
		/// Any string is compared as it stands in this stub, unlike Unity, which logs an error when
		/// the tag is not defined in the project's tag list.
		/// </summary>
		public bool CompareTag(string tag) { return go.tag == tag; }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }

		public Renderer renderer { get { return go.renderer; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
		public Collider collider { get { return go.collider; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour) Engine.EnabledChanged((MonoBehaviour)this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn;

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			Engine.Msg m = Engine.FindMessage(GetType(), methodName, value, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Begin(Engine.Call(this, m, value) as IEnumerator, methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = this;
			c.method = methodName;
			c.stack.Add(routine);
			Engine.routines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.routines)
				if (c.owner == this && c.method == methodName) c.done = true;
		}

		public void StopAllCoroutines() { Engine.StopRoutines(this); }
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal List<IEnumerator> stack = new List<IEnumerator>();
		internal List<Coroutine> waiters = new List<Coroutine>();
		internal object wait;
		internal int frame, tick;
		internal double resumeAt;
		internal bool done;

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (endOfFrame || wait is WaitForEndOfFrame) return endOfFrame && wait is WaitForEndOfFrame && tick < Engine.tick;
			if (wait is WaitForSeconds) return frame < Engine.frame && Engine.time + 1e-5 >= resumeAt;
			if (wait is WWW) return ((WWW)wait).isDone;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			return frame < Engine.frame;
		}

		// Runs to the next yield; a yielded IEnumerator runs nested in place.
		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack[stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (done) return;
				if (!more)
				{
					stack.RemoveAt(stack.Count - 1);
					if (stack.Count > 0) continue;
					done = true;
					foreach (Coroutine w in waiters.ToArray())
						if (!w.done && w.wait == this && w.owner.gameObject.activeInHierarchy) w.Step();
					return;
				}
				object y = top.Current;
				if (y is IEnumerator) { stack.Add((IEnumerator)y); continue; }
				wait = y;
				frame = Engine.frame;
				tick = Engine.tick;
				if (y is WaitForSeconds) resumeAt = Engine.time + ((WaitForSeconds)y).seconds;
				if (y is Coroutine) ((Coroutine)y).waiters.Add(this);
				return;
			}
		}
	}
}
