// Stand-in for the Unity engine's objects and components (UnityEngine.Object, GameObject,
// Transform, MonoBehaviour, renderers, text, audio, colliders, camera, textures): only the members
// that the game's scripts and the Player use. Nothing is drawn; the Player prints the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal Object shallowCopy() { return (Object)MemberwiseClone(); }

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Casts the original to GameObject, so passing a component throws here, while Unity
			// also clones from a component and returns the matching component of the copy.
			GameObject copy = Engine.instantiate((GameObject)original);
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj) { Engine.destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// Marks the root of whatever hierarchy it is given, where Unity applies this only to a
			// root object or a component on one.
			go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		internal GameObject copy(Dictionary<Object, Object> map, Transform parent)
		{
			GameObject go = (GameObject)shallowCopy();
			go.keepOnLoad = false;
			go.components = new List<Component>();
			map[this] = go;
			Engine.objects.Add(go);
			foreach (Component c in components) {
				Component cc = (Component)c.shallowCopy();
				map[c] = cc;
				cc.gameObject = go;
				go.components.Add(cc);
				if (cc is MonoBehaviour mb) mb.awoken = mb.started = false;
			}
			go.transform = go.GetComponent<Transform>();
			go.transform.children = new List<Transform>();
			go.transform.attach(parent);
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.copy(map, go.transform);
			}
			return go;
		}

		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.awake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.name = name;
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy) Engine.awake(this);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public Collider2D collider2D { get { return gameObject.collider2D; } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }

		internal void call(string method)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) m.Invoke(this, null);
		}
	}

	public class Transform : Component
	{
		private Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		internal void attach(Transform parent)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = parent;
			if (parent != null) parent.children.Add(this);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			attach(parent);
			if (!worldPositionStays) return;
			position = pos;
			localRotation = parent == null ? rot : Quaternion.Inverse(parent.rotation) * rot;
			Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
			localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation { get { return _parent == null ? localRotation : _parent.rotation * localRotation; } }

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}
	}

	/// <summary>
	/// A blank placeholder sprite one unit square, named after what it shows.
	/// </summary>
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); } }
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			// isPlaying stays true until Stop, unlike Unity, where it turns false once a clip that
			// does not loop has finished.
			isPlaying = true;
			Debug.Log("Sound: " + clip);
		}

		public void Stop()
		{
			isPlaying = false;
			Debug.Log("Sound stopped: " + clip);
		}
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get {
				// Takes the first enabled camera on an active object and ignores tags, where
				// Unity's Camera.main looks only for a camera tagged MainCamera.
				return Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>())
					.FirstOrDefault(c => c != null && c.enabled);
			}
		}

		private float unitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Orthographic only, and the camera's rotation is ignored; the input z is passed on as
			// world z, where Unity treats it as the distance in front of the camera.
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unitsPerPixel + Screen.width / 2f, (p.y - c.y) / unitsPerPixel + Screen.height / 2f, p.z);
		}
	}

	public enum TextureFormat { RGB24 }

	/// <summary>
	/// RGB pixels in memory; the renderer draws nothing, so what is read from the screen is blank.
	/// </summary>
	public class Texture2D : Object
	{
		private const int channels = 3;
		private readonly byte[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * channels];
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			// The source x and y are ignored and the target area is zeroed, where Unity copies
			// those screen pixels.
			for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++) {
				int start = (y * width + destX) * channels;
				Array.Clear(pixels, start, Math.Max(0, Math.Min(width - destX, (int)source.width)) * channels);
			}
		}

		// Uploads to the graphics card in the engine; there is none here.
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			var stream = new System.IO.MemoryStream();
			new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, stream);
			return stream.ToArray();
		}
	}
}
