/// <summary>
/// Kinds of PlayerController events; PlayerMovement reacts only to playerStumbled.
/// </summary>
public enum PlayerEventType
{
	death,
	CellMessage,
	playerStumbled,
	stateChange
}
