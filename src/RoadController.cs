using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays the road ahead of the runners one RoadCell at a time and takes back the cells behind them.
/// The road starts with a few plain tiles and the road tutorials not yet seen, then draws turns,
/// obstacles and switches at random (UnityEngine.Random), obstacles growing likelier with the
/// road's length. After cellsPerTheme tiles a tunnel leads into the next theme. Turns never head
/// south, so the road never runs back over itself; past a T tile the road is laid only once the
/// runner has chosen its way.
/// </summary>
public class RoadController : MonoBehaviour
{
	public static event Action<RoadTheme> OnThemeChangeCompleted;

	private static RoadController _instance;

	#region Variables

	public RoadTheme[] roadThemes = new RoadTheme[] {
		new RoadTheme("Park", new Color(0.55f, 0.78f, 0.95f)),
		new RoadTheme("Stadium", new Color(0.15f, 0.2f, 0.35f)),
		new RoadTheme("Beach", new Color(0.95f, 0.85f, 0.6f))
	};

	public float cellLength = 10f;
	public int cellsAhead = 10;
	public int cellsBehind = 2;
	public int easyCells = 5;
	public int cellsPerTheme = 40;
	public int tunnelInteriorCells = 2;

	public float turnChance = 0.12f;
	/// <summary>
	/// Share of the turns, while heading north, that are T tiles.
	/// </summary>
	public float tTileShare = 0.4f;
	public float obstacleChanceStart = 0.35f;
	public float obstacleChanceMax = 0.65f;
	/// <summary>
	/// Tiles over which the obstacle chance grows from its start to its maximum.
	/// </summary>
	public int obstacleRampCells = 150;
	public float switchChance = 0.05f;

	private static readonly RoadCell.cellType[] OBSTACLES = new RoadCell.cellType[] {
		RoadCell.cellType.I_Tile_Broken,
		RoadCell.cellType.I_Tile_Jump,
		RoadCell.cellType.I_Tile_Duck,
		RoadCell.cellType.I_Tile_JumpDuck,
		RoadCell.cellType.I_Tile_Half_L,
		RoadCell.cellType.I_Tile_Half_R,
		RoadCell.cellType.I_Tile_Half_Front_L,
		RoadCell.cellType.I_Tile_Half_Front_R,
		RoadCell.cellType.I_Tile_Half_Rear_L,
		RoadCell.cellType.I_Tile_Half_Rear_R,
		RoadCell.cellType.I_Tile_Half_Both_L,
		RoadCell.cellType.I_Tile_Half_Both_R,
		RoadCell.cellType.I_Tile_Half_Wide_L,
		RoadCell.cellType.I_Tile_Half_Wide_R
	};

	/// <summary>
	/// Tile of each road tutorial step (index 1 to 4): turn, jump, duck, stamina.
	/// </summary>
	private static readonly RoadCell.cellType[] TUTORIAL_CELLS = new RoadCell.cellType[] {
		RoadCell.cellType.I_Tile,
		RoadCell.cellType.L_Tile,
		RoadCell.cellType.I_Tile_Jump,
		RoadCell.cellType.I_Tile_Duck,
		RoadCell.cellType.I_Tile
	};

	private struct ScriptedCell
	{
		public RoadCell.cellType type;
		public int tutorialIndex;
		public bool startsTheme;

		public ScriptedCell(RoadCell.cellType _type, int _tutorialIndex, bool _startsTheme)
		{
			type = _type;
			tutorialIndex = _tutorialIndex;
			startsTheme = _startsTheme;
		}
	}

	private bool _initialized;
	private int _roadThemesIndex;

	private List<RoadCell> _cells = new List<RoadCell>();
	private List<RoadCell> _freeCells = new List<RoadCell>();
	private Queue<ScriptedCell> _script = new Queue<ScriptedCell>();

	private Vector3 _nextPosition;
	private RoadCell.cellDirection _nextDirection;
	private int _laid;
	private int _themeCells;
	private int _buildTheme;
	private int _subSet;
	private bool _rest;

	#endregion

	#region Properties

	public bool initialized
	{
		get { return _initialized; }
	}

	public int roadThemesIndex
	{
		get { return _roadThemesIndex; }
	}

	/// <summary>
	/// The cells standing, in road order, from the ones behind the runners to the last laid.
	/// </summary>
	public List<RoadCell> cells
	{
		get { return _cells; }
	}

	public RoadCell firstCell
	{
		get { return _cells[0]; }
	}

	#endregion

	#region Statics

	public static RoadController GetInstance()
	{
		return _instance;
	}

	#endregion

	#region Unity

	void Awake()
	{
		_instance = this;
		// Runs RoadTutorialController's static constructor now, so that it hooks OnGameInit before the game raises it.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(RoadTutorialController).TypeHandle);
	}

	void Update()
	{
		// Laid on the first frame rather than in Start, once CoinsController has made its pools.
		if (!_initialized)
		{
			ResetRoad();
			_initialized = true;
		}
	}

	#endregion

	#region Public

	/// <summary>
	/// Takes back every cell and lays a new road from this object's position, heading north, in the
	/// first theme.
	/// </summary>
	public void ResetRoad()
	{
		while (_cells.Count > 0)
		{
			recycle(_cells[0]);
		}

		_roadThemesIndex = 0;
		_buildTheme = 0;
		_themeCells = 0;
		_subSet = 0;
		_laid = 0;
		_rest = false;
		_nextPosition = transform.position;
		_nextDirection = RoadCell.cellDirection.north;

		_script.Clear();
		for (int i = 0; i < easyCells; i++)
		{
			_script.Enqueue(new ScriptedCell(RoadCell.cellType.I_Tile, 0, false));
		}
		// A step is announced on the plain tile before its own tile.
		for (int i = RoadTutorialController.LatestTutorialTriggered + 1; i <= RoadTutorialController.LastTutorialIndex && i < TUTORIAL_CELLS.Length; i++)
		{
			if (i <= 0)
				continue;
			_script.Enqueue(new ScriptedCell(RoadCell.cellType.I_Tile, i, false));
			_script.Enqueue(new ScriptedCell(TUTORIAL_CELLS[i], 0, false));
			_script.Enqueue(new ScriptedCell(RoadCell.cellType.I_Tile, 0, false));
		}

		layNext();
		fill(0);
	}

	/// <summary>
	/// Moves the runners from a cell onto the next, leaving it heading `heading` (the way chosen
	/// on a T tile). Lays the road on ahead, takes back the cells left behind, and changes theme
	/// on the first cell past a tunnel.
	/// </summary>
	public RoadCell EnterNextCell(RoadCell cell, RoadCell.cellDirection heading)
	{
		int index = _cells.IndexOf(cell);
		if (index == _cells.Count - 1)
		{
			_nextDirection = heading;
			_nextPosition = cell.transform.position + RoadCell.Forward(heading) * cellLength;
			layNext();
		}

		RoadCell next = _cells[index + 1];
		while (_cells.IndexOf(next) > cellsBehind)
		{
			recycle(_cells[0]);
		}
		fill(_cells.IndexOf(next));

		if (next.roadThemeIndex != _roadThemesIndex)
		{
			_roadThemesIndex = next.roadThemeIndex;
			if (OnThemeChangeCompleted != null)
			{
				OnThemeChangeCompleted(roadThemes[_roadThemesIndex]);
			}
		}

		if (next.type == RoadCell.cellType.I_Tile_Tunnel)
		{
			GameController.GetInstance().ShowTransitionVideo();
		}
		else if (isTunnel(cell.type) && !isTunnel(next.type))
		{
			GameController.GetInstance().EndTunnel();
		}

		return next;
	}

	#endregion

	#region Private

	/// <summary>
	/// Lays tiles until cellsAhead stand past the runners' one, or up to a T tile.
	/// </summary>
	private void fill(int currentIndex)
	{
		while (_cells[_cells.Count - 1].type != RoadCell.cellType.T_Tile && _cells.Count - 1 - currentIndex < cellsAhead)
		{
			layNext();
		}
	}

	private void layNext()
	{
		if (_script.Count == 0 && _themeCells >= cellsPerTheme && !_rest)
		{
			_script.Enqueue(new ScriptedCell(RoadCell.cellType.I_Tile_Tunnel, 0, false));
			for (int i = 0; i < tunnelInteriorCells; i++)
			{
				_script.Enqueue(new ScriptedCell(RoadCell.cellType.I_Tile_TunnelInterior, 0, false));
			}
			_script.Enqueue(new ScriptedCell(RoadCell.cellType.I_Tile, 0, true));
		}

		if (_script.Count > 0)
		{
			ScriptedCell s = _script.Dequeue();
			if (s.startsTheme)
			{
				_buildTheme = (_buildTheme + 1) % roadThemes.Length;
				_themeCells = 0;
			}
			RoadCell cell = lay(s.type);
			cell.tutorialIndex = s.tutorialIndex;
			if (s.startsTheme)
			{
				cell.cellMessage = roadThemes[_buildTheme].themeName;
			}
			// The turn tutorial points the way the L tile laid after it turns.
			if (s.type == RoadCell.cellType.L_Tile && _cells.Count > 1 && _cells[_cells.Count - 2].tutorialIndex > 0)
			{
				_cells[_cells.Count - 2].tutorialDirection = cell.exitDirection;
			}
			return;
		}

		RoadCell.cellType type = RoadCell.cellType.I_Tile;
		if (_rest)
		{
			_rest = false;
		}
		else
		{
			float obstacleChance = Mathf.Lerp(obstacleChanceStart, obstacleChanceMax, (float)_laid / obstacleRampCells);
			float r = UnityEngine.Random.value;
			if (r < turnChance)
			{
				type = _nextDirection == RoadCell.cellDirection.north && UnityEngine.Random.value < tTileShare ? RoadCell.cellType.T_Tile : RoadCell.cellType.L_Tile;
			}
			else if (r < turnChance + obstacleChance)
			{
				type = OBSTACLES[UnityEngine.Random.Range(0, OBSTACLES.Length)];
			}
			else if (r < turnChance + obstacleChance + switchChance)
			{
				type = RoadCell.cellType.I_Tile_Switch;
			}
			// Every special tile is followed by a plain one.
			_rest = type != RoadCell.cellType.I_Tile;
		}

		lay(type);

		// The road's other sub-set of models starts past a switch.
		if (type == RoadCell.cellType.I_Tile_Switch)
		{
			_subSet = 1 - _subSet;
		}
	}

	private RoadCell lay(RoadCell.cellType type)
	{
		RoadCell cell;
		if (_freeCells.Count > 0)
		{
			cell = _freeCells[_freeCells.Count - 1];
			_freeCells.RemoveAt(_freeCells.Count - 1);
		}
		else
		{
			GameObject go = new GameObject();
			go.transform.parent = transform;
			cell = go.AddComponent<RoadCell>();
			cell.mesh = new GameObject("Mesh");
			cell.mesh.transform.parent = go.transform;
		}

		cell.gameObject.name = "Cell " + type;
		cell.type = type;
		cell.direction = _nextDirection;
		cell.exitDirection = type == RoadCell.cellType.L_Tile ? chooseTurn(_nextDirection) : _nextDirection;
		cell.length = cellLength;
		cell.roadThemeIndex = _buildTheme;
		cell.roadThemeSubSet = _subSet;
		cell.cellMessage = string.Empty;
		cell.tutorialIndex = 0;
		cell.tutorialDirection = cell.direction;
		cell.coinObject = null;
		cell.cellCollider.reset();
		cell.transform.position = _nextPosition;
		cell.mesh.transform.localPosition = Vector3.zero;
		cell.mesh.transform.rotation = RoadCell.GetMeshOrientation(cell.direction, type, _subSet);
		cell.gameObject.SetActive(true);

		_cells.Add(cell);
		_laid++;
		_themeCells++;

		if (type != RoadCell.cellType.T_Tile)
		{
			_nextDirection = cell.exitDirection;
			_nextPosition = cell.transform.position + RoadCell.Forward(_nextDirection) * cellLength;
		}

		if (!isTunnel(type))
		{
			CoinsController.GetInstance().attachCoinsToCell(cell);
		}
		PowerupsController.GetInstance().attachPowerupToCell(cell);

		return cell;
	}

	private void recycle(RoadCell cell)
	{
		if (!isTunnel(cell.type))
		{
			CoinsController.GetInstance().releaseCoins(cell);
		}
		cell.coinObject = null;
		PowerupsController.GetInstance().releasePowerup(cell);

		cell.gameObject.SetActive(false);
		_cells.Remove(cell);
		_freeCells.Add(cell);
	}

	/// <summary>
	/// Turns from north go either way; from east or west they go back north.
	/// </summary>
	private RoadCell.cellDirection chooseTurn(RoadCell.cellDirection heading)
	{
		if (heading == RoadCell.cellDirection.north)
		{
			return UnityEngine.Random.value < 0.5f ? RoadCell.cellDirection.east : RoadCell.cellDirection.west;
		}
		return RoadCell.cellDirection.north;
	}

	private static bool isTunnel(RoadCell.cellType type)
	{
		return type == RoadCell.cellType.I_Tile_Tunnel || type == RoadCell.cellType.I_Tile_TunnelInterior;
	}

	#endregion
}
