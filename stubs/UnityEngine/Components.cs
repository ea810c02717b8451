// Stand-in for the Unity engine, written for this project: cameras, physics, rendering state, audio state
// and animation state. Nothing is drawn or heard; the state is real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

		public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0));

		public Ray ViewportPointToRay(Vector3 v)
		{
			float x = 2 * v.x - 1, y = 2 * v.y - 1;
			Vector3 origin, dir;
			if (orthographic)
			{
				origin = new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
				dir = Vector3.forward;
			}
			else
			{
				float t = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
				dir = new Vector3(x * t * aspect, y * t, 1);
				origin = dir * nearClipPlane;
			}
			return new Ray(transform.position + transform.rotation * origin, transform.rotation * dir);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hx = orthographic ? orthographicSize * aspect : l.z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) * aspect;
			float hy = hx / aspect;
			return new Vector3((l.x / hx / 2 + 0.5f) * Screen.width, (l.y / hy / 2 + 0.5f) * Screen.height, l.z);
		}
	}

	/// <summary>A box: BoxCollider, or a plain Collider with its own size.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
		/// <summary>
		/// Unity's Collider has no center or size, which only BoxCollider has; here any Collider is
		/// treated as a box by Raycast and bounds.
		/// </summary>
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public Bounds bounds => Engine.BoxBounds(transform, center, size);

		internal bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size / 2, max = center + size / 2;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			Vector3 normal = Vector3.zero;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z, hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (Math.Abs(da) < 1e-9f) { if (oa < lo || oa > hi) return false; continue; }
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				if (Math.Min(t1, t2) > enter)
				{
					enter = Math.Min(t1, t2);
					normal = new Vector3(axis == 0 ? -Math.Sign(da) : 0, axis == 1 ? -Math.Sign(da) : 0, axis == 2 ? -Math.Sign(da) : 0);
				}
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (enter > exit || enter < 0 || enter > maxDistance) return false;
			hit = new RaycastHit { point = ray.GetPoint(enter), normal = (transform.rotation * normal).normalized, distance = enter, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider { }

	/// <summary>
	/// Unlike Unity, where useGravity starts true, no gravity, drag or collision response acts on a
	/// body here: Physics.Simulate moves it only by its velocity.
	/// </summary>
	public class Rigidbody : Component
	{
		Vector3 _velocity;
		bool sleeping;
		/// <summary>Setting a velocity wakes the body.</summary>
		public Vector3 velocity { get => _velocity; set { _velocity = value; sleeping = false; } }
		public void Sleep() => sleeping = true;
		public void WakeUp() => sleeping = false;
		internal bool Moving => !sleeping && _velocity != Vector3.zero;
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			bool found = false;
			foreach (var c in Engine.Live<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
				if (c.Raycast(ray, out var h, maxDistance) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
			Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

		/// <summary>Moves awake bodies by their velocity and sends OnTriggerEnter when a moving collider starts to overlap another.</summary>
		internal static void Simulate()
		{
			var colliders = Engine.Live<Collider>().Where(c => c.enabled).ToArray();
			foreach (var body in Engine.Live<Rigidbody>().Where(b => b.Moving).ToArray())
			{
				body.transform.position += body.velocity * Time.deltaTime;
				var own = body.GetComponent<Collider>();
				if (own == null || !own.enabled) continue;
				foreach (var other in colliders.Where(c => c.gameObject != body.gameObject))
				{
					// Only OnTriggerEnter is sent, and only from a moving body's collider; unlike
					// Unity, no OnTriggerStay, OnTriggerExit or collision message is sent.
					bool touching = (own.isTrigger || other.isTrigger) && own.bounds.Intersects(other.bounds);
					if (!touching) { contacts.Remove((own, other)); continue; }
					if (!contacts.Add((own, other))) continue;
					foreach (var mb in own.GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnTriggerEnter", other);
					foreach (var mb in other.GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnTriggerEnter", own);
				}
			}
		}
	}

	public class Renderer : Component
	{
		internal bool visible, own;
		Material shared;

		public Material sharedMaterial { get => shared ??= new Material(name); set { shared = value; own = false; } }
		/// <summary>This renderer's own copy of its material, made at first use.</summary>
		public Material material
		{
			get
			{
				if (!own) { shared = new Material(sharedMaterial); own = true; }
				return shared;
			}
			set { shared = value; own = true; }
		}

		/// <summary>A text's box grows with its longest line and its number of lines.</summary>
		public Bounds bounds
		{
			// Unity gives bounds for any renderer; here they come only from a TextMesh on the same
			// object.
			get
			{
				var text = GetComponent<TextMesh>();
				var lines = text.text.Split('\n');
				return Engine.BoxBounds(transform, Vector3.zero,
					new Vector3(lines.Max(l => l.Length) * 0.2f * text.characterSize, lines.Length * 0.3f * text.characterSize, 0));
			}
		}
		internal override void Cloned() => visible = own = false;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Material(string name) { this.name = name; }
		public Material(Material source) : this(source.name)
		{
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Mesh : Object
	{
		Vector2[] _uv = new Vector2[0];
		/// <summary>Returned and assigned as copies.</summary>
		public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = (Vector2[])value.Clone(); }
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool own;
		public Mesh sharedMesh { get => shared; set { shared = value; own = false; } }
		/// <summary>This filter's own copy of its mesh, made at first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (!own) { shared = new Mesh { name = shared?.name ?? name, uv = shared?.uv ?? new Vector2[0] }; own = true; }
				return shared;
			}
		}
		internal override void Cloned() => own = false;
	}

	[RequireComponent(typeof(Renderer))]
	public class TextMesh : Component
	{
		public string text = string.Empty;
		public float characterSize = 1f;
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Empty body, so nothing is drawn, unlike Unity, which draws the sphere in the Scene view.
		/// </summary>
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	/// <summary>Plays from Play until the clip's length has passed in unscaled time, or for ever when it loops.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		/// <summary>
		/// playOnAwake is only stored and nothing starts playback on Awake here, unlike Unity,
		/// where such a source plays when it wakes.
		/// </summary>
		public bool loop, playOnAwake = true;
		bool playing;
		float startedAt;

		public bool isPlaying => playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length);
		public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
		public void Pause() => playing = false;
		public void Stop() => playing = false;
	}

	public class AnimationState
	{
		public float speed = 1f;
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states;
		public string current { get; private set; }
		public AnimationState this[string name] =>
			(states ??= new Dictionary<string, AnimationState>()).TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
		public bool Play() => Play("Take 001");
		/// <summary>
		/// Only records the name and returns true; Unity returns false when no clip of that name
		/// can be played.
		/// </summary>
		public bool Play(string animation) { current = animation; return true; }
		public void CrossFade(string animation) => Play(animation);
		internal override void Cloned() { base.Cloned(); states = null; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		/// <summary>
		/// Empty body: no particles are made, unlike Unity.
		/// </summary>
		public void Emit(int count) { }
	}
}
