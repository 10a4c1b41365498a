using UnityEngine;

/// <summary>
/// Upgrade button of the character shop. currentShirtMat is the shirt worn before the shop
/// changed it.
/// </summary>
public class UpgradeBtnController : MonoBehaviour
{
	public enum UtilityType
	{
		Magnet,
		MegaCoin,
		Boost,
		Invisibility,
		CoinValue,
		ChestGuard,
		LegGuard
	}

	public static Material currentShirtMat;
}
