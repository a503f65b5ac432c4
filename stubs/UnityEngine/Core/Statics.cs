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

		public static float time { get { return (float)timeD; } }
		/// <summary>
		/// This stub gives a fixed step of 1/30 s on every frame, and Advance adds the same step to
		/// time, unlike Unity, where deltaTime is the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return Step; } }
		public static int frameCount { get; internal set; }

		internal static void Advance()
		{
			timeD += deltaTime;
			frameCount++;
		}

		internal static void Clear()
		{
			timeD = 0;
			frameCount = 0;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080 by 1920 in this stub, unlike Unity, which reports the size of the actual
		/// screen or window.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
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

		public static string streamingAssetsPath { get { return Path.Combine(EngineHost.DataPath, "StreamingAssets"); } }
		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform the player is
		/// running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;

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

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Write(Text(message)); }
		public static void LogError(object message) { EngineHost.Write("Error: " + Text(message)); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(CultureInfo.InvariantCulture, format, args)); }

		public static void LogException(Exception exception)
		{
			string where = Engine.Where(exception);
			EngineHost.Write("Exception: " + exception.GetType().Name + ": " + exception.Message + (where == null ? "" : " (at " + where + ")"));
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				EngineHost.Write("Assertion failed: " + Text(message));
			}
		}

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
				string type = e.Value is int ? "i" : "s";
				string v = e.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)e.Value;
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
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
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
			// Nothing is unloaded in this stub, and a new AsyncOperation is returned at once,
			// unlike Unity, which frees assets that nothing references.
			return new AsyncOperation();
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
