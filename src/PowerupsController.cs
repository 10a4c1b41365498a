using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays power-ups on plain road tiles that RoadController hands over, and raises PowerupEvent when
/// the active runner runs into one.
/// </summary>
public class PowerupsController : MonoBehaviour
{
	public enum PowerupType
	{
		Boost,
		Magnet,
		Invisible,
		ShortInvisible,
		MegaCoin,
		Stamina,
		Question
	}

	public static event Action<PowerupType, Vector3, float> PowerupEvent;

	private static PowerupsController _instance;

	#region Variables


	public List<PowerupType> powerupTypes = new List<PowerupType>() {
		PowerupType.Boost,
		PowerupType.Magnet,
		PowerupType.Invisible,
		PowerupType.ShortInvisible,
		PowerupType.MegaCoin,
		PowerupType.Stamina,
		PowerupType.Question
	};

	/// <summary>
	/// Chance that a plain tile carries one, once minCellsBetween tiles have passed since the last.
	/// </summary>
	public float powerupChance = 0.15f;
	public int minCellsBetween = 8;
	public float height = 0.8f;
	public float pickupRadius = 1f;
	/// <summary>
	/// Stamina a Stamina power-up gives (the event's value).
	/// </summary>
	public float staminaValue = 30f;

	private Dictionary<RoadCell, GameObject> _powerups = new Dictionary<RoadCell, GameObject>();
	private Dictionary<GameObject, PowerupType> _types = new Dictionary<GameObject, PowerupType>();
	private int _cellsSinceLast;

	#endregion

	#region Statics

	public static PowerupsController GetInstance()
	{
		return _instance;
	}

	#endregion

	#region Unity

	void Awake()
	{
		_instance = this;
		GameController.OnPrepareRun += onPrepareRun;
	}

	void OnDestroy()
	{
		GameController.OnPrepareRun -= onPrepareRun;
	}

	void Update()
	{
		if (GameController.GetInstance().currentGameState != GameController.gameState.playing)
			return;

		PlayerController player = PlayerMovement.instance.GetActivePlayerController();
		if (player.currentAction == PlayerAction.dying || player.currentAction == PlayerAction.dead)
			return;

		foreach (KeyValuePair<RoadCell, GameObject> p in _powerups)
		{
			GameObject go = p.Value;
			if (go.activeSelf && Vector3.Distance(go.transform.position, player.transform.position + Vector3.up * height) < pickupRadius)
			{
				go.SetActive(false);
				PowerupType type = _types[go];
				if (PowerupEvent != null)
				{
					PowerupEvent(type, go.transform.position, type == PowerupType.Stamina ? staminaValue : 0f);
				}
				break;
			}
		}
	}

	#endregion

	#region Events

	/// <summary>
	/// A run lays a new road, whose first minCellsBetween tiles carry no power-up, as on the first road.
	/// </summary>
	private void onPrepareRun()
	{
		_cellsSinceLast = 0;
	}

	#endregion

	#region Public

	public void attachPowerupToCell(RoadCell cell)
	{
		_cellsSinceLast++;
		if (cell.type != RoadCell.cellType.I_Tile || _cellsSinceLast < minCellsBetween || UnityEngine.Random.value >= powerupChance)
			return;

		List<PowerupType> types = new List<PowerupType>(powerupTypes);
		if (!GameController.GetInstance().checkStamina)
		{
			types.Remove(PowerupType.Stamina);
		}
		// A mega coin gives coins only from its first upgrade level on.
		if (GameController.PowerupMagaCoin == 0)
		{
			types.Remove(PowerupType.MegaCoin);
		}
		if (types.Count == 0)
			return;

		PowerupType type = types[UnityEngine.Random.Range(0, types.Count)];
		GameObject go = new GameObject("Powerup " + type);
		go.transform.position = cell.mesh.transform.position + Vector3.up * height;
		go.transform.parent = cell.transform;

		_powerups[cell] = go;
		_types[go] = type;
		_cellsSinceLast = 0;
	}

	public void releasePowerup(RoadCell cell)
	{
		GameObject go;
		if (_powerups.TryGetValue(cell, out go))
		{
			_powerups.Remove(cell);
			_types.Remove(go);
			Destroy(go);
		}
	}

	#endregion
}
