using System;
using UnityEngine;

/// <summary>
/// One coin of a coin set. Its worth is the name of the set's child it sits under (ONE, TWO or
/// THREE); the two children not shown are parked 100 units below the road, out of reach.
/// </summary>
public class CoinController : MonoBehaviour
{
	public enum CoinValue
	{
		One,
		Two,
		Three
	}

	public static event Action<CoinValue, Vector3> CoinEvent;

	public float pickupRadius = 0.8f;
	public float pickupHeight = 1.2f;
	public float magnetRadius = 6f;
	public float magnetPullSpeed = 30f;

	private CoinValue _value = CoinValue.One;
	private Vector3 _startLocalPosition;
	private bool _taken;

	#region Unity

	void Awake()
	{
		_startLocalPosition = transform.localPosition;
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			if (t.name == "ONE") { _value = CoinValue.One; break; }
			if (t.name == "TWO") { _value = CoinValue.Two; break; }
			if (t.name == "THREE") { _value = CoinValue.Three; break; }
		}
	}

	void Update()
	{
		if (_taken || GameController.GetInstance().currentGameState != GameController.gameState.playing)
			return;

		PlayerController player = PlayerMovement.instance.GetActivePlayerController();
		if (player.currentAction == PlayerAction.dying || player.currentAction == PlayerAction.dead)
			return;

		// The runner's middle, half a unit above its feet.
		Vector3 target = player.transform.position + Vector3.up * 0.5f;

		if (player.magnetActive && Vector3.Distance(transform.position, target) < magnetRadius)
		{
			transform.position = Vector3.MoveTowards(transform.position, target, magnetPullSpeed * Time.deltaTime);
		}

		Vector3 d = transform.position - target;
		if (new Vector2(d.x, d.z).magnitude < pickupRadius && Mathf.Abs(d.y) < pickupHeight)
		{
			take();
		}
	}

	#endregion

	#region Public

	/// <summary>
	/// Puts a taken or pulled coin back for a set fetched again from its pool.
	/// </summary>
	public void reset()
	{
		_taken = false;
		transform.localPosition = _startLocalPosition;
		gameObject.SetActive(true);
	}

	#endregion

	#region Private

	private void take()
	{
		_taken = true;
		Vector3 pos = transform.position;
		gameObject.SetActive(false);

		if (CoinEvent != null)
		{
			CoinEvent(_value, pos);
		}
	}

	#endregion
}
