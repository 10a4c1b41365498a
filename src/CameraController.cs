using UnityEngine;

/// <summary>
/// The game camera: follows the runners from behind, centred or shifted to the left by
/// gameCameraMode.
/// </summary>
public class CameraController : MonoBehaviour
{
	public enum GameCameraMode
	{
		Center,
		Left
	}

	public static GameCameraMode gameCameraMode = GameCameraMode.Center;

	public Vector3 centerOffset = new Vector3(0, 5, -7);
	public Vector3 leftOffset = new Vector3(-2.5f, 5, -7);
	public float followSpeed = 5f;

	void LateUpdate()
	{
		GameController gc = GameController.GetInstance();
		if(gc == null || gc.playerHolder == null)
		{
			return;
		}

		Transform target = gc.playerHolder.transform;
		Vector3 offset = (gameCameraMode == GameCameraMode.Center) ? centerOffset : leftOffset;
		// Eases toward the place behind the runners, so a mode switch or a turn glides instead of
		// jumping.
		transform.position = Vector3.Lerp(transform.position, target.position + target.rotation * offset, Time.deltaTime * followSpeed);
		transform.rotation = Quaternion.Slerp(transform.rotation, target.rotation, Time.deltaTime * followSpeed);
	}
}
