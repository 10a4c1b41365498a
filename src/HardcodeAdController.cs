using UnityEngine;

/// <summary>
/// In-house ads for when no video is served: each opens its store link once; the reward
/// (500 coins) is paid by GameController when the app gets focus back.
/// </summary>
public static class HardcodeAdController
{
	private static readonly string[] adLinks =
	{
		"market://details?id=com.example.footballquiz",
		"market://details?id=com.example.penaltykick",
		"market://details?id=com.example.goalkeeper"
	};

	private const string watchedKey = "HardcodeAdWatched_";

	public static bool isPendingAdReward;

	public static bool isAllAdWatched
	{
		get { return nextUnwatched() < 0; }
	}

	/// <summary>
	/// index -1 opens the next ad not yet watched.
	/// </summary>
	public static void ShowAd(int index)
	{
		if(index < 0)
		{
			index = nextUnwatched();
			if(index < 0)
			{
				return;
			}
		}
		PlayerPrefs.SetInt(watchedKey + index, 1);
		isPendingAdReward = true;
		Application.OpenURL(adLinks[index]);
	}

	private static int nextUnwatched()
	{
		for(int i = 0; i < adLinks.Length; i++)
		{
			if(PlayerPrefs.GetInt(watchedKey + i, 0) == 0)
			{
				return i;
			}
		}
		return -1;
	}
}
