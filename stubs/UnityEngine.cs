// A plain stand-in for the Unity engine, written from the scripts' calls; it is not Unity.
// Only the members the scripts and the example call: a fixed frame loop, plain box physics,
// input from the host, and sounds and labels the host prints. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public override string ToString () { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color { public static Color white; }
	public enum TextAnchor { MiddleCenter }
	public class GUIStyle { public TextAnchor alignment; }
	public class Texture2D { } // a blank placeholder
	public enum KeyCode { UpArrow, DownArrow, P, Joystick1Button1, Joystick1Button2 }
	public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezeRotation = 4, FreezeAll = 7 }

	public static class Mathf {
		public static float Abs (float f) { return Math.Abs(f); }
	}

	public static class Screen {
		public static int width = 1920, height = 1080;
	}

	public static class Time {
		public static int frameCount;
		public static float deltaTime = 0.02f;
		public static float time { get { return frameCount * deltaTime; } }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
	}

	public static class GUI {
		public static Color color;
		// The labels drawn in the last frame, kept for the host to print.
		public static List<string> labels = new List<string>();
		public static void Label (Rect position, string text, GUIStyle style = null) { labels.Add(text); }
		public static void DrawTexture (Rect position, Texture2D image) { }
	}

	public static class Input {
		static HashSet<string> held = new HashSet<string>(), before = held;
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		// The host gives what is held this frame: key names, and axes as name=value.
		public static void Set (params string[] inputs) {
			before = held;
			held = new HashSet<string>();
			axes = new Dictionary<string, float>();
			foreach (string input in inputs) {
				string[] pair = input.Split('=');
				if (pair.Length == 2) axes[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
				else held.Add(input.ToLower());
			}
		}

		public static bool GetKey (string name) { return held.Contains(name); }
		public static bool GetKey (KeyCode key) { return GetKey(key.ToString().ToLower()); }
		public static bool GetKeyDown (KeyCode key) { return GetKey(key) && !before.Contains(key.ToString().ToLower()); }
		public static float GetAxis (string axisName) { float value; axes.TryGetValue(axisName, out value); return value; }
	}

	public struct LayerMask {
		public int value;
		// The layer names, given by the host.
		public static string[] names = new string[0];
		public static implicit operator int (LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask (int value) { return new LayerMask { value = value }; }
		public static int NameToLayer (string layerName) { return Array.IndexOf(names, layerName); }
	}

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }
		public static implicit operator bool (Object o) { return (object)o != null && !o.destroyed; }
		public static void Destroy (Object obj, float t = 0) { Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public int layer;
		public Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault(o => o.name == name); }
		public T AddComponent<T> () where T : Component, new() { T c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T> () where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T> () where T : Component { return components.OfType<T>().ToArray(); }

		// Sends a message to every script on this object.
		internal void SendMessage (string message, object arg) {
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour>()) script.Send(message, arg);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T> () where T : Component { return gameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition, localScale = new Vector3(1, 1, 1);

		// A child follows its parent, its offset mirrored when the parent's x scale is -1.
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + new Vector3(localPosition.x * parent.localScale.x, localPosition.y, localPosition.z); }
			set { localPosition = value; }
		}

		public void Translate (float x, float y, float z) { localPosition = localPosition + new Vector3(x, y, z); }
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		// Each repeating invoke: its method, next time due and repeat rate.
		List<Tuple<string, float[]>> invokes = new List<Tuple<string, float[]>>();

		public static void print (object message) { Debug.Log(message); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			invokes.Add(Tuple.Create(methodName, new float[] { Time.time + time, repeatRate }));
		}

		public void CancelInvoke () { invokes.Clear(); }

		internal void RunInvokes () {
			foreach (Tuple<string, float[]> invoke in invokes.ToList()) {
				if (!invokes.Contains(invoke) || invoke.Item2[0] > Time.time + 0.001f) continue;
				invoke.Item2[0] += invoke.Item2[1];
				Send(invoke.Item1, null);
			}
		}

		// Calls the script's method of that name, if it has one; an exception is printed and play goes on.
		internal void Send (string message, object arg) {
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return;
			try {
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException.GetType().FullName + ": " + e.InnerException.Message);
			}
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public RigidbodyConstraints2D constraints;
	}

	// Every collider is a plain box; a circle's box is as wide as the circle.
	public class Collider2D : Behaviour {
		public bool isTrigger;
		public Vector2 offset, size = new Vector2(1, 1);

		// left, bottom, right, top
		internal float[] Box () {
			Vector3 p = transform.position;
			float x = p.x + offset.x, y = p.y + offset.y;
			return new float[] { x - size.x / 2, y - size.y / 2, x + size.x / 2, y + size.y / 2 };
		}

		internal bool Touches (Collider2D other) {
			float[] a = Box(), b = other.Box();
			return a[0] < b[2] && b[0] < a[2] && a[1] < b[3] && b[1] < a[3];
		}
	}

	public class BoxCollider2D : Collider2D { }
	public class EdgeCollider2D : Collider2D { }
	public class CircleCollider2D : Collider2D {
		public float radius { set { size = new Vector2(2 * value, 2 * value); } }
	}

	public static class Physics2D {
		// A collider on a layer in the mask that the circle touches, else null.
		public static Collider2D OverlapCircle (Vector3 point, float radius, int layerMask) {
			foreach (Collider2D c in Engine.Colliders()) {
				if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
				float[] b = c.Box();
				float dx = Math.Max(b[0] - point.x, Math.Max(0, point.x - b[2]));
				float dy = Math.Max(b[1] - point.y, Math.Max(0, point.y - b[3]));
				if (dx * dx + dy * dy <= radius * radius) return c;
			}
			return null;
		}
	}

	public class Animator : Behaviour {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool (string name, bool value) { parameters[name] = value; }
		public void SetFloat (string name, float value) { parameters[name] = value; }
		public bool GetBool (string name) { return parameters.ContainsKey(name) && (bool)parameters[name]; }
		public float GetFloat (string name) { return parameters.ContainsKey(name) ? (float)parameters[name] : 0; }
	}

	public class AudioClip {
		public string name;
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		float end = -1;
		public bool isPlaying { get { return Time.time < end; } }
		// Prints what would be heard.
		public void Play () { Debug.Log("sound: " + clip.name); end = Time.time + clip.length; }
		public void Stop () { end = -1; }
	}

	public class SpriteRenderer : Component {
		public int sortingOrder;
	}

	// The engine's frame loop, driven by the host one frame at a time.
	public static class Engine {
		const float GRAVITY = 30;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

		static T[] All<T> () where T : Component { return objects.SelectMany(o => o.GetComponents<T>()).ToArray(); }
		internal static IEnumerable<Collider2D> Colliders () { return All<Collider2D>().Where(c => c.enabled); }

		internal static void Send (string message) {
			foreach (MonoBehaviour script in All<MonoBehaviour>()) if (script.enabled) script.Send(message, null);
		}

		// Starts play on a scene of the build order.
		public static void Begin (int scene) {
			Time.frameCount = 0;
			UnityEditor.EditorApplication.isPlaying = true;
			SceneManager.LoadScene(scene);
			SceneManager.Load();
		}

		// Every object goes before a scene is built.
		internal static void Clear () {
			foreach (GameObject o in objects) o.destroyed = true;
			objects.Clear();
			destroys.Clear();
			touching.Clear();
		}

		public static void Frame () {
			foreach (MonoBehaviour script in All<MonoBehaviour>()) {
				if (script.enabled && !script.started) {
					script.started = true;
					script.Send("Start", null);
				}
			}
			Send("FixedUpdate");
			Step();
			Send("Update");
			foreach (MonoBehaviour script in All<MonoBehaviour>()) script.RunInvokes();
			GUI.labels = new List<string>();
			Send("OnGUI");
			foreach (KeyValuePair<Object, float> due in destroys.Where(d => d.Value <= Time.time + 0.001f).ToList()) {
				destroys.Remove(due);
				due.Key.destroyed = true;
				objects.Remove(due.Key as GameObject);
			}
			SceneManager.Load();
			Time.frameCount++;
		}

		// Gravity, moving on unfrozen axes, landing on solid tops crossed this step, then triggers.
		static void Step () {
			float dt = Time.deltaTime;
			foreach (Rigidbody2D body in All<Rigidbody2D>()) {
				int frozen = (int)body.constraints;
				Vector2 v = body.velocity;
				v.y -= GRAVITY * dt;
				if ((frozen & 1) != 0) v.x = 0;
				if ((frozen & 2) != 0) v.y = 0;
				Collider2D own = body.gameObject.GetComponents<Collider2D>().First(c => !c.isTrigger);
				float bottom = own.Box()[1];
				body.transform.position = body.transform.position + new Vector3(v.x * dt, v.y * dt);
				foreach (Collider2D c in Colliders()) {
					float[] a = own.Box(), b = c.Box();
					if (c.isTrigger || c.gameObject == body.gameObject || v.y > 0 || a[0] >= b[2] || b[0] >= a[2]) continue;
					if (bottom >= b[3] - 0.01f && a[1] < b[3]) {
						body.transform.position = body.transform.position + new Vector3(0, b[3] - a[1]);
						v.y = 0;
					}
				}
				body.velocity = v;
			}
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			foreach (Rigidbody2D body in All<Rigidbody2D>())
				foreach (Collider2D a in body.gameObject.GetComponents<Collider2D>().Where(c => c.enabled))
					foreach (Collider2D b in Colliders())
						if (b.gameObject != a.gameObject && (a.isTrigger || b.isTrigger) && a.Touches(b)) now.Add(Tuple.Create(a, b));
			HashSet<Tuple<Collider2D, Collider2D>> before = touching;
			touching = now;
			Notify(now.Except(before), "OnTriggerEnter2D");
			Notify(before.Except(now), "OnTriggerExit2D");
		}

		// Tells both objects of each pair, each given the other's collider.
		static void Notify (IEnumerable<Tuple<Collider2D, Collider2D>> pairs, string message) {
			foreach (Tuple<Collider2D, Collider2D> pair in pairs.ToList()) {
				pair.Item1.gameObject.SendMessage(message, pair.Item2);
				pair.Item2.gameObject.SendMessage(message, pair.Item1);
			}
		}
	}
}

namespace UnityEngine.SceneManagement {

	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		// The scenes in build order, each a name and its builder, given by the host.
		public static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int active, pending = -1;

		public static Scene GetActiveScene () { return new Scene { buildIndex = active }; }
		public static void LoadScene (int sceneBuildIndex) { pending = sceneBuildIndex; }
		public static void LoadScene (string sceneName) { pending = scenes.FindIndex(s => s.Key == sceneName); }

		// A pending load: every object goes, the scene is built and Awake runs.
		internal static void Load () {
			if (pending < 0) return;
			active = pending;
			pending = -1;
			Engine.Clear();
			scenes[active].Value();
			Engine.Send("Awake");
		}
	}
}

namespace UnityEditor {

	public static class EditorApplication {
		static bool playing;

		// Set to false, play ends and OnApplicationQuit goes to every script.
		public static bool isPlaying {
			get { return playing; }
			set {
				bool wasPlaying = playing;
				playing = value;
				if (wasPlaying && !value) UnityEngine.Engine.Send("OnApplicationQuit");
			}
		}
	}
}
