using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character on the title screen. A poke plays one of its alternate idles, then its idle
/// again.
/// </summary>
public class CageController : MonoBehaviour
{
	private static CageController _instance;

	public AnimationClip clipIdle;
	public List<AnimationClip> clipsIdleAlternate = new List<AnimationClip>();

	public static CageController GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		animation.Play(clipIdle.name);
	}

	public void playIdleAlternate()
	{
		AnimationClip clip = clipsIdleAlternate[Random.Range(0, clipsIdleAlternate.Count)];
		Debug.Log("CageController idle alternate " + clip.name);
		animation.CrossFade(clip.name);
		animation.CrossFadeQueued(clipIdle.name);
	}
}
