// Stand-in for the Unity 4 engine (UnityEngine): legacy Animation, AnimationState, AnimationClip, AnimationCurve; headless, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	[Serializable]
	public class AnimationState
	{
		internal Animation _owner;
		internal bool _playing;
		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode = WrapMode.Default;
		public int layer;
		public bool enabled { get { return _playing; } set { _playing = value; } }

		public float length { get { return clip == null ? 0f : clip.length; } }
		public float weight { get { return _playing ? 1f : 0f; } set { } }
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (_owner != null && _owner.wrapMode != WrapMode.Default) return _owner.wrapMode;
				if (clip != null && clip.wrapMode != WrapMode.Default) return clip.wrapMode;
				return WrapMode.Once;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> _states = new List<AnimationState>();
		internal List<string> _queue = new List<string>();
		internal bool _autoPlayed;
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationState this[string name]
		{
			get { return _states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null)
			{
				s = new AnimationState { _owner = this, name = newName };
				_states.Add(s);
			}
			s.clip = clip;
			if (this.clip == null) this.clip = clip;
		}

		public void RemoveClip(string clipName) { _states.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { _states.RemoveAll(s => s.clip == clip); }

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

		public bool Play() { return Play(PlayMode.StopSameLayer); }

		public bool Play(PlayMode mode)
		{
			if (clip == null) return false;
			AnimationState s = _states.Find(x => x.clip == clip);
			if (s == null) { AddClip(clip, clip.name); s = this[clip.name]; }
			return Play(s.name, mode);
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in _states)
				if (o != s && o._playing) { o._playing = false; o.time = 0f; }
			_queue.Clear();
			if (!s._playing) { s._playing = true; s.time = 0f; }
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) { Play(animation); }

		public AnimationState PlayQueued(string animation) { return CrossFadeQueued(animation, 0f, QueueMode.CompleteOthers); }
		public AnimationState CrossFadeQueued(string animation) { return CrossFadeQueued(animation, 0.3f, QueueMode.CompleteOthers); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation);
			else _queue.Add(animation);
			return s;
		}

		public void Stop()
		{
			foreach (AnimationState s in _states) { s._playing = false; s.time = 0f; }
			_queue.Clear();
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) { s._playing = false; s.time = 0f; }
		}

		public void Rewind() { foreach (AnimationState s in _states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		public void Sample() { }

		public IEnumerator GetEnumerator() { return _states.ToArray().GetEnumerator(); }

		internal override void EngineTick(float dt)
		{
			if (!_autoPlayed)
			{
				_autoPlayed = true;
				if (playAutomatically && clip != null && !isPlaying) Play();
			}
			foreach (AnimationState s in _states.ToArray())
			{
				if (!s._playing) continue;
				s.time += dt * s.speed;
				WrapMode mode = s.EffectiveWrap;
				if ((mode == WrapMode.Once) && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f))
				{
					s._playing = false;
					s.time = 0f;
				}
				else if (mode == WrapMode.ClampForever)
				{
					s.time = Mathf.Clamp(s.time, 0f, s.length);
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
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] _keys;

		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve() { _keys = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return (Keyframe[])_keys.Clone(); }
			set
			{
				_keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return _keys.Length; } }
		public Keyframe this[int index] { get { return _keys[index]; } }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key)
		{
			List<Keyframe> l = new List<Keyframe>(_keys) { key };
			keys = l.ToArray();
			return Array.FindIndex(_keys, k => k.time == key.time);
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
					return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
				}
			}
			return last.value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return Linear(timeStart, valueStart, timeEnd, valueEnd);
		}
	}
}
