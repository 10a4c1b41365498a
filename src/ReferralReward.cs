/// <summary>
/// The rewards a referral can grant, as plain enum values numbered from zero.
/// </summary>
public enum ReferralReward
{
	Gem_1,
	Gem_5,
	cha_7,
	cha_6,
	cha_cos_3,
	Coin_1000,
	cha_duck,
	cha_ox
}
