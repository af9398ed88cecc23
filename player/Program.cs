/*
 * Reads a command script one line at a time, from a file or standard input, and drives the engine
 * with it after booting into the menu scene. Most commands end by stepping one or more frames, and
 * each step prints a "scene:" line only when the scene name has changed. Object names given to
 * tap, down and move become screen points through a camera whose culling mask covers the object's
 * layer. The show command prints a snapshot read by reflection from the scene's scripts, then
 * empties the recorded sounds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

// The short host: does what the Unity player does (screen, data folder, frames, touches, keys) and prints
// the screen as text. It reaches the game only through the engine stand-in.
public static class Program
{
	/// <summary>
	/// Wait turns seconds into frames with this value, so wait 0.5 runs 30 steps.
	/// </summary>
	const float Frame = 1f / 60f;
	/// <summary>
	/// Reset in Boot so that the first scene name is compared afresh and printed.
	/// </summary>
	static string lastScene;

	public static int Main(string[] args)
	{
		if (args.Length == 0) {
			Console.Error.WriteLine("usage: player SCRIPT|- [--data DIR]");
			return 2;
		}
		string data = Path.Combine(Environment.CurrentDirectory, "data");
		// A --data with no value after it leaves the default folder in place.
		int at = Array.IndexOf(args, "--data");
		if (at >= 0 && at + 1 < args.Length) {
			data = args[at + 1];
		}
		// A script argument of "-" reads commands from standard input.
		TextReader script = args[0] == "-" ? Console.In : new StreamReader(args[0]);
		Boot(data);
		string line;
		// Stops at the end of the script or once the game asks to quit. A line that throws prints
		// its error, and the next line still runs.
		while ((line = script.ReadLine()) != null && !Engine.quitRequested) {
			try {
				Run(line);
			}
			catch (Exception e) {
				Console.WriteLine("error: " + line + ": " + e.Message);
			}
		}
		if (Engine.quitRequested) {
			Console.WriteLine("quit");
		}
		return 0;
	}

	public static void Boot(string data)
	{
		// Created if absent, before the engine starts with it as its data folder.
		Directory.CreateDirectory(data);
		lastScene = null;
		Engine.Start(1024, 768, data);
		Engine.LoadScene("MenuScene");
		ReportScene();
	}

	public static void Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines are skipped, and so is any line whose first word starts with #.
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return;
		}
		switch (words[0]) {
		case "wait":
			// Seconds are rounded to whole frames, so wait 0.1 gives 6 steps. The loop stops early
			// if the game quits.
			int frames = Mathf.RoundToInt(Parse(words[1]) / Frame);
			for (int i = 0; i < frames && !Engine.quitRequested; i++) {
				Step();
			}
			break;
		case "tap":
			// Down and up on finger 0 each get their own frame, so the game sees the touch held
			// for exactly one frame.
			Vector2 tap = Target(words, 1, out _);
			Engine.TouchDown(0, tap);
			Step();
			Engine.TouchUp(0);
			Step();
			break;
		case "down":
		case "move":
			int next;
			Vector2 pos = Target(words, 1, out next);
			// The optional finger number comes after the target. Target reports through next
			// whether the target took two words (X Y) or one (a name). The finger defaults to 0.
			int finger = next < words.Length ? int.Parse(words[next]) : 0;
			if (words[0] == "down") {
				Engine.TouchDown(finger, pos);
			}
			else {
				Engine.TouchMove(finger, pos);
			}
			Step();
			break;
		case "up":
			Engine.TouchUp(words.Length > 1 ? int.Parse(words[1]) : 0);
			Step();
			break;
		case "key":
			// The key name must match a KeyCode member exactly, with case. Otherwise Enum.Parse
			// throws, and Main prints that as an error.
			Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
			Step();
			break;
		case "pause":
		case "resume":
			Engine.Pause(words[0] == "pause");
			Step();
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			break;
		}
	}

	static void Step()
	{
		Engine.Step();
		ReportScene();
	}

	static void ReportScene()
	{
		// Prints only on a change, so frames within one scene stay silent.
		if (Engine.sceneName != lastScene) {
			lastScene = Engine.sceneName;
			Console.WriteLine("scene: " + lastScene);
		}
	}

	static float Parse(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// "X Y" in pixels, or the name of an active scene object (a copy's "(Clone)" may be left out): the centre of its
	// collider seen through the camera that renders its layer.
	static Vector2 Target(string[] words, int from, out int next)
	{
		float x;
		// A first word that parses as a number means X Y pixels; any other word is taken as an
		// object name.
		if (float.TryParse(words[from], NumberStyles.Float, CultureInfo.InvariantCulture, out x)) {
			next = from + 2;
			return new Vector2(x, Parse(words[from + 1]));
		}
		next = from + 1;
		string name = words[from];
		// The first match in SceneObjects order wins. It must be active in the hierarchy and have
		// a collider.
		GameObject go = Engine.SceneObjects().FirstOrDefault(o => (o.name == name || o.name == name + "(Clone)") && o.activeInHierarchy && o.collider != null);
		if (go == null) {
			throw new ArgumentException("no active object with a collider named " + name);
		}
		// The z of the screen point is dropped.
		Vector3 screen = CameraFor(go.layer).WorldToScreenPoint(go.collider.bounds.center);
		return new Vector2(screen.x, screen.y);
	}

	static Camera CameraFor(int layer)
	{
		Camera main = Camera.main;
		// The main camera is used if it renders the layer. Otherwise the enabled camera with the
		// highest depth that renders it is used, falling back to the main camera.
		if (main != null && (main.cullingMask & (1 << layer)) != 0) {
			return main;
		}
		return Camera.allCameras.Where(c => c.enabled && (c.cullingMask & (1 << layer)) != 0)
			.OrderByDescending(c => c.depth).FirstOrDefault() ?? main;
	}

	/// <summary>
	/// Looks up a field first, then a property, public or not, on the instance's runtime type. A
	/// null target or an unknown name gives null.
	/// </summary>
	static object Member(object target, string name)
	{
		if (target == null) {
			return null;
		}
		const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		Type type = target.GetType();
		FieldInfo field = type.GetField(name, flags);
		if (field != null) {
			return field.GetValue(target);
		}
		PropertyInfo property = type.GetProperty(name, flags);
		return property != null ? property.GetValue(target) : null;
	}

	/// <summary>
	/// Returns the first component with this type name, in SceneObjects order, or null if none
	/// exists.
	/// </summary>
	static Component Script(string typeName)
	{
		foreach (GameObject go in Engine.SceneObjects()) {
			Component c = go.GetComponent(typeName);
			if (c != null) {
				return c;
			}
		}
		return null;
	}

	static string Format(Vector3 v)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
	}

	static void Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "== {0} t={1:0.##}", Engine.sceneName, Time.time));
		// A missing script or member gives null here, so the selected line is simply left out.
		Component character = Member(Script("ToolController"), "activeCharacter") as Component;
		if (character != null) {
			GameObject model = Member(character, "characterModel") as GameObject;
			Transform facing = model != null ? model.transform : character.transform;
			sb.AppendLine("selected: " + character.name + " at " + Format(character.transform.position) + " facing " + Format(facing.forward));
		}
		Camera main = Camera.main;
		// Every enabled camera other than the main one counts as a UI camera. An object is listed
		// when its collider is enabled and one of these cameras renders its layer.
		List<Camera> uiCameras = Camera.allCameras.Where(c => c != main && c.enabled).ToList();
		IEnumerable<string> ui = Engine.SceneObjects()
			.Where(o => o.activeInHierarchy && o.collider != null && o.collider.enabled && uiCameras.Any(c => (c.cullingMask & (1 << o.layer)) != 0))
			.Select(o => o.name);
		sb.AppendLine("ui: " + string.Join(", ", ui));
		object chunks = Member(Script("World"), "chunks");
		Array blocks = Member(chunks, "blocks") as Array;
		if (blocks != null) {
			List<string> cells = new List<string>();
			for (int x = 0; x < blocks.GetLength(0); x++) {
				for (int y = 0; y < blocks.GetLength(1); y++) {
					for (int z = 0; z < blocks.GetLength(2); z++) {
						object block = blocks.GetValue(x, y, z);
						if (block != null) {
							// Indices are shifted by 29 to match Character.inPlayArea's -29 to 30
							// range, so index 0 prints as -29.
							cells.Add((x - 29) + "," + y + "," + (z - 29) + "=" + Member(block, "type"));
						}
					}
				}
			}
			sb.AppendLine("blocks: " + string.Join(" ", cells));
			Array ground = (Array)Member(chunks, "ground");
			cells.Clear();
			for (int x = 0; x < ground.GetLength(0); x++) {
				for (int z = 0; z < ground.GetLength(1); z++) {
					// Only nonzero ground cells are listed. Convert.ToInt32 accepts whatever
					// numeric element type the array holds.
					if (Convert.ToInt32(ground.GetValue(x, z)) != 0) {
						cells.Add((x - 29) + "," + (z - 29) + "=" + ground.GetValue(x, z));
					}
				}
			}
			sb.AppendLine("ground: " + string.Join(" ", cells));
		}
		if (main != null) {
			sb.AppendLine("camera: " + Format(main.transform.position));
		}
		sb.AppendLine("sounds: " + string.Join(", ", AudioSource.played));
		// Emptied after being read, so the next show lists only sounds played since this one.
		AudioSource.played.Clear();
		Console.Write(sb.ToString());
	}
}
