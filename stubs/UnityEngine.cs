// Stand-in for the Unity engine (UnityEngine.dll), the host of the game's scripts: a plain scene of
// GameObjects and components with MonoBehaviour messages, coroutines, invokes, time, input, player
// settings, audio that prints what it plays, and the Social API. Engine is the player's hook into it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>
	/// What the player (example/) drives: it builds the scene, marks prefabs and runs frames of 1/50 s.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static bool running;
		internal static int frame;

		/// <summary>The active objects of the scene, in creation order.</summary>
		public static List<GameObject> active => scene.Where(g => g.activeInHierarchy).ToList();

		public static void Reset()
		{
			scene.Clear();
			running = false;
			Time.timeScale = 1;
			Application.hasQuit = false;
		}

		/// <summary>Takes a GameObject tree out of the scene, to be cloned by Instantiate.</summary>
		public static void Prefab(GameObject prefab)
		{
			scene.Remove(prefab);
			foreach (Transform child in prefab.transform.children)
				Prefab(child.gameObject);
		}

		/// <summary>Runs a frame; the player's input comes after the Start calls and before Update, as in Unity.</summary>
		public static void Frame(Action input = null)
		{
			if (!running)
			{
				running = true;
				foreach (GameObject go in active)
					go.Wake();
			}
			frame++;
			// The frame always lasts 0.02 s of scaled time here, while Unity's deltaTime follows
			// the real length of each frame.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours())
				if (b.Live && !b.started)
				{
					b.started = true;
					if (b.Call("Start") is IEnumerator routine)
						b.StartCoroutine(routine);
				}
			input?.Invoke();
			foreach (MonoBehaviour b in Behaviours())
				if (b.Live && b.started)
					b.Call("Update");
			// A coroutine of an inactive object is only paused here and goes on when the object is
			// active again; Unity stops coroutines when their object is deactivated.
			foreach (MonoBehaviour b in Behaviours())
				if (!b.destroyed && b.gameObject.activeInHierarchy)
					b.Tick();
			Input.keyDown = KeyCode.None;
			foreach (Object o in doomed.ToList())
				o.Kill();
			doomed.Clear();
		}

		static List<MonoBehaviour> Behaviours() => active.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
	}

	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		// A destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o && this == o;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) => Engine.doomed.Add(obj);
		public static void DestroyImmediate(Object obj) => obj.Kill();
		/// <summary>
		/// Empty here; in Unity it keeps the object alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		/// <summary>Clones a prefab's GameObject tree, with its components, into the scene.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = (original as GameObject ?? ((Component)original).gameObject).Clone();
			copy.name += "(Clone)";
			copy.transform.position = position;
			if (Engine.running && copy.activeInHierarchy)
				copy.WakeTree();
			// For a component original this gives the clone's Transform, whatever the component's
			// type; Unity gives the clone's component of the original's type.
			return original is GameObject ? copy : (Object)copy.transform;
		}

		/// <summary>
		/// Destroying calls no OnDestroy here, unlike Unity.
		/// </summary>
		internal virtual void Kill() => destroyed = true;
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public AudioSource audio => GetComponent<AudioSource>();
		public Camera camera => GetComponent<Camera>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			// No OnDisable is called when the object goes inactive, and setting enabled to false
			// calls none either; Unity calls OnDisable in both cases.
			active = value;
			if (!was && activeInHierarchy && Engine.running)
				WakeTree();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			if (Engine.running && Engine.scene.Contains(this) && activeInHierarchy)
				(component as MonoBehaviour)?.Wake();
			return component;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		/// <summary>Itself first, then its children depth-first.</summary>
		public T GetComponentInChildren<T>() where T : class =>
			GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		/// <summary>Calls that method, of any visibility, on each MonoBehaviour of the object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				b.Call(methodName, value);
		}

		public static GameObject Find(string name) => Engine.active.FirstOrDefault(g => g.name == name);
		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.active.Where(g => g.tag == tag).ToArray();
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		internal void Wake()
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				b.Wake();
		}

		internal void WakeTree()
		{
			Wake();
			foreach (Transform child in transform.children.ToList())
				if (child.gameObject.active)
					child.gameObject.WakeTree();
		}

		internal GameObject Clone()
		{
			GameObject copy = new GameObject(name) { tag = tag, active = active };
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components.Where(c => !(c is Transform)))
				copy.components.Add(c.Copy(copy));
			foreach (Transform child in transform.children)
			{
				Transform t = child.gameObject.Clone().transform;
				t.parent = copy.transform;
				t.localPosition = child.localPosition;
			}
			return copy;
		}

		internal override void Kill()
		{
			base.Kill();
			Engine.scene.Remove(this);
			transform.parent?.children.Remove(transform);
			foreach (Component c in components)
				c.destroyed = true;
			foreach (Transform child in transform.children.ToList())
				child.gameObject.Kill();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => GetComponent<Renderer>();
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

		/// <summary>A copy with the same field values, on another object.</summary>
		internal Component Copy(GameObject to)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = to;
			return copy;
		}

		internal override void Kill()
		{
			base.Kill();
			gameObject.components.Remove(this);
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>World position: the parent's position plus the local one.</summary>
		public Vector3 position
		{
			// Parent rotation and scale are ignored here; Unity's world position takes them into
			// account.
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		/// <summary>
		/// Only a direct child whose name matches is found; Unity also accepts a path of names to
		/// look deeper.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
		/// <summary>
		/// Only the position is subtracted; Unity also undoes the rotation and scale.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 position) => position - this.position;
	}

	/// <summary>
	/// Messages are found by name. Coroutines and invokes run on while the behaviour is disabled.
	/// </summary>
	public class MonoBehaviour : Component
	{
		class Routine { internal IEnumerator body; internal float wake; internal int frame; internal bool stopped; }
		class Invocation { internal string name; internal float next, rate; }

		// Made on first use, so a clone of a prefab gets lists of its own.
		List<Routine> routines;
		List<Invocation> invokes;
		bool on = true, awake;
		internal bool started;

		/// <summary>Setting it to true calls OnEnable.</summary>
		public bool enabled
		{
			get => on;
			set
			{
				bool wake = value && !on && awake && gameObject.activeInHierarchy;
				on = value;
				if (wake)
					Call("OnEnable");
			}
		}

		internal bool Live => !destroyed && on && gameObject.activeInHierarchy;

		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName));

		/// <summary>Runs the coroutine at once up to its first yield.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine { body = routine };
			(routines = routines ?? new List<Routine>()).Add(r);
			Step(r);
		}

		/// <summary>A coroutine that stops them ends at its next yield.</summary>
		public void StopAllCoroutines()
		{
			foreach (Routine r in routines ?? new List<Routine>())
				r.stopped = true;
			routines = null;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			(invokes = invokes ?? new List<Invocation>()).Add(new Invocation { name = methodName, next = Time.time + time, rate = repeatRate });

		public void CancelInvoke(string methodName) => invokes?.RemoveAll(i => i.name == methodName);

		void Step(Routine r)
		{
			if (!r.body.MoveNext() || r.stopped)
			{
				routines?.Remove(r);
				return;
			}
			r.frame = Engine.frame;
			r.wake = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
		}

		internal void Tick()
		{
			foreach (Invocation i in invokes?.ToList() ?? new List<Invocation>())
				if (invokes.Contains(i) && Time.time >= i.next)
				{
					i.next += i.rate;
					Call(i.name);
				}
			foreach (Routine r in routines?.ToList() ?? new List<Routine>())
				if (!r.stopped && r.frame < Engine.frame && Time.time >= r.wake)
					Step(r);
		}

		internal object Call(string method, object arg = null)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
		}

		internal void Wake()
		{
			if (!awake && !destroyed)
			{
				awake = true;
				Call("Awake");
			}
			if (on && !destroyed)
				Call("OnEnable");
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class HideInInspector : Attribute { }

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3();
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1);
		public static Color green => new Color(0, 1, 0);
		public static Color red => new Color(1, 0, 0);
		public static Color Lerp(Color x, Color y, float t) => new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
	}

	public static class Time
	{
		public static float timeScale = 1, deltaTime, time;
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		/// <summary>The key that the player pressed in this frame.</summary>
		public static KeyCode keyDown;
		/// <summary>
		/// Only one key per frame can be down here; Unity reports each key pressed in the frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => key == keyDown;
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		public static int Range(int min, int max) => generator.Next(min, max);
		public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
	}

	/// <summary>Save writes the values to a small file that the next start reads.</summary>
	public static class PlayerPrefs
	{
		static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
		static Dictionary<string, int> values;

		public static string file
		{
			get => path;
			set { path = value; values = null; }
		}

		static Dictionary<string, int> Values => values = values ?? (File.Exists(path)
			? File.ReadLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>());

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value;
		/// <summary>
		/// Values are written only here; Unity also writes PlayerPrefs to disk when the application
		/// quits.
		/// </summary>
		public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
	}

	public static class Application
	{
		/// <summary>Read by the player, which stops.</summary>
		public static bool hasQuit;

		public static void Quit()
		{
			hasQuit = true;
			Console.WriteLine("application quits");
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float pitch = 1;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
			Console.WriteLine("music plays: " + clip.name);
		}

		public void Stop()
		{
			isPlaying = false;
			Console.WriteLine("music stops");
		}

		/// <summary>
		/// Position and volume are ignored and nothing is played; Unity plays the clip from a new
		/// object at that position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) => Console.WriteLine("sound: " + clip.name);
	}

	/// <summary>
	/// Keeps bools and triggers; the player may give it the motion of an animation state (units a
	/// second), which it applies each frame while that bool or trigger is set.
	/// </summary>
	public class Animator : MonoBehaviour
	{
		Dictionary<string, bool> values;
		public Dictionary<string, Vector3> motions = new Dictionary<string, Vector3>();

		public bool GetBool(string name) => values != null && values.TryGetValue(name, out bool v) && v;
		public void SetBool(string name, bool value) => (values = values ?? new Dictionary<string, bool>())[name] = value;
		public void SetTrigger(string name) => SetBool(name, true);

		void Update()
		{
			foreach (KeyValuePair<string, Vector3> motion in motions)
				if (GetBool(motion.Key))
					transform.localPosition += motion.Value * Time.deltaTime;
		}
	}

	/// <summary>Falls under gravity each frame while it is on the object.</summary>
	public class Rigidbody : MonoBehaviour
	{
		public float mass = 1;
		float speed;

		void Update()
		{
			// Gravity is a fixed 9.81 applied in Update, with no collisions; Unity's Rigidbody is
			// moved by the physics engine in fixed steps, using Physics.gravity.
			speed += 9.81f * Time.deltaTime;
			transform.position -= new Vector3(0, speed * Time.deltaTime);
		}
	}

	public class Renderer : Component
	{
		public bool isVisible => Engine.active.Any(g => g.camera != null && g.camera.Sees(transform.position));
	}

	/// <summary>Sees 16 by 10 units around itself, shown on a screen of 1280 by 800.</summary>
	public class Camera : Component
	{
		internal bool Sees(Vector3 p) => Math.Abs(p.x - transform.position.x) <= 8 && Math.Abs(p.y - transform.position.y) <= 5;

		public Vector3 WorldToScreenPoint(Vector3 p) =>
			new Vector3((p.x - transform.position.x) * 80 + 640, (p.y - transform.position.y) * 80 + 400, p.z);

		public Vector3 ScreenToWorldPoint(Vector3 p) =>
			new Vector3((p.x - 640) / 80 + transform.position.x, (p.y - 400) / 80 + transform.position.y, p.z);
	}

	public class ParticleSystem : Component
	{
		public int particleCount;
		public void Emit(int count) => particleCount += count;
	}

	public class ParticleEmitter : Component
	{
		public int particleCount;
		public void Emit() => particleCount++;
	}

	/// <summary>Passes to the platform that is active.</summary>
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser => Active.localUser;
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowLeaderboardUI();
		void ReportScore(long score, string board, Action<bool> callback);
	}
}
