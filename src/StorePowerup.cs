/// <summary>
/// How far (in distance units run) the invisibility and magnet power-ups last, by their upgrade
/// levels in PlayerData.
/// </summary>
public static class StorePowerup
{
	private const int INVISIBILITY_BASE_DISTANCE = 300;
	private const int INVISIBILITY_DISTANCE_PER_LEVEL = 100;
	private const int MAGNET_BASE_DISTANCE = 300;
	private const int MAGNET_DISTANCE_PER_LEVEL = 100;

	public static int GetInvisibilityDistance()
	{
		return INVISIBILITY_BASE_DISTANCE + INVISIBILITY_DISTANCE_PER_LEVEL * PlayerData.powerupInvisibility;
	}

	public static int GetMagnetDuration()
	{
		return MAGNET_BASE_DISTANCE + MAGNET_DISTANCE_PER_LEVEL * PlayerData.powerupMagnet;
	}
}
