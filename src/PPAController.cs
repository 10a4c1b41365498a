using System;
using UnityEngine;

/// <summary>
/// Pay-per-action milestones: games played. Each is raised once (OnPPACompleted with the
/// milestone's number), when a game over finds the player has reached it; EvsarixController
/// reports it as an app event.
/// </summary>
public class PPAController : MonoBehaviour
{
	public static event Action<string> OnPPACompleted;

	public int[] gamesMilestones = { 1, 5, 10, 25, 50 };

	private const string reportedKey = "PPAReported_";

	void Awake()
	{
		GameController.OnGameStateChanged += onGameStateChanged;
	}

	void OnDestroy()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
	}

	void onGameStateChanged(GameController.gameState oldState, GameController.gameState newState)
	{
		if(newState != GameController.gameState.gameOver)
		{
			return;
		}
		foreach(int milestone in gamesMilestones)
		{
			if(PlayerData.totalGames >= milestone && PlayerPrefs.GetInt(reportedKey + milestone, 0) == 0)
			{
				PlayerPrefs.SetInt(reportedKey + milestone, 1);
				if(OnPPACompleted != null)
				{
					OnPPACompleted(milestone.ToString());
				}
			}
		}
	}
}
