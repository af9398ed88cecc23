// Stand-in for the Unity engine's Application, Screen, Debug, SystemInfo, script attributes and message options.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public static class Application
	{
		public static int targetFrameRate = -1;

		public static string persistentDataPath { get; internal set; }

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void Quit() { Engine.quitRequested = true; }
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "stand-in-device"; } }
	}

	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public sealed class ExecuteInEditMode : Attribute {}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) {}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}

	// On a static void method that builds the named scene's objects.
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class SceneAttribute : Attribute
	{
		public string name;
		public SceneAttribute(string name) { this.name = name; }
	}

	// On a static GameObject method that builds the prefab loaded by this Resources path.
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class PrefabAttribute : Attribute
	{
		public string path;
		public PrefabAttribute(string path) { this.path = path; }
	}
}
