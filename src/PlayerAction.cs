/// <summary>
/// Six runner states; movement and input skip runners dying or dead.
/// </summary>
public enum PlayerAction
{
	running,
	jumping,
	ducking,
	stumble,
	dying,
	dead
}
