// Stand-in for the Unity 4 engine (UnityEngine): Debug, Application, Screen, Input, Camera, Renderer, Material, Texture, Resources and small types; headless, no rendering.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WP8Player = 20
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
		F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public sealed class Debug
	{
		public static event Action<string> Logged;
		public static bool isDebugBuild { get { return true; } }

		static void Write(string line)
		{
			Console.Out.WriteLine(line);
			Logged?.Invoke(line);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(Text(message)); }
		public static void Log(object message, Object context) { Write(Text(message)); }
		public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Engine.LogException(exception); }
		public static void LogException(Exception exception, Object context) { Engine.LogException(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void Break() { }
	}

	public sealed class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isQuitRequested { get; set; }
		public static List<string> openedUrls = new List<string>();
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory(); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static int loadedLevel { get { return 0; } }
		public static string loadedLevelName { get { return ""; } }

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
			openedUrls.Add(url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			isQuitRequested = true;
		}
	}

	public sealed class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 320f;
		public static int sleepTimeout { get; set; }
	}

	public struct Touch
	{
		int _fingerId;
		Vector2 _position;
		TouchPhase _phase;
		Vector2 _deltaPosition;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			_fingerId = fingerId; _position = position; _phase = phase; _deltaPosition = Vector2.zero;
		}

		public int fingerId { get { return _fingerId; } }
		public Vector2 position { get { return _position; } }
		public TouchPhase phase { get { return _phase; } }
		public Vector2 deltaPosition { get { return _deltaPosition; } set { _deltaPosition = value; } }
		public float deltaTime { get { return Time.deltaTime; } }
		public int tapCount { get { return 1; } }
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
		public static bool GetKey(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k); }
		public static bool GetKey(string name) { return GetKeyDown(name); }
		public static bool anyKeyDown { get { return _down.Count > 0; } }
		public static bool anyKey { get { return _down.Count > 0; } }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool multiTouchEnabled { get; set; } = true;

		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (!c._enabled) continue;
					if (c.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c._enabled); } }

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		float PixelsPerUnit { get { return Screen.height / (2f * (orthographicSize > 0f ? orthographicSize : 5f)); } }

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

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		public Material() { }
		public Material(string contents) { name = contents; }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Renderer : Component
	{
		Material[] _materials = new Material[0];
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
		}
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] data)
		{
			// PNG: width and height are big-endian ints at bytes 16 and 20.
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			return data != null && data.Length > 0;
		}

		public void Apply() { }
	}

	public class TextAsset : Object
	{
		string _text = "";
		byte[] _bytes;

		public TextAsset() { }
		public TextAsset(string name, string text) { this.name = name; _text = text ?? ""; }
		internal TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes; _text = System.Text.Encoding.UTF8.GetString(bytes); }

		public string text { get { return _text; } }
		public byte[] bytes { get { return _bytes ?? System.Text.Encoding.UTF8.GetBytes(_text); } }
		public override string ToString() { return _text; }
	}

	public sealed class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
				foreach (string ext in new[] { ".txt", ".json", ".csv", ".bytes" })
					if (File.Exists(baseName + ext)) return new TextAsset(name, File.ReadAllBytes(baseName + ext));
			string p = path.ToLowerInvariant();
			if (type == typeof(AudioClip) || (type == typeof(Object) && (p.Contains("audio") || p.Contains("sound") || p.Contains("sfx"))))
				return new AudioClip(name, 1f);
			if (type == typeof(Material) || (type == typeof(Object) && p.Contains("material")))
				return new Material(name);
			if (type != null && typeof(Texture).IsAssignableFrom(type) || (type == typeof(Object) && p.Contains("texture")))
				return new Texture2D(0, 0) { name = name };
			if (type == typeof(TextAsset)) return null;
			return new Object { name = name };
		}

		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static void UnloadUnusedAssets() { }
	}

	public sealed class RenderSettings
	{
		public static Color fogColor = Color.gray;
		public static bool fog;
		public static float fogDensity = 0.01f;
		public static Color ambientLight = Color.gray;
	}

	public class ParticleSystem : Component
	{
		bool _playing = true;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public bool loop = true;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public bool isPlaying { get { return _playing; } }
		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public T GetStatic<T>(string fieldName) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T); }
		public T Get<T>(string fieldName) { return GetStatic<T>(fieldName); }
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return GetStatic<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return GetStatic<T>(methodName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public sealed class GUILayoutOption { }

	public class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public sealed class ContextMenu : Attribute
	{
		public readonly string menuItem;
		public ContextMenu(string name) { menuItem = name; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
