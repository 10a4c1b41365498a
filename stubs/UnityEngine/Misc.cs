// Stand-in for the Unity 4 engine (UnityEngine): Debug, Application, Screen, Input, Camera, Renderer, Material, Texture, Resources and small types; headless, no rendering.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }

	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { Return, Escape, Space, B, N, Q, UpArrow, DownArrow, RightArrow, LeftArrow }

	public sealed class Debug
	{
		public static event Action<string> Logged;

		static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			Console.Out.WriteLine(line);
			Logged?.Invoke(line);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
	}

	public sealed class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isQuitRequested { get; set; }
		public static List<string> openedUrls = new List<string>();

		/// <summary>
		/// Only logs and records the URL; Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
			openedUrls.Add(url);
		}

		/// <summary>
		/// Only sets a flag; Unity closes the player.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			isQuitRequested = true;
		}
	}

	public sealed class Screen
	{
		/// <summary>
		/// Settable here; read-only in Unity.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320f;
	}

	public struct Touch
	{
		public Touch(int fingerId, Vector2 position, TouchPhase phase) { this.fingerId = fingerId; this.position = position; this.phase = phase; }

		public int fingerId { get; }
		public Vector2 position { get; }
		public TouchPhase phase { get; }
	}

	public sealed class Input
	{
		static HashSet<KeyCode> _pending = new HashSet<KeyCode>();
		static HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static Touch[] _pendingTouches;
		static Touch[] _touches = new Touch[0];

		public static void PressKey(KeyCode key) { _pending.Add(key); }
		public static void SetTouches(params Touch[] touches) { _pendingTouches = touches ?? new Touch[0]; }

		internal static void BeginFrame()
		{
			_down = _pending;
			_pending = new HashSet<KeyCode>();
			_touches = _pendingTouches ?? new Touch[0];
			_pendingTouches = null;
		}

		internal static void EndFrame()
		{
			_down = new HashSet<KeyCode>();
			_touches = new Touch[0];
		}

		internal static void Reset()
		{
			_pending.Clear();
			_pendingTouches = null;
			EndFrame();
		}

		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static int touchCount { get { return _touches.Length; } }
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);

		/// <summary>
		/// Falls back to the first enabled camera when none is tagged MainCamera, where Unity gives
		/// null.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
				{
					if (!c._enabled) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// An orthographic camera of size 5: the screen's height spans 10 world units around the camera.
		static float PixelsPerUnit { get { return Screen.height / 10f; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3((position.x - c.x) * k + Screen.width / 2f, (position.y - c.y) * k + Screen.height / 2f, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3((position.x - Screen.width / 2f) / k + c.x, (position.y - Screen.height / 2f) / k + c.y, position.z + c.z);
		}
	}

	public class Material : Object
	{
		public Material(string contents) { name = contents; }
	}

	public class Renderer : Component
	{
		Material[] _materials = new Material[0];
		public bool enabled = true;

		public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
		}
		/// <summary>
		/// Gives the shared material; Unity's getter makes a per-renderer copy.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class TextAsset : Object
	{
		public TextAsset(string name, string text) { this.name = name; this.text = text ?? ""; }

		public string text { get; }
	}

	public sealed class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>
		/// Makes up an object for most missing paths, guessing its kind from the path's words;
		/// Unity gives null when no asset is found.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
				foreach (string ext in new[] { ".txt", ".json", ".csv", ".bytes" })
					if (File.Exists(baseName + ext)) return new TextAsset(name, System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(baseName + ext)));
			string p = path.ToLowerInvariant();
			if (type == typeof(AudioClip) || (type == typeof(Object) && (p.Contains("audio") || p.Contains("sound") || p.Contains("sfx"))))
				return new AudioClip(name, 1f);
			if (type == typeof(Material) || (type == typeof(Object) && p.Contains("material")))
				return new Material(name);
			if (type != null && typeof(Texture).IsAssignableFrom(type) || (type == typeof(Object) && p.Contains("texture")))
				return new Texture2D { name = name };
			if (type == typeof(TextAsset)) return null;
			return new Object { name = name };
		}
	}

	public sealed class RenderSettings
	{
		public static Color fogColor = Color.gray;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider { }

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className) { }
		/// <summary>
		/// Calls no Java: gives a new empty object or default, where Unity reads the Java static
		/// field.
		/// </summary>
		public T GetStatic<T>(string fieldName) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class GUILayout
	{
		/// <summary>
		/// Always false; Unity returns true when the button is clicked.
		/// </summary>
		public static bool Button(string text) { return false; }
		public static void BeginVertical() { }
		public static void EndVertical() { }
	}

	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string name) { }
	}

	public sealed class HideInInspector : Attribute { }
}
