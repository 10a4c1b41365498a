/// <summary>
/// Holds the store utility items; each is counted in PlayerData (utilsAhead1000, utilsAhead2500, utilsResurrect, utilsHelmet).
/// </summary>
public class StoreUtil
{
	public enum UtilityType
	{
		Ahead1000,
		Ahead2500,
		Resurrect,
		Helmet
	}
}
