// Stand-in for the Unity 4 engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines, invokes); headless, no rendering.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go == null ? null : _go.transform; } }
		public override string name { get { return _go == null ? base.name : _go.name; } set { if (_go == null) base.name = value; else _go.name = value; } }

		public AudioSource audio { get { return _go.audio; } }
		public Animation animation { get { return _go.GetComponent<Animation>(); } }
		public Collider collider { get { return _go.GetComponent<Collider>(); } }

		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }

		// Per-frame work of the engine's own components (animation, audio).
		internal virtual void EngineTick(float dt) { }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb._awoken && _go != null && _go.activeInHierarchy && !_destroyed)
					Engine.CallMessage(mb, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator e = Engine.CallMessage(this, methodName, value) as IEnumerator;
			return e == null ? null : Engine.StartCoroutine(this, e, methodName);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public void CancelInvoke(string methodName = null) { Engine.CancelInvokes(this, methodName); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int resumeFrame;
		internal double resumeTime = double.MinValue;
		internal WWW www;
		internal Coroutine inner;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Engine.Advance has no case for this type, so yielding it here only waits one frame like
	/// yielding null; Unity resumes after the next FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate { }
}
