// Engine stand-in: time, application, screen, input, preferences, log and resources. Time and input
// hold what the host set; preferences are kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Same as deltaTime in this stub, which has no timeScale; in Unity the two differ whenever
		/// Time.timeScale is not 1.
		/// </summary>
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get { return Host.frameCount; } }
		/// <summary>
		/// realtimeSinceStartup moves only by the steps the host passes in, not by wall-clock time
		/// as in Unity.
		/// </summary>
		internal static void Advance(float dt) { deltaTime = dt; time += dt; realtimeSinceStartup += dt; }
		internal static void Reset() { deltaTime = 0f; time = 0f; realtimeSinceStartup = 0f; }
	}

	public static class Application
	{
		public static bool isEditor = true;
		public static int targetFrameRate = -1;
		public static readonly List<string> openedURLs = new List<string>();

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>The device's browser: the address is printed.</summary>
		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}

		public static void LoadLevel(string name) { Host.LoadLevel(name); }

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.quitRequested = true;
		}

		internal static void Reset()
		{
			isEditor = true;
			targetFrameRate = -1;
			openedURLs.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values that any code may overwrite, unlike Unity, where Screen.width and height
		/// are read-only and report the actual display.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum KeyCode { None, Backspace, Tab, Return, Pause, Escape, Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	/// <summary>What the host set: mouse button 0 held or not, keys held, keys pressed for one frame, the device orientation.</summary>
	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();
		static readonly HashSet<string> up = new HashSet<string>();
		public static DeviceOrientation deviceOrientation { get; set; }
		public static Vector3 mousePosition { get; set; }

		static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }
		static string Mouse(int button) { return "mouse " + button; }

		/// <summary>
		/// An unknown key name gives false here, unlike Unity, which throws an ArgumentException.
		/// </summary>
		public static bool GetKey(string name) { return held.Contains(name.ToLowerInvariant()); }
		public static bool GetKey(KeyCode key) { return held.Contains(Name(key)); }
		public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(Name(key)); }
		public static bool GetMouseButton(int button) { return held.Contains(Mouse(button)); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(Mouse(button)); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(Mouse(button)); }

		public static void SetKey(string name, bool isHeld)
		{
			name = name.ToLowerInvariant();
			if (isHeld && held.Add(name)) down.Add(name);
			if (!isHeld && held.Remove(name)) up.Add(name);
		}
		public static void SetMouseButton(int button, bool isHeld) { SetKey(Mouse(button), isHeld); }
		/// <summary>The key goes down for the next frame and is released after it.</summary>
		public static void PressKey(string name) { down.Add(name.ToLowerInvariant()); }

		internal static void EndFrame() { down.Clear(); up.Clear(); }
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); deviceOrientation = DeviceOrientation.Unknown; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
				{
					string[] parts = line.Split('\t');
					if (parts.Length != 3) continue;
					string key = Unescape(parts[1]), text = Unescape(parts[2]);
					if (parts[0] == "i") values[key] = int.Parse(text);
					else if (parts[0] == "f") values[key] = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
					else values[key] = text;
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = pair.Value is float ? ((float)pair.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : pair.Value.ToString();
				lines.Add(type + "\t" + Escape(pair.Key) + "\t" + Escape(text));
			}
			File.WriteAllLines(FilePath, lines, new UTF8Encoding(false));
		}

		/// <summary>Forgets what is in memory; the next read loads the file under the current persistentDataPath.</summary>
		internal static void Reload() { values = null; }
	}

	public static class Debug
	{
		/// <summary>The last lines logged, newest last, for a test to read.</summary>
		public static readonly List<string> lines = new List<string>();

		static void Write(string level, object message)
		{
			string text = level + (message == null ? "Null" : message.ToString());
			lines.Add(text);
			if (lines.Count > 500) lines.RemoveRange(0, 100);
			Console.WriteLine(text);
		}

		public static void Log(object message) { Write(string.Empty, message); }
		/// <summary>
		/// The context is ignored here; in Unity it ties the console entry to that object.
		/// </summary>
		public static void Log(object message, Object context) { Write(string.Empty, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}

	public class TextAsset : Object
	{
		public readonly string text;
		public TextAsset(string text) { this.text = text; }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.txt beside the assembly as a TextAsset.</summary>
		public static T Load<T>(string path) where T : Object
		{
			// Only TextAsset loads, and only from a .txt file; any other type gives null, whereas
			// Unity loads any asset type from a Resources folder.
			if (typeof(T) != typeof(TextAsset)) return null;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file)) return null;
			TextAsset asset = new TextAsset(File.ReadAllText(file, Encoding.UTF8));
			asset.name = Path.GetFileName(path);
			return asset as T;
		}
	}
}
