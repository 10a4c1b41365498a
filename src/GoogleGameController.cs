using UnityEngine;

/// <summary>
/// Google Play Games front-end: a button signs in first when needed, then opens its page.
/// </summary>
public class GoogleGameController : MonoBehaviour
{
	private static GoogleGameController _instance;

	public static GoogleGameController GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
	}

	public void clickedBtn(GoogleGameBtnType type)
	{
		if(!PlayGameServices.isSignedIn())
		{
			PlayGameServices.authenticate();
		}
		if(!PlayGameServices.isSignedIn())
		{
			return;
		}

		switch(type)
		{
		case GoogleGameBtnType.LeaderBoard:
			PlayGameServices.showLeaderboard(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID);
			break;
		}
	}
}
