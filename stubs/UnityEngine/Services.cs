// Stand-in for Unity's engine services: Application, PlayerPrefs (a JSON file), Resources, TextAsset, Debug and Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool isPlaying => true;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// The last URL the game opened (nothing is opened).
		public static string lastOpenedURL;
		public static void OpenURL(string url) => lastOpenedURL = url;
		public static AsyncOperation LoadLevelAsync(string name) => Engine.LoadSceneAsync(name);
		internal static void Reset()
		{
			targetFrameRate = -1;
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			lastOpenedURL = null;
		}
	}

	// Kept in a JSON file, read on first use and written on every change, so a later start sees them.
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static readonly object gate = new object();
		static string _path;
		static Store store;

		public static string path
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("UNITY_PREFS");
				return _path ?? (string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "player.prefs.json") : env);
			}
			set { lock (gate) { _path = value; store = null; } }
		}

		static Store S => store ??= File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) ?? new Store() : new Store();

		static void Put<T>(Func<Store, Dictionary<string, T>> kind, string key, T value)
		{
			lock (gate)
			{
				var s = S;
				s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key);
				kind(s)[key] = value;
				Write();
			}
		}
		static T Get<T>(Func<Store, Dictionary<string, T>> kind, string key, T defaultValue)
		{
			lock (gate) return kind(S).TryGetValue(key, out var v) ? v : defaultValue;
		}
		static void Write()
		{
			var dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			var tmp = path + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(S, options));
			File.Move(tmp, path, true);
		}

		public static bool HasKey(string key) { lock (gate) { var s = S; return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); } }
		public static int GetInt(string key, int defaultValue = 0) => Get(s => s.ints, key, defaultValue);
		public static void SetInt(string key, int value) => Put(s => s.ints, key, value);
		public static float GetFloat(string key, float defaultValue = 0f) => Get(s => s.floats, key, defaultValue);
		public static void SetFloat(string key, float value) => Put(s => s.floats, key, value);
		public static string GetString(string key, string defaultValue = "") => Get(s => s.strings, key, defaultValue);
		public static void SetString(string key, string value) => Put(s => s.strings, key, value);
		public static void DeleteAll() { lock (gate) { store = new Store(); Write(); } }
		public static void Save() { lock (gate) Write(); }
		// Forgets what was read, so the file is read again on next use.
		internal static void Reset() { lock (gate) store = null; }
	}

	public class TextAsset : Object
	{
		readonly string _text;
		public TextAsset(string text) { _text = text; }
		public string text => _text;
	}

	// Loads from <app dir>/Resources/<path>.<ext>; text files come back as TextAssets.
	public static class Resources
	{
		static readonly string[] textKinds = { ".json", ".txt", ".bytes", ".xml", ".csv" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			// Only TextAsset loads here: asking for a type TextAsset can't be assigned to, such as
			// Texture2D or GameObject, gives null in this stub, whereas Unity loads those assets
			// from a Resources folder too.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			lock (loaded)
			{
				if (loaded.TryGetValue(path, out var known) && known) return known;
				var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
				foreach (var ext in textKinds)
					if (File.Exists(file + ext))
						return loaded[path] = new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
				return null;
			}
		}
		/// <summary>
		/// The returned operation is already done and nothing is unloaded, unlike Unity, which
		/// frees unreferenced assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
		internal static void Reset() { lock (loaded) loaded.Clear(); }
	}

	public static class Debug
	{
		static string Text(object message) => message?.ToString() ?? "Null";
		/// <summary>
		/// Messages go to standard error with a text prefix rather than to Unity's console.
		/// </summary>
		public static void Log(object message) => Console.Error.WriteLine(Text(message));
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Text(message));
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));
	}

	public class Gyroscope
	{
		public bool enabled;
		public Vector3 gravity;
	}

	// The host taps (Input.Tap) or presses a key (Input.PressKey); either counts as down during the next frame only.
	public static class Input
	{
		static bool tapped, tapDown;
		static HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();
		public static Gyroscope gyro { get; private set; } = new Gyroscope();
		public static void Tap() => tapped = true;
		public static void PressKey(string name) => pressed.Add(name);
		/// <summary>
		/// Only button 0 can read as down, and only from a host tap, whereas Unity reports real
		/// mouse or touch input for each button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && tapDown;
		public static bool GetKeyDown(string name) => down.Contains(name);
		internal static void NewFrame()
		{
			tapDown = tapped;
			tapped = false;
			(down, pressed) = (pressed, down);
			pressed.Clear();
		}
		internal static void Reset()
		{
			tapped = tapDown = false;
			pressed.Clear();
			down.Clear();
			gyro = new Gyroscope();
		}
	}
}
