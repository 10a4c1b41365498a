using System;
using UnityEngine;

/// <summary>
/// In-app purchases (through EvsarixController) and in-game purchases with coins or gems.
/// A paid package credits the quantity of its GameCharSceneInfo.consumablePackageMappings
/// entry through OnMoneyReceived or OnGemReceived.
/// </summary>
public class PurchaseController : MonoBehaviour
{
	public static event Action<int, string> OnMoneyReceived;
	public static event Action<int, string> OnGemReceived;

	public static event Action OnPurchasedCharNotEnoughCoins;
	public static event Action OnPurchaseUpgradeNotEnoughCoins;
	public static event Action OnPurchaseStoreNotEnoughCoins;
	public static event Action OnPurchasePowerUpNotEnoughCoins;
	public static event Action OnPurchasedCharNotEnoughGems;
	public static event Action OnPurchaseUpgradeNotEnoughGems;
	public static event Action OnPurchaseStoreNotEnoughGems;
	public static event Action OnPurchasePowerUpNotEnoughGems;

	/// <summary>
	/// Package names of the coin packs "1" to "5" (IAPBtn Pack1 to Pack5).
	/// </summary>
	public string[] coinPackNames = { "coinpack1", "coinpack2", "coinpack3", "coinpack4", "coinpack5" };
	public int winPrizePrice = 500;

	private static PurchaseController _instance;

	public static PurchaseController GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
	}

	#region in-app
	/// <summary>
	/// productId is "1" to "5" for a coin pack, or a package name.
	/// </summary>
	public static void PurchaseInAppProduct(string productId)
	{
		string packageName = productId;
		int pack;
		if(int.TryParse(productId, out pack) && pack >= 1 && pack <= _instance.coinPackNames.Length)
		{
			packageName = _instance.coinPackNames[pack - 1];
		}
		Debug.Log("Purchase requested: " + packageName);
		EvsarixController.GetInstance().RequestPurchase(packageName);
	}

	/// <summary>
	/// Coins in coin pack index (0 to 4).
	/// </summary>
	public int getPackage(int index)
	{
		ConsumablePackageMapping mapping = findMapping(coinPackNames[index]);
		return mapping == null ? 0 : mapping.quantity;
	}

	/// <summary>
	/// Credits a paid package (EvsarixCallback).
	/// </summary>
	public void packagePurchased(string packageName)
	{
		ConsumablePackageMapping mapping = findMapping(packageName);
		if(mapping == null)
		{
			Debug.LogWarning("Purchase of " + packageName + " credits nothing: no package mapping");
			return;
		}
		if(mapping.type == CurrencyType.Coin)
		{
			receiveMoney(mapping.quantity, string.Empty);
		}
		else if(mapping.type == CurrencyType.Gem)
		{
			receiveGems(mapping.quantity, string.Empty);
		}
	}

	public void receiveMoney(int amount, string msg)
	{
		if(OnMoneyReceived != null)
		{
			OnMoneyReceived(amount, msg);
		}
	}

	private void receiveGems(int amount, string msg)
	{
		if(OnGemReceived != null)
		{
			OnGemReceived(amount, msg);
		}
	}

	private ConsumablePackageMapping findMapping(string packageName)
	{
		foreach(ConsumablePackageMapping mapping in GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().consumablePackageMappings)
		{
			if(mapping.packageName == packageName)
			{
				return mapping;
			}
		}
		return null;
	}
	#endregion

	#region in-game
	/// <summary>
	/// Takes the win-prize price in coins, or raises the store's not-enough-coins event.
	/// </summary>
	public bool tryBuyWinPrize()
	{
		if(PlayerData.currency < winPrizePrice)
		{
			if(OnPurchaseStoreNotEnoughCoins != null)
			{
				OnPurchaseStoreNotEnoughCoins();
			}
			return false;
		}
		PlayerData.currency -= winPrizePrice;
		return true;
	}
	#endregion
}
