// Stands in for Unity's runtime services (Time, Input, Debug, PlayerPrefs, Application, Screen, SystemInfo,
// LayerMask, Resources) and their enums, which cannot run here. The host (Host.cs) sets what the device
// would report. Written from the calls of the game's scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {

	/// <summary>Frame time; the host's frame step advances it. timeScale scales deltaTime and time only.</summary>
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)Host.time; } }
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get { return (float)Host.realtime; } }
		public static int frameCount { get; internal set; }
	}

	/// <summary>Keys and mouse buttons the host pressed for this frame.</summary>
	public static class Input {
		public static bool GetKeyDown(KeyCode key) { return Host.keysNow.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return Host.mouseNow.Contains(button); }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	//---------------------------------------------------------------------------------------------

	/// <summary>Stored values, kept in the file Host.playerPrefsPath names (one "key TAB value" line each,
	/// tabs, newlines and backslashes escaped); loaded on first use after that path is set.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		static string loadedPath;

		static Dictionary<string, string> Values {
			get {
				if (loadedPath != Host.playerPrefsPath) {
					loadedPath = Host.playerPrefsPath;
					values.Clear();
					if (loadedPath != null && File.Exists(loadedPath))
						foreach (string line in File.ReadAllLines(loadedPath)) {
							int tab = line.IndexOf('\t');
							if (tab >= 0)
								values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") {
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save() {
			if (Host.playerPrefsPath == null)
				return;
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in Values)
				text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			string directory = Path.GetDirectoryName(Path.GetFullPath(Host.playerPrefsPath));
			Directory.CreateDirectory(directory);
			File.WriteAllText(Host.playerPrefsPath, text.ToString());
		}

		internal static void Clear() {
			values.Clear();
			loadedPath = null;
		}

		static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s) {
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				result.Append(c);
			}
			return result.ToString();
		}
	}

	//---------------------------------------------------------------------------------------------

	public static class Application {
		/// <summary>Loads the scene the host registered under that name at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.RequestLoad(name, -1); }
		public static void LoadLevel(int index) { Host.RequestLoad(null, index); }
		public static string loadedLevelName { get { return Host.levelName; } }
		public static int loadedLevel { get { return Host.levelIndex; } }

		/// <summary>Sends OnApplicationQuit to all objects, saves the PlayerPrefs and tells the host to stop.</summary>
		public static void Quit() {
			Host.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			Host.quitRequested = true;
		}

		public static SystemLanguage systemLanguage { get { return Host.systemLanguage; } }
		public static RuntimePlatform platform { get { return Host.platform; } }
		public static int targetFrameRate { get; set; } = -1;
	}

	public struct Resolution {
		public int width, height, refreshRate;
	}

	public static class Screen {
		public static int width { get { return Host.screenWidth; } }
		public static int height { get { return Host.screenHeight; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { Host.SetScreen(width, height); }
	}

	public static class SystemInfo {
		public static string deviceModel { get { return Host.deviceModel; } }
	}

	public struct LayerMask {
		public int value;

		/// <summary>The index of the layer in the project's layer table, or -1.</summary>
		public static int NameToLayer(string layerName) {
			return Host.layers == null ? -1 : Array.IndexOf(Host.layers, layerName);
		}
	}

	//---------------------------------------------------------------------------------------------

	/// <summary>Serves the assets the host registered under their paths.</summary>
	public static class Resources {
		public static Object Load(string path) {
			Object asset;
			return Host.resources.TryGetValue(path, out asset) ? asset : null;
		}
		public static Object Load(string path, Type systemTypeInstance) {
			Object asset = Load(path);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		/// <summary>All assets at or below the path, as an array of their most derived common type.</summary>
		public static Object[] LoadAll(string path) {
			List<Object> found = new List<Object>();
			foreach (KeyValuePair<string, Object> pair in Host.resources)
				if (pair.Key == path || pair.Key.StartsWith(path + "/"))
					found.Add(pair.Value);
			Type common = found.Count > 0 ? found[0].GetType() : typeof(Object);
			foreach (Object asset in found)
				while (!common.IsInstanceOfType(asset))
					common = common.BaseType;
			return Object.ArrayOf(common, found);
		}
	}

	public class TextAsset : Object {
		readonly string content;

		public TextAsset(string name, string text) {
			this.name = name;
			content = text;
		}

		public string text { get { return content; } }
	}

	//---------------------------------------------------------------------------------------------

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}
}
