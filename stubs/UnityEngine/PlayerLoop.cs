// Stand-in for the Unity engine's frame loop and its input, time, settings and prefs; the host calls
// PlayerLoop.Frame and sets Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerLoop {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pending = new List<Object>();
		public static bool quitRequested;

		// One frame: Awake and Start for new behaviours in the order objects were created, then
		// FixedUpdate, Update and OnGUI, then the destroys asked for.
		public static void Frame() {
			Time.time += Time.deltaTime;
			Network.Dispatch();
			MonoBehaviour[] all = Object.FindObjectsOfType<MonoBehaviour>();
			foreach(MonoBehaviour b in all) b.Wake();
			foreach(MonoBehaviour b in all.Where(b => b.enabled && !b.started)) {
				b.started = true;
				b.Call("Start");
			}
			foreach(string message in new[] { "FixedUpdate", "Update", "OnGUI" }) {
				foreach(MonoBehaviour b in all.Where(b => b.enabled && b.started)) b.Call(message);
			}
			Input.EndFrame();
			while(pending.Count > 0) {
				Object o = pending[0];
				pending.RemoveAt(0);
				DestroyNow(o);
			}
		}

		// Destroys every object now, as Unity does on quit.
		public static void Shutdown() {
			foreach(GameObject o in objects.ToArray()) DestroyNow(o);
			pending.Clear();
			Input.EndFrame();
			Input.held.Clear();
			Time.time = 0;
			quitRequested = false;
		}

		static void DestroyNow(Object o) {
			if(!o) return;
			GameObject go = o as GameObject;
			foreach(Component c in go ? go.components.ToArray() : new[] { (Component)o }) {
				MonoBehaviour b = c as MonoBehaviour;
				if(b && b.enabled && b.gameObject.activeInHierarchy) b.Call("OnDisable");
				if(b) b.Call("OnDestroy");
				c.destroyed = true;
				if(!go) c.gameObject.components.Remove(c);
			}
			if(go) {
				go.destroyed = true;
				objects.Remove(go);
			}
		}

		// Sends a message to every active script.
		internal static void Broadcast(string message, params object[] args) {
			foreach(MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) b.Call(message, args);
		}
	}

	public static class Time {
		public static float deltaTime {
			get { return 0.02f; }
		}

		public static float time { get; internal set; }
	}

	public enum KeyCode { None, Home }

	// Buttons, keys and axes are named as in the game's input settings; the host sets them.
	public static class Input {
		internal static readonly Dictionary<string, float> held = new Dictionary<string, float>();
		static readonly HashSet<string> down = new HashSet<string>();

		public static string inputString { get; private set; } = string.Empty;

		public static void Hold(string name, float value) {
			held[name] = value;
		}

		// Down for one frame.
		public static void Press(string name) {
			down.Add(name);
		}

		public static void Type(string text) {
			inputString = text;
		}

		internal static void EndFrame() {
			down.Clear();
			inputString = string.Empty;
		}

		public static float GetAxis(string axisName) {
			float value;
			return held.TryGetValue(axisName, out value) ? value : 0;
		}

		public static bool GetButton(string buttonName) {
			return GetAxis(buttonName) != 0 || down.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName) {
			return down.Contains(buttonName);
		}

		public static bool GetKeyDown(KeyCode key) {
			return down.Contains(key.ToString());
		}
	}

	public static class Application {
		// The host's loop ends.
		public static void Quit() {
			PlayerLoop.quitRequested = true;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Screen {
		public static int width {
			get { return 1280; }
		}

		public static int height {
			get { return 800; }
		}
	}

	public static class QualitySettings {
		static int level;

		public static int GetQualityLevel() {
			return level;
		}

		public static void SetQualityLevel(int index) {
			level = index;
		}
	}

	// Kept as key and value a line in PlayerPrefs.txt where the game runs.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";

		static Dictionary<string, string> Load() {
			if(!File.Exists(file)) return new Dictionary<string, string>();
			return File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]);
		}

		public static bool HasKey(string key) {
			return Load().ContainsKey(key);
		}

		public static string GetString(string key) {
			string value;
			return Load().TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value) {
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
		}
	}
}
