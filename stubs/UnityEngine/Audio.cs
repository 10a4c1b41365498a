// Stand-in for the Unity 4 engine (UnityEngine): AudioSource, AudioClip, AudioListener (no sound); headless, no rendering.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;

		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		bool _playing;
		float _time;
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;

		public bool isPlaying { get { return _playing; } }

		public void Play()
		{
			_playing = clip != null;
			_time = 0f;
		}

		/// <summary>
		/// This stub ignores the clip and plays nothing; Unity plays it once.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { _playing = false; _time = 0f; }

		internal override void EngineTick(float dt)
		{
			if (!_playing || clip == null) return;
			_time += dt * Math.Abs(pitch);
			if (_time >= clip.length) { _playing = false; _time = 0f; }
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
