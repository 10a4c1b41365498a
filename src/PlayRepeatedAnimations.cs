/*
 * Keeps the legacy Animation component playing: Start picks a first clip, and Update picks the
 * next whenever playback stops or reaches the clip's length, in order, at random, or at random
 * without repeating.
 */
using UnityEngine;

public class PlayRepeatedAnimations : MonoBehaviour 
{
		
	#region private member
	int index = 0;
	#endregion
	
	#region public member
	public PlayRepeatedAnimationsMode mode = PlayRepeatedAnimationsMode.RANDOM_ALWAYS_DIFFERENT_FROM_LAST;
	#endregion
	
	
	void Awake()
	{
		
	}

	void Start () 
	{
		PlayAnimation(true);
	}
	

	void Update () 
	{
		if(!animation.isPlaying || animation[animation.clip.name].time >= animation.clip.length)
		{	
			PlayAnimation(false);
		}
	}
	
	void PlayAnimation(bool start)
	{
		switch(mode)
		{
			case PlayRepeatedAnimationsMode.IN_ORDER:
				
				if(start)
				{
					index = 0;
				}
				else
				{
					index = (index+1) % animation.GetClipCount();
				}
				
				break;
			case PlayRepeatedAnimationsMode.RANDOM:
				
				index = Random.Range(0, animation.GetClipCount());
				
				break;
			case PlayRepeatedAnimationsMode.RANDOM_ALWAYS_DIFFERENT_FROM_LAST:
				
				if(start)
				{
					goto case PlayRepeatedAnimationsMode.RANDOM;
				}
				else
				{
					if(animation.GetClipCount() > 1)
					{
						int temp = Random.Range(0, animation.GetClipCount() - 1);
						// Draws from count-1 slots and skips the current index: with 3 clips and
						// index 1, temp 0 gives 0 and temp 1 gives 2.
						index = temp < index? temp :  (temp+1);
					}
					else
						index = 0;
				}
				
				break;
		}
	    
		int i = 0;
		// The index is matched against the order in which the component enumerates its states.
		foreach (AnimationState state in animation)
		{
			if(i == index)
			{
				animation.clip = state.clip;
			    animation.Play(state.name);				
				break;
			}
			
			i++;
		}
	}
}
