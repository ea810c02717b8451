// Stand-in for the Unity engine, written for this project: objects, components and their life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed, kept;
		string _name = string.Empty;
		public virtual string name { get => _name; set => _name = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override string ToString() => name;

		public static Object Instantiate(Object original) => Engine.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
		/// <summary>The object goes when the frame ends.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) Engine.destroyQueue.Add(obj);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// Unlike Unity, which applies DontDestroyOnLoad only to root objects and warns
			// otherwise, a child here marks its whole root hierarchy as kept.
			if (go != null) go.transform.root.gameObject.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool active = true;
		internal readonly List<Component> comps = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			comps.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)comps[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			// Only Awake is sent on activation; unlike Unity, no OnEnable or OnDisable message is
			// sent here, nor by AddComponent or by setting Behaviour.enabled.
			active = value;
			if (activeInHierarchy) Engine.Awaken(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			comps.Add(c);
			if (activeInHierarchy) Engine.Awaken(this);
			return c;
		}

		public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		/// <summary>Resets what a copy made by Instantiate must not share with its original.</summary>
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
		internal bool awoken, started;
		internal override void Cloned() => awoken = started = false;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal float waitUntil;
		internal bool done;
		internal int startFrame = Time.frameCount;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName, 0);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == (object)this && c.methodName == methodName)) c.done = true;
		}

		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type;
		public RequireComponent(Type type) { m_Type = type; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	/// <summary>The frame loop, scene loading and message sending that the engine runs.</summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static bool building, inFrame;
		internal static int pendingLevel = -1;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return methods[(type, name, args)] = m;
		}

		/// <summary>Calls a message by name on any access level, as the engine does.</summary>
		internal static void Send(Component c, string name, params object[] args)
		{
			var m = FindMethod(c.GetType(), name, args.Length);
			if (m == null || c.destroyed) return;
			try
			{
				var r = m.Invoke(c, args);
				if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogError(ex.InnerException);
			}
		}

		internal static IEnumerable<T> Live<T>() where T : Component =>
			objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.comps.ToArray()).OfType<T>().Where(c => !c.destroyed);

		/// <summary>The world box around a local box of the transform.</summary>
		internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			for (int i = 0; i < 8; i++)
			{
				var p = t.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
				lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			}
			return new Bounds((lo + hi) / 2, hi - lo);
		}

		/// <summary>Awake for each component under an active object that has not woken yet.</summary>
		internal static void Awaken(GameObject go)
		{
			if (building || !go.activeInHierarchy) return;
			foreach (var b in go.comps.ToArray().OfType<Behaviour>().Where(b => !b.awoken))
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			foreach (var child in go.transform.children.ToArray()) Awaken(child.gameObject);
		}

		static void RunStarts()
		{
			foreach (var b in Live<Behaviour>().Where(b => b.enabled && b.awoken && !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, methodName = name, routine = routine };
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		/// <summary>Runs the coroutine to its next yield; a WaitForSeconds holds it until then, anything else for a frame.</summary>
		static void Step(Coroutine c)
		{
			try { c.done = !c.routine.MoveNext(); }
			catch (Exception ex)
			{
				// As the engine does: the error is logged and the coroutine ends.
				Debug.LogError(ex);
				c.done = true;
			}
			// A yielded Coroutine holds its caller for one frame only here, unlike Unity, which
			// waits for that coroutine to finish.
			if (!c.done) c.waitUntil = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		internal static void Frame()
		{
			inFrame = true;
			Time.Advance();
			RunStarts();
			// Physics runs once per frame with the frame's deltaTime, and no FixedUpdate message
			// is sent, unlike Unity's fixed-timestep physics and FixedUpdate.
			Physics.Simulate();
			foreach (var b in Live<MonoBehaviour>().Where(b => b.enabled && b.started)) Send(b, "Update");
			foreach (var c in coroutines.ToArray())
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (!c.done && c.startFrame != Time.frameCount && Time.time >= c.waitUntil) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var i in invokes.Where(i => Time.time >= i.at).ToArray())
			{
				invokes.Remove(i);
				if (!i.owner.destroyed && i.owner.gameObject.activeInHierarchy) Send(i.owner, i.method);
			}
			foreach (var b in Live<MonoBehaviour>().Where(b => b.enabled && b.started)) Send(b, "LateUpdate");
			// Every renderer becomes visible as soon as any camera is enabled, with no view test,
			// and OnBecameInvisible is never sent, unlike Unity.
			if (Live<Camera>().Any(c => c.enabled))
				foreach (var r in Live<Renderer>().Where(r => !r.visible).ToArray())
				{
					r.visible = true;
					foreach (var mb in r.GetComponents<MonoBehaviour>()) Send(mb, "OnBecameVisible");
				}
			foreach (var d in destroyQueue.ToArray()) DestroyNow(d);
			destroyQueue.Clear();
			Input.EndFrame();
			Screen.Apply();
			inFrame = false;
			if (pendingLevel >= 0) LoadLevel(pendingLevel);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				go.transform.SetParent(null, false);
				foreach (var c in go.comps) c.destroyed = true;
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				c.destroyed = true;
				c.gameObject.comps.Remove(c);
			}
		}

		/// <summary>Removes every object not kept, has the host build the scene, wakes it and starts it.</summary>
		internal static void LoadLevel(int level)
		{
			pendingLevel = -1;
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.kept).ToArray()) DestroyNow(go);
			Application.loadedLevel = level;
			var before = objects.Count;
			building = true;
			try { Host.BuildScene?.Invoke(level); }
			finally { building = false; }
			foreach (var go in objects.Skip(before).Where(g => g.transform.parent == null).ToArray()) Awaken(go);
			foreach (var b in Live<MonoBehaviour>().ToArray()) Send(b, "OnLevelWasLoaded", level);
			RunStarts();
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			bool was = building;
			building = true;
			var copy = CloneTree(src, null, map);
			copy.name += "(Clone)";
			foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform))) Repoint(c, map);
			building = was;
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			Awaken(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			map[src] = go;
			var t = go.transform;
			t.SetParent(parent, false);
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			map[src.transform] = t;
			foreach (var c in src.comps.Skip(1))
			{
				// MemberwiseClone copies every field, private and unserialized ones too, and
				// Repoint remaps only Object fields and Object arrays, so lists and other
				// references stay shared with the original; Unity's Instantiate copies only
				// serialized fields.
				var copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
				copy.gameObject = go;
				copy.Cloned();
				go.comps.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		/// <summary>Fields that point inside the original now point to the copy.</summary>
		static void Repoint(Component c, Dictionary<Object, Object> map)
		{
			for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out var to)) f.SetValue(c, to);
					else if (v is Object[] arr && arr.Any(a => a != null && map.ContainsKey(a)))
					{
						var copy = (Object[])arr.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy[i] != null && map.TryGetValue(copy[i], out var x)) copy[i] = x;
						f.SetValue(c, copy);
					}
				}
		}
	}

	/// <summary>What a host program calls to drive the stand-in: boot, frames, scenes and input.</summary>
	public static class Host
	{
		/// <summary>Builds scene N when Application.LoadLevel asks for it.</summary>
		public static Action<int> BuildScene;
		public static bool QuitRequested { get; internal set; }
		public static IEnumerable<GameObject> Objects => Engine.objects.ToArray();

		/// <summary>Forgets every object, timer and input, and reads the prefs file again, as a new start.</summary>
		public static void Boot()
		{
			Engine.objects.Clear();
			Engine.destroyQueue.Clear();
			Engine.coroutines.Clear();
			Engine.invokes.Clear();
			Engine.pendingLevel = -1;
			Physics.contacts.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			AudioListener.volume = 1;
			PlayerPrefs.Reload();
			QuitRequested = false;
		}

		public static void Frame() => Engine.Frame();

		public static void SetMouse(Vector3 position, bool held) => Input.SetMouse(position, held);
		public static void PressKey(KeyCode key) => Input.keysDown.Add(key);
		public static void SetTouches(params Touch[] touches) => Input.touches = touches;
	}
}
