/*
 * Keeps the player's settings, currencies, characters, missions, upgrade levels, stats, referral
 * and review state in PlayerPrefs, one key per property with a fixed default used when the key is
 * missing. Per-character values use a key made of a prefix plus the character name. Achieved
 * missions share one string of keys, each followed by a separator. The sound volume setter alone
 * raises an event, and only when the stored value changes. Other code reads and writes these
 * properties directly, as PPAController does with totalGames and PurchaseController with currency.
 */
using UnityEngine;
using System;

/// <summary>
/// The saved game data. Every member reads and writes PlayerPrefs under its own key at once, so
/// nothing is cached here; bools are kept as 0/1.
/// </summary>
public static class PlayerData
{
	/// <summary>
	/// Raised with the new volume only by the settingsSoundVolume setter, after the value is
	/// stored.
	/// </summary>
	public static event Action<float> OnSoundVolumeChanged;

	/// <summary>
	/// Written after every mission key, so a mission key must not contain a comma or it would read
	/// back as two entries.
	/// </summary>
	private const string MISSION_SEPARATOR = ",";

	#region helpers
	/// <summary>
	/// The default goes in as 1 or 0, so a missing key yields it; any stored nonzero int reads as
	/// true, not just 1.
	/// </summary>
	private static bool getBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	private static void setBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
	#endregion

	#region settings
	/// <summary>
	/// Defaults to 1 (full volume) on a save that never set it.
	/// </summary>
	public static float settingsSoundVolume
	{
		get { return PlayerPrefs.GetFloat("settingsSoundVolume", 1f); }
		set
		{
			// Compared before writing, because a read after SetFloat would always equal value.
			// Stored 1, set 0.5: changed, event with 0.5; set 0.5 again: no event.
			bool changed = value != settingsSoundVolume;
			PlayerPrefs.SetFloat("settingsSoundVolume", value);
			if (changed && OnSoundVolumeChanged != null)
			{
				OnSoundVolumeChanged(value);
			}
		}
	}

	/// <summary>
	/// Defaults to 1 when unset.
	/// </summary>
	public static float settingsSensitivity
	{
		get { return PlayerPrefs.GetFloat("settingsSensitivity", 1f); }
		set { PlayerPrefs.SetFloat("settingsSensitivity", value); }
	}
	#endregion

	#region currencies
	public static int currency
	{
		get { return PlayerPrefs.GetInt("currency", 0); }
		set { PlayerPrefs.SetInt("currency", value); }
	}

	public static int gems
	{
		get { return PlayerPrefs.GetInt("gems", 0); }
		set { PlayerPrefs.SetInt("gems", value); }
	}

	/// <summary>
	/// A fresh save starts with 5, unlike the other currencies, which start at 0.
	/// </summary>
	public static int energy
	{
		get { return PlayerPrefs.GetInt("energy", 5); }
		set { PlayerPrefs.SetInt("energy", value); }
	}
	#endregion

	#region characters
	/// <summary>
	/// The character the runners are built from; unset means the scene's own character
	/// (GameCharSceneInfo.ownedChar).
	/// </summary>
	public static string currentCharacter
	{
		get
		{
			string character = PlayerPrefs.GetString("currentCharacter", string.Empty);
			// An empty stored name counts as unset, so assigning string.Empty brings back the
			// scene's default; the scene setting is looked up on every such read.
			if (character == string.Empty)
			{
				character = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().ownedChar;
			}
			return character;
		}
		set { PlayerPrefs.SetString("currentCharacter", value); }
	}

	/// <summary>
	/// One key per character name; a character never set reads as locked.
	/// </summary>
	public static bool getCharacterUnlocked(string character)
	{
		return getBool("characterUnlocked_" + character, false);
	}

	public static void setCharacterUnlocked(string character, bool unlocked)
	{
		setBool("characterUnlocked_" + character, unlocked);
	}

	/// <summary>
	/// The shirt name of the character, string.Empty when it wears the default one.
	/// </summary>
	public static string GetCharacterShirt(string character)
	{
		// Only read here; an unset key gives string.Empty, the default shirt.
		return PlayerPrefs.GetString("characterShirt_" + character, string.Empty);
	}
	#endregion

	#region missions
	/// <summary>
	/// Stored as keys each followed by the separator, e.g. "runA,runB,"; empty when none are
	/// achieved.
	/// </summary>
	private static string achievedMissions
	{
		get { return PlayerPrefs.GetString("achievedMissions", string.Empty); }
		set { PlayerPrefs.SetString("achievedMissions", value); }
	}

	private static string[] achievedMissionList()
	{
		// RemoveEmptyEntries drops the empty piece after the trailing separator: "runA,runB,"
		// gives two entries, and an empty store gives none.
		return achievedMissions.Split(new string[] { MISSION_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
	}

	public static bool isMissionAchieved(string missionKey)
	{
		// Matches whole entries exactly and case-sensitively, so "run" does not match "runA".
		return Array.IndexOf(achievedMissionList(), missionKey) >= 0;
	}

	public static void setMissionAchieved(string missionKey)
	{
		// A key already present is not appended again, so the count stays the number of distinct
		// keys.
		if (!isMissionAchieved(missionKey))
		{
			achievedMissions = achievedMissions + missionKey + MISSION_SEPARATOR;
		}
	}

	/// <summary>
	/// Splits the stored string anew on each call.
	/// </summary>
	public static int getAchievedMissionCount()
	{
		return achievedMissionList().Length;
	}

	public static bool lastTimeHaveSentAchievement
	{
		get { return getBool("lastTimeHaveSentAchievement", false); }
		set { setBool("lastTimeHaveSentAchievement", value); }
	}
	#endregion

	#region powerup levels
	/// <summary>
	/// Upgrade levels start at 0 on a fresh save.
	/// </summary>
	public static int powerupMagnet
	{
		get { return PlayerPrefs.GetInt("powerupMagnet", 0); }
		set { PlayerPrefs.SetInt("powerupMagnet", value); }
	}

	public static int powerupMegaCoin
	{
		get { return PlayerPrefs.GetInt("powerupMegaCoin", 0); }
		set { PlayerPrefs.SetInt("powerupMegaCoin", value); }
	}

	public static int powerupBoost
	{
		get { return PlayerPrefs.GetInt("powerupBoost", 0); }
		set { PlayerPrefs.SetInt("powerupBoost", value); }
	}

	public static int powerupCoinValues
	{
		get { return PlayerPrefs.GetInt("powerupCoinValues", 0); }
		set { PlayerPrefs.SetInt("powerupCoinValues", value); }
	}

	public static int powerupInvisibility
	{
		get { return PlayerPrefs.GetInt("powerupInvisibility", 0); }
		set { PlayerPrefs.SetInt("powerupInvisibility", value); }
	}

	public static int powerupChestGuard
	{
		get { return PlayerPrefs.GetInt("powerupChestGuard", 0); }
		set { PlayerPrefs.SetInt("powerupChestGuard", value); }
	}

	public static int powerupLegGuard
	{
		get { return PlayerPrefs.GetInt("powerupLegGuard", 0); }
		set { PlayerPrefs.SetInt("powerupLegGuard", value); }
	}
	#endregion

	#region utilities
	/// <summary>
	/// Owned utility counts, 0 when never set.
	/// </summary>
	public static int utilsAhead1000
	{
		get { return PlayerPrefs.GetInt("utilsAhead1000", 0); }
		set { PlayerPrefs.SetInt("utilsAhead1000", value); }
	}

	public static int utilsAhead2500
	{
		get { return PlayerPrefs.GetInt("utilsAhead2500", 0); }
		set { PlayerPrefs.SetInt("utilsAhead2500", value); }
	}

	public static int utilsHelmet
	{
		get { return PlayerPrefs.GetInt("utilsHelmet", 0); }
		set { PlayerPrefs.SetInt("utilsHelmet", value); }
	}

	public static int utilsResurrect
	{
		get { return PlayerPrefs.GetInt("utilsResurrect", 0); }
		set { PlayerPrefs.SetInt("utilsResurrect", value); }
	}
	#endregion

	#region stats
	/// <summary>
	/// PPAController compares this with its milestones at each game over, so raising it can trigger
	/// milestone events.
	/// </summary>
	public static int totalGames
	{
		get { return PlayerPrefs.GetInt("totalGames", 0); }
		set { PlayerPrefs.SetInt("totalGames", value); }
	}

	/// <summary>
	/// All stats start at 0 on a fresh save.
	/// </summary>
	public static int highestScore
	{
		get { return PlayerPrefs.GetInt("highestScore", 0); }
		set { PlayerPrefs.SetInt("highestScore", value); }
	}

	public static int longestRun
	{
		get { return PlayerPrefs.GetInt("longestRun", 0); }
		set { PlayerPrefs.SetInt("longestRun", value); }
	}

	public static int totalDistance
	{
		get { return PlayerPrefs.GetInt("totalDistance", 0); }
		set { PlayerPrefs.SetInt("totalDistance", value); }
	}

	public static int mostCoins
	{
		get { return PlayerPrefs.GetInt("mostCoins", 0); }
		set { PlayerPrefs.SetInt("mostCoins", value); }
	}

	public static int lastRun
	{
		get { return PlayerPrefs.GetInt("lastRun", 0); }
		set { PlayerPrefs.SetInt("lastRun", value); }
	}

	public static int totalCoins
	{
		get { return PlayerPrefs.GetInt("totalCoins", 0); }
		set { PlayerPrefs.SetInt("totalCoins", value); }
	}

	public static int highestMultiplier
	{
		get { return PlayerPrefs.GetInt("highestMultiplier", 0); }
		set { PlayerPrefs.SetInt("highestMultiplier", value); }
	}

	/// <summary>
	/// A high score still to post to the Facebook leaderboard; 0 when none is pending.
	/// </summary>
	public static int pendToPostHighestScore
	{
		get { return PlayerPrefs.GetInt("pendToPostHighestScore", 0); }
		set { PlayerPrefs.SetInt("pendToPostHighestScore", value); }
	}
	#endregion

	#region referral
	public static string referralCode
	{
		// string.Empty until a code is stored.
		get { return PlayerPrefs.GetString("referralCode", string.Empty); }
		set { PlayerPrefs.SetString("referralCode", value); }
	}

	/// <summary>
	/// The codes entered so far, each followed by "_".
	/// </summary>
	public static string referralSubmittedCodes
	{
		get { return PlayerPrefs.GetString("referralSubmittedCodes", string.Empty); }
		set { PlayerPrefs.SetString("referralSubmittedCodes", value); }
	}

	public static int referredFriends
	{
		get { return PlayerPrefs.GetInt("referredFriends", 0); }
		set { PlayerPrefs.SetInt("referredFriends", value); }
	}

	public static bool referralCodeEntered
	{
		get { return getBool("referralCodeEntered", false); }
		set { setBool("referralCodeEntered", value); }
	}

	public static bool referralCodeShared
	{
		get { return getBool("referralCodeShared", false); }
		set { setBool("referralCodeShared", value); }
	}

	/// <summary>
	/// Kept as a string; string.Empty when never set.
	/// </summary>
	public static string lastTimeCheckReferral
	{
		get { return PlayerPrefs.GetString("lastTimeCheckReferral", string.Empty); }
		set { PlayerPrefs.SetString("lastTimeCheckReferral", value); }
	}
	#endregion

	#region review and others
	public static bool isReviewed
	{
		get { return getBool("isReviewed", false); }
		set { setBool("isReviewed", value); }
	}

	/// <summary>
	/// When to ask for a review again, as DateTime.ToString(); string.Empty when unset.
	/// </summary>
	public static string nextReviewTime
	{
		get { return PlayerPrefs.GetString("nextReviewTime", string.Empty); }
		set { PlayerPrefs.SetString("nextReviewTime", value); }
	}

	public static bool isNextpeerOn
	{
		get { return getBool("isNextpeerOn", false); }
		set { setBool("isNextpeerOn", value); }
	}

	/// <summary>
	/// The last road tutorial step shown; -1 before the first.
	/// </summary>
	public static int currentRoadTutorialProgress
	{
		// Defaults to -1 so that step 0 still counts as not shown.
		get { return PlayerPrefs.GetInt("currentRoadTutorialProgress", -1); }
		set { PlayerPrefs.SetInt("currentRoadTutorialProgress", value); }
	}
	#endregion
}
