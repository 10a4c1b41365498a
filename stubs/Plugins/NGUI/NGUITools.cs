// Stand-in for NGUI 2.x NGUITools (headless: PlaySound through one shared AudioSource).
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;
		if (mSource == null)
			mSource = new GameObject("NGUI Sound").AddComponent<AudioSource>();
		mSource.PlayOneShot(clip);
		return mSource;
	}
}
