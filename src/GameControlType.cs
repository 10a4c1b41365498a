/// <summary>
/// Two control schemes a setting can hold: Swipe and Button.
/// </summary>
public enum GameControlType
{
	Swipe,
	Button
}
