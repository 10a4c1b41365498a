// Stand-in for Prime31's PlayGameServices (Google Play Games: sign-in and leaderboard printed).
using UnityEngine;

public static class PlayGameServices
{
	static bool mSignedIn = false;

	public static bool isSignedIn()
	{
		return mSignedIn;
	}

	public static void authenticate()
	{
		mSignedIn = true;
		Debug.Log("Play Games: signed in");
	}

	public static void showLeaderboard(string leaderboardId)
	{
		Debug.Log("Play Games: leaderboard " + leaderboardId);
	}
}
