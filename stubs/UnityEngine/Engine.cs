// Stand-in for the Unity engine's player loop and its static services (Application, Input, Time,
// Screen, Physics2D, Debug, coroutines). Engine is the host's side of it: the Player registers
// the scene builders, feeds input and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FRAME_TIME = 0.02f;

		/// <summary>
		/// The objects of the loaded scene (and those kept across loads), in creation order.
		/// </summary>
		public static List<GameObject> objects = new List<GameObject>();
		public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static float time;
		internal static int frameCount;
		internal static int loadedLevel;
		internal static int? pendingLevel;
		internal static bool quitRequested;
		private static bool building;

		public static bool isQuitRequested { get { return quitRequested; } }

		/// <summary>
		/// Nothing is waiting: no coroutine runs, no scene load is pending and every behaviour has
		/// started.
		/// </summary>
		public static bool settled
		{
			get { return pendingLevel == null && routines.Count == 0 && liveBehaviours().All(mb => mb.started); }
		}

		/// <summary>
		/// Builds scene index at once: every object not kept by DontDestroyOnLoad goes, then Awake
		/// runs on the new scene's active objects in creation order.
		/// </summary>
		public static void loadScene(int index)
		{
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null && !go.keepOnLoad) destroy(go);
			}
			building = true;
			try {
				scenes[index]();
			} finally {
				building = false;
			}
			loadedLevel = index;
			foreach (GameObject go in objects.ToArray()) {
				if (go.activeInHierarchy) awake(go);
			}
		}

		/// <summary>
		/// Takes a prefab out of the scene: it is only a source for Instantiate.
		/// </summary>
		public static GameObject prefab(GameObject go)
		{
			foreach (Transform t in go.tree()) objects.Remove(t.gameObject);
			return go;
		}

		private static IEnumerable<Transform> tree(this GameObject go)
		{
			yield return go.transform;
			foreach (Transform child in go.transform.children.ToArray()) {
				foreach (Transform t in child.gameObject.tree()) yield return t;
			}
		}

		internal static void awake(GameObject go)
		{
			if (building || !objects.Contains(go)) return;
			foreach (Transform t in go.tree()) {
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>()) {
					if (mb.awoken || mb.destroyed) continue;
					mb.awoken = true;
					mb.call("Awake");
				}
			}
		}

		internal static GameObject instantiate(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = original.copy(map, null);
			copy.name = original.name + "(Clone)";
			// Fields of the copy that point inside the original now point at the copy.
			foreach (Component c in map.Values.OfType<Component>()) {
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
					}
				}
			}
			awake(copy);
			return copy;
		}

		internal static void destroy(Object obj)
		{
			if (obj is GameObject go) {
				foreach (Transform t in go.tree().ToArray()) {
					t.gameObject.destroyed = true;
					foreach (Component c in t.gameObject.components) c.destroyed = true;
					objects.Remove(t.gameObject);
				}
				go.transform.attach(null);
			} else if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			} else if (obj != null) {
				obj.destroyed = true;
			}
			routines.RemoveAll(r => r.owner == null);
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			if (co.step()) routines.Add(co);
			return co;
		}

		private static void resume(bool endOfFrame)
		{
			foreach (Coroutine co in routines.ToArray()) {
				if (co.owner == null) {
					routines.Remove(co);
				} else if (co.ready(endOfFrame) && !co.step()) {
					routines.Remove(co);
				}
			}
		}

		private static IEnumerable<MonoBehaviour> liveBehaviours()
		{
			foreach (GameObject go in objects.ToArray()) {
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
					if (mb.destroyed || !mb.enabled || !go.activeInHierarchy) continue;
					yield return mb;
				}
			}
		}

		/// <summary>
		/// One frame: Start where it has not run, Update, coroutines, those waiting for the end of
		/// the frame, then a pending scene load; time then moves one step.
		/// </summary>
		public static void frame()
		{
			foreach (MonoBehaviour mb in liveBehaviours()) {
				if (mb.started) continue;
				mb.started = true;
				mb.call("Start");
			}
			foreach (MonoBehaviour mb in liveBehaviours()) {
				if (mb.started) mb.call("Update");
			}
			resume(false);
			resume(true);
			if (pendingLevel != null) {
				int level = pendingLevel.Value;
				pendingLevel = null;
				loadScene(level);
			}
			Input.clear();
			frameCount++;
			time += FRAME_TIME;
		}

		/// <summary>
		/// Runs frames until animations, downloads and scene loads are over (at most maxSeconds of
		/// real time). One frame more lets a behaviour that updated before a change see it.
		/// </summary>
		public static void settle(double maxSeconds = 15)
		{
			DateTime end = DateTime.Now.AddSeconds(maxSeconds);
			frame();
			do {
				if (routines.Count > 0 && routines.All(r => r.routine.Current is WWW)) System.Threading.Thread.Sleep(1);
				frame();
			} while (!settled && DateTime.Now < end);
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		private int sinceFrame;
		private float readyAt;

		internal bool step()
		{
			if (!routine.MoveNext()) return false;
			sinceFrame = Engine.frameCount;
			if (routine.Current is WaitForSeconds w) readyAt = Engine.time + w.seconds;
			return true;
		}

		internal bool ready(bool endOfFrame)
		{
			object wait = routine.Current;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is WaitForSeconds) return Engine.time >= readyAt;
			if (wait is WWW www) return www.isDone;
			return Engine.frameCount > sinceFrame;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public enum KeyCode { None, Escape }

	public static class Input
	{
		private static bool down, up, escape;
		public static Vector3 mousePosition { get; private set; }

		// The host's side: the Player gives each event to one frame.
		public static void press(Vector3 screenPosition) { down = true; mousePosition = screenPosition; }
		public static void release(Vector3 screenPosition) { up = true; mousePosition = screenPosition; }
		public static void pressEscape() { escape = true; }
		internal static void clear() { down = up = escape = false; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escape; }
	}

	public static class Time
	{
		public static float time { get { return Engine.time; } }
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		/// <summary>
		/// Every enabled box collider of an active object whose world rectangle holds origin (only
		/// the zero direction is used by the game).
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			var hits = new List<RaycastHit2D>();
			foreach (GameObject go in Engine.objects) {
				if (!go.activeInHierarchy) continue;
				Vector3 c = go.transform.position, s = go.transform.lossyScale;
				foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>()) {
					if (box.enabled && Math.Abs(origin.x - c.x) <= Math.Abs(box.size.x * s.x) / 2
						&& Math.Abs(origin.y - c.y) <= Math.Abs(box.size.y * s.y) / 2) {
						hits.Add(new RaycastHit2D { collider = box });
					}
				}
			}
			return hits.ToArray();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		/// <summary>
		/// The environment setting that holds the folder for persistentDataPath.
		/// </summary>
		public const string DATA_PATH_SETTING = "GAME_DATA_PATH";

		public static int loadedLevel { get { return Engine.loadedLevel; } }

		public static string persistentDataPath
		{
			get {
				string path = Environment.GetEnvironmentVariable(DATA_PATH_SETTING);
				if (string.IsNullOrEmpty(path)) {
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "pipes");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath
		{
			get { return Directory.CreateDirectory(Path.Combine(persistentDataPath, "cache")).FullName; }
		}

		// Takes effect at the end of the frame.
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quitRequested = true;
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static void CaptureScreenshot(string filename)
		{
			var shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), shot.EncodeToPNG());
		}
	}
}
