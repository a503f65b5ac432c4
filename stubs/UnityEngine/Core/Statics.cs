// Stand-in for Unity's Time, Screen, Application, Debug, PlayerPrefs, Resources and QualitySettings (engine not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 30f;
		internal static double timeD;
		internal static double unscaledD;
		static float scale = 1f;

		public static float time { get { return (float)timeD; } }
		public static float unscaledTime { get { return (float)unscaledD; } }
		public static float deltaTime { get { return Step * scale; } }
		public static float unscaledDeltaTime { get { return Step; } }
		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		public static int frameCount { get; internal set; }

		internal static void Advance()
		{
			timeD += deltaTime;
			unscaledD += Step;
			frameCount++;
		}

		internal static void Clear()
		{
			timeD = unscaledD = 0;
			scale = 1f;
			frameCount = 0;
		}
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool fullScreen { get; set; } = true;
		public static int sleepTimeout { get; set; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.DataPath);
				return EngineHost.DataPath;
			}
		}

		public static string dataPath { get { return Path.Combine(EngineHost.DataPath, "Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(EngineHost.DataPath, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "garment-app-cache"); } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static void OpenURL(string url)
		{
			EngineHost.Write("OpenURL " + url);
		}

		public static void Quit()
		{
			EngineHost.Write("Quit");
			Engine.CallAll("OnApplicationQuit");
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { EngineHost.Write(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { EngineHost.Write("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { EngineHost.Write("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(CultureInfo.InvariantCulture, format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(CultureInfo.InvariantCulture, format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(CultureInfo.InvariantCulture, format, args)); }

		public static void LogException(Exception exception)
		{
			string where = Engine.Where(exception);
			EngineHost.Write("Exception: " + exception.GetType().Name + ": " + exception.Message + (where == null ? "" : " (at " + where + ")"));
		}

		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				EngineHost.Write("Assertion failed");
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				EngineHost.Write("Assertion failed: " + Text(message));
			}
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
		public static void Break() { }

		static string Text(object message)
		{
			if (message == null)
			{
				return "Null";
			}
			return message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();
		}
	}

	// Kept in a small text file (key, type, value per line) under EngineHost.DataPath, written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(EngineHost.DataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					Load();
				}
				return values;
			}
		}

		internal static void Forget()
		{
			values = null;
		}

		static void Load()
		{
			values = new Dictionary<string, object>();
			loadedFrom = FilePath;
			if (!File.Exists(loadedFrom))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[0]), v = Unescape(parts[2]);
				if (parts[1] == "i")
				{
					values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				}
				else if (parts[1] == "f")
				{
					values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				}
				else
				{
					values[key] = v;
				}
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
				{
					b.Append(s[i]);
				}
			}
			return b.ToString();
		}

		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> e in Values)
			{
				string type = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string v = e.Value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : (string)e.Value;
				b.Append(Escape(e.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(EngineHost.DataPath);
			File.WriteAllText(FilePath, b.ToString(), Encoding.UTF8);
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return assets.TryGetValue(Normalize(path), out Object o) && Object.Alive(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			Object o = Load(path);
			if (o is T t)
			{
				return t;
			}
			if (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)))
			{
				return go.GetComponent<T>();
			}
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static T GetBuiltinResource<T>(string path) where T : Object
		{
			Object o = Load(path);
			if (o is T t)
			{
				return t;
			}
			T made = (T)Activator.CreateInstance(typeof(T), true);
			made.name = Path.GetFileNameWithoutExtension(path);
			assets[Normalize(path)] = made;
			return made;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { finished = true };
		}

		internal static string Normalize(string path)
		{
			return (path ?? "").Replace('\\', '/').Trim('/');
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
