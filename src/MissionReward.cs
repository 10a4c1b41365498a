using System;

/// <summary>
/// What a mission gives when it is reached.
/// </summary>
[Serializable]
public class MissionReward
{
	public CurrencyType currency = CurrencyType.Coin;
	public int amount;
}
