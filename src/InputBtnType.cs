/// <summary>
/// Four directional input buttons: Up, Down, Left and Right.
/// </summary>
public enum InputBtnType
{
	Up,
	Down,
	Left,
	Right
}
