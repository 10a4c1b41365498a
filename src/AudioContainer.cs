using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sound clips by name, loaded once from Resources/Audio.
/// </summary>
public static class AudioContainer
{
	private static Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

	public static AudioClip getAudioClip(string name)
	{
		AudioClip clip;
		if (!_clips.TryGetValue(name, out clip))
		{
			clip = Resources.Load("Audio/" + name, typeof(AudioClip)) as AudioClip;
			_clips[name] = clip;
		}
		return clip;
	}
}
