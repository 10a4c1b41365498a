using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The daily bonus page, also used as the "win prize" page of the game over screen. Opening the
/// gift grants one random reward of GameCharSceneInfo.dailyRewardMappings.
/// </summary>
public class DailyBonusController : MonoBehaviour
{
	public static event Action OnFinishGetBonusGift;

	private static DailyBonusController _instance;

	public GameObject dailyBonusPage;
	public GameObject winPrizePage;
	public UILabel prizeLabel;
	/// <summary>
	/// Seconds the granted prize stays on the page before the title returns.
	/// </summary>
	public float showPrizeTime = 2f;

	private bool _isDailyBonus = true;

	#region prop
	public static DailyBonusController instance { get { return _instance; } }
	#endregion

	void Awake()
	{
		_instance = this;
		GameController.OnDailyBonusOpenButtonPressed += onOpenButtonPressed;
		GameController.OnGameStateChanged += onGameStateChanged;
	}

	void Start()
	{
		SetPageType(_isDailyBonus);
	}

	void OnDestroy()
	{
		GameController.OnDailyBonusOpenButtonPressed -= onOpenButtonPressed;
		GameController.OnGameStateChanged -= onGameStateChanged;
	}

	public void SetPageType(bool isDailyBonus)
	{
		_isDailyBonus = isDailyBonus;
		dailyBonusPage.SetActive(isDailyBonus);
		winPrizePage.SetActive(!isDailyBonus);
		prizeLabel.text = string.Empty;
	}

	private void onGameStateChanged(GameController.gameState lastState, GameController.gameState state)
	{
		// Leaving the page puts it back to the daily bonus, so the title's button shows that one.
		if(lastState == GameController.gameState.dailyBonus && state != GameController.gameState.dailyBonus)
		{
			StopAllCoroutines();
			SetPageType(true);
		}
	}

	private void onOpenButtonPressed()
	{
		DailyRewardMapping[] rewards = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().dailyRewardMappings;
		string item = rewards[UnityEngine.Random.Range(0, rewards.Length)].item;
		Debug.Log((_isDailyBonus ? "Daily bonus" : "Win prize") + ": " + item);
		prizeLabel.text = grant(item);
		StartCoroutine(finishAfterShowingPrize());
	}

	IEnumerator finishAfterShowingPrize()
	{
		yield return new WaitForSeconds(showPrizeTime);
		if(OnFinishGetBonusGift != null)
		{
			OnFinishGetBonusGift();
		}
	}

	/// <summary>
	/// Grants an item named "Type" or "Type_amount", e.g. "Coin_500", "Gem_1", "Ahead1000", where
	/// Type is a CurrencyType or a StoreUtil.UtilityType; returns the text shown for it.
	/// </summary>
	private string grant(string item)
	{
		string type = item;
		int amount = 1;
		int separator = item.LastIndexOf('_');
		if(separator > 0 && int.TryParse(item.Substring(separator + 1), out amount))
		{
			type = item.Substring(0, separator);
		}
		else
		{
			amount = 1;
		}

		Localization loc = Localization.instance;
		if(Enum.IsDefined(typeof(CurrencyType), type))
		{
			switch((CurrencyType)Enum.Parse(typeof(CurrencyType), type))
			{
			case CurrencyType.Coin:
				PlayerData.currency += amount;
				return amount + " " + loc.Get("Coins");
			case CurrencyType.Gem:
				PlayerData.gems += amount;
				return amount + " " + (amount > 1 ? loc.Get("Gems") : loc.Get("Gem"));
			}
		}
		else if(Enum.IsDefined(typeof(StoreUtil.UtilityType), type))
		{
			switch((StoreUtil.UtilityType)Enum.Parse(typeof(StoreUtil.UtilityType), type))
			{
			case StoreUtil.UtilityType.Ahead1000:
				PlayerData.utilsAhead1000 += amount;
				break;
			case StoreUtil.UtilityType.Ahead2500:
				PlayerData.utilsAhead2500 += amount;
				break;
			case StoreUtil.UtilityType.Resurrect:
				PlayerData.utilsResurrect += amount;
				break;
			case StoreUtil.UtilityType.Helmet:
				PlayerData.utilsHelmet += amount;
				break;
			}
			return amount + " " + loc.Get(type);
		}
		Debug.LogWarning("Unknown daily reward " + item);
		return string.Empty;
	}
}
