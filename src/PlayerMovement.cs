using UnityEngine;

/// <summary>
/// On the PlayersContainer: carries the runners along the road. The container stands where the
/// active runner (the one with detectDeath on) is on its cell; the other runners trail it at fixed
/// offsets. Takes the swipes, keys and pad through InputController.InputEvent: left and right set
/// the pending direction (a lean, or the turn taken at a turn tile's midpoint), up jumps, down
/// ducks. Jumps and ducks cover the same road length at any speed, as PlayerController times them.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
	private static PlayerMovement _instance;

	#region Variables

	public GameController gameController;
	public GameObject football;

	public AudioClip audioCaughtByBear;
	public AudioClip audioFall;
	public AudioClip audioPickPowerup;
	public AudioClip audioShield;
	public AudioClip audioSplat;
	public AudioClip audioStumble;
	public AudioClip audioTurn;

	public float stumbleTime = 0.8f;
	public float boostDistance = 500f;
	public float boostDistancePerLevel = 100f;
	public float boostSpeedFactor = 1.5f;
	public float leanOffset = 0.3f;
	/// <summary>
	/// Places of the trailing runners, in the container's space (forward is +z).
	/// </summary>
	public Vector3[] followOffsets = new Vector3[] { new Vector3(-0.15f, 0, -0.35f), new Vector3(0.1f, 0, -0.5f) };

	private RoadCell _currentCell;
	private float _cellProgress;
	private RoadCell.cellDirection _currentDirection = RoadCell.cellDirection.north;
	private RoadCell.cellDirection _pendingDirection = RoadCell.cellDirection.north;
	private float _distance;
	private float _runTime;
	private float _playerJump;
	private float _playerDuck;
	private float _playerStumble;
	private float _groundTime = float.MaxValue;
	private bool _isBoosting;
	private float _boostEnd;
	private bool _isChangingChar;
	private PlayerController.playerCollisionResult _deathReason = PlayerController.playerCollisionResult.none;
	private PlayerController _lastActive;
	private PlayerController _ballPlayer;

	#endregion

	#region Properties

	public static PlayerMovement instance
	{
		get { return _instance; }
	}

	public static bool isDying
	{
		get
		{
			if (_instance == null)
				return false;
			PlayerController pc = _instance.GetActivePlayerController();
			return pc != null && pc.currentAction == PlayerAction.dying;
		}
	}

	public RoadCell currentCell
	{
		get { return _currentCell; }
	}

	public float cellProgress
	{
		get { return _cellProgress; }
	}

	public RoadCell.cellDirection currentDirection
	{
		get { return _currentDirection; }
	}

	public RoadCell.cellDirection pendingDirection
	{
		get { return _pendingDirection; }
	}

	public int distanceTravelled
	{
		get { return (int)_distance; }
	}

	public float playerSpeed
	{
		get
		{
			GlobalSettings gs = GlobalSettings.GetInstance();
			float speed = Mathf.Min(gs.playerSpeedMax, gs.playerSpeedStart + gs.playerSpeedIncreasePerSecond * _runTime);
			return _isBoosting ? speed * boostSpeedFactor : speed;
		}
	}

	/// <summary>
	/// Jump left: 1 at take-off down to 0 on landing.
	/// </summary>
	public float playerJump
	{
		get { return _playerJump; }
	}

	public float playerDuck
	{
		get { return _playerDuck; }
	}

	public float playerStumble
	{
		get { return _playerStumble; }
	}

	/// <summary>
	/// Seconds on the ground since the last landing.
	/// </summary>
	public float groundTime
	{
		get { return _groundTime; }
	}

	/// <summary>
	/// -1 leaning left, 1 right, 0 upright: the pending direction to a side of the heading.
	/// </summary>
	public int leanSide
	{
		get
		{
			if (_pendingDirection == RoadCell.TurnLeft(_currentDirection))
				return -1;
			if (_pendingDirection == RoadCell.TurnRight(_currentDirection))
				return 1;
			return 0;
		}
	}

	public bool isBoosting
	{
		get { return _isBoosting; }
	}

	public bool isChangingChar
	{
		get { return _isChangingChar; }
		set { _isChangingChar = value; }
	}

	public PlayerController.playerCollisionResult deathReason
	{
		get { return _deathReason; }
		set { _deathReason = value; }
	}

	#endregion

	#region Unity

	void Awake()
	{
		_instance = this;

		audioCaughtByBear = AudioContainer.getAudioClip("game_caught_by_bear");
		audioFall = AudioContainer.getAudioClip("game_fall");
		audioPickPowerup = AudioContainer.getAudioClip("game_pick_powerup");
		audioShield = AudioContainer.getAudioClip("game_shield");
		audioSplat = AudioContainer.getAudioClip("game_splat");
		audioStumble = AudioContainer.getAudioClip("game_stumble");
		audioTurn = AudioContainer.getAudioClip("game_turn");

		InputController.InputEvent += onInput;
		PlayerController.PlayerEvent += onPlayerEvent;
	}

	void OnDestroy()
	{
		UnHook();
	}

	void Update()
	{
		if (_currentCell == null || gameController.currentGameState != GameController.gameState.playing)
			return;

		PlayerController active = GetActivePlayerController();
		if (active == null || active.currentAction == PlayerAction.dying || active.currentAction == PlayerAction.dead)
			return;

		if (_ballPlayer != active)
		{
			EnableBall(true, active, false);
		}

		float dt = Time.deltaTime;
		GlobalSettings gs = GlobalSettings.GetInstance();
		_runTime += dt;
		float speed = playerSpeed;

		if (_playerJump > 0)
		{
			// The same count PlayerController.updateJump lifts the runner by.
			_playerJump -= dt / (gs.playerJumpTime * gs.playerSpeedStart / speed) * (_isBoosting ? 0.7f : 1);
			_playerJump = Mathf.Clamp01(_playerJump);
			if (_playerJump <= 0)
			{
				_groundTime = 0;
			}
		}
		else
		{
			_groundTime += dt;
		}
		if (_playerDuck > 0)
		{
			_playerDuck = Mathf.Clamp01(_playerDuck - dt / (gs.playerDuckTime * gs.playerSpeedStart / speed));
		}
		if (_playerStumble > 0)
		{
			_playerStumble = Mathf.Clamp01(_playerStumble - dt / stumbleTime);
		}

		_distance += speed * dt;
		_cellProgress += speed * dt / _currentCell.length;
		turnIfDue();
		while (_cellProgress >= 1)
		{
			// A turn tile is never left the way it was entered.
			if (_currentCell.isTurn && _currentDirection == _currentCell.direction)
			{
				_pendingDirection = validExit();
				turnIfDue();
			}
			_cellProgress -= 1;
			_currentCell = RoadController.GetInstance().EnterNextCell(_currentCell, _currentDirection);
			enterCell(active);
			turnIfDue();
		}

		updateBoost();
		placeRunners();
	}

	#endregion

	#region Public

	public PlayerController GetActivePlayerController()
	{
		foreach (PlayerController pc in gameController.playerControllers)
		{
			if (pc != null && pc.detectDeath)
				return pc;
		}
		return _lastActive;
	}

	/// <summary>
	/// Puts the runners on the start of a new road: the first one active, the others trailing.
	/// </summary>
	public void Reset()
	{
		RoadController road = RoadController.GetInstance();
		road.ResetRoad();

		_currentCell = road.firstCell;
		_cellProgress = 0;
		_currentDirection = _currentCell.direction;
		_pendingDirection = _currentDirection;
		_distance = 0;
		_runTime = 0;
		_playerJump = 0;
		_playerDuck = 0;
		_playerStumble = 0;
		_groundTime = float.MaxValue;
		_isBoosting = false;
		_isChangingChar = false;
		_deathReason = PlayerController.playerCollisionResult.none;

		_lastActive = null;
		foreach (PlayerController pc in gameController.playerControllers)
		{
			pc.detectDeath = _lastActive == null;
			if (_lastActive == null)
			{
				_lastActive = pc;
			}
		}
		EnableBall(true, _lastActive, false);
		placeRunners();
	}

	/// <summary>
	/// After a death: the next runner still alive takes the lead where the dead one fell.
	/// </summary>
	public void setNextPlayer()
	{
		PlayerController dead = GetActivePlayerController();
		foreach (PlayerController pc in gameController.playerControllers)
		{
			if (pc != dead && pc.currentAction != PlayerAction.dying && pc.currentAction != PlayerAction.dead)
			{
				dead.detectDeath = false;
				pc.detectDeath = true;
				_lastActive = pc;
				break;
			}
		}
		_playerJump = 0;
		_playerDuck = 0;
		_playerStumble = 0;
		_groundTime = float.MaxValue;
	}

	/// <summary>
	/// Points the pending direction where the current cell lets the runner go on: the turn of a
	/// turn tile not yet taken, else straight ahead.
	/// </summary>
	public void ResetDirection()
	{
		if (_currentCell.isTurn && _currentDirection == _currentCell.direction)
		{
			_pendingDirection = validExit();
		}
		else
		{
			_pendingDirection = _currentDirection;
		}
	}

	public void UnHook()
	{
		InputController.InputEvent -= onInput;
		PlayerController.PlayerEvent -= onPlayerEvent;
		PlayerController.OnBoostStarted -= onBoostStarted;
	}

	/// <summary>
	/// Hands the football to a runner, or takes it away; taken away with hide, it also disappears,
	/// else it stays lying where it was.
	/// </summary>
	public void EnableBall(bool enable, PlayerController player, bool hide)
	{
		_ballPlayer = enable ? player : null;
		football.GetComponent<BallAnimation>().player = _ballPlayer;
		football.SetActive(enable || !hide);
	}

	/// <summary>
	/// Raised once for each runner by PlayerController.startBoost. An ahead utility boosts for its
	/// 1000 or 2500 units, a boost power-up by its upgrade level.
	/// </summary>
	public void onBoostStarted()
	{
		float length = boostDistance + boostDistancePerLevel * GameController.PowerupBoost;
		if (gameController.ahead2500Active)
		{
			length = 2500;
		}
		else if (gameController.ahead1000Active)
		{
			length = 1000;
		}
		_isBoosting = true;
		_boostEnd = _distance + length;
	}

	#endregion

	#region Private

	private void onInput(InputController.inputAction action)
	{
		if (_currentCell == null || gameController.currentGameState != GameController.gameState.playing)
			return;
		PlayerController active = GetActivePlayerController();
		if (active == null || active.currentAction == PlayerAction.dying || active.currentAction == PlayerAction.dead)
			return;

		switch (action)
		{
			case InputController.inputAction.swipeLeft:
			case InputController.inputAction.swipeRight:
				// Once a turn tile's turn is taken, sideways swipes wait for the next tile.
				if (_currentCell.isTurn && _currentDirection != _currentCell.direction)
					break;
				_pendingDirection = action == InputController.inputAction.swipeLeft ? RoadCell.TurnLeft(_currentDirection) : RoadCell.TurnRight(_currentDirection);
				break;
			case InputController.inputAction.swipeUp:
				jump(active);
				break;
			case InputController.inputAction.swipeDown:
				duck();
				break;
		}
	}

	private void onPlayerEvent(PlayerEventType eventType, PlayerController player)
	{
		if (eventType == PlayerEventType.playerStumbled)
		{
			_playerStumble = 1;
		}
	}

	private void jump(PlayerController active)
	{
		if (_playerJump > 0)
			return;

		_playerDuck = 0;
		_playerJump = 1;
		foreach (PlayerController pc in gameController.playerControllers)
		{
			if (pc.currentAction == PlayerAction.dying || pc.currentAction == PlayerAction.dead)
				continue;
			pc.currentAction = PlayerAction.jumping;
			pc.playRandomAnimation(pc.clipsJump);
			// Trailing runners take off where the active one did.
			pc.Jump(pc == active ? 0 : -pc.transform.localPosition.z / playerSpeed);
		}
	}

	private void duck()
	{
		if (_playerJump > 0 || _playerDuck > 0)
			return;

		_playerDuck = 1;
		foreach (PlayerController pc in gameController.playerControllers)
		{
			if (pc.currentAction == PlayerAction.dying || pc.currentAction == PlayerAction.dead)
				continue;
			pc.currentAction = PlayerAction.ducking;
			pc.playRandomAnimation(pc.clipsDuck);
		}
	}

	private RoadCell.cellDirection validExit()
	{
		if (_currentCell.type == RoadCell.cellType.L_Tile)
			return _currentCell.exitDirection;
		if (_currentCell.type == RoadCell.cellType.T_Tile && !_currentCell.isValidTurnDirection(_pendingDirection))
			return RoadCell.TurnRight(_currentCell.direction);
		return _pendingDirection;
	}

	/// <summary>
	/// At or past a turn tile's midpoint, a valid pending turn is taken.
	/// </summary>
	private void turnIfDue()
	{
		if (_currentCell.isTurn && _currentDirection == _currentCell.direction && _cellProgress >= 0.5f &&
			_currentCell.isValidTurnDirection(_pendingDirection))
		{
			_currentDirection = _pendingDirection;
		}
	}

	private void enterCell(PlayerController active)
	{
		// A lean lasts onto half tiles and an early turn onto turn tiles; elsewhere the runner
		// straightens up.
		bool keep = (_currentCell.isTurn || isHalf(_currentCell.type)) && _currentCell.isValidTurnDirection(_pendingDirection);
		if (!keep)
		{
			_pendingDirection = _currentDirection;
		}
		// A boost steers itself round the turns.
		if (_isBoosting && _currentCell.isTurn)
		{
			_pendingDirection = validExit();
		}

		if (!string.IsNullOrEmpty(_currentCell.cellMessage))
		{
			active.raiseEvent(PlayerEventType.CellMessage, active);
		}

		// A step seen is kept at once, so a run that is never finished does not show it again.
		if (_currentCell.tutorialIndex > 0 && RoadTutorialController.TriggerTutorialIfNotShownYet(_currentCell.tutorialIndex, _currentCell.tutorialDirection))
		{
			RoadTutorialController.SaveTutorialsDone();
		}
	}

	private void updateBoost()
	{
		if (!_isBoosting)
			return;

		float left = _boostEnd - _distance;
		if (left < playerSpeed * 3)
		{
			gameController.countDownBoost(left / playerSpeed);
		}
		if (left <= 0)
		{
			_isBoosting = false;
			gameController.ahead1000Active = false;
			gameController.ahead2500Active = false;
			gameController.puBoost.gameObject.SetActiveRecursively(false);
			gameController.resetBoost();
			foreach (PlayerController pc in gameController.playerControllers)
			{
				pc.removePowerupEffect(PowerupsController.PowerupType.Boost);
			}
		}
	}

	private void placeRunners()
	{
		transform.position = _currentCell.getCellProgressPosition(_cellProgress, _currentDirection);
		transform.rotation = _currentCell.getCellProgressRotation(_cellProgress, _currentDirection, _pendingDirection);

		PlayerController active = GetActivePlayerController();
		int follower = 0;
		foreach (PlayerController pc in gameController.playerControllers)
		{
			if (pc.currentAction == PlayerAction.dying || pc.currentAction == PlayerAction.dead)
				continue;

			Vector3 place;
			if (pc == active)
			{
				place = new Vector3(leanSide * leanOffset, 0, 0);
			}
			else
			{
				place = followOffsets[Mathf.Min(follower, followOffsets.Length - 1)];
				follower++;
			}
			// Height is the jump's, set by PlayerController.
			pc.transform.localPosition = new Vector3(place.x, pc.transform.localPosition.y, place.z);
			pc.transform.localRotation = Quaternion.identity;
		}
	}

	private static bool isHalf(RoadCell.cellType type)
	{
		return type >= RoadCell.cellType.I_Tile_Half_L && type <= RoadCell.cellType.I_Tile_Half_Wide_R;
	}

	#endregion
}
