using UnityEngine;

/// <summary>
/// On the root of a pooled coin-set prefab: binds the set to the road cell it lies on and shows
/// its coins again each time the pool hands it out.
/// </summary>
public class CoinSetController : MonoBehaviour
{
	private RoadCell _cell;

	public void init(RoadCell cell)
	{
		_cell = cell;
		foreach (CoinController coin in GetComponentsInChildren<CoinController>(true))
		{
			coin.reset();
		}
	}
}
