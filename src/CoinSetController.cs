using UnityEngine;

/// <summary>
/// On the root of a pooled coin-set prefab: when the set is laid on a road cell (the cell keeps
/// it as its coinObject, through which CoinsController.releaseCoins gives it back), its coins show
/// again.
/// </summary>
public class CoinSetController : MonoBehaviour
{
	public void init(RoadCell cell)
	{
		foreach (CoinController coin in GetComponentsInChildren<CoinController>(true))
		{
			coin.reset();
		}
	}
}
