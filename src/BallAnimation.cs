using UnityEngine;

/// <summary>
/// The football: rolls in front of the feet of the runner PlayerMovement hands it to, spinning
/// with the run; without a runner it lies still.
/// </summary>
public class BallAnimation : MonoBehaviour
{
	public GameController gameController;

	/// <summary>
	/// Set by PlayerMovement.EnableBall.
	/// </summary>
	public PlayerController player;

	/// <summary>
	/// Where the ball rolls, in the runner's own space (forward is +z).
	/// </summary>
	public Vector3 offset = new Vector3(0f, 0.2f, 0.5f);
	public float spinDegreesPerUnit = 120f;

	void LateUpdate()
	{
		if (player == null)
			return;

		transform.position = player.transform.position + player.transform.rotation * offset;

		if (gameController != null && gameController.currentGameState == GameController.gameState.playing)
		{
			transform.Rotate(Vector3.right, spinDegreesPerUnit * player.playerSpeed * Time.deltaTime, Space.Self);
		}
	}
}
