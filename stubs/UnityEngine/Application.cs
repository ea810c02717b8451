// Stand-in for the Unity engine, written for this project: application, scenes, prefs, time, screen,
// input, logging and resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum SystemLanguage { Chinese, English, French, German, Italian, Polish, Portuguese, Russian, Spanish, Ukrainian }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		/// <summary>Inside a frame the load waits for the frame's end; outside one it happens at once.</summary>
		public static void LoadLevel(int index)
		{
			if (Engine.inFrame) Engine.pendingLevel = index;
			else Engine.LoadLevel(index);
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.QuitRequested = true;
		}

		public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);

		/// <summary>The language of the current culture; English when the engine has no such language.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				var culture = CultureInfo.CurrentCulture;
				while (!culture.Parent.Equals(CultureInfo.InvariantCulture) && !culture.Equals(CultureInfo.InvariantCulture))
					culture = culture.Parent;
				return Enum.TryParse(culture.EnglishName, out SystemLanguage l) ? l : SystemLanguage.English;
			}
		}
	}

	/// <summary>Kept in a plain text file in the working folder: one "type key value" line a key, tab-separated.</summary>
	public static class PlayerPrefs
	{
		const string File = "PlayerPrefs.txt";
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (System.IO.File.Exists(File))
					foreach (var parts in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t', 3)).Where(p => p.Length == 3))
						prefs[parts[1]] = parts[0] switch
						{
							"int" => int.Parse(parts[2], CultureInfo.InvariantCulture),
							_ => parts[2],
						};
				return prefs;
			}
		}

		internal static void Reload() => prefs = null;

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteAll() => Prefs.Clear();

		public static void Save() => System.IO.File.WriteAllLines(File, Prefs.Select(p =>
			(p.Value is int ? "int" : "string") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
	}

	/// <summary>A fixed step of 1/60 s a frame, whatever the wall clock says.</summary>
	public static class Time
	{
		const double Step = 1.0 / 60.0;
		static double scaled;
		public static float timeScale { get; set; } = 1;
		public static float deltaTime { get; private set; }
		public static float time => (float)scaled;
		public static float realtimeSinceStartup => (float)(frameCount * Step);
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance()
		{
			frameCount++;
			deltaTime = (float)(Step * timeScale);
			scaled += Step * timeScale;
		}

		internal static void Reset()
		{
			scaled = 0;
			frameCount = 0;
			deltaTime = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	/// <summary>Like the engine, a new size or full-screen state takes effect when the frame ends.</summary>
	public static class Screen
	{
		static int? nextWidth, nextHeight;
		static bool? nextFull;
		static bool full;
		/// <summary>The display's own size, the desktop's when windowed.</summary>
		internal static Resolution display = new Resolution { width = 1920, height = 1080 };
		public static int width { get; private set; } = 800;
		public static int height { get; private set; } = 480;
		public static bool fullScreen { get => full; set => nextFull = value; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static Resolution currentResolution => fullScreen ? new Resolution { width = width, height = height } : display;

		public static void SetResolution(int w, int h, bool full)
		{
			nextWidth = w;
			nextHeight = h;
			nextFull = full;
		}

		internal static void Apply()
		{
			width = nextWidth ?? width;
			height = nextHeight ?? height;
			full = nextFull ?? full;
			nextWidth = nextHeight = null;
			nextFull = null;
		}

		internal static void Reset()
		{
			SetResolution(800, 480, false);
			Apply();
		}
	}

	public enum KeyCode { Escape, F }

	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	/// <summary>The host sets the input before each frame; one-frame presses clear after it.</summary>
	public static class Input
	{
		static Vector3 mouse, mouseDelta;
		static bool held, down, up;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static Touch[] touches = new Touch[0];

		public static bool multiTouchEnabled { get; set; }
		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		/// <summary>"Mouse X" and "Mouse Y": the mouse movement of this frame times the engine's default sensitivity of 0.1.</summary>
		public static float GetAxis(string axisName) => axisName switch
		{
			"Mouse X" => mouseDelta.x * 0.1f,
			"Mouse Y" => mouseDelta.y * 0.1f,
			_ => 0,
		};

		internal static void SetMouse(Vector3 position, bool pressed)
		{
			mouseDelta = position - mouse;
			mouse = position;
			down = pressed && !held;
			up = !pressed && held;
			held = pressed;
		}

		internal static void EndFrame()
		{
			down = up = false;
			mouseDelta = Vector3.zero;
			keysDown.Clear();
			touches = new Touch[0];
		}

		internal static void Reset()
		{
			EndFrame();
			held = false;
			mouse = Vector3.zero;
			multiTouchEnabled = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("[error] " + message);
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>Reads files under the Resources folder beside the program, by path without extension.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir)
				? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
				: null;
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = System.IO.File.ReadAllText(file) };
		}

		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}
}
