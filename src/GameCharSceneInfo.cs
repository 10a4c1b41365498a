/*
 * Serializable configuration records for one game build: its bundle and scene, character prices
 * with per-level upgrade costs, mission rewards, leaderboard IDs, feature flags, and the price
 * tables for consumable packages, powerups, utilities and daily rewards. The record types hold
 * plain fields so they can be serialized and set up as data. PowerupMapping and UpgradeMapping
 * each add a static Find that looks up a cost entry by type and level.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameCharSceneInfo
{
	public string bundleID;
	public GameSeries gameSeries;
	public string ownedChar;
	public string gameScene;
	/// <summary>
	/// One pricing entry per character, each carrying its own upgrade cost table.
	/// </summary>
	public List<CharPricingInfo> charPricing;
	public GameControlType gameControlType;

	// Achievements Mission Requirements
	public List<MissionAchievement> missionAchievementList;

	public string scoreLeaderboardID;
	public string distanceLeaderboardID;

	public UnityEngine.TextAsset[] language;

	// Level Requirement numbers here.
	public bool canContinue;
	public bool canGooglePlayServices;
	public bool hasFacebook;
	public bool hasAmazonGameCircle;
	public ConsumablePackageMapping[] consumablePackageMappings; // Gold, Coin, Powerups, Boosters
	public PowerupMapping[] powerupMappings;
	public UtilMapping[] utilMappings; //Keep item faith granted on game start
	public DailyRewardMapping[] dailyRewardMappings; //Include free/purchasable daily rewards
}

[Serializable]
public class CharPricingInfo
{
	public string charType;
	public CurrencyType currencyType;
	public int price;		
	public string iapIndex;
	public string productId;

	public string iapPricing;

	public UpgradeMapping[] upgradeMappings;

}

[Serializable]
public class MissionAchievement
{
	public MissionsController.MissionList missionKey;
	public string missionGoogleKey;		// key code in Android Strings
	public MissionReward missionReward;
}


#region Purchasing Mapping

[Serializable]
public class ConsumablePackageMapping
{
	public string packageName;
	public CurrencyType type;
	public int quantity;

	/// <summary>
	/// Declaring the parameterized constructor removes C#'s implicit one, so this empty constructor
	/// keeps argument-free creation possible, which the other mapping types also provide.
	/// </summary>
	public ConsumablePackageMapping(){}
	public ConsumablePackageMapping(string _name, CurrencyType _type, int _quantity)
	{
		packageName = _name;
		type = _type;
		quantity = _quantity;
	}
}

[Serializable]
public class PowerupMapping
{
	public PowerupsController.PowerupType type;
	public int level;
	public CurrencyType currency;
	public int cost;

	public PowerupMapping(){}
	public PowerupMapping(
		PowerupsController.PowerupType _type, int _level,
		CurrencyType _currency, int _cost)
	{
		type = _type;level = _level;
		currency = _currency;cost = _cost;
	}	

	/// <summary>
	/// Linear scan returning the first entry matching both type and level, or null when none does,
	/// so callers must check for null. With duplicate entries for the same type and level, the
	/// earlier one always wins. The array and its elements must not be null.
	/// </summary>
	public static PowerupMapping Find(PowerupMapping[] mappings, PowerupsController.PowerupType type, int level)
	{
		for(int i = 0; i < mappings.Length; i ++)
		{
			if(mappings[i].type == type && mappings[i].level == level)
			{
				return mappings[i];
			}
		}  
		return null;
	}
}

#endregion PurchasingMapping

#region Game Utility Mapping

[Serializable]
public class UtilMapping
{
	public StoreUtil.UtilityType type;
	public CurrencyType currency;
	public int cost;

	public UtilMapping(){}
	public UtilMapping(StoreUtil.UtilityType _type, CurrencyType _currency, int _cost)
	{
		type = _type;
		currency = _currency;
		cost = _cost;
	}
}

[Serializable]
public class UpgradeMapping
{
	public UpgradeBtnController.UtilityType type;
	public int level;
	public CurrencyType currency;
	public int cost;
	
	public UpgradeMapping(){}
	public UpgradeMapping(
		UpgradeBtnController.UtilityType _type, int _level,
		CurrencyType _currency, int _cost)
	{
		type = _type;level = _level;
		currency = _currency;cost = _cost;
	}	

	/// <summary>
	/// Same lookup as PowerupMapping.Find: the first entry matching type and level, or null when
	/// there is none.
	/// </summary>
	public static UpgradeMapping Find(UpgradeMapping[] mappings, UpgradeBtnController.UtilityType type, int level)
	{
		for(int i = 0; i < mappings.Length; i ++)
		{
			if(mappings[i].type == type && mappings[i].level == level)
			{
				return mappings[i];
			}
		}  
		return null;
	}
}

#endregion

#region Daily Reward Mapping

[Serializable]
public class DailyRewardMapping
{
	public string item;		// currently uses Utiliy type of StoreUtil and Gold type, both using CurrencyType.
	
	public DailyRewardMapping(){}
	public DailyRewardMapping(string _item)
	{
		item = _item;
	}
}

#endregion DailyReward Mapping
