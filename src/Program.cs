/*
 * Runs the game from the console. Main starts a scene, then feeds each line of standard input to
 * Execute until input ends or quit is read. Run turns a command into an engine step, a change to
 * the simulated Input, or a call on a button or drop-down found by name. Show prints each visible
 * object.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The start: registers the scenes in build order, loads one (Main by default) and plays the
/// console's commands, one a line, as the touch screen and the tilt sensor would.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "Main");
		string line;
		while ((line = Console.ReadLine()) != null && Execute(line)) { }
	}

	public static void Start(string scene)
	{
		Engine.Reset();
		if (UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings == 0)
		{
			Engine.RegisterScene("Main", MainScene.Build);
			Engine.RegisterScene("StoryAndSound", SampleScenes.BuildStoryAndSound);
			Engine.RegisterScene("HcAds", SampleScenes.BuildHcAds);
			Engine.RegisterScene("ScoreBord", SampleScenes.BuildScoreBord);
			Engine.RegisterScene("GameOver", SampleScenes.BuildGameOver);
			Engine.RegisterScene("Wheel", SampleScenes.BuildWheel);
		}
		Engine.LoadScene(scene);
	}

	/// <summary>Runs one console command; false once the input should end.</summary>
	public static bool Execute(string line)
	{
		// Empty entries are dropped, so repeated spaces between words are harmless and a blank
		// line does nothing.
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		// Bad numbers, unknown key names and missing arguments are logged and the next line is
		// read. Other exceptions still end the program.
		try { return Run(words); }
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			Engine.Log("Bad command " + line.Trim() + ": " + e.Message);
			return true;
		}
	}

	static bool Run(string[] words)
	{
		// The invariant culture keeps "0.5" valid whatever the system's decimal separator is.
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words[0])
		{
			case "wait": Engine.Run(Number(1)); break;
			// Only x of the simulated tilt changes; y and z keep their last values.
			case "tilt": Input.acceleration = new Vector3(Number(1), Input.acceleration.y, Input.acceleration.z); break;
			case "fire": Input.PressButton("Fire1"); Engine.Step(); break;
			case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]), true); break;
			case "release": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]), false); break;
			case "click":
				var button = Find<Button>(words[1]);
				if (button == null) Engine.Log("No active button " + words[1]); else Safely(button.onClick.Invoke);
				break;
			case "select":
				var drop = Find<Dropdown>(words[1]);
				// The number is truncated, so an argument of 2.9 selects index 2.
				if (drop == null) Engine.Log("No active drop-down " + words[1]); else Safely(() => drop.value = (int)Number(2));
				break;
			case "pause": Engine.Broadcast("OnApplicationPause", true); break;
			case "resume": Engine.Broadcast("OnApplicationPause", false); break;
			case "show": Show(); break;
			case "quit": return false;
			default: Engine.Log("Unknown command " + words[0]); break;
		}
		return true;
	}

	/// <summary>An exception in a listener is logged and the program goes on, as in Unity.</summary>
	static void Safely(Action action)
	{
		try { action(); } catch (Exception e) { Debug.LogException(e); }
	}

	static string PathOf(Transform t) => t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;

	/// <summary>
	/// A name matches either an object's own name or the tail of its path, so "Panel/Ok" finds an
	/// Ok button under a Panel. The first match found wins.
	/// </summary>
	static T Find<T>(string name) where T : Component =>
		UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name || PathOf(c.transform).EndsWith("/" + name));

	static void Show()
	{
		Engine.Log("show");
		// Objects with any hide flag, such as the hidden ad service and dispatcher objects, are
		// skipped.
		foreach (var go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.hideFlags == HideFlags.None))
		{
			var p = go.transform.position;
			var s = $"  {PathOf(go.transform)} ({p.x:0.00}, {p.y:0.00})";
			foreach (var c in go.GetComponents<Component>())
			{
				if (c is Text text) s += $" text=\"{text.text}\"";
				if (c is TMP_Text tmp) s += $" text=\"{tmp.text}\"";
				if (c is Image img && img.sprite != null) s += $" sprite={img.sprite.name}";
				// A SpriteRenderer's sprite is listed only while the renderer is enabled; an
				// Image's sprite is listed either way.
				if (c is SpriteRenderer sr && sr.enabled && sr.sprite != null) s += $" sprite={sr.sprite.name}";
				if (c is Renderer r) foreach (var f in r.Floats()) s += $" {f.Key}={f.Value:0.000}";
			}
			Engine.Output(s);
		}
	}
}
