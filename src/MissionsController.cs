/*
 * While the game is playing, Update scans the mission list in order and unlocks at most one
 * unachieved mission whose goal the current run meets. Distance comes from
 * GameController.OnDistanceChanged; the other counts are read straight from GameController.
 * getGoal parses both goal and target from the MissionList name, and isReached and
 * getMissionDescription share it. unlock saves the id, pays the reward, raises OnMissionUnlocked
 * and shows MissionClear, whose timed close restarts with each unlock.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Missions of GameCharSceneInfo.missionAchievementList. Each MissionList id names its goal and
/// target for one run (e.g. Distance300: run 300 in one run), checked against what the run
/// counts. Reaching one unlocks it once: saved in PlayerData, its reward granted, the
/// MissionClear view shown for missionClearTime seconds.
/// </summary>
public class MissionsController : MonoBehaviour
{
	public enum MissionList
	{
		/// <summary>
		/// getCurrentMission returns this when every listed mission is achieved; its name has no
		/// number, so getGoal rejects it.
		/// </summary>
		NONE,
		Distance300,
		Coins30,
		Powerups2,
		Score3000,
		Stumbles2,
		Distance1000,
		Coins100,
		Score10000,
		Powerups5,
		Distance2500
	}

	private enum Goal
	{
		Distance,
		Coins,
		Score,
		Powerups,
		Stumbles
	}

	public static event Action<MissionsController.MissionList> OnMissionUnlocked;

	public UILabel uiLabel_MissionClear;
	public float missionClearTime = 2f;

	private static MissionsController _instance;
	/// <summary>
	/// Last distance from OnDistanceChanged; Distance goals compare against it, and it keeps its
	/// value until the next event.
	/// </summary>
	private int _distance;

	public static MissionsController GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
		GameController.OnDistanceChanged += onDistanceChanged;
	}

	void OnDestroy()
	{
		GameController.OnDistanceChanged -= onDistanceChanged;
	}

	void onDistanceChanged(int distance)
	{
		_distance = distance;
	}

	void Update()
	{
		GameController gameController = GameController.GetInstance();
		if(gameController == null || gameController.currentGameState != GameController.gameState.playing)
		{
			return;
		}

		// One unlock a frame, so each gets its own MissionClear.
		foreach(MissionAchievement mission in getMissions())
		{
			// Achieved missions are skipped first, so each id unlocks once even though the check
			// runs every frame.
			if(!PlayerData.isMissionAchieved(mission.missionKey.ToString()) && isReached(mission.missionKey, gameController))
			{
				unlock(mission);
				break;
			}
		}
	}

	private List<MissionAchievement> getMissions()
	{
		return GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().missionAchievementList;
	}

	/// <summary>
	/// The first mission of the list not yet achieved, or NONE.
	/// </summary>
	public MissionList getCurrentMission()
	{
		foreach(MissionAchievement mission in getMissions())
		{
			if(!PlayerData.isMissionAchieved(mission.missionKey.ToString()))
			{
				return mission.missionKey;
			}
		}
		return MissionList.NONE;
	}

	public string getMissionDescription(MissionList mission)
	{
		Goal goal;
		int target;
		if(!getGoal(mission, out goal, out target))
		{
			return string.Empty;
		}
		Localization loc = Localization.instance;
		switch(goal)
		{
		case Goal.Distance:
			return string.Format(loc.Get("Run {0}m in one run"), target);
		case Goal.Coins:
			return string.Format(loc.Get("Collect {0} coins in one run"), target);
		case Goal.Score:
			return string.Format(loc.Get("Score {0} points in one run"), target);
		case Goal.Powerups:
			return string.Format(loc.Get("Collect {0} power-ups in one run"), target);
		case Goal.Stumbles:
			return string.Format(loc.Get("Stumble {0} times in one run"), target);
		}
		return string.Empty;
	}

	/// <summary>
	/// Reads the goal from the id's name: the words before the number, then the number.
	/// </summary>
	private static bool getGoal(MissionList mission, out Goal goal, out int target)
	{
		string name = mission.ToString();
		int i = 0;
		// Walks to the first digit: for Coins30, i stops at 5, giving goal Coins and target 30.
		while(i < name.Length && !char.IsDigit(name[i]))
		{
			i++;
		}
		goal = Goal.Distance;
		target = 0;
		// Rejects names with no letters before the number, names with no number at all (NONE), and
		// prefixes that are not a Goal.
		if(i == 0 || i == name.Length || !Enum.IsDefined(typeof(Goal), name.Substring(0, i)))
		{
			return false;
		}
		goal = (Goal)Enum.Parse(typeof(Goal), name.Substring(0, i));
		// Returns false if the digits overflow an int, even though goal is already set.
		return int.TryParse(name.Substring(i), out target);
	}

	private bool isReached(MissionList mission, GameController gameController)
	{
		Goal goal;
		int target;
		if(!getGoal(mission, out goal, out target))
		{
			return false;
		}
		switch(goal)
		{
		case Goal.Distance:
			// Distance uses the cached event value; the other goals read GameController's run
			// counters directly.
			return _distance >= target;
		case Goal.Coins:
			return gameController.currentCoins >= target;
		case Goal.Score:
			return gameController.currentScore >= target;
		case Goal.Powerups:
			return gameController.numPowerupsCollected >= target;
		case Goal.Stumbles:
			return gameController.numStumbles >= target;
		}
		return false;
	}

	private void unlock(MissionAchievement mission)
	{
		PlayerData.setMissionAchieved(mission.missionKey.ToString());
		Debug.Log("Mission unlocked: " + mission.missionKey);

		string rewardText = string.Empty;
		MissionReward reward = mission.missionReward;
		// A null reward, or an amount of zero or less, grants nothing and adds no reward line.
		if(reward != null && reward.amount > 0)
		{
			Localization loc = Localization.instance;
			// Only Gem pays gems; Coin and IAP both add to PlayerData.currency.
			if(reward.currency == CurrencyType.Gem)
			{
				PlayerData.gems += reward.amount;
				// For example, a reward of 1 gem reads "+1 Gem" and 3 gems read "+3 Gems".
				rewardText = "\n+" + reward.amount + " " + (reward.amount > 1 ? loc.Get("Gems") : loc.Get("Gem"));
			}
			else
			{
				PlayerData.currency += reward.amount;
				rewardText = "\n+" + reward.amount + " " + loc.Get("Coins");
			}
		}

		if(OnMissionUnlocked != null)
		{
			OnMissionUnlocked(mission.missionKey);
		}

		if(uiLabel_MissionClear != null)
		{
			uiLabel_MissionClear.text = getMissionDescription(mission.missionKey) + rewardText;
		}
		// AddView would move an open MissionClear to the top; this check leaves the stack order
		// alone when the view is already open.
		if(!MenuController.GetInstance().ContainsView(UIViewType.MissionClear))
		{
			MenuController.GetInstance().AddView(UIViewType.MissionClear);
		}
		// Restarting the timer gives a later unlock its full missionClearTime before the view
		// closes.
		CancelInvoke("closeMissionClear");
		Invoke("closeMissionClear", missionClearTime);
	}

	private void closeMissionClear()
	{
		if(MenuController.GetInstance().ContainsView(UIViewType.MissionClear))
		{
			MenuController.GetInstance().RemoveView(UIViewType.MissionClear);
		}
	}
}
