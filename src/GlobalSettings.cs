using UnityEngine;

/// <summary>
/// Tuning values of the run. Speeds are distance units per second, times are seconds, stamina is
/// in points of staminaPerGame.
/// </summary>
public class GlobalSettings : MonoBehaviour
{
	#region instance
	private static GlobalSettings _instance;

	public static GlobalSettings GetInstance()
	{
		return _instance;
	}
	#endregion

	#region speed
	public float playerSpeedStart = 10f;
	public float playerSpeedMax = 20f;
	public float playerSpeedIncreasePerSecond = 0.05f;
	#endregion

	#region jump and duck
	/// <summary>
	/// Seconds a jump lasts at playerSpeedStart; also the playback speed of the jump clips.
	/// </summary>
	public float playerJumpTime = 1f;
	public float playerJumpHeight = 2.5f;
	/// <summary>
	/// Seconds a duck lasts; also the playback speed of the duck clips.
	/// </summary>
	public float playerDuckTime = 1f;
	public bool hasPlayerDefaultJumpCurve = false;
	/// <summary>
	/// Height (0..1, times playerJumpHeight) over the jump's progress (0..1).
	/// </summary>
	public AnimationCurve playerDefaultJumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
	#endregion

	#region stamina
	public float staminaPerGame = 100f;
	public float staminaDrainPerSecond = 2f;
	/// <summary>
	/// Fraction of staminaPerGame lost on a stumble.
	/// </summary>
	public float staminaPenaltyOnStumble = 0.1f;
	#endregion

	#region flags
	public bool flightMode = false;
	public bool noChaserDeaths = false;
	public bool saveStatsAtQuit = true;
	#endregion

	void Awake()
	{
		_instance = this;
	}
}
