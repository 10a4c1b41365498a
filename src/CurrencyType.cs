/// <summary>
/// Currencies a reward can name; DailyBonusController grants Coin and Gem amounts.
/// </summary>
public enum CurrencyType
{
	Coin,
	Gem,
	IAP
}
