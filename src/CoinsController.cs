/*
 * Places pooled coin-set models on road cells, returns them to their pools and plays the pickup
 * sound. Start builds one pool per tile shape from the assigned prefabs, plus a second pool per
 * shape only where an alternate prefab is assigned. attachCoinsToCell picks a pool by cell type,
 * sometimes the alternate one, and places the fetched instance on the cell's mesh. It then keeps
 * one of the set's three child coins in place from the coins powerup level and distance travelled,
 * and moves the other two 100 units below. releaseCoins searches the same primary-then-alternate
 * pools for the cell's coin object. Each pickup event raises the audio pitch, and Update resets it
 * to 1 after 0.7 seconds without pickups.
 */
using UnityEngine;

public class CoinsController : MonoBehaviour {

    /// <summary>
    /// Static, so listeners can subscribe without holding a reference to this component; it is
    /// invoked once for each coin set that attachCoinsToCell places.
    /// </summary>
    public delegate void CoinControllerEventHandler();
    public static CoinControllerEventHandler CoinControllerEvent;

	/// <summary>
	/// Must be assigned: SetupCoinPrefab reads its playerHolder to get the PlayerMovement whose
	/// distanceTravelled picks which coin child is shown.
	/// </summary>
	public GameController gameController;

    /// <summary>
    /// Set in Awake and handed out by GetInstance; with more than one CoinsController in a scene,
    /// the one whose Awake runs last is stored.
    /// </summary>
    private static CoinsController _instance;

    #region Variables

    public GameObject effect_coin;
    /// <summary>
    /// Replaced in Start by the clip loaded from AudioContainer, so any clip assigned here is
    /// overwritten.
    /// </summary>
    public AudioClip audioCoin;

    /// <summary>
    /// Passed as the count to every pool's initialise call, so each primary shape and each assigned
    /// alternate shape gets a pool built with this same number.
    /// </summary>
    public int poolInstanceCount;

    // Prefabs

    // While switching
    public GameObject coinTile_Switch;

	// Normal tiles
	public GameObject coinTile_I;
	/// <summary>
	/// Each primary prefab must be assigned, since createPools builds a pool from every one of them
	/// without a null check. Each must carry a CoinSetController on its root and children named
	/// ONE, TWO and THREE, which attachCoinsToCell and SetupCoinPrefab look up.
	/// </summary>
	public GameObject coinTile_I_Half;
	public GameObject coinTile_I_Half_Front;
	public GameObject coinTile_I_Half_Rear;
	public GameObject coinTile_I_Half_Both;
	public GameObject coinTile_I_Half_Wide;
	public GameObject coinTile_I_Broken;

    public GameObject coinTile_I_Jump;
    public GameObject coinTile_I_JumpDuck;
    public GameObject coinTile_I_Duck;

    public GameObject coinTile_L;
    public GameObject coinTile_T;

    // Same as above, alterate models (Factory etc)
    // While switching
    public GameObject coinTile_Switch_2;

    // Normal tiles
    public GameObject coinTile_I_2;
    /// <summary>
    /// The _2 prefabs are optional: when one is left unassigned its pool is never built, and cells
    /// of that type always take coins from the primary pool.
    /// </summary>
    public GameObject coinTile_I_Half_2;
    public GameObject coinTile_I_Half_Front_2;
    public GameObject coinTile_I_Half_Rear_2;
    public GameObject coinTile_I_Half_Both_2;
    public GameObject coinTile_I_Half_Wide_2;
    public GameObject coinTile_I_Broken_2;

    public GameObject coinTile_I_Jump_2;
    public GameObject coinTile_I_JumpDuck_2;
    public GameObject coinTile_I_Duck_2;

    public GameObject coinTile_L_2;
    public GameObject coinTile_T_2;
    // Pools

    // While switching
    private StaticModel_Pool _coinTiles_Switch;

    // Normal tiles
    private StaticModel_Pool _coinTiles_I;
    /// <summary>
    /// Filled by createPools when Start runs; until then getPool returns these nulls and fetchTile
    /// logs a warning and returns nothing.
    /// </summary>
    private StaticModel_Pool _coinTiles_I_Half;
    private StaticModel_Pool _coinTiles_I_Half_Front;
    private StaticModel_Pool _coinTiles_I_Half_Rear;
    private StaticModel_Pool _coinTiles_I_Half_Both;
    private StaticModel_Pool _coinTiles_I_Half_Wide;
    private StaticModel_Pool _coinTiles_I_Broken;

    private StaticModel_Pool _coinTiles_I_Jump;
    private StaticModel_Pool _coinTiles_I_JumpDuck;
    private StaticModel_Pool _coinTiles_I_Duck;

    private StaticModel_Pool _coinTiles_L;
    private StaticModel_Pool _coinTiles_T;
    
    // Alterate models (Factory etc)

    // While switching
    private StaticModel_Pool _coinTiles_Switch_2;

    // Normal tiles
    private StaticModel_Pool _coinTiles_I_2;
    /// <summary>
    /// Stays null when the matching _2 prefab is unassigned; getPoolAlternate returns that null,
    /// which is what makes attachCoinsToCell fall back to the primary pool.
    /// </summary>
    private StaticModel_Pool _coinTiles_I_Half_2;
    private StaticModel_Pool _coinTiles_I_Half_Front_2;
    private StaticModel_Pool _coinTiles_I_Half_Rear_2;
    private StaticModel_Pool _coinTiles_I_Half_Both_2;
    private StaticModel_Pool _coinTiles_I_Half_Wide_2;
    private StaticModel_Pool _coinTiles_I_Broken_2;

    private StaticModel_Pool _coinTiles_I_Jump_2;
    private StaticModel_Pool _coinTiles_I_JumpDuck_2;
    private StaticModel_Pool _coinTiles_I_Duck_2;

    private StaticModel_Pool _coinTiles_L_2;
    private StaticModel_Pool _coinTiles_T_2;

    // Read-only attributes

    // While switching
    public StaticModel_Pool coinTiles_Switch { get { return _coinTiles_Switch; } }

    // Normal tiles
    public StaticModel_Pool coinTiles_I { get { return _coinTiles_I; } }
    public StaticModel_Pool coinTiles_I_Half { get { return _coinTiles_I_Half; } }
    public StaticModel_Pool coinTiles_I_Half_Front { get { return _coinTiles_I_Half_Front; } }
    public StaticModel_Pool coinTiles_I_Half_Rear { get { return _coinTiles_I_Half_Rear; } }
    public StaticModel_Pool coinTiles_I_Half_Both { get { return _coinTiles_I_Half_Both; } }
    public StaticModel_Pool coinTiles_I_Half_Wide { get { return _coinTiles_I_Half_Wide; } }
    public StaticModel_Pool coinTiles_I_Broken { get { return _coinTiles_I_Broken; } }

    public StaticModel_Pool coinTiles_I_Jump { get { return _coinTiles_I_Jump; } }
    public StaticModel_Pool coinTiles_I_JumpDuck { get { return _coinTiles_I_JumpDuck; } }
    public StaticModel_Pool coinTiles_I_Duck { get { return _coinTiles_I_Duck; } }

    public StaticModel_Pool coinTiles_L { get { return _coinTiles_L; } }
    public StaticModel_Pool coinTiles_T { get { return _coinTiles_T; } }

    // Alterate models (Factory etc)

    // While switching
    public StaticModel_Pool coinTiles_Switch_2 { get { return _coinTiles_Switch_2; } }

    // Normal tiles
    public StaticModel_Pool coinTiles_I_2 { get { return _coinTiles_I_2; } }
    public StaticModel_Pool coinTiles_I_Half_2 { get { return _coinTiles_I_Half_2; } }
    public StaticModel_Pool coinTiles_I_Half_Front_2 { get { return _coinTiles_I_Half_Front_2; } }
    public StaticModel_Pool coinTiles_I_Half_Rear_2 { get { return _coinTiles_I_Half_Rear_2; } }
    public StaticModel_Pool coinTiles_I_Half_Both_2 { get { return _coinTiles_I_Half_Both_2; } }
    public StaticModel_Pool coinTiles_I_Half_Wide_2 { get { return _coinTiles_I_Half_Wide_2; } }
    public StaticModel_Pool coinTiles_I_Broken_2 { get { return _coinTiles_I_Broken_2; } }

    public StaticModel_Pool coinTiles_I_Jump_2 { get { return _coinTiles_I_Jump_2; } }
    public StaticModel_Pool coinTiles_I_JumpDuck_2 { get { return _coinTiles_I_JumpDuck_2; } }
    public StaticModel_Pool coinTiles_I_Duck_2 { get { return _coinTiles_I_Duck_2; } }

    public StaticModel_Pool coinTiles_L_2 { get { return _coinTiles_L_2; } }
    public StaticModel_Pool coinTiles_T_2 { get { return _coinTiles_T_2; } }

    /// <summary>
    /// Seconds left before the pickup pitch returns to 1; coinEvent sets it to 0.7 and Update
    /// counts it down, and a value of zero or below means no reset is pending.
    /// </summary>
    private float _coinPitchReset = 0f;
    
    #endregion
    
    #region Statics

    /// <summary>
    /// Still returns the null reference after logging, so a caller running before this component's
    /// Awake has to cope with null itself.
    /// </summary>
    public static CoinsController GetInstance ()
    {
        if (_instance == null)
        {
            Debug.LogError("CoinsController uninitialized");
        }

        return _instance;
    }
    
    #endregion
    
	#region Unity

    /// <summary>
    /// Assigning here rather than in Start lets other objects call GetInstance from their own
    /// Start, since Unity runs Awake on the loaded scene objects before any Start.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        audioCoin = AudioContainer.getAudioClip("game_get_coin");
        // Pools are built before the coin event subscription, so every pool exists before any
        // handler here can be reached.
        createPools();
        
        // Every coin pickup raised through CoinController.CoinEvent is routed to coinEvent, which
        // drives the rising pickup pitch.
        CoinController.CoinEvent += coinEvent;

		PlayerData.OnSoundVolumeChanged += onSoundVolumeChanged;

        // Sets the starting volume from the saved setting; later changes arrive through
        // onSoundVolumeChanged.
        GetComponent<AudioSource>().volume = PlayerData.settingsSoundVolume;
    }

	/// <summary>
	/// Keeps the AudioSource volume in step with the player's sound setting after it changes.
	/// </summary>
	void onSoundVolumeChanged(float v)
	{
		GetComponent<AudioSource>().volume = v;
	}

    void Update()
    {
        // The outer check stops the countdown once it has passed zero, so the pitch reset below
        // happens once per burst of pickups.
        if (_coinPitchReset > 0f)
        {
            _coinPitchReset -= Time.deltaTime;
            if (_coinPitchReset <= 0f)
            {
                GetComponent<AudioSource>().pitch = 1f;
            }

        }
    }
    
	#endregion

	#region Public
	
    /// <summary>
    /// About 55% of cells get coins, since the roll must exceed 0.45 on a 0 to 1 range; e.g. a roll
    /// of 0.3 leaves the cell without a coin set and nothing else happens.
    /// </summary>
    public void attachCoinsToCell(RoadCell cell)
    {
        if (Random.Range(0, 1f) > 0.45f)
        {
            bool alt = false;

            StaticModel_PoolItem item = null;

            // This warning appears for every cell type whose alternate prefab is unassigned, and
            // for any type that getPoolAlternate does not map.
            if (getPoolAlternate(cell.type) == null)
            {
                Debug.LogWarning("alternate null, " + cell.type);
            }

            // With an alternate pool present, the two models are picked with even odds; alt
            // records which one was taken so the side shift below applies only to primary sets.
            if (getPoolAlternate(cell.type) != null)
            {
                if (Random.value < 0.5f)
                {
                    item = fetchTile(cell.type);
                }
                else
                {
                    item = fetchTileAlternate(cell.type);
                    alt = true;
                }
            }
            else
            {
                item = fetchTile(cell.type);
            }

            // item is null when no primary pool matches the cell type, in which case fetchTile has
            // already logged a warning and the cell gets no coins.
            if (item != null)
            {
                item.SetRenderers(item.prefabInstance, true);

                // Stored on the cell so releaseCoins can later find the owning pool item by
                // comparing prefabInstance with this object.
                cell.coinObject = item.prefabInstance;
                item.prefabInstance.transform.position = cell.mesh.transform.position;
                // Rotation uses RoadCell.GetMeshOrientation with the cell's direction, type and
                // roadThemeSubSet, the same inputs that determine the cell's own mesh orientation.
                item.prefabInstance.transform.rotation = RoadCell.GetMeshOrientation(cell.direction, cell.type, cell.roadThemeSubSet);
                
                CoinSetController coin = item.prefabInstance.GetComponent<CoinSetController>();
                // GetComponent returns null if the prefab root lacks a CoinSetController, and init
                // would then throw.
                coin.init(cell);

                // Must follow the position assignment above, because SetupCoinPrefab places the
                // children relative to the set's current world position.
                SetupCoinPrefab(item.prefabInstance);

                // The null check covers the case with no subscribers, where the static delegate is
                // null and invoking it would throw.
                if (CoinControllerEvent != null)
                {
                    CoinControllerEvent();
                }

                // Randomise left/right position, for overpass etc
                if (cell.type == RoadCell.cellType.I_Tile && !alt && Random.Range(0f, 1f) > 0.5f)
                {
                    if (Random.Range(0f, 1f) > 0.5f)
                    {
                        item.prefabInstance.transform.Translate(Vector3.left * 0.35f);
                    }
                    else
                    {
                        item.prefabInstance.transform.Translate(Vector3.right * 0.35f);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Looks in the primary pool first, then the alternate, mirroring how attachCoinsToCell fetched
	/// the object. The cell's type must be one getPool maps, since the first search reads items
	/// from the pool it returns.
	/// </summary>
	public void releaseCoins(RoadCell cell)
	{
		StaticModel_Pool coinPool = getPool(cell.type);

		// Finds the pool item whose prefabInstance is the very object recorded on the cell by
		// attachCoinsToCell.
		IPoolItem i = coinPool.items.Find((item) => { return item.prefabInstance == cell.coinObject; });

		if (i == null)
		{
			// coinPool is reassigned here, so the release below goes to whichever pool actually
			// holds the item.
			coinPool = getPoolAlternate(cell.type);

			if (coinPool != null)
			{
				i = coinPool.items.Find((item) => { return item.prefabInstance == cell.coinObject; });
			}
		}

		// When neither pool contains the cell's coin object, nothing is released and the call has
		// no effect.
		if (i != null)
		{
			coinPool.release(i);
		}
	}

    /// <summary>
    /// Primary pools are built unconditionally. Alternate pools are built only when their prefab is
    /// assigned, leaving the rest null for getPoolAlternate to report.
    /// </summary>
    public void createPools()
    {
        _coinTiles_Switch = new StaticModel_Pool();
        _coinTiles_Switch.initialise(poolInstanceCount, coinTile_Switch);

        _coinTiles_I = new StaticModel_Pool();
		_coinTiles_I.initialise(poolInstanceCount, coinTile_I);

        _coinTiles_I_Half = new StaticModel_Pool();
        _coinTiles_I_Half.initialise(poolInstanceCount, coinTile_I_Half);

        _coinTiles_I_Half_Front = new StaticModel_Pool();
        _coinTiles_I_Half_Front.initialise(poolInstanceCount, coinTile_I_Half_Front);

        _coinTiles_I_Half_Rear = new StaticModel_Pool();
        _coinTiles_I_Half_Rear.initialise(poolInstanceCount, coinTile_I_Half_Rear);

        _coinTiles_I_Half_Both = new StaticModel_Pool();
        _coinTiles_I_Half_Both.initialise(poolInstanceCount, coinTile_I_Half_Both);

        _coinTiles_I_Half_Wide = new StaticModel_Pool();
        _coinTiles_I_Half_Wide.initialise(poolInstanceCount, coinTile_I_Half_Wide);

        _coinTiles_I_Broken = new StaticModel_Pool();
        _coinTiles_I_Broken.initialise(poolInstanceCount, coinTile_I_Broken);

        _coinTiles_I_Jump = new StaticModel_Pool();
        _coinTiles_I_Jump.initialise(poolInstanceCount, coinTile_I_Jump);

        _coinTiles_I_JumpDuck = new StaticModel_Pool();
        _coinTiles_I_JumpDuck.initialise(poolInstanceCount, coinTile_I_JumpDuck);

        _coinTiles_I_Duck = new StaticModel_Pool();
        _coinTiles_I_Duck.initialise(poolInstanceCount, coinTile_I_Duck);

        _coinTiles_L = new StaticModel_Pool();
        _coinTiles_L.initialise(poolInstanceCount, coinTile_L);

        _coinTiles_T = new StaticModel_Pool();
        _coinTiles_T.initialise(poolInstanceCount, coinTile_T);



        // Each block below follows the same pattern: a null _2 prefab skips creation and leaves
        // the pool field null.
        if (coinTile_Switch_2 != null)
        {
            _coinTiles_Switch_2 = new StaticModel_Pool();
            _coinTiles_Switch_2.initialise(poolInstanceCount, coinTile_Switch_2);
        }

		if (coinTile_I_2 != null)
		{
			Debug.LogWarning("I_2");
            _coinTiles_I_2 = new StaticModel_Pool();
            _coinTiles_I_2.initialise(poolInstanceCount, coinTile_I_2);
        }

        if (coinTile_I_Half_2 != null)
        {
            _coinTiles_I_Half_2 = new StaticModel_Pool();
            _coinTiles_I_Half_2.initialise(poolInstanceCount, coinTile_I_Half_2);
        }

        if (coinTile_I_Half_Front_2 != null)
        {
            _coinTiles_I_Half_Front_2 = new StaticModel_Pool();
            _coinTiles_I_Half_Front_2.initialise(poolInstanceCount, coinTile_I_Half_Front_2);
        }

        if (coinTile_I_Half_Rear_2 != null)
        {
            _coinTiles_I_Half_Rear_2 = new StaticModel_Pool();
            _coinTiles_I_Half_Rear_2.initialise(poolInstanceCount, coinTile_I_Half_Rear_2);
        }

        if (coinTile_I_Half_Both_2 != null)
        {
            _coinTiles_I_Half_Both_2 = new StaticModel_Pool();
            _coinTiles_I_Half_Both_2.initialise(poolInstanceCount, coinTile_I_Half_Both_2);
        }

        if (coinTile_I_Half_Wide_2 != null)
        {
            _coinTiles_I_Half_Wide_2 = new StaticModel_Pool();
            _coinTiles_I_Half_Wide_2.initialise(poolInstanceCount, coinTile_I_Half_Wide_2);
        }

        if (coinTile_I_Broken_2 != null)
        {
            _coinTiles_I_Broken_2 = new StaticModel_Pool();
            _coinTiles_I_Broken_2.initialise(poolInstanceCount, coinTile_I_Broken_2);
        }

        if (coinTile_I_Jump_2 != null)
        {
            _coinTiles_I_Jump_2 = new StaticModel_Pool();
            _coinTiles_I_Jump_2.initialise(poolInstanceCount, coinTile_I_Jump_2);
        }

        if (coinTile_I_JumpDuck_2 != null)
        {
            _coinTiles_I_JumpDuck_2 = new StaticModel_Pool();
            _coinTiles_I_JumpDuck_2.initialise(poolInstanceCount, coinTile_I_JumpDuck_2);
        }

        if (coinTile_I_Duck_2 != null)
        {
            _coinTiles_I_Duck_2 = new StaticModel_Pool();
            _coinTiles_I_Duck_2.initialise(poolInstanceCount, coinTile_I_Duck_2);
        }

        if (coinTile_L_2 != null)
        {
            _coinTiles_L_2 = new StaticModel_Pool();
            _coinTiles_L_2.initialise(poolInstanceCount, coinTile_L_2);
        }

        if (coinTile_T_2 != null)
        {
            _coinTiles_T_2 = new StaticModel_Pool();
            _coinTiles_T_2.initialise(poolInstanceCount, coinTile_T_2);
        }
    }

    /// <summary>
    /// Returns null with a warning when the cell type maps to no primary pool; otherwise it returns
    /// whatever the pool's fetch yields, cast to StaticModel_PoolItem.
    /// </summary>
    public StaticModel_PoolItem fetchTile(RoadCell.cellType cellType)
    {
        StaticModel_Pool pool = getPool(cellType);

        if (pool == null)
        {
            Debug.LogWarning("CANNOT FETCH POOL: " + cellType.ToString());
            return null;
        }

        return (StaticModel_PoolItem)pool.fetch();
    }

    /// <summary>
    /// Unlike fetchTile this returns null silently, because a missing alternate pool is an expected
    /// case.
    /// </summary>
    public StaticModel_PoolItem fetchTileAlternate(RoadCell.cellType cellType)
    {
        StaticModel_Pool pool = getPoolAlternate(cellType);

        if (pool == null)
        {
            return null;
        }

        return (StaticModel_PoolItem)pool.fetch();
    }

    #endregion
    
	#region Private
	
	/// <summary>
	/// Left and right variants of each half tile share one pool; e.g. I_Tile_Half_L and
	/// I_Tile_Half_R both return coinTiles_I_Half. Any type not listed gets null.
	/// </summary>
	StaticModel_Pool getPool(RoadCell.cellType cellType)
    {
		switch (cellType)
        {
			case RoadCell.cellType.I_Tile_Switch:
				return coinTiles_Switch;
			case RoadCell.cellType.I_Tile:
				return coinTiles_I;

			case RoadCell.cellType.I_Tile_Half_L:
				return coinTiles_I_Half;
			case RoadCell.cellType.I_Tile_Half_R:
				return coinTiles_I_Half;
			
			case RoadCell.cellType.I_Tile_Half_Front_L:
				return coinTiles_I_Half_Front;
			case RoadCell.cellType.I_Tile_Half_Front_R:
				return coinTiles_I_Half_Front;
			
			case RoadCell.cellType.I_Tile_Half_Rear_L:
				return coinTiles_I_Half_Rear;
			case RoadCell.cellType.I_Tile_Half_Rear_R:
				return coinTiles_I_Half_Rear;

			case RoadCell.cellType.I_Tile_Half_Both_L:
				return coinTiles_I_Half_Both;
			case RoadCell.cellType.I_Tile_Half_Both_R:
				return coinTiles_I_Half_Both;
			
			case RoadCell.cellType.I_Tile_Half_Wide_L:
				return coinTiles_I_Half_Wide;
			case RoadCell.cellType.I_Tile_Half_Wide_R:
				return coinTiles_I_Half_Wide;

			case RoadCell.cellType.I_Tile_Broken:
				return coinTiles_I_Broken;

			case RoadCell.cellType.I_Tile_Jump:
				return coinTiles_I_Jump;
			case RoadCell.cellType.I_Tile_JumpDuck:
				return coinTiles_I_JumpDuck;

			case RoadCell.cellType.I_Tile_Duck:
				return coinTiles_I_Duck;

			case RoadCell.cellType.L_Tile:
				return coinTiles_L;
			case RoadCell.cellType.T_Tile:
				return coinTiles_T;
		}

        return null;
    }

    /// <summary>
    /// Same mapping as getPool but onto the _2 pools, so it returns null both for unlisted types
    /// and for shapes whose alternate prefab was not assigned.
    /// </summary>
    StaticModel_Pool getPoolAlternate(RoadCell.cellType cellType)
    {
        switch (cellType)
        {
            case RoadCell.cellType.I_Tile_Switch:
                return coinTiles_Switch_2;
            case RoadCell.cellType.I_Tile:
                return coinTiles_I_2;

            case RoadCell.cellType.I_Tile_Half_L:
                return coinTiles_I_Half_2;
            case RoadCell.cellType.I_Tile_Half_R:
                return coinTiles_I_Half_2;

            case RoadCell.cellType.I_Tile_Half_Front_L:
                return coinTiles_I_Half_Front_2;
            case RoadCell.cellType.I_Tile_Half_Front_R:
                return coinTiles_I_Half_Front_2;

            case RoadCell.cellType.I_Tile_Half_Rear_L:
                return coinTiles_I_Half_Rear_2;
            case RoadCell.cellType.I_Tile_Half_Rear_R:
                return coinTiles_I_Half_Rear_2;

            case RoadCell.cellType.I_Tile_Half_Both_L:
                return coinTiles_I_Half_Both_2;
            case RoadCell.cellType.I_Tile_Half_Both_R:
                return coinTiles_I_Half_Both_2;

            case RoadCell.cellType.I_Tile_Half_Wide_L:
                return coinTiles_I_Half_Wide_2;
            case RoadCell.cellType.I_Tile_Half_Wide_R:
                return coinTiles_I_Half_Wide_2;

            case RoadCell.cellType.I_Tile_Broken:
                return coinTiles_I_Broken_2;

            case RoadCell.cellType.I_Tile_Jump:
                return coinTiles_I_Jump_2;
            case RoadCell.cellType.I_Tile_JumpDuck:
                return coinTiles_I_JumpDuck_2;

            case RoadCell.cellType.I_Tile_Duck:
                return coinTiles_I_Duck_2;

            case RoadCell.cellType.L_Tile:
                return coinTiles_L_2;
            case RoadCell.cellType.T_Tile:
                return coinTiles_T_2;
        }

        return null;
    }
    
    /// <summary>
    /// Keeps exactly one of the children ONE, TWO and THREE at the set's position and moves the
    /// other two 100 units straight down. Each child must exist, or .gameObject on the missing
    /// lookup throws.
    /// </summary>
    void SetupCoinPrefab(GameObject coinObject)
    {
        GameObject _coin1 = coinObject.transform.FindChild("ONE").gameObject;
        GameObject _coin2 = coinObject.transform.FindChild("TWO").gameObject;
        GameObject _coin3 = coinObject.transform.FindChild("THREE").gameObject;

        // Looked up on every call, so the distance read is the player's current distanceTravelled
        // at the moment the set is placed.
        PlayerMovement _playerMovement = gameController.playerHolder.GetComponent<PlayerMovement>();

        // Thresholds per level: 0 always shows ONE, 1 shows TWO from 1500, 2 shows TWO from 1000,
        // and 3 to 5 show TWO from 1000 and THREE from 3000, 2500 and 2000. E.g. at level 4 with
        // 2600 travelled, THREE is shown. Any other value matches no case, leaving children where
        // the pooled instance last had them.
        switch (GameController.PowerupCoinsValue)
        {
            case 0:
                _coin1.transform.position = coinObject.transform.position;
                _coin2.transform.position = coinObject.transform.position + Vector3.down * 100;
                _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;

                break;
            case 1:
                if(_playerMovement.distanceTravelled >= 1500)
                {
                    _coin1.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin2.transform.position = coinObject.transform.position;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }
                else
                {
                    _coin1.transform.position = coinObject.transform.position;
                    _coin2.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }
                

                break;
            case 2:
                if(_playerMovement.distanceTravelled >= 1000)
                {
                    _coin1.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin2.transform.position = coinObject.transform.position;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }
                else
                {
                    _coin1.transform.position = coinObject.transform.position;
                    _coin2.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }

                break;
            case 3:
                if(_playerMovement.distanceTravelled >= 3000)
                {
                    _coin1.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin2.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin3.transform.position = coinObject.transform.position;
                }
                else if(_playerMovement.distanceTravelled >= 1000)
                {
                    _coin1.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin2.transform.position = coinObject.transform.position;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }
                else
                {
                    _coin1.transform.position = coinObject.transform.position;
                    _coin2.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }
                
                break;
            case 4:
                if(_playerMovement.distanceTravelled >= 2500)
                {
                    _coin1.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin2.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin3.transform.position = coinObject.transform.position;
                }
                else if(_playerMovement.distanceTravelled >= 1000)
                {
                    _coin1.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin2.transform.position = coinObject.transform.position;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }
                else
                {
                    _coin1.transform.position = coinObject.transform.position;
                    _coin2.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }
                
                break;
            case 5:
                if(_playerMovement.distanceTravelled >= 2000)
                {
                    _coin1.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin2.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin3.transform.position = coinObject.transform.position;
                }
                else if(_playerMovement.distanceTravelled >= 1000)
                {
                    _coin1.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin2.transform.position = coinObject.transform.position;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }
                else
                {
                    _coin1.transform.position = coinObject.transform.position;
                    _coin2.transform.position = coinObject.transform.position + Vector3.down * 100;
                    _coin3.transform.position = coinObject.transform.position + Vector3.down * 100;
                }
            
                break;
        }
    }
	
    #endregion
    
	#region Events
	
    /// <summary>
    /// Every pickup restarts the 0.7 second reset countdown and raises the pitch by 0.05 while it
    /// is below 3. E.g. ten quick pickups take it from 1 to 1.5, and it stops rising at about 3.
    /// </summary>
    public void coinEvent(CoinController.CoinValue coinValue, Vector3 worldPos)
    {
        _coinPitchReset = 0.7f;

        GetComponent<AudioSource>().clip = audioCoin;

        if (GetComponent<AudioSource>().pitch < 3f)
        {
            GetComponent<AudioSource>().pitch += 0.05f;
        }

        // PlayOneShot lets overlapping pickup sounds play at once, each at the pitch set just
        // before it.
        GetComponent<AudioSource>().PlayOneShot(audioCoin);
    }
	
    #endregion

}
