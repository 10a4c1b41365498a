// Stand-in for the Unity 4 engine (UnityEngine): AudioSource, AudioClip, AudioListener (no sound); headless, no rendering.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;

		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		internal bool _playing;
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float time;

		public bool isPlaying { get { return _playing; } }

		public void Play()
		{
			_playing = clip != null;
			time = 0f;
		}

		public void Play(ulong delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { _playing = false; time = 0f; }
		public void Pause() { _playing = false; }

		internal override void EngineTick(float dt)
		{
			if (!_playing || clip == null) return;
			time += dt * Math.Abs(pitch);
			if (time >= clip.length)
			{
				if (loop) time = clip.length > 0f ? time % clip.length : 0f;
				else { _playing = false; time = 0f; }
			}
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
