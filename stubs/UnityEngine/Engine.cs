// Stand-in for the Unity 4 engine (UnityEngine): the player loop (Engine.Step), lifecycle, coroutines, invokes, messages, Time; headless, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> _destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();
		static bool _inStep;
		static double _time;
		const double Eps = 1e-5;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string name;
			public double due;
		}

		#region Player loop
		public static void Step(float deltaTime)
		{
			_inStep = true;
			try
			{
				_time += deltaTime;
				Time.deltaTime = deltaTime;
				Time.time = (float)_time;
				Time.frameCount++;
				Input.BeginFrame();

				List<GameObject> objs = Objects();
				foreach (MonoBehaviour mb in Behaviours(objs))
					if (!mb._started && Live(mb))
					{
						mb._started = true;
						object r = CallMessage(mb, "Start", null);
						if (r is IEnumerator e) StartCoroutine(mb, e, "Start");
					}
				// Unlike Unity, this frame sends no FixedUpdate or OnGUI messages.
				foreach (MonoBehaviour mb in Behaviours(objs))
					if (mb._started && Live(mb)) CallMessage(mb, "Update", null);

				foreach (Coroutine c in _coroutines.ToArray())
				{
					if (c.done) continue;
					if (c.owner._destroyed || c.owner._go == null || !c.owner._go.activeInHierarchy) { Finish(c); continue; }
					if (Ready(c)) Advance(c);
				}

				foreach (InvokeEntry e in _invokes.ToArray())
				{
					if (!_invokes.Contains(e)) continue;
					if (e.owner._destroyed) { _invokes.Remove(e); continue; }
					if (_time < e.due - Eps) continue;
					_invokes.Remove(e);
					CallMessage(e.owner, e.name, null);
				}

				foreach (GameObject go in objs)
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go._components.ToArray())
						if (!c._destroyed && !(c is MonoBehaviour) && (!(c is Behaviour b) || b._enabled)) c.EngineTick(deltaTime);
				}

				foreach (MonoBehaviour mb in Behaviours(objs))
					if (mb._started && Live(mb)) CallMessage(mb, "LateUpdate", null);

				foreach (var d in _destroyQueue.ToArray())
					if (d.Value <= _time + Eps)
					{
						_destroyQueue.Remove(d);
						DestroyNow(d.Key);
					}
			}
			finally
			{
				Input.EndFrame();
				_inStep = false;
			}
		}

		public static void Run(float seconds, float step = 0.02f)
		{
			if (step <= 0f) step = 0.02f;
			int n = (int)Math.Round(seconds / step);
			for (int i = 0; i < n; i++) Step(step);
		}

		public static void Reset()
		{
			foreach (GameObject go in Objects())
				if (!go._destroyed && go.transform._parent == null) DestroyNow(go);
			_objects.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			_time = 0;
			Time.deltaTime = 0f;
			Time.time = 0f;
			Time.frameCount = 0;
			Input.Reset();
			Application.isQuitRequested = false;
			Application.openedUrls.Clear();
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb._destroyed && mb._enabled && mb._awoken && mb._go != null && mb._go.activeInHierarchy;
		}

		static IEnumerable<MonoBehaviour> Behaviours(List<GameObject> objs)
		{
			foreach (GameObject go in objs)
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go._components.ToArray())
					if (c is MonoBehaviour mb) yield return mb;
			}
		}
		#endregion

		#region Scene
		internal static void Register(GameObject go) { _objects.Add(go); }

		internal static List<GameObject> Objects()
		{
			List<GameObject> r = new List<GameObject>(_objects.Count);
			foreach (GameObject go in _objects) if (!go._destroyed) r.Add(go);
			return r;
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> r = new List<GameObject>();
			AddSubtree(root, r);
			return r;
		}

		static void AddSubtree(GameObject go, List<GameObject> r)
		{
			r.Add(go);
			foreach (Transform c in go.transform._children.ToArray()) AddSubtree(c.gameObject, r);
		}

		internal static Component CreateComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent: not a component type: " + type);
			return (Component)Activator.CreateInstance(type, true);
		}

		// Runs change, then Awake/OnEnable or OnDisable on every object of the subtree whose activeInHierarchy changed.
		internal static void RunActivation(GameObject root, Action change, bool fresh)
		{
			List<GameObject> list = Subtree(root);
			bool[] before = new bool[list.Count];
			if (!fresh) for (int i = 0; i < list.Count; i++) before[i] = list[i].activeInHierarchy;
			change();
			for (int i = 0; i < list.Count; i++)
			{
				GameObject go = list[i];
				if (go._destroyed) continue;
				bool after = go.activeInHierarchy;
				if (after && !before[i])
				{
					foreach (Component c in go._components.ToArray())
						if (c is MonoBehaviour mb && !mb._destroyed && go.activeInHierarchy) AwakeAndEnable(mb);
				}
				else if (!after && before[i])
				{
					foreach (Component c in go._components.ToArray())
						if (c is MonoBehaviour mb && !mb._destroyed)
						{
							if (mb._awoken && mb._enabled) CallMessage(mb, "OnDisable", null);
							StopCoroutines(mb, x => true);
						}
				}
			}
		}

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb._awoken)
			{
				mb._awoken = true;
				CallMessage(mb, "Awake", null);
			}
			if (mb._enabled && !mb._destroyed && mb._go.activeInHierarchy) CallMessage(mb, "OnEnable", null);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj is null || obj._destroyed) return;
			// Outside a Step, a zero delay destroys the object at once here, while Unity's Destroy
			// always waits until after the current frame's Update loop.
			if (!_inStep && t <= 0f) DestroyNow(obj);
			else _destroyQueue.Add(new KeyValuePair<Object, double>(obj, _time + Math.Max(0f, t)));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj._destroyed) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform t) DestroyGameObject(t.gameObject);
			else if (obj is Component c) DestroyComponent(c);
			else obj._destroyed = true;
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> list = Subtree(root);
			bool[] active = list.ConvertAll(g => g.activeInHierarchy).ToArray();
			for (int i = 0; i < list.Count; i++)
				if (active[i])
					foreach (Component c in list[i]._components.ToArray())
						if (c is MonoBehaviour mb && !mb._destroyed && mb._awoken && mb._enabled) CallMessage(mb, "OnDisable", null);
			foreach (GameObject g in list)
				foreach (Component c in g._components.ToArray())
					if (c is MonoBehaviour mb && !mb._destroyed && mb._awoken) CallMessage(mb, "OnDestroy", null);
			if (root.transform._parent != null)
			{
				root.transform._parent._children.Remove(root.transform);
				root.transform._parent = null;
			}
			foreach (GameObject g in list)
			{
				g._destroyed = true;
				foreach (Component c in g._components)
				{
					c._destroyed = true;
					if (c is MonoBehaviour mb) Forget(mb);
				}
				_objects.Remove(g);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb._awoken && mb._enabled && mb._go.activeInHierarchy) CallMessage(mb, "OnDisable", null);
				if (mb._awoken) CallMessage(mb, "OnDestroy", null);
				Forget(mb);
			}
			c._go._components.Remove(c);
			c._destroyed = true;
		}

		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb, x => true);
			_invokes.RemoveAll(e => e.owner == (object)mb);
		}
		#endregion

		#region Messages
		// Calls the instance method of that name (public or not, most derived first); one parameter gets arg.
		internal static object CallMessage(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg);
			if (m == null) return null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
				{
					object a = arg;
					if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
					args = new object[] { a };
				}
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return null;
		}

		static MethodInfo FindMethod(Type type, string name, object arg)
		{
			MethodInfo[] found;
			if (!_methods.TryGetValue((type, name), out found))
			{
				found = new MethodInfo[0];
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					List<MethodInfo> ms = new List<MethodInfo>();
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) ms.Add(m);
					if (ms.Count > 0) { found = ms.ToArray(); break; }
				}
				_methods[(type, name)] = found;
			}
			if (found.Length == 0) return null;
			MethodInfo none = Array.Find(found, m => m.GetParameters().Length == 0);
			if (arg != null)
			{
				MethodInfo fit = Array.Find(found, m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
				if (fit != null) return fit;
			}
			return none ?? found[0];
		}

		internal static void SendMessage(GameObject go, string name, object arg, bool broadcast)
		{
			if (go is null || go._destroyed) return;
			List<GameObject> targets = broadcast ? Subtree(go) : new List<GameObject> { go };
			foreach (GameObject g in targets)
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g._components.ToArray())
					if (c is MonoBehaviour mb && !mb._destroyed) CallMessage(mb, name, arg);
			}
		}

		internal static void LogException(Exception e)
		{
			string stack = e.StackTrace ?? "";
			int nl = stack.IndexOf('\n');
			string first = (nl >= 0 ? stack.Substring(0, nl) : stack).Trim();
			// Only the first stack line is kept here, whereas Unity logs an exception with its
			// full stack trace.
			Debug.LogError("Exception: " + e.GetType().FullName + ": " + e.Message + (first.Length > 0 ? " " + first : ""));
		}
		#endregion

		#region Coroutines and invokes
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (mb._destroyed || mb._go == null || !mb._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			_coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			object y;
			try
			{
				if (!c.routine.MoveNext()) { Finish(c); return; }
				y = c.routine.Current;
			}
			catch (Exception e)
			{
				LogException(e);
				Finish(c);
				return;
			}
			if (c.done) return;
			c.www = null;
			c.inner = null;
			c.resumeTime = double.MinValue;
			c.resumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds w) c.resumeTime = _time + w.seconds;
			else if (y is WWW www) c.www = www;
			else if (y is Coroutine co) c.inner = co;
			else if (y is IEnumerator e) c.inner = StartCoroutine(c.owner, e, null);
		}

		static bool Ready(Coroutine c)
		{
			if (Time.frameCount < c.resumeFrame) return false;
			if (_time < c.resumeTime - Eps) return false;
			if (c.inner != null && !c.inner.done) return false;
			if (c.www != null) c.www.WaitDone();
			return true;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			_coroutines.Remove(c);
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in _coroutines.ToArray())
				if (c.owner == (object)mb && which(c)) Finish(c);
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float time)
		{
			_invokes.Add(new InvokeEntry { owner = mb, name = name, due = _time + time });
		}

		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			_invokes.RemoveAll(e => e.owner == (object)mb && (name == null || e.name == name));
		}
		#endregion
	}

	public sealed class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}
