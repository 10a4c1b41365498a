using System;
using UnityEngine;

/// <summary>
/// The obstacle of a road tile, tested each frame against the runner on it. Zones are in tile
/// progress (0 entering, 1 leaving). Broken tiles have a gap to jump, Jump tiles a low wall, Duck
/// tiles a bar, JumpDuck tiles a wall to jump or duck under. On half tiles the named side is cut
/// away over a stretch (the whole middle, the front half, the rear half, or the named side first
/// and the other side after), and the runner leans to the other side or jumps it; a Wide tile has
/// a bomb on its named side, leaned away from or jumped.
/// </summary>
[Serializable]
public class CellCollider
{
	private const float GAP_START = 0.4f;
	private const float GAP_END = 0.6f;
	private const float OBSTACLE_START = 0.45f;
	private const float OBSTACLE_END = 0.55f;
	/// <summary>
	/// Jump height (fraction of playerJumpHeight) that clears a wall, a bar or a bomb.
	/// </summary>
	private const float CLEAR_HEIGHT = 0.3f;
	/// <summary>
	/// A lean given this late into a cut stretch only stumbles.
	/// </summary>
	private const float LEAN_GRACE = 0.06f;
	/// <summary>
	/// Landing in a gap this soon (seconds) after a jump is a jump that fell short.
	/// </summary>
	private const float ALMOST_TIME = 0.25f;
	/// <summary>
	/// A jump landing within this much of its end just past a gap only just made it.
	/// </summary>
	private const float ONLY_JUST_JUMP_LEFT = 0.05f;

	public string splatSound = string.Empty;

	private RoadCell _cell;
	/// <summary>
	/// A near miss stumbles once a pass, however many frames it spans.
	/// </summary>
	private bool _nearMissTaken;
	/// <summary>
	/// The runner was upright inside a cut stretch's grace: a lean now comes late.
	/// </summary>
	private bool _uprightInCut;

	public CellCollider(RoadCell cell)
	{
		_cell = cell;
	}

	/// <summary>
	/// Readies the collider for a new pass, when its cell is laid again.
	/// </summary>
	public void reset()
	{
		_nearMissTaken = false;
		_uprightInCut = false;
	}

	public PlayerController.playerCollisionResult getCollisionResult(PlayerController player)
	{
		PlayerController.playerCollisionResult result = test(player);
		if (result == PlayerController.playerCollisionResult.NoJumpGapOnlyJust || result == PlayerController.playerCollisionResult.noLeanStumble)
		{
			if (_nearMissTaken)
				return PlayerController.playerCollisionResult.none;
			_nearMissTaken = true;
		}
		return result;
	}

	private PlayerController.playerCollisionResult test(PlayerController player)
	{
		PlayerMovement m = player.transform.parent.GetComponent<PlayerMovement>();
		float p = m.cellProgress;
		bool airborne = m.playerJump > 0;
		bool clears = JumpHeight(m.playerJump) >= CLEAR_HEIGHT;
		int lean = m.leanSide;
		bool inObstacle = p >= OBSTACLE_START && p < OBSTACLE_END;

		switch (_cell.type)
		{
			case RoadCell.cellType.I_Tile_Broken:
				if (p >= GAP_START && p < GAP_END && !airborne)
				{
					return m.groundTime < ALMOST_TIME ? PlayerController.playerCollisionResult.noJumpGapAlmost : PlayerController.playerCollisionResult.noJumpGap;
				}
				if (p >= GAP_END && p < GAP_END + 0.05f && airborne && m.playerJump < ONLY_JUST_JUMP_LEFT)
				{
					return PlayerController.playerCollisionResult.NoJumpGapOnlyJust;
				}
				break;
			case RoadCell.cellType.I_Tile_Jump:
				if (inObstacle && !clears)
					return PlayerController.playerCollisionResult.noJumpObstacle;
				break;
			case RoadCell.cellType.I_Tile_Duck:
				if (inObstacle && m.playerDuck <= 0)
					return PlayerController.playerCollisionResult.noDuck;
				break;
			case RoadCell.cellType.I_Tile_JumpDuck:
				if (inObstacle && !clears && m.playerDuck <= 0)
					return PlayerController.playerCollisionResult.noJumpObstacle;
				break;
			case RoadCell.cellType.I_Tile_Half_L:
				return cut(p, 0.1f, 0.9f, -1, lean, airborne);
			case RoadCell.cellType.I_Tile_Half_R:
				return cut(p, 0.1f, 0.9f, 1, lean, airborne);
			case RoadCell.cellType.I_Tile_Half_Front_L:
				return cut(p, 0.1f, 0.5f, -1, lean, airborne);
			case RoadCell.cellType.I_Tile_Half_Front_R:
				return cut(p, 0.1f, 0.5f, 1, lean, airborne);
			case RoadCell.cellType.I_Tile_Half_Rear_L:
				return cut(p, 0.5f, 0.9f, -1, lean, airborne);
			case RoadCell.cellType.I_Tile_Half_Rear_R:
				return cut(p, 0.5f, 0.9f, 1, lean, airborne);
			case RoadCell.cellType.I_Tile_Half_Both_L:
				return p < 0.5f ? cut(p, 0.1f, 0.45f, -1, lean, airborne) : cut(p, 0.55f, 0.9f, 1, lean, airborne);
			case RoadCell.cellType.I_Tile_Half_Both_R:
				return p < 0.5f ? cut(p, 0.1f, 0.45f, 1, lean, airborne) : cut(p, 0.55f, 0.9f, -1, lean, airborne);
			case RoadCell.cellType.I_Tile_Half_Wide_L:
				return bomb(p, -1, lean, clears);
			case RoadCell.cellType.I_Tile_Half_Wide_R:
				return bomb(p, 1, lean, clears);
		}
		return PlayerController.playerCollisionResult.none;
	}

	/// <summary>
	/// Height of a jump as a fraction of playerJumpHeight, from the jump left (1 at take-off, 0 on
	/// the ground), on the same curve PlayerController lifts the runner by.
	/// </summary>
	private static float JumpHeight(float jumpLeft)
	{
		if (jumpLeft <= 0)
			return 0;
		GlobalSettings gs = GlobalSettings.GetInstance();
		if (gs.hasPlayerDefaultJumpCurve)
			return gs.playerDefaultJumpCurve.Evaluate(1 - jumpLeft);
		float t = (jumpLeft - 0.5f) * 2;
		return 1 - t * t;
	}

	/// <summary>
	/// side: -1 left, 1 right is cut away between start and end. Upright within the grace the
	/// runner may still lean, and only stumbles; upright past it the runner falls.
	/// </summary>
	private PlayerController.playerCollisionResult cut(float p, float start, float end, int side, int lean, bool airborne)
	{
		if (p < start || p >= end)
		{
			_uprightInCut = false;
			return PlayerController.playerCollisionResult.none;
		}
		if (airborne)
			return PlayerController.playerCollisionResult.none;
		if (lean == -side)
			return _uprightInCut ? PlayerController.playerCollisionResult.noLeanStumble : PlayerController.playerCollisionResult.none;
		if (p < start + LEAN_GRACE)
		{
			_uprightInCut = true;
			return PlayerController.playerCollisionResult.none;
		}
		return PlayerController.playerCollisionResult.noLean;
	}

	private PlayerController.playerCollisionResult bomb(float p, int side, int lean, bool clears)
	{
		if (p < GAP_START || p >= GAP_END || clears || lean == -side)
			return PlayerController.playerCollisionResult.none;
		return PlayerController.playerCollisionResult.hitBomb;
	}
}
