// Stand-in for the Unity 4 engine (UnityEngine): legacy Animation, AnimationState, AnimationClip, AnimationCurve; headless, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's WrapMode also has Clamp, PingPong and ClampForever; this stub has only these three
	/// members.
	/// </summary>
	public enum WrapMode { Default, Once, Loop }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	[Serializable]
	public class AnimationState
	{
		internal bool _playing;
		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode = WrapMode.Default;

		public float length { get { return clip == null ? 0f : clip.length; } }
		public float weight { get { return _playing ? 1f : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } }

		internal WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (clip != null && clip.wrapMode != WrapMode.Default) return clip.wrapMode;
				return WrapMode.Once;
			}
		}
	}

	// Plays its clip on its first frame (playAutomatically); a crossfade switches at once.
	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> _states = new List<AnimationState>();
		internal List<string> _queue = new List<string>();
		internal bool _autoPlayed;
		public AnimationClip clip;

		public AnimationState this[string name]
		{
			get { return _states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null)
			{
				s = new AnimationState { name = newName };
				_states.Add(s);
			}
			s.clip = clip;
			if (this.clip == null) this.clip = clip;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s == null ? null : s.clip;
		}

		public int GetClipCount() { return _states.Count; }

		public bool isPlaying { get { return _states.Exists(s => s._playing); } }

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s._playing;
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in _states)
				if (o != s && o._playing) { o._playing = false; o.time = 0f; }
			_queue.Clear();
			if (!s._playing) { s._playing = true; s.time = 0f; }
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

		/// <summary>
		/// Unity's CrossFadeQueued returns a new duplicate state for the queued play; this stub
		/// returns the named state itself and queues only its name.
		/// </summary>
		public AnimationState CrossFadeQueued(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			if (!isPlaying) Play(animation);
			else _queue.Add(animation);
			return s;
		}

		public void Stop()
		{
			foreach (AnimationState s in _states) { s._playing = false; s.time = 0f; }
			_queue.Clear();
		}

		public IEnumerator GetEnumerator() { return _states.ToArray().GetEnumerator(); }

		internal override void EngineTick(float dt)
		{
			if (!_autoPlayed)
			{
				_autoPlayed = true;
				if (clip != null && !isPlaying)
				{
					AnimationState auto = _states.Find(x => x.clip == clip);
					if (auto == null) { AddClip(clip, clip.name); auto = this[clip.name]; }
					Play(auto.name);
				}
			}
			foreach (AnimationState s in _states.ToArray())
			{
				if (!s._playing) continue;
				s.time += dt * s.speed;
				if (s.EffectiveWrap == WrapMode.Once && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f))
				{
					s._playing = false;
					s.time = 0f;
				}
			}
			if (_queue.Count > 0 && !isPlaying)
			{
				string next = _queue[0];
				_queue.RemoveAt(0);
				AnimationState n = this[next];
				if (n != null) { n._playing = true; n.time = 0f; }
			}
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] _keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			_keys = (Keyframe[])keys.Clone();
			Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float time)
		{
			if (_keys.Length == 0) return 0f;
			if (time <= _keys[0].time) return _keys[0].value;
			Keyframe last = _keys[_keys.Length - 1];
			if (time >= last.time) return last.value;
			for (int i = 1; i < _keys.Length; i++)
			{
				Keyframe a = _keys[i - 1], b = _keys[i];
				if (time <= b.time)
				{
					float span = b.time - a.time;
					// Straight lines join the keys here, while Unity's curve uses each key's
					// tangents, so values between keys can differ from Unity's.
					return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
				}
			}
			return last.value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}
}
