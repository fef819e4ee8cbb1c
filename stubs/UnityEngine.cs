// Stand-in for the Unity engine (namespace UnityEngine): only the members that the scripts call, plus
// Engine, the host's part (the scene's objects, one frame, a scene change). No rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		public static bool busy { get { return coroutines.Count > 0; } }

		// A scene change: the objects and their coroutines go.
		public static void Clear() {
			objects.Clear();
			coroutines.Clear();
			started.Clear();
		}

		public static void Reset() {
			Clear();
			FB.IsLoggedIn = false;
			Application.loadedLevelName = string.Empty;
			GUI.label = string.Empty;
		}

		// One frame: Start once for each new behaviour, then Update, OnGUI, then the coroutines.
		public static void Frame() {
			List<MonoBehaviour> live = objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();
			foreach (MonoBehaviour b in live) { if (started.Add(b)) { Send(b, "Start"); } }
			foreach (MonoBehaviour b in live) { Send(b, "Update"); }
			foreach (MonoBehaviour b in live) { Send(b, "OnGUI"); }
			GUI.EndFrame();
			foreach (Coroutine c in coroutines.ToArray()) { c.Step(); }
			coroutines.RemoveAll(c => c.done);
		}

		private static void Send(MonoBehaviour b, string message) {
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null) { Catch(() => method.Invoke(b, null)); }
		}

		// As in Unity, an exception in a script's callback is logged and ends only that call.
		public static void Catch(Action call) {
			try {
				call();
			} catch (Exception e) {
				if (e is TargetInvocationException) { e = e.InnerException; }
				Debug.Log(e.GetType().Name + ": " + e.Message);
			}
		}
	}

	public class Object {
		public virtual string name { get; set; }

		public static Object Instantiate(Object original) {
			GameObject copy = Copy((GameObject)original, null);
			copy.name += "(Clone)";
			return copy;
		}

		private static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name);
			copy.SetActive(original.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components) { copy.components.Add(c.CopyTo(copy)); }
			foreach (GameObject child in Engine.objects.ToArray()) {
				if (child.transform.parent == original.transform) { Copy(child, copy.transform); }
			}
			return copy;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();

		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) { activeSelf = value; }

		public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		// A name, or a path "A/B/C" from a root object; inactive objects are skipped.
		public static GameObject Find(string name) {
			string[] path = name.Split('/');
			return Engine.objects.Find(o => o.activeInHierarchy && o.IsAt(path));
		}

		private bool IsAt(string[] path) {
			Transform at = transform;
			for (int i = path.Length - 1; i >= 0; i--) {
				if (at == null || at.name != path[i]) { return false; }
				at = at.parent;
			}
			return path.Length == 1 || at == null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal Component CopyTo(GameObject target) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = target;
			return copy;
		}
	}

	public class Transform : Component {
		public Transform parent { get; set; }
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) { return new Coroutine(routine); }

		public static void print(object message) { Debug.Log(message); }
	}

	// Runs its routine up to the first yield at once; then, each frame, once what it waits on is over:
	// null a frame, WaitForSeconds that long, a WWW until done, an IEnumerator or Coroutine until it ends.
	public class Coroutine {
		private readonly IEnumerator routine;
		private object wait;
		internal bool done;

		internal Coroutine(IEnumerator routine) {
			this.routine = routine;
			Engine.coroutines.Add(this);
			Step();
		}

		internal void Step() {
			if (wait is WaitForSeconds seconds && DateTime.Now < seconds.until || wait is WWW www && !www.isDone || wait is Coroutine other && !other.done) { return; }
			done = true;
			Engine.Catch(() => done = !routine.MoveNext());
			if (!done) { wait = routine.Current is IEnumerator inner ? new Coroutine(inner) : routine.Current; }
		}
	}

	public class WaitForSeconds {
		internal readonly DateTime until;

		public WaitForSeconds(float seconds) { until = DateTime.Now.AddSeconds(seconds); }
	}

	public struct Vector3 {
		public float x, y, z;

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Color {
		public static Color black { get { return new Color(); } }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class HideInInspector : Attribute { }

	public class SerializeField : Attribute { }

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Mathf {
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }

		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
	}

	public static class Application {
		private static string persistent = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RhythmGame");

		// A folder that lasts between runs; PERSISTENT_DATA_PATH, or the host's setter, points it elsewhere.
		public static string persistentDataPath {
			get { Directory.CreateDirectory(persistent); return persistent; }
			set { persistent = value; }
		}
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string loadedLevelName { get; set; } = string.Empty;

		// Loads nothing: the scene asked for is logged and becomes loadedLevelName.
		public static void LoadLevel(string name) {
			loadedLevelName = name;
			Debug.Log("LoadLevel: " + name);
		}
	}

	public static class Screen {
		public static int width { get { return 480; } }
	}

	public static class GUI {
		private static readonly HashSet<string> pressed = new HashSet<string>();

		// The text of the last label drawn, for the host to print.
		public static string label = string.Empty;

		// The host presses the button with that text; Button returns true for it in the next frame.
		public static void Press(string text) { pressed.Add(text); }

		public static bool Button(Rect position, string text) { return pressed.Contains(text); }

		public static void Label(Rect position, string text) { label = text; }

		internal static void EndFrame() { pressed.Clear(); }
	}

	// Reads http(s) URLs with HttpClient, and file:// URLs or plain paths from disk.
	public class WWW : IDisposable {
		private static readonly HttpClient client = new HttpClient();
		private readonly Task<byte[]> task;

		public WWW(string url) {
			if (url.StartsWith("http://") || url.StartsWith("https://")) {
				task = client.GetByteArrayAsync(url);
			} else {
				task = Task.Run(() => File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url));
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return task.IsFaulted ? task.Exception.InnerException.Message : null; } }
		public byte[] bytes { get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return new AssetBundle(bytes); } }

		public void Dispose() { }
	}

	// A zip archive, one entry per asset named by the asset's name.
	public class AssetBundle : Object {
		private readonly ZipArchive archive;

		internal AssetBundle(byte[] bytes) { archive = new ZipArchive(new MemoryStream(bytes)); }

		public Object Load(string name, Type type) {
			if (type != typeof(AudioClip) || archive.GetEntry(name) == null) { return null; }
			return new AudioClip { name = name };
		}

		public void Unload(bool unloadAllLoadedObjects) { archive.Dispose(); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			Debug.Log("Play: " + clip.name);
		}

		public void Pause() {
			isPlaying = false;
			Debug.Log("Pause: " + clip.name);
		}

		public void PlayOneShot(AudioClip clip) { Debug.Log("PlayOneShot: " + clip.name); }
	}

	public class Animation : Behaviour { }

	public static class Caching {
		// Nothing is cached here.
		public static bool CleanCache() { return true; }
	}
}
