using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using ReadySprings;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The engine's host part: starts the game on the menu scene, runs the frames, and turns typed
	/// commands into the player's mouse, touch and keys.
	/// </summary>
	public static class Game
	{
		const int DragFrames = 20;
		static bool touch, loaded;

		/// <summary>A fresh start, as a new run of the program: the scripts' statics as compiled, the prefs read again, scene 0.</summary>
		public static void Start(bool useTouch)
		{
			foreach (var t in typeof(Menu).Assembly.GetTypes().Where(t => !t.Name.Contains('<') && !t.IsGenericTypeDefinition))
			{
				foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer == null) continue;
				// The runtime runs a static constructor once; a call of our own runs the field initializers again.
				var rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
				var il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
			touch = useTouch;
			Host.Boot();
			Host.BuildScene = level =>
			{
				loaded = true;
				Scenes.Build(level);
			};
			Menu.isTouch = useTouch;
			Application.LoadLevel(0);
			Settle();
		}

		/// <summary>Runs the frames, and one more when the last one loaded a scene, so that the scene has started.</summary>
		public static void Frames(int count)
		{
			for (int i = 0; (i < count || loaded) && !Host.QuitRequested; i++)
			{
				loaded = false;
				Host.Frame();
			}
		}

		/// <summary>Runs a frame, frames until Menu's click lockout has ended, and one more for what the click started.</summary>
		static void Settle()
		{
			Frames(1);
			Ready();
			Frames(1);
		}

		static void Ready()
		{
			for (int i = 0; i < 60 && Menu.instance != null && !Menu.instance.isNullClick; i++) Frames(1);
		}

		static GameObject Find(string name) =>
			Host.Objects.Where(g => g.name == name).OrderByDescending(g => g.activeInHierarchy).FirstOrDefault();

		static Vector3 Vec(string s)
		{
			var p = s.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
			return new Vector3(p[0], p.Length > 1 ? p[1] : 0, p.Length > 2 ? p[2] : 0);
		}

		/// <summary>Runs one command line and returns what it prints.</summary>
		public static string Run(string line)
		{
			var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) return string.Empty;
			float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
			switch (a[0])
			{
				case "click" when a.Length == 2: return Click(a[1]);
				case "key" when a.Length == 2 && Enum.TryParse(a[1], out KeyCode key):
					Host.PressKey(key);
					Settle();
					return string.Empty;
				case "drag" when a.Length == 3: Drag(new Vector2(F(1), F(2))); return string.Empty;
				case "wait" when a.Length == 2: Frames((int)Math.Round(F(1) * 60)); return string.Empty;
				case "resize" when a.Length == 3:
					Screen.SetResolution(int.Parse(a[1]), int.Parse(a[2]), Screen.fullScreen);
					Settle();
					return string.Empty;
				case "push" when a.Length == 5:
					var body = Find(a[1])?.GetComponent<Rigidbody>();
					if (body == null) return "no body named " + a[1];
					body.velocity = new Vector3(F(2), F(3), F(4));
					Frames(1);
					return string.Empty;
				case "send" when a.Length == 3: return Send(a[1], a[2]);
				case "show" when a.Length == 1: return Show();
				case "show" when a.Length == 2: return Show(Find(a[1]));
				case "spring" when a.Length == 5: return Spring(a[1], a[2], a[3], int.Parse(a[4]));
				case "quit":
					Application.Quit();
					return string.Empty;
			}
			return "unknown command: " + line + "\ncommands: click NAME, key Escape|F, drag DX DY, wait SECONDS, resize W H, " +
				"push NAME VX VY VZ, send NAME METHOD, show [NAME], spring float|vec3|ang|dir FROM TO FRAMES, quit";
		}

		/// <summary>A press and release (or, with --touch, a tap) at the screen point of the named button.</summary>
		static string Click(string name)
		{
			var button = Host.Objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<Collider>()).FirstOrDefault(c => c != null);
			if (button == null) return "no button named " + name + " on screen";
			Ready();
			Vector2 p = Menu.instance.cam_menu.WorldToScreenPoint(button.bounds.center);
			Pointer(p, TouchPhase.Began, Vector2.zero);
			Pointer(p, TouchPhase.Ended, Vector2.zero);
			Settle();
			return string.Empty;
		}

		/// <summary>The mouse (or one finger) held from the bottom left corner, where no button stands, and moved.</summary>
		static void Drag(Vector2 by)
		{
			var start = new Vector2(5, 5);
			var step = by / DragFrames;
			Pointer(start, TouchPhase.Began, Vector2.zero);
			for (int i = 1; i <= DragFrames; i++) Pointer(start + step * i, TouchPhase.Moved, step);
			Pointer(start + by, TouchPhase.Ended, Vector2.zero);
			Settle();
		}

		/// <summary>
		/// One frame of the finger (with --touch) or of the mouse button, held until the phase is Ended.
		/// The mouse gets to the point of a press with the button up, a frame before it is pressed.
		/// </summary>
		static void Pointer(Vector2 p, TouchPhase phase, Vector2 delta)
		{
			if (touch) Host.SetTouches(new Touch { position = p, deltaPosition = delta, phase = phase });
			else
			{
				if (phase == TouchPhase.Began)
				{
					Host.SetMouse(p, false);
					Frames(1);
				}
				Host.SetMouse(p, phase != TouchPhase.Ended);
			}
			Frames(1);
		}

		/// <summary>Calls a public method without arguments on a race object's scripts, as the car would.</summary>
		static string Send(string name, string method)
		{
			var go = Find(name);
			if (Application.loadedLevel < 3 || go == null || go.transform.root == Menu.instance.transform || go.GetComponent<SoundScript>() != null)
				return "send reaches the race's own objects only";
			var called = go.GetComponents<MonoBehaviour>()
				.Select(s => (s, m: s.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes)))
				.Where(x => x.m != null).ToArray();
			foreach (var (s, m) in called) m.Invoke(s, null);
			Frames(1);
			return called.Length == 0 ? name + " has no public " + method + "()" : string.Empty;
		}

		static string Show()
		{
			var windows = Scenes.Layout.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(':')[0])
				.Where(w => Find(w)?.activeInHierarchy == true);
			var sb = new StringBuilder($"scene {Application.loadedLevel}\nscreen {Screen.width}x{Screen.height}{(Screen.fullScreen ? ", full screen" : "")}\n" +
				$"windows: {string.Join(", ", windows)}\n");
			foreach (var t in Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<TextMesh>()).Where(t => t != null && t.text != string.Empty))
				sb.Append($"{t.name}: {t.text.Replace("\n", " | ")}\n");
			return sb.ToString().TrimEnd();
		}

		static string Show(GameObject go)
		{
			if (go == null) return "nothing by that name";
			var t = go.transform;
			var sb = new StringBuilder($"{go.name}: active {go.activeInHierarchy}, position {t.position}, rotation {t.eulerAngles}, scale {t.localScale}\n");
			var ren = go.GetComponent<Renderer>();
			if (ren != null)
				sb.Append($"material: {ren.sharedMaterial.name}, colour {ren.sharedMaterial.color}, texture {ren.sharedMaterial.mainTexture?.name ?? "none"}, offset {ren.sharedMaterial.mainTextureOffset}\n");
			var text = go.GetComponent<TextMesh>()?.text ?? go.GetComponent<GUIText>()?.text;
			if (text != null) sb.Append($"text: {text.Replace("\n", " | ")}\n");
			foreach (var s in go.GetComponents<MonoBehaviour>())
				foreach (var f in s.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.Where(f => f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || f.FieldType == typeof(Vector3) || f.FieldType == typeof(Vector2)))
					sb.Append($"{s.GetType().Name}.{f.Name} = {f.GetValue(s)}\n");
			return sb.ToString().TrimEnd();
		}

		/// <summary>Steps a spring from FROM toward TO, one frame at a time, printing the value after each.</summary>
		static string Spring(string kind, string from, string to, int frames)
		{
			var sb = new StringBuilder();
			if (kind == "float")
			{
				var spring = new SpringFloat { desValue = float.Parse(to, CultureInfo.InvariantCulture) };
				float value = float.Parse(from, CultureInfo.InvariantCulture);
				for (int i = 0; i < frames; i++)
				{
					Frames(1);
					value += spring.Update(value);
					sb.Append(value.ToString("0.###", CultureInfo.InvariantCulture)).Append('\n');
				}
				return sb.ToString().TrimEnd();
			}
			SpringVec3 vec = kind == "vec3" ? new SpringVec3() : kind == "ang" ? new SpringAngVec3() : kind == "dir" ? new SpringDirVec3() : null;
			if (vec == null) return "spring kinds: float, vec3, ang, dir";
			vec.desValue = kind == "dir" ? Vec(to).normalized : Vec(to);
			var v = kind == "dir" ? Vec(from).normalized : Vec(from);
			for (int i = 0; i < frames; i++)
			{
				Frames(1);
				var step = vec.Update(v);
				// A direction spring gives a turn (axis times angle); the others give a change to add.
				v = kind == "dir" ? (v + Vector3.Cross(step, v)).normalized : v + step;
				sb.Append(v).Append('\n');
			}
			return sb.ToString().TrimEnd();
		}
	}
}
