// Stand-in for the Unity 4 engine (UnityEngine): GameObject (components, activation, find, messages); headless, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		readonly Transform _transform;

		/// <summary>
		/// Any string can be stored here, while Unity rejects a tag not defined in the project's
		/// tag manager with an error.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			base.name = name;
			_transform = new Transform();
			_transform._go = this;
			_components.Add(_transform);
			Engine.Register(this);
			if (components != null)
				foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed || !_activeSelf) return false;
				Transform p = _transform._parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			Engine.RunActivation(this, () => _activeSelf = value, false);
		}

		public void SetActiveRecursively(bool state)
		{
			Engine.RunActivation(this, () => { foreach (GameObject go in Engine.Subtree(this)) go._activeSelf = state; }, false);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = Engine.CreateComponent(componentType);
			c._go = this;
			_components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour mb) Engine.AwakeAndEnable(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return _components.Find(c => !c._destroyed && type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in _components)
				if (!c._destroyed && c is T t) r.Add(t);
			return r.ToArray();
		}

		// Self first, then the children depth-first; inactive objects are skipped unless asked for.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> r = new List<T>();
			foreach (GameObject go in Engine.Subtree(this))
				if (includeInactive || go.activeInHierarchy) r.AddRange(go.GetComponents<T>());
			return r.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		/// <summary>
		/// A missing receiver is silently ignored here, while Unity's default option,
		/// RequireReceiver, logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null) { Engine.SendMessage(this, methodName, value, false); }
		public void BroadcastMessage(string methodName, object parameter = null) { Engine.SendMessage(this, methodName, parameter, true); }

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy || go.name != parts[0]) continue;
				if (name.StartsWith("/") && go._transform._parent != null) continue;
				Transform t = go._transform;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					t = t.FindChild(parts[i]);
					if (t != null && !t.gameObject.activeInHierarchy) t = null;
				}
				if (t != null) return t.gameObject;
			}
			return null;
		}
	}
}
