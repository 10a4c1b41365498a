using UnityEngine;

/// <summary>
/// One road tile, laid by RoadController. Its position is the tile's centre; a runner enters it at
/// progress 0 heading `direction` and leaves it at progress 1, turning at the midpoint on L and T
/// tiles. Side names (_L, _R) are the side seen by a runner entering the tile.
/// </summary>
public class RoadCell : MonoBehaviour
{
	public enum cellType
	{
		I_Tile,
		I_Tile_Half_L,
		I_Tile_Half_R,
		I_Tile_Half_Front_L,
		I_Tile_Half_Front_R,
		I_Tile_Half_Rear_L,
		I_Tile_Half_Rear_R,
		I_Tile_Half_Both_L,
		I_Tile_Half_Both_R,
		I_Tile_Half_Wide_L,
		I_Tile_Half_Wide_R,
		I_Tile_Broken,
		I_Tile_Jump,
		I_Tile_JumpDuck,
		I_Tile_Duck,
		I_Tile_Switch,
		I_Tile_Tunnel,
		I_Tile_TunnelInterior,
		L_Tile,
		T_Tile
	}

	public enum cellDirection
	{
		north,
		east,
		south,
		west
	}

	#region Variables

	public cellType type;
	/// <summary>
	/// Heading of a runner entering the tile.
	/// </summary>
	public cellDirection direction;
	/// <summary>
	/// Heading when leaving: the turn of an L tile, the heading itself on straight tiles; a T
	/// tile leaves the way the runner chose.
	/// </summary>
	public cellDirection exitDirection;
	public GameObject mesh;
	public GameObject coinObject;
	public int roadThemeSubSet;
	public int roadThemeIndex;
	public string cellMessage = string.Empty;
	/// <summary>
	/// Road tutorial step triggered when the runner enters the tile; 0 for none.
	/// </summary>
	public int tutorialIndex;
	public cellDirection tutorialDirection;
	public float length = 10f;

	private CellCollider _cellCollider;

	public CellCollider cellCollider
	{
		get
		{
			if (_cellCollider == null)
			{
				_cellCollider = new CellCollider(this);
			}
			return _cellCollider;
		}
	}

	#endregion

	#region Public

	public bool isTurn
	{
		get { return type == cellType.L_Tile || type == cellType.T_Tile; }
	}

	/// <summary>
	/// Whether a runner holding this pending direction past the midpoint goes on: an L tile only
	/// into its turn, a T tile to either side, any other tile straight on or leaning to a side.
	/// </summary>
	public bool isValidTurnDirection(cellDirection d)
	{
		switch (type)
		{
			case cellType.L_Tile:
				return d == exitDirection;
			case cellType.T_Tile:
				return d == TurnLeft(direction) || d == TurnRight(direction);
		}
		return d != Opposite(direction);
	}

	/// <summary>
	/// The runner's facing at a progress: on a turn tile it swings from the heading into the
	/// pending turn over the stretch before the midpoint.
	/// </summary>
	public Quaternion getCellProgressRotation(float progress, cellDirection currentDirection, cellDirection pendingDirection)
	{
		float angle = Angle(currentDirection);
		if (isTurn && pendingDirection != currentDirection && isValidTurnDirection(pendingDirection))
		{
			float t = Mathf.Clamp01((progress - 0.3f) / 0.2f);
			float turn = ((Angle(pendingDirection) - angle) % 360 + 540) % 360 - 180;
			angle += turn * t;
		}
		return Quaternion.Euler(0, angle, 0);
	}

	/// <summary>
	/// Position at a progress for a runner now heading currentDirection (which on a turn tile is
	/// the new heading once past the midpoint).
	/// </summary>
	public Vector3 getCellProgressPosition(float progress, cellDirection currentDirection)
	{
		return transform.position + Forward(currentDirection) * ((progress - 0.5f) * length);
	}

	#endregion

	#region Statics

	/// <summary>
	/// The tile model faces its heading; the right-hand variant of a half tile is its left-hand
	/// model turned round. The sub-set's models share one orientation.
	/// </summary>
	public static Quaternion GetMeshOrientation(cellDirection direction, cellType type, int roadThemeSubSet)
	{
		float angle = Angle(direction);
		switch (type)
		{
			case cellType.I_Tile_Half_R:
			case cellType.I_Tile_Half_Front_R:
			case cellType.I_Tile_Half_Rear_R:
			case cellType.I_Tile_Half_Both_R:
			case cellType.I_Tile_Half_Wide_R:
				angle += 180;
				break;
		}
		return Quaternion.Euler(0, angle, 0);
	}

	private static float Angle(cellDirection d)
	{
		return 90f * (int)d;
	}

	public static Vector3 Forward(cellDirection d)
	{
		switch (d)
		{
			case cellDirection.east: return Vector3.right;
			case cellDirection.south: return Vector3.back;
			case cellDirection.west: return Vector3.left;
		}
		return Vector3.forward;
	}

	public static cellDirection TurnLeft(cellDirection d)
	{
		return (cellDirection)(((int)d + 3) % 4);
	}

	public static cellDirection TurnRight(cellDirection d)
	{
		return (cellDirection)(((int)d + 1) % 4);
	}

	private static cellDirection Opposite(cellDirection d)
	{
		return (cellDirection)(((int)d + 2) % 4);
	}

	#endregion
}
