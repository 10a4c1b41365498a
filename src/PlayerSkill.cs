/// <summary>
/// Two skill values, None and Magnet; nothing here reads them.
/// </summary>
public enum PlayerSkill
{
	None,
	Magnet
}
