/// <summary>
/// Three modes for choosing the next of a set of repeated animations.
/// </summary>
public enum PlayRepeatedAnimationsMode
{
	IN_ORDER,
	RANDOM,
	RANDOM_ALWAYS_DIFFERENT_FROM_LAST
}
