/*
 * Runs one round of an endless runner as a MonoBehaviour singleton. It builds the runner
 * characters and turns coin, power-up and player events into coins, combo star levels, stamina and
 * a score. It also moves the game through the gameState values that menus listen to. Most screen
 * changes go through guiEvent, which calls changeGameState (raising OnGameStateChanged) and
 * usually SetGUIStates; other components follow progress through the static On...Changed events
 * raised by the private property setters. A run starts when TapToStart sets the opening state and
 * OnDashboardDisappear launches the prepareRun coroutine, which resets every per-run counter,
 * after which Update ticks score, stamina and HUD each frame. A death goes through playerEvent to
 * the die notification, an optional continue, and finally toMissionReport, which saves stats into
 * PlayerData and shows game over.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// 0:start, 
	/// 1:resumeCountDown, 
	/// 2:pause, 
	/// 3:playing, 
	/// 4:options, 
	/// 5:missions, 
	/// 6:store, 
	/// 7:missionReport, 
	/// 8:gameOver,
	/// 9:stats,
	/// 10:IAP,
	/// 11:characterStore,
	/// 12:leaderboard,
	/// 13:facebookList,
	/// 14:openingRun,
	/// 15:dailyBeesLoot,
	/// 16:notEnoughCoin,
	/// 17:askContinue,
	/// 18:askQAQuestion,
	/// 19:notEnoughGems,
	/// </summary>
	public enum gameState
	{
		/// <summary>
		/// The numbers are explicit, so each state keeps its int value if entries are reordered;
		/// SetGUIStates logs states by name.
		/// </summary>
		startMenu = 0,
		resumeCountDown = 1,
		pauseMenu = 2,
		playing = 3,
		options = 4,
		missions = 5,
		store = 6,
		missionReport = 7,
		gameOver = 8,
		stats = 9,
		IAP = 10,
		characterStore = 11,
		leaderboard = 12,
		facebookList = 13,
		opening = 14,
		dailyBonus = 15,		
		notEnoughCoins = 16,
		askForContinue = 17,
		askQAQuestion = 18,
		notEnoughGems = 19,
		/// <summary>
		/// Entered only from ShowTransitionVideo and left through BackTransitionVideo or
		/// EndTransitionVideo, both of which return to playing.
		/// </summary>
		transitionVideo = 20
	}

	/// <summary>
	/// Every static event here is raised behind a null check, so having no subscriber at all is
	/// allowed.
	/// </summary>
	public static event Action OnInPurchaseDialogFromCharStore;
	public static event Action<gameState> OnInPurchaseDialog;
	public static event Action<int> OnGameFinishedDistance;
	public static event Action<gameState, gameState> OnGameStateChanged;
	public static event Action OnPrepareRun;
	public static event Action OnGameStarted;
    public static event Action<int> OnNewHighscore;
	public static event Action<float> OnComboBonusRequirementChanged;
	public static event Action<int> OnCoinsToNextStarSegmentChanged;
	public static event Action<int> OnCoinsChanged;
	public static event Action<int> OnPlayerDie;
	public static event Action<int> OnGemsChanged;
	public static event Action<int> OnScoreChanged;
	public static event Action<int> OnAchievedMissionsChanged;
	public static event Action<int> OnDistanceChanged;
	public static event Action<int> OnStarSegmentLevelChanged;
	public static event Action<int> OnNormalCoinsCollectedChanged;
	public static event Action<int> OnNumCoinsUsedInThisRoundChanged;
	public static event Action<float> OnHealthHelmChanged;
	public static event Action<float> OnHealthShieldChanged;
	public static event Action<float> OnHealthBootsChanged;
	public static event Action<bool> OnAhead1000Visible;
	public static event Action<bool> OnAhead2500Visible;
    public static event Action<bool> OnResurrectVisible;
	public static event Action<float> OnStaminaChanged;
	public static event Action OnGameInit;
	public static event Action OnDailyBonusOpenButtonPressed;

	/// <summary>
	/// Each private counter property below wraps its backing field and raises its static event on
	/// every assignment, even when the value is unchanged. Writing the backing field directly, as
	/// prepareRun does for gems and onThemeChangeCompleted does for coins used, skips the event.
	/// </summary>
	private int _CurrentCoins
	{
		get { return _currentCoins; }
		set
		{
			_currentCoins = value;
			if(OnCoinsChanged != null)
			{
				OnCoinsChanged(_currentCoins);
			}
		}
	}

	private int _CurrentGems
	{
		get { return _currentGems; }
		set
		{
			_currentGems = value;
			if(OnGemsChanged != null)
			{
				OnGemsChanged(_currentGems);
			}
		}
	}

	/// <summary>
	/// Unlike the other counters, the score event fires only when the value differs, and it fires
	/// before the field is stored, so a handler that reads currentScore still sees the previous
	/// score.
	/// </summary>
	private int _CurrentScore
	{
		get { return _currentScore; }
		set
		{
			if(OnScoreChanged != null && _currentScore != value)
			{
				OnScoreChanged(value);
			}

			_currentScore = value;
		}
	}

	private int _CurrentDistanceRun
	{
		get { return _currentDistanceRun; }
		set
		{
			_currentDistanceRun = value;
			if(OnDistanceChanged != null)
			{
				OnDistanceChanged(_currentDistanceRun);
			}
		}
	}

	private int _CoinsToNextStarSegment
	{
		get { return _coinsToNextStarSegment ; }
		set
		{
			_coinsToNextStarSegment = value;
			if(OnCoinsToNextStarSegmentChanged != null)
			{
				OnCoinsToNextStarSegmentChanged(_coinsToNextStarSegment);
			}
		}
	}

	private int _StarSegmentLevel
	{
		get { return _starSegmentLevel ; }
		set
		{
			_starSegmentLevel = value;
			if(OnStarSegmentLevelChanged != null)
			{
				OnStarSegmentLevelChanged(_starSegmentLevel);
			}
		}
	}

	private int _NormalCoinsCollected
	{
		get { return _normalCoinsCollected ; }
		set
		{
			_normalCoinsCollected = value;
			if(OnNormalCoinsCollectedChanged != null)
			{
				OnNormalCoinsCollectedChanged(_normalCoinsCollected);
			}
		}
	}

	private int _NumCoinsUsedInThisRound
	{
		get { return _numCoinsUsedInThisRound ; }
		set
		{
			_numCoinsUsedInThisRound = value;
			if(OnNumCoinsUsedInThisRoundChanged != null)
			{
				OnNumCoinsUsedInThisRoundChanged(_numCoinsUsedInThisRound);
			}
		}
	}

	private int _AchievedMissionCount
	{
		get { return _achievedMissionCount; }
		set
		{
			_achievedMissionCount = value;
			if(OnAchievedMissionsChanged != null)
			{
				OnAchievedMissionsChanged(_achievedMissionCount);
			}
		}
	}

	/// <summary>
	/// Public because several paths change it: Update drains it, powerupEvent raises it, and
	/// playerEvent penalises or refills it. With checkStamina on, a value below zero during play
	/// kills the active runner.
	/// </summary>
	public float _CurrentStamina
	{
		get { return _currentStamina; }
		set
		{
			_currentStamina = value;
			if(OnStaminaChanged != null)
			{
				OnStaminaChanged(value);
			}
		}
	}

	public int _dieCount;

	private static GameController _Instance;

	[HideInInspector]
	public int lifeLeft = 3;
	[HideInInspector]
	public GameObject playerHolder;
	[HideInInspector]
	public List<PlayerController> playerControllers = new List<PlayerController>();

	public GameObject FootballPrefab;
	public GameObject[] characters;
	public Camera ui_GAME_Camera;
	public GameObject floor;
	public gameState currentGameState;	
	public UILabel gameoverDeathReason;
	public UISprite gameOverDeathPic;
	private UILocalizeWithFont _UILocalizeWithFont_gameoverReason;
	
	public UISprite puMagnet;
	public UISprite puInvis;
	public UISprite puBoost;
	public TweenColor tc_Magnet;
	public TweenColor tc_Invis;
	public TweenColor tc_Boost;
	public List<UISprite> flyOffCoins;
	public List<TweenColor> flyOffCoinsTweenColor;
	public List<UIButtonTween> flyOffCoinsButtonTween;
	public Transform flyOffPos;

	public GameObject missionButton;
	public GameObject p_openingEffect;
	/// <summary>
	/// Stack of screens the IAP screen was opened from. The IAP case of guiEvent pushes a state
	/// only if it is not already present, and ToPreviousState pops the top entry on the way back.
	/// </summary>
	private List<GameController.gameState> _previousIAPRoutineState = new List<GameController.gameState>();
	
	private bool _playerInitialised;
	/// <summary>
	/// True from the start of prepareRun until the end of its reset block, so a repeated TapToStart
	/// in that window does not start a second prepareRun.
	/// </summary>
	private bool _isPreparingRun;
	/// <summary>
	/// Star level seen at the end of the previous coinEvent. Starting at -1 makes the first coin of
	/// the session always announce the combo requirement.
	/// </summary>
	private int _lastStarSegmentLevel = -1;
	private int _numGamesPlayed;
	private bool _isShowingAD;

	/// <summary>
	/// Upgrade levels copied from PlayerData by UpdateSnapshotPowerups at the start of each run.
	/// coinEvent reads PowerupMagnet and powerupEvent reads PowerupMagaCoin, so upgrades bought
	/// later take effect from the next run.
	/// </summary>
	public static int PowerupMagnet;
	public static int PowerupMagaCoin;
	public static int PowerupInvisibility;
	public static int PowerupBoost;
	public static int PowerupCoinsValue;

	/// <summary>
	/// Localization key for the game over text. It is chosen in toMissionReport and localised again
	/// every frame by UpdateGUI while in gameOver.
	/// </summary>
	private string _deathMessageKey = "gameover_generic_1";
	private int _currentDistanceRun;
	private int _currentScore;
	private int _currentCoins;
	private int _currentGems;
	private float _currentStamina;
	private int _coinsToNextStarSegment = 0;
	private int _starSegmentLevel;
	/// <summary>
	/// How many times each star level was reached this run; UpdateScore multiplies each count by
	/// comboGetBonusScore at the same index.
	/// </summary>
	private int _starLevel1Count = 0;
	private int _starLevel2Count = 0;
	private int _starLevel3Count = 0;
	private int _normalCoinsCollected =0 ;
	private int _numCoinsUsedInThisRound = 0;
	public int numCoinsUsedLastRound;
	/// <summary>
	/// Visibility timers for the ahead buttons. setupUtils sets them to 1 and updateUtils drains
	/// them at 0.2 per second, so the buttons hide about five seconds after a run starts.
	/// </summary>
	private float _ahead1000Visible;
	private float _ahead2500Visible;
	private string _cellMessage;
	/// <summary>
	/// Set to 1 when a cell message arrives and lowered in Update at 0.25 per second, so it reaches
	/// zero after about four seconds.
	/// </summary>
	private float _cellMessageFade;
	private AudioSource _music;
	private Vector3 _puMagnetScale;
	private Vector3 _puInvisScale;
	private Vector3 _puBoostScale;
	/// <summary>
	/// Ring index into flyOffCoins; coinEvent advances it before each use and wraps it to 0 when it
	/// reaches the list's count.
	/// </summary>
	private int _flyOffCoinIndex;
	private Mission _mission;
	private float _missionDisplayTimeOut;
	private int _achievedMissionCount;
	private string _nextThemeName = string.Empty;
	public int numOfGameToShowTakeOver = 1;

	private MissionsController.MissionList _lastAchievedMission = MissionsController.MissionList.NONE;

	public ParticleSystem ps_SliderBarStar;
	public ParticleSystem ps_SliderBarStarLayout;

	private float coinSliderBarEffTimeRemain = 0;

	public Transform tran_StarUpgrade;
	public GameObject[] go_StarUpgradeEff;
	/// <summary>
	/// Both arrays are read only at indices 1 to 3, one per star level, so each needs at least four
	/// entries. comboBonusRequirement[n] is the coin value needed to reach level n, and
	/// comboGetBonusScore[n] is the score added each time level n is reached.
	/// </summary>
	public int[] comboGetBonusScore;
	public int[] comboBonusRequirement;

	public UIButtonTween uibt_ComboScoreAdd;
	public TweenColor tc_ComboScoreAdd;
	public TweenTransform tt_ComboScoreAdd;
	public TweenScale ts_ComboScoreAdd;
	public UILabel uiLabel_ComboSoreAdd;

	public bool isRestartingGame;
	private bool _isFadingOutMusic;
	private bool _isFadingInMusic;
	
	private int _numOfThemePerGame;
	private int _numOfRunPerSession;
	/// <summary>
	/// Continues bought in this run. TapToStart resets it to 0 and continueGame raises it, which
	/// raises the next getContinuePrice.
	/// </summary>
	private int _continuousTimes;
	public int continuePrice = 100;
	public CurrencyType continueCurrencyType;
	/// <summary>
	/// When true, canContinue accepts whatever the balance, and clickedContinue checks the balance
	/// itself, showing a not-enough view instead of charging.
	/// </summary>
	public bool alwaysContinue;

	/// <summary>
	/// Decides whether Resume goes straight to playing or through resumeCountDown with
	/// d_resumeTween; d_setPauseMode switches it at runtime.
	/// </summary>
	public bool hasResumeCountdown;
	public UITweener d_resumeTween;

	/// <summary>
	/// checkEnergy gates TapToStart on PlayerData.energy. checkStamina turns on the per-frame
	/// stamina drain in Update and the stumble penalty in playerEvent.
	/// </summary>
	public bool checkEnergy = false;
	public bool checkStamina = false;

	/// <summary>
	/// Losing focus pauses a run in progress. Regaining it resets the per-session run count and, if
	/// HardcodeAdController flagged a pending ad reward, pays 500 coins and clears the flag so the
	/// reward is paid once.
	/// </summary>
	void OnApplicationFocus(bool b)
	{
		if (!b)
		{
			if(currentGameState == gameState.playing)
			{
				changeGameState(gameState.pauseMenu);
			}
			SetGUIStates();
		}else{
			_numOfRunPerSession = 0;

			if (HardcodeAdController.isPendingAdReward) {
				EvsarixCallback.watchedVideoAd = true;
				onIAPMoneyReceived(500, string.Empty);
				HardcodeAdController.isPendingAdReward = false;
			}
		}
	}

	public GameObject uiLostLive;
	public GameObject uiQuestion;
	public GameObject uiCorrectAns;
	public GameObject uiWrongAns;
	public DieNotification dieNotification;
	/// <summary>
	/// Quiz state for one question round. answeredQuestion counts answers given, and
	/// allAnswerCorrect stays true only while every answer matched. A Question pickup resets both,
	/// and three correct answers earn a reward in QuestionRefreshCompleted.
	/// </summary>
	public int answeredQuestion = 0;
	public bool allAnswerCorrect = false;

	/// <summary>
	/// Protection counts for this run. Shield and boots come from owned guards in setupUtils and
	/// are raised by quiz and tunnel-video rewards; the helm value is only stored and broadcast.
	/// </summary>
	private float healthHelm;
	private float healthShield;
	private float healthBoots;

	public Transform prefab_bus;
	public List<CustomLocalNotification> customLocalNotificationList;
	public UILabel shieldAmountLabel;
	public UILabel bootAmountLabel;

	#region prop
	public bool isUtilButtonPressed {get; set;}
	public static GameController instance {get {return _Instance;}}
	public bool playerInitialised {get {return _playerInitialised;}}
	public Vector3 puMagnetScale {get { return _puMagnetScale; } }
	public Vector3 puInvisScale {get { return _puInvisScale; } }
	public Vector3 puBoostScale {get { return _puBoostScale; } }
	public int currentCoins {get { return _CurrentCoins; } }
	public int currentScore { get { return _CurrentScore; } }
	public int starSegmentLevel {get { return _StarSegmentLevel; } }
	/// <summary>
	/// One more than the mission count saved in PlayerData. prepareRun copies it into
	/// _AchievedMissionCount, which UpdateScore uses as the score multiplier.
	/// </summary>
	public int currentMultiplier {get { return 1 + PlayerData.getAchievedMissionCount(); } }
	public bool ahead1000Active { get ; set; }
	public bool ahead2500Active { get ; set; }
	public float HealthHelm
	{
		get { return healthHelm; }
		set
		{
			healthHelm = value;
			if(OnHealthHelmChanged != null)
			{
				OnHealthHelmChanged(healthHelm);
			}
		}
	}
	/// <summary>
	/// The label shows the value only when it is zero or more, but the change event fires for any
	/// value.
	/// </summary>
	public float HealthShield
	{
		get { return healthShield; }
		set
		{
			healthShield = value;
			if(shieldAmountLabel != null && healthShield >= 0)
			{
				shieldAmountLabel.text = healthShield.ToString();
			}
			if(OnHealthShieldChanged != null)
			{
				OnHealthShieldChanged(healthShield);
			}
		}
	}
	public float HealthBoots
	{
		get { return healthBoots; }
		set
		{
			healthBoots = value;
			if(bootAmountLabel != null && healthBoots >= 0)
			{
				bootAmountLabel.text = healthBoots.ToString();
			}
			if(OnHealthBootsChanged != null)
			{
				OnHealthBootsChanged(healthBoots);
			}
		}
	}
	public bool isAheadUsed { get; set;}
	public int numResurrectUsed { get; set;}
	public int numStumbles { get; set;}
	public int numPowerupsCollected { get; set;}
	public int AchievedMissionsCount { get { return _achievedMissionCount;}}
	#endregion
	#region debugMethod cheat

	/// <summary>
	/// Context-menu helpers in the inspector that change saved PlayerData directly.
	/// </summary>
	[ContextMenu("Delete All Saves")]
	private void ResetAll()
	{
		PlayerPrefs.DeleteAll();
	}

	[ContextMenu("Add Coins")]
	private void addCoins()
	{
		PlayerData.currency += 50000;
	}

	[ContextMenu("Add 10 Gems")]
	private void addGems10()
	{
		PlayerData.gems += 10;
	}

	[ContextMenu("Add 100 Gems")]
	private void addGems100()
	{
		PlayerData.gems += 100;
	}

	#endregion

	/// <summary>
	/// Registers the singleton before Start runs, so other components can reach it through instance
	/// or GetInstance. The listeners added here are removed in OnDestroy.
	/// </summary>
	private void Awake()
	{
		_Instance = this;
		addListener();
	}

	private void OnDestroy()
	{
		removeListener();
	}

	/// <summary>
	/// Unlocks the scene's owned character in PlayerData, then builds the runners. Power-up icon
	/// scales are cached after that for the puXScale properties. OnGameInit fires last, once set-up
	/// is done.
	/// </summary>
	private void Start()
	{
		Localization loc = Localization.instance;
		Debug.Log(loc.Get("You've received"));

		SetUpNotification();

		SetGUIStates();


		_numOfThemePerGame = 0;
		// AudioController, and PPAController below, are added only when none exists among this
		// object's children, so a scene that already has one keeps it.
		if(GetComponentInChildren<AudioController>() == null)
		{
			gameObject.AddComponent<AudioController>();
		}

		string selectedChar = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().ownedChar;
		PlayerData.setCharacterUnlocked(selectedChar, true);
		Debug.Log("set char unlocked: "+selectedChar);

		createCharacter();

		_puBoostScale = puBoost.transform.localScale;
		_puInvisScale = puInvis.transform.localScale;
		_puMagnetScale = puMagnet.transform.localScale;

		if(GetComponentInChildren<PPAController>() == null)
		{
			GameObject ppaContainer = new GameObject("PPAController");
			ppaContainer.AddComponent<PPAController>();
			ppaContainer.transform.parent = transform;
		}

		if(OnGameInit != null)
		{
			OnGameInit();
		}
	}
	

	/// <summary>
	/// Order each frame: keyboard shortcuts, one-time player set-up, message fade, HUD, score,
	/// ahead-button timers, back button, theme colours, then the stamina drain.
	/// </summary>
	private void Update()
	{
		// Keyboard shortcuts: N forces a boost on every runner, and B opens the quiz with
		// allAnswerCorrect already set.
		if (Input.GetKeyDown(KeyCode.N))
		{
			foreach(PlayerController pc in playerControllers)
			{
				pc.pickPowerup(PowerupsController.PowerupType.Boost);
				pc.startBoost();
				puBoost.gameObject.SetActive(true);
				resetBoost();
			}
		} else if (Input.GetKeyDown(KeyCode.B)) {
			allAnswerCorrect = true;
			guiEvent(GuiEvents.GuiEventType.AskQuestion);
		}
	

		 initialise();

		if(_cellMessageFade > 0)_cellMessageFade -= Time.deltaTime * 0.25f;
		UpdateGUI();
		UpdateScore();
		updateUtils();
		checkBackBtnClicked();
		updateThemeChange();

		// Drains only while playing, outside tunnel cells, and while stamina is still zero or
		// more. For example, with staminaDrainPerSecond 2 at 60 frames a second, each frame
		// removes about 0.033. The first frame that takes it below zero kills the active runner
		// with the noStamina reason, which playerEvent answers by refilling stamina.
		if (checkStamina) {
			if (currentGameState == gameState.playing && _currentStamina >= 0 
				&& playerHolder.GetComponent<PlayerMovement>().currentCell.type != RoadCell.cellType.I_Tile_TunnelInterior 
				&& playerHolder.GetComponent<PlayerMovement>().currentCell.type != RoadCell.cellType.I_Tile_Tunnel
				) {
				_CurrentStamina -= Time.deltaTime * GlobalSettings.GetInstance().staminaDrainPerSecond;
				if (_CurrentStamina < 0) {
					playerHolder.GetComponent<PlayerMovement>().GetActivePlayerController().killPlayer(PlayerController.playerCollisionResult.noStamina);
				}
			}
		}
	}

	public int GetGamesPlayed()
	{
		return _numGamesPlayed;
	}

	public void AddCurrentGems(int i)
	{
		_CurrentGems += i;
	}

	public void AddCurrentCoins(int i)
	{
		_CurrentCoins += i;
	}

	/// <summary>
	/// Copies all five upgrade levels in one step; prepareRun calls it at the start of its reset
	/// block.
	/// </summary>
	public static void UpdateSnapshotPowerups()
	{
		PowerupMagnet = PlayerData.powerupMagnet;
		PowerupMagaCoin = PlayerData.powerupMegaCoin;
		PowerupBoost = PlayerData.powerupBoost;
		PowerupCoinsValue = PlayerData.powerupCoinValues;
		PowerupInvisibility = PlayerData.powerupInvisibility;
	}

	/// <summary>
	/// Clears the sent-achievement flag and raises the mission count. Because UpdateScore uses that
	/// count as its multiplier, unlocking a mission mid-run raises the score from the next frame.
	/// </summary>
	public void unlockMission(MissionsController.MissionList mission)
	{
		PlayerData.lastTimeHaveSentAchievement = false;
		_AchievedMissionCount ++;
	}

	/// <summary>
	/// Spends one saved Ahead1000. It hides both ahead buttons so only one can be used, marks
	/// isAheadUsed for the run, and starts a boost on every runner. ahead1000Active stays true
	/// until setupUtils clears it at the next run.
	/// </summary>
	public void boost1000()
	{
		FlurryController.LogEvent("Utility Usage", "Type", StoreUtil.UtilityType.Ahead1000.ToString());

		ahead1000Active = true;
		isAheadUsed = true;
		if(OnAhead1000Visible != null)
		{
			OnAhead1000Visible(false);
		}
		if(OnAhead2500Visible != null)
		{
			OnAhead2500Visible(false);
		}

		puBoost.gameObject.SetActive(true);
        
		PlayerData.utilsAhead1000--;
		foreach(PlayerController pc in playerControllers)
		{
			pc.startBoost();
			pc.pickPowerup(PowerupsController.PowerupType.Boost);
		}
		playerHolder.audio.PlayOneShot(AudioContainer.getAudioClip("ui_consumable"));
	}

	/// <summary>
	/// Same as boost1000 but spends an Ahead2500 and sets ahead2500Active.
	/// </summary>
	public void boost2500()
	{
		FlurryController.LogEvent("Utility Usage", "Type", StoreUtil.UtilityType.Ahead2500.ToString());
		ahead2500Active = true;
		isAheadUsed = true;
		if(OnAhead2500Visible != null)
		{
			OnAhead2500Visible(false);
		}
		if(OnAhead1000Visible != null)
		{
			OnAhead1000Visible(false);
		}

		puBoost.gameObject.SetActive(true);
		PlayerData.utilsAhead2500--;
		foreach(PlayerController pc in playerControllers)
		{
			pc.startBoost();
			pc.pickPowerup(PowerupsController.PowerupType.Boost);
		}
		playerHolder.audio.PlayOneShot(AudioContainer.getAudioClip("ui_consumable"));
	}

	public void utilButtonPressed(bool isPressed)
	{
		isUtilButtonPressed = isPressed;
	}

	/// <summary>
	/// Matches the clicked option by its localised caption against the configured quit text, and
	/// quits only from the start menu; any other option or state is ignored.
	/// </summary>
	public static void onDialogClicked(string option)
	{
		Localization loc = Localization.instance;
		if (option == loc.Get(AppConfigController.GetCurrentAppConfig().quitAppConfirmText))
		{
			if(_Instance.currentGameState == gameState.startMenu)
			{
				Application.Quit();
			}
		}
		
	}

	/// <summary>
	/// Adds the coins to saved currency and shows a popup, with a non-empty msg appended on its own
	/// line. OnApplicationFocus also uses it to pay ad rewards.
	/// </summary>
	private static void onIAPMoneyReceived(int amount, string msg)
	{
		PlayerData.currency += amount;
		Localization loc = Localization.instance;
		MenuController.ShowPopUP(loc.Get("You've received") + " " + amount + " " + loc.Get("Coins") + "!" + (string.IsNullOrEmpty(msg) ? string.Empty : "\n" + msg));
	}

	/// <summary>
	/// The plural "Gems" label is used only for amounts above 1.
	/// </summary>
	public static void onIAPGemReceived(int amount, string msg) {
		PlayerData.gems += amount;
		Localization loc = Localization.instance;
		MenuController.ShowPopUP(loc.Get("You've received") + " " + amount + " " + (amount > 1 ? loc.Get("Gems") : loc.Get("Gem")) + "!" + (string.IsNullOrEmpty(msg) ? string.Empty : "\n" + msg));
	}

	/// <summary>
	/// Eases the camera background and fog toward the current road theme's colour. Lerp by
	/// Time.deltaTime closes a fraction of the remaining gap each frame, about 1.7% at 60 fps, so
	/// the change slows as it nears the target.
	/// </summary>
	private void updateThemeChange()
	{
		Camera.mainCamera.backgroundColor = Color.Lerp(Camera.mainCamera.backgroundColor, RoadController.GetInstance().roadThemes[RoadController.GetInstance().roadThemesIndex].backGroundColor, Time.deltaTime);
        
		RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, RoadController.GetInstance().roadThemes[RoadController.GetInstance().roadThemesIndex].backGroundColor, Time.deltaTime);
       
	}

	/// <summary>
	/// Tears down any existing holder and runners, then builds a fresh PlayerMovement holder with
	/// its football, an audio source and three runners. Start and the MainMenu event both call it,
	/// so each return to the menu rebuilds the runners with the current character and shirt.
	/// </summary>
	private void createCharacter()
	{
		if (playerHolder != null)
		{
			foreach(PlayerController pc in playerControllers)
			{
                DestroyObject(pc.gameObject);
			}
			playerHolder.GetComponent<PlayerMovement>().UnHook();
			Destroy(playerHolder);
		}

		playerControllers.Clear();

		playerHolder = new GameObject();
		PlayerMovement pm = playerHolder.AddComponent<PlayerMovement>();
		// Subscribes the new PlayerMovement to the static boost event.
		PlayerController.OnBoostStarted += pm.onBoostStarted;
		pm.gameController = this;
		pm.football = Instantiate(FootballPrefab) as GameObject;
		pm.football.transform.parent = playerHolder.transform;
		pm.football.transform.localScale = new Vector3(3,3,3);
		pm.football.GetComponent<BallAnimation>().gameController = this;
		playerHolder.AddComponent<AudioSource>();
		playerHolder.name = "PlayersContainer";
        
		// Three runners match lifeLeft's starting value of 3.
		for (int i=0;i<3; i++)
		{
			CreatePlayer();
		}
	}

	/// <summary>
	/// Builds one runner of PlayerData.currentCharacter and puts the saved shirt material, or the
	/// default one, into slot 1 of its first SkinnedMeshRenderer. It then appends the runner to
	/// playerControllers; an instance without a PlayerController is destroyed instead.
	/// </summary>
	private void CreatePlayer()
	{
		GameObject temp = instantiateCharacter(PlayerData.currentCharacter);
		PlayerController pc = temp.transform.GetComponent<PlayerController>();

		if (PlayerData.GetCharacterShirt(PlayerData.currentCharacter) != string.Empty) {
			Debug.Log("Change shirt to "+PlayerData.GetCharacterShirt(PlayerData.currentCharacter));
			SkinnedMeshRenderer shirt = temp.GetComponentInChildren<SkinnedMeshRenderer>();
			// The resource path is built from the shirt name; the as-cast yields null when the
			// loaded asset is missing or not a Material.
			Material[] mat1 = shirt.sharedMaterials;	mat1[1] = Resources.Load("Shirt/Materials/Shirt_footballKit_" + PlayerData.GetCharacterShirt(PlayerData.currentCharacter) + "P") as Material;
			shirt.sharedMaterials = mat1;
		} else {
			SkinnedMeshRenderer shirt = temp.GetComponentInChildren<SkinnedMeshRenderer>();
			Material[] mat1 = shirt.sharedMaterials;	mat1[1] = Resources.Load("Shirt/Materials/Shirt_footballKit_DefaultP") as Material;
			shirt.sharedMaterials = mat1;
		}

		if(pc != null)
		{
			pc.gameController = this;
			pc.checkAndEnableUpgrades();
			temp.transform.parent = playerHolder.transform;
			playerControllers.Add(pc);
		}
		else
		{
			Destroy(temp);
		}
	}

	/// <summary>
	/// Returns a copy of the first prefab whose PlayerController.playerCharacter equals the given
	/// name, otherwise a copy of characters[0].
	/// </summary>
	private GameObject instantiateCharacter(string character)
	{
		GameSeries seriesType = GameCharSceneSetting.GetGameCharSceneSetting().getGameSeriesType();
		foreach (GameObject go in characters)
		{
			if (go.GetComponent<PlayerController>().playerCharacter == character)
			{
				return (GameObject)Instantiate(go);
			}
		}
		if (characters.Length == 0)
		{
			Debug.LogError("GameController does not contain any characters");
		}
		return (GameObject)Instantiate(characters[0]);
	}

	/// <summary>
	/// Called from Update every frame but does its work once, after the road is ready: it resets
	/// the runners and subscribes playerEvent, which removeListener later unsubscribes.
	/// </summary>
	private void initialise()
	{
		if(!_playerInitialised && RoadController.GetInstance().initialized)
		{
			ResetPlayers();
			PlayerController.PlayerEvent += new PlayerController.PlayerEventHandler(playerEvent);
			_playerInitialised = true;
		}
	}
    
	/// <summary>
	/// While playing, each fly-off coin slides toward flyOffPos, or a fixed local point when none
	/// is set, and shrinks to nothing. Slerp by deltaTime times 5 and 2.5 closes roughly 8% and 4%
	/// of the gap per frame at 60 fps.
	/// </summary>
	private void UpdateGUI()
	{
		if(currentGameState == gameState.playing)
		{
			sliderBarEffChecking();
			for(int i = 0; i < flyOffCoins.Count; i ++)
			{
				if(flyOffPos != null)
				{
					flyOffCoins[i].transform.position = Vector3.Slerp(flyOffCoins[i].transform.position, flyOffPos.position, Time.deltaTime * 5);
				}
				else
				{
					flyOffCoins[i].transform.localPosition = Vector3.Slerp(flyOffCoins[i].transform.localPosition, new Vector3(35, 375, -1), Time.deltaTime * 5);
				}
				flyOffCoins[i].transform.localScale = Vector3.Slerp(flyOffCoins[i].transform.localScale, Vector3.zero, Time.deltaTime * 2.5f);
			}
		}

		if (currentGameState == gameState.gameOver)
		{
			Localization loc = Localization.instance;
			gameoverDeathReason.text = loc.Get(_deathMessageKey);
		}
	}

	/// <summary>
	/// Keeps both star particle systems emitting 5 particles per second while
	/// coinSliderBarEffTimeRemain is positive. Each coin sets it to 0.5, so a steady stream of
	/// coins keeps them on and half a second without one turns them off.
	/// </summary>
	private void sliderBarEffChecking()
	{
		if(coinSliderBarEffTimeRemain > 0)
		{
			coinSliderBarEffTimeRemain -= Time.deltaTime;
			ps_SliderBarStarLayout.emissionRate = 5;
			ps_SliderBarStar.emissionRate = 5;
		}
		else
		{
			ps_SliderBarStarLayout.emissionRate = 0;
			ps_SliderBarStar.emissionRate = 0;
		}
	}


	/// <summary>
	/// Per-run set-up of utilities. It clears the ahead flags, shows the ahead and resurrect
	/// buttons when the player owns any, and sets shield and boot health to the owned guard counts.
	/// For example, two chest guards give HealthShield 2 and show the shield model, while none
	/// gives 0 and no shield.
	/// </summary>
	private void setupUtils()
	{
		ahead1000Active = false;
		ahead2500Active = false;
		foreach(PlayerController pc in playerControllers)
		{
			pc.enableWings(false);
		}
		if(PlayerData.utilsAhead2500 > 0)
		{
			_ahead2500Visible = 1;
			if(OnAhead2500Visible != null)
			{
				OnAhead2500Visible(true);
			}
		}
		if(PlayerData.utilsAhead1000 > 0)
		{
			_ahead1000Visible = 1;
			if(OnAhead1000Visible != null)
			{
				OnAhead1000Visible(true);
			}
		}

		if(PlayerData.utilsResurrect > 0)
		{
			if(OnResurrectVisible != null)
			{
				OnResurrectVisible(true);
			}
		}

		foreach(PlayerController pc in playerControllers)
		{
			pc.enableHelmet(false);
			pc.enableShield(false);
			pc.enableBoots(false);
			if(PlayerData.powerupChestGuard > 0)
			{
				HealthShield = 1 * PlayerData.powerupChestGuard;
				pc.enableShield(true);
			}
			else
			{
				HealthShield = 0;
			}
			
			if(PlayerData.powerupLegGuard > 0)
			{
				HealthBoots = 1 * PlayerData.powerupLegGuard;
				pc.enableBoots(true);
			}
			else
			{
				HealthBoots = 0;
			}
		}
	}

	/// <summary>
	/// Hides each ahead button about five seconds after setupUtils shows it. The event fires once,
	/// on the frame the timer crosses zero, because later frames skip the block.
	/// </summary>
	private void updateUtils()
	{
		if(_ahead1000Visible > 0)
		{
			_ahead1000Visible -= Time.deltaTime * 0.2f;
			if(_ahead1000Visible <= 0)
			{
				if(OnAhead1000Visible != null)
				{
					OnAhead1000Visible(false);
				}
			}
		}
		if(_ahead2500Visible > 0)
		{
			_ahead2500Visible -= Time.deltaTime * 0.2f;
			if(_ahead2500Visible <= 0)
			{
				if(OnAhead2500Visible != null)
				{
					OnAhead2500Visible(false);
				}
			}
		}
	}

	/// <summary>
	/// Recomputed from scratch each frame while playing and not dying, so the score always reflects
	/// the run's current counters. Normal coins count in whole hundreds because of integer
	/// division. Example: multiplier 2, distance 300, 40 coins, one level-1 star with
	/// comboGetBonusScore[1] = 100, 250 normal coins and 3 power-ups gives 300 + 200 + 100 + 1000 +
	/// 75 = 1675, times 2 = 3350.
	/// </summary>
	private void UpdateScore()
	{
		if(currentGameState == gameState.playing && !PlayerMovement.isDying)
		{
			int multiplier = _AchievedMissionCount;
			int distance = _CurrentDistanceRun;
			int coins = _CurrentCoins;
			int starLevel1Count = _starLevel1Count ;
			int starLevel2Count = _starLevel2Count;
			int starLevel3Count = _starLevel3Count;

			int oldCoinCommonCount = _NormalCoinsCollected / 100;
			int powerUpCount = numPowerupsCollected;

			_CurrentScore =
				multiplier * (
					distance
					+ 5 * coins
					+ comboGetBonusScore[1] * starLevel1Count
					+ comboGetBonusScore[2] * starLevel2Count
					+  comboGetBonusScore[3] * starLevel3Count 
					+ 500 * oldCoinCommonCount
					+ 25 * powerUpCount
					);

			CharacterShopController.GetInstance().CheckBallTexture(_CurrentScore);
		}
	}

	/// <summary>
	/// Handles Escape in priority order. From the pause menu it always resumes. Otherwise
	/// blockBackBtn, or any open view other than None or Update, swallows the key.
	/// </summary>
	private void checkBackBtnClicked()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && currentGameState == gameState.pauseMenu)
		{
			_Instance.guiEvent(GuiEvents.GuiEventType.Resume);
			return;
		}
		else if(blockBackBtn)
		{
            return;
		}
		else if(MenuController.GetInstance().GetTopView() != UIViewType.None && MenuController.GetInstance().GetTopView() != UIViewType.Update)
		{
			return;
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			switch(_Instance.currentGameState)
			{
				case gameState.characterStore:
				if(!CharacterShopController.GetInstance().inTutorial)
				{
					CharacterShopController.GetInstance().enableShop(false);
					_Instance.guiEvent(GuiEvents.GuiEventType.BackMenuFromCharacterStore);
				}
				break;
				case gameState.stats:
				_Instance.guiEvent(GuiEvents.GuiEventType.Options);
				break;
				case gameState.pauseMenu:
				_Instance.guiEvent(GuiEvents.GuiEventType.Resume);
				break;
				// The first press shows a toast and arms isConfirmedLogout; a later press on the
				// start menu quits.
				case gameState.startMenu:
				if(!isConfirmedLogout)
				{
					isConfirmedLogout = true;
					EtceteraAndroid.showToast("Press back again to quit", true);
				}else{
					Debug.Log("Quit Game");
					Application.Quit();
				}
				break;
				// Escape is ignored while the continue prompt is open.
				case gameState.askForContinue:
				break;
				case gameState.missionReport:
				_Instance.guiEvent(GuiEvents.GuiEventType.Restart);
				break;
				case gameState.playing:
				_Instance.guiEvent(GuiEvents.GuiEventType.Pause);
				break;
				case gameState.resumeCountDown:
				_Instance.guiEvent(GuiEvents.GuiEventType.Pause);
				break;
				// Any state without its own case goes to the main menu.
				default:
				_Instance.guiEvent(GuiEvents.GuiEventType.MainMenu);
				break;
			}
		}
	}
    
	/// <summary>
	/// Turns one collected coin into coin value, a fly-off animation and combo progress. A coin is
	/// worth 1, 2 or 3 by type. With runner 0's magnet active, that value is doubled at magnet
	/// level 3 or 4 and tripled at level 5, so a Two coin at level 4 adds 4. Each coin counts once
	/// in _NumCoinsUsedInThisRound whatever its value.
	/// </summary>
	public void coinEvent(CoinController.CoinValue coinValue, Vector3 worldPos)
	{
		int inc = 0;

		if (coinValue == CoinController.CoinValue.One)
		{
			inc = 1;
		}
		if (coinValue == CoinController.CoinValue.Two)
		{
			inc = 2;
		}
		if (coinValue == CoinController.CoinValue.Three)
		{
			inc = 3;
		}

		if( playerControllers[0].magnetActive )
		{
			if( PowerupMagnet == 5 )
			{
				inc *= 3;
			}
			else if( PowerupMagnet >= 3 )
			{
				inc *= 2;
			}
		}

		_CurrentCoins += inc;
		_NormalCoinsCollected += inc;
		_NumCoinsUsedInThisRound++;

		// Projects the coin's world position to the screen and then into the UI camera's world, so
		// the fly-off sprite starts where the coin was seen.
		Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
		pos.z = 0;
		Vector3 newPos = ui_GAME_Camera.ScreenToWorldPoint(pos);
		// Advances before use, so the first coin of the session uses index 1, and wraps back to 0
		// at the end of the list.
		_flyOffCoinIndex ++;
		if (_flyOffCoinIndex == flyOffCoins.Count)
		{
			_flyOffCoinIndex = 0;
		}
		flyOffCoins[_flyOffCoinIndex].transform.position = newPos;

		if (coinValue == CoinController.CoinValue.One)
		{
			flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_l";
			flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(60, 60, 1);
		}
		if (coinValue == CoinController.CoinValue.Two)
		{
			flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_l2";
			flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(100, 80, 1);
		}
		if (coinValue == CoinController.CoinValue.Three)
		{
			flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_l3";
			flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(100, 80, 1);
		}
		
		// Resetting the colour tween before playing restarts the fade on a sprite reused from an
		// earlier coin.
		flyOffCoinsTweenColor[_flyOffCoinIndex].Reset();
		flyOffCoinsButtonTween[_flyOffCoinIndex].Play(true);

		// The counter collects coin value; reaching the next requirement resets it to 0, dropping
		// any excess, and raises the level by one, up to 3. At level 3, every further
		// comboBonusRequirement[3] of value counts another level-3 star. Example with
		// requirement[1] = 20: at level 0 with 19 and a Two coin, 21 meets it, so the counter
		// becomes 0 and level 1 is reached. A stumble resets both.
		_CoinsToNextStarSegment += inc;

		if (_CoinsToNextStarSegment >= comboBonusRequirement[3] && _StarSegmentLevel == 3) {
			_CoinsToNextStarSegment = 0;
			_starLevel3Count ++;
			starUpgradeEff();
			playerHolder.audio.PlayOneShot(AudioContainer.getAudioClip("ui_cool"));
		}else if(_CoinsToNextStarSegment >= comboBonusRequirement[3] && _StarSegmentLevel == 2)
		{
			_CoinsToNextStarSegment = 0;
			_StarSegmentLevel = 3;
			_starLevel3Count ++;
			starUpgradeEff();
			playerHolder.audio.PlayOneShot(AudioContainer.getAudioClip("ui_cool"));
		}else if(_CoinsToNextStarSegment >= comboBonusRequirement[2] && _StarSegmentLevel == 1)
		{
			_CoinsToNextStarSegment = 0;
			_StarSegmentLevel = 2;
			_starLevel2Count ++;
			starUpgradeEff();
			playerHolder.audio.PlayOneShot(AudioContainer.getAudioClip("ui_cool"));
		}else if(_CoinsToNextStarSegment >= comboBonusRequirement[1] && _StarSegmentLevel == 0)
		{
			_CoinsToNextStarSegment = 0;
			_StarSegmentLevel = 1;
			_starLevel1Count ++;
			starUpgradeEff();
			playerHolder.audio.PlayOneShot(AudioContainer.getAudioClip("ui_wow"));
		}
		

		float MaxSegmentCoinAllowed = 100;

		if(_StarSegmentLevel == 0)
		{
			MaxSegmentCoinAllowed = comboBonusRequirement[1];
		}
		if(_StarSegmentLevel == 1)
		{
			MaxSegmentCoinAllowed = comboBonusRequirement[2];
		}
		if(_StarSegmentLevel >= 2)
		{
			MaxSegmentCoinAllowed = comboBonusRequirement[3];
		}

		coinSliderBarEffTimeRemain = 0.5f;

		// Announces the next target only when the level changed since the previous coin:
		// requirement[level + 1], or requirement[3] at level 3.
		if(_lastStarSegmentLevel != _StarSegmentLevel && OnComboBonusRequirementChanged != null)
		{
			OnComboBonusRequirementChanged(_StarSegmentLevel > 2 ? comboBonusRequirement[3] : comboBonusRequirement[_StarSegmentLevel + 1]);
		}

		if(OnCoinsToNextStarSegmentChanged != null)
		{
			OnCoinsToNextStarSegmentChanged(_CoinsToNextStarSegment);
		}

		_lastStarSegmentLevel = _StarSegmentLevel;
	}

	/// <summary>
	/// Spawns the effect prefab for the new level, if one is set, under tran_StarUpgrade, and
	/// replays the "+bonus" label tweens with that level's comboGetBonusScore. At level 0 it
	/// returns early. The tweens are reset before playing so a quick second upgrade restarts them.
	/// </summary>
	private void starUpgradeEff(){
		if( _StarSegmentLevel <= 0 ){
			return;
		}

		if(go_StarUpgradeEff[_StarSegmentLevel] != null){
			GameObject temp = (GameObject)Instantiate(go_StarUpgradeEff[_StarSegmentLevel]);
			temp.transform.parent = tran_StarUpgrade;
			temp.transform.localPosition = Vector3.zero;
		}

		uiLabel_ComboSoreAdd.color = new Color(1f,1f,1f,1f);
		uiLabel_ComboSoreAdd.text = "+" + comboGetBonusScore[_StarSegmentLevel].ToString();
		tc_ComboScoreAdd.Reset();
		tt_ComboScoreAdd.Reset();
		ts_ComboScoreAdd.StopAllCoroutines();
		ts_ComboScoreAdd.Reset();
		uibt_ComboScoreAdd.Play(true);
	}

	/// <summary>
	/// Counts every pickup, worth 25 score points each in UpdateScore, and passes it to each
	/// runner's pickPowerup before applying the type-specific effect.
	/// </summary>
	public void powerupEvent(PowerupsController.PowerupType powerupType, Vector3 worldPos, float value)
	{
		numPowerupsCollected ++;

		foreach(PlayerController pc in playerControllers)
		{
			pc.pickPowerup(powerupType);
		}

		Debug.Log("Power up Event: " + powerupType.ToString());

		// A Question pickup starts a new quiz round and returns at once, skipping every effect
		// below.
		if (powerupType == PowerupsController.PowerupType.Question) {
			allAnswerCorrect = true;
			answeredQuestion = 0;

			changeGameState (gameState.askQAQuestion);
			guiEvent (GuiEvents.GuiEventType.AskQuestion);

			return;
		}

		// Levels 1 to 5 add 50, 75, 100, 125 or 150 coins, 25 more per level; any other level adds
		// nothing. These coins go to _CurrentCoins only, not to the normal-coin total or the
		// combo.
		if (powerupType == PowerupsController.PowerupType.MegaCoin) {
			if (PowerupMagaCoin == 1) {
				_CurrentCoins += 50;
			}

			if (PowerupMagaCoin == 2) {
				_CurrentCoins += 75;
			}

			if (PowerupMagaCoin == 3) {
				_CurrentCoins += 100;
			}

			if (PowerupMagaCoin == 4) {
				_CurrentCoins += 125;
			}

			if (PowerupMagaCoin == 5) {
				_CurrentCoins += 150;
			}
		}

		foreach(PlayerController pc in playerControllers)
		{
		
			if (powerupType == PowerupsController.PowerupType.Invisible)
			{
				pc.makeInvisible(true);
				puInvis.gameObject.SetActive(true);
				resetInvi();
			}
			
			// ShortInvisible differs from Invisible only in the flag passed to makeInvisible; both
			// show the same icon.
			if(powerupType == PowerupsController.PowerupType.ShortInvisible)
			{
				pc.makeInvisible(false);
				puInvis.gameObject.SetActive(true);
				resetInvi();
			}
			
			if (powerupType == PowerupsController.PowerupType.Boost)
			{
				pc.startBoost();
				puBoost.gameObject.SetActive(true);
				resetBoost();
			}

			if (powerupType == PowerupsController.PowerupType.Magnet)
			{
				pc.startMagnet();
				puMagnet.gameObject.SetActive(true);
				resetMagnet();
			}
		}

		// The clamp's lower bound is the current stamina, so a pickup can only raise it, and the
		// upper bound caps it at staminaPerGame. For example, 80 + 30 with a cap of 100 gives 100,
		// and a negative value changes nothing.
		if (powerupType == PowerupsController.PowerupType.Stamina)
		{
			Debug.LogWarning("added stamina: " + value);
			float newValue = _currentStamina + value;
			_CurrentStamina = Mathf.Clamp(newValue, _currentStamina, GlobalSettings.GetInstance().staminaPerGame);
		}
	}

	/// <summary>
	/// Handles events sent by runners. On death it uses one life, hides and disables the dead
	/// runner, and passes control to the next runner. It then sets askQAQuestion while the die
	/// notification is shown.
	/// </summary>
	public void playerEvent(PlayerEventType eventType, PlayerController player)
	{
		if(eventType == PlayerEventType.death)
		{
			lifeLeft --;
			Debug.Log("lifeLeft : " + lifeLeft);
			foreach(DynamicMat m in player.dynamicMats)
			{
				m.renderer.enabled = false;
			}
			player.enabled = false;

            playerHolder.GetComponent<PlayerMovement>().setNextPlayer();


			changeGameState(gameState.askQAQuestion);
			guiEvent(GuiEvents.GuiEventType.ShowDieNotification);

			// A noStamina death refills stamina so the next runner does not die on the following
			// frame.
			if (player.deathReason == PlayerController.playerCollisionResult.noStamina)
			{
				_CurrentStamina = GlobalSettings.GetInstance().staminaPerGame;
			}
		}
		else if(eventType == PlayerEventType.CellMessage)
		{
			// Stores the current cell's message and starts its four-second fade.
			_cellMessage = playerHolder.GetComponent<PlayerMovement>().currentCell.cellMessage;

			_cellMessageFade = 1;
		}
		else if(eventType == PlayerEventType.stateChange)
		{
			// Distance is taken from PlayerMovement only on state-change events.
			_CurrentDistanceRun = playerHolder.GetComponent<PlayerMovement>().distanceTravelled;
		}
		else if(eventType == PlayerEventType.playerStumbled)
		{
			// A stumble breaks the combo back to level 0. With checkStamina on, it also removes a
			// share of full stamina, floored at zero and never raising it: staminaPerGame 100,
			// penalty 0.2 and 50 left gives 30.
			_CoinsToNextStarSegment = 0;
			_StarSegmentLevel = 0;
			numStumbles ++;
			if (checkStamina) {
				_CurrentStamina = Mathf.Clamp(_CurrentStamina - (GlobalSettings.GetInstance().staminaPerGame * GlobalSettings.GetInstance().staminaPenaltyOnStumble), 0, _CurrentStamina);
			}
		}
	}

	/// <summary>
	/// Raises OnGameStateChanged with the old and new state even when they are equal. It does not
	/// refresh the HUD, so callers follow it with SetGUIStates when icons or the resurrect button
	/// need updating.
	/// </summary>
	public void changeGameState(gameState gs)
	{
		gameState oldState = currentGameState;
		currentGameState = gs;
		if(OnGameStateChanged != null)
		{
			OnGameStateChanged(oldState, currentGameState);
		}
	}

	/// <summary>
	/// Coroutine started by OnDashboardDisappear. After a one-second wait it resets the per-run
	/// counters, sets playing and refreshes the HUD. The resets go through the properties so
	/// listeners see zeros, except _currentGems, which is written directly. Two seconds after play
	/// starts it asks for the first tutorial.
	/// </summary>
	IEnumerator prepareRun()
	{
		Debug.Log("GameController prepareRun");
		_numGamesPlayed++;
		_isPreparingRun = true;
		missionButton.GetComponent<IngameMissionBtn> ().reset ();


		yield return new WaitForSeconds (0.2f);

		yield return new WaitForSeconds (0.8f);

        
		if(OnPrepareRun != null)
		{
			OnPrepareRun();
		}

		UpdateSnapshotPowerups();
		RoadTutorialController.SaveTutorialsDone();
		int i =0;
        Instantiate(p_openingEffect, playerHolder.transform.position, playerHolder.transform.rotation);
		ResetPlayers();
		foreach(PlayerController pc in playerControllers)
		{
			pc.playRandomAnimation(pc.clipsRun, -1);
		}                
		// The multiplier is set at run start from saved missions; unlockMission can still raise it
		// during the run.
		_AchievedMissionCount = currentMultiplier;
		_dieCount = 0;
		_CurrentCoins = 0;
		_currentGems = 0;
		_CurrentScore = 0;
		_CurrentStamina = GlobalSettings.GetInstance().staminaPerGame;
		_CurrentDistanceRun = 0;
		_NormalCoinsCollected = 0;
		_CoinsToNextStarSegment = 0;
        _StarSegmentLevel = 0;
		_starLevel1Count = 0;
		_starLevel2Count = 0;
		_starLevel3Count = 0;
		_ahead1000Visible = 0;
		_ahead2500Visible = 0;
		isAheadUsed = false;
		numResurrectUsed = 0;
		numStumbles = 0;
		numPowerupsCollected = 0;
		_NumCoinsUsedInThisRound = 0;
		
		_isFadingInMusic = false;
		_isFadingOutMusic = false;
		
		_numOfThemePerGame = 0;
		// Counts runs since the app last regained focus.
		_numOfRunPerSession++;
		uiLabel_ComboSoreAdd.text = string.Empty;
		changeGameState(gameState.playing);
		SetGUIStates();
		resetMagnet();
		resetInvi();
		resetBoost();
		puBoost.gameObject.SetActive(false);
		puInvis.gameObject.SetActive(false);
		puMagnet.gameObject.SetActive(false);
		for(i = 0; i < flyOffCoins.Count; i ++)
		{
			flyOffCoins[i].transform.localPosition = new Vector3(50, 750, 1);
		}
		setupUtils();
		_isPreparingRun = false;

		// A runner with the Magnet skill shows the magnet icon from the start.
		if (playerControllers [0].skill == PlayerSkill.Magnet) {
			puMagnet.gameObject.SetActive (true);
		}

		yield return new WaitForSeconds (2f);
		RoadTutorialController.TriggerTutorialIfNotShownYet (0, RoadCell.cellDirection.north);
	}

    /// <summary>
    /// Restores three lives and resets every runner and the movement controller. It is called once
    /// from initialise, at every prepareRun and on MainMenu.
    /// </summary>
    public void ResetPlayers()
    {
		lifeLeft = 3;

        foreach (PlayerController pc in playerControllers)
            pc.reset();

        playerHolder.GetComponent<PlayerMovement>().Reset();
    }

	/// <summary>
	/// Single entry point for button and menu events. Nothing happens while a popup or an ad is
	/// showing, and that includes events guiEvent sends to itself. Most cases set a state and then
	/// call SetGUIStates, and several chain into other cases by calling guiEvent again.
	/// </summary>
	public void guiEvent(GuiEvents.GuiEventType guiEventType)
	{
		if (MenuController.GetInstance ()._isPopUp) {
			return;
		}

		if (EvsarixController.GetInstance ().isShowingAD) {
			return;
		}

		switch(guiEventType)
		{
		case GuiEvents.GuiEventType.GPGSLeaderboard:
			Debug.Log("GPGSLeaderboard");
			GoogleGameController.GetInstance().clickedBtn(GoogleGameBtnType.LeaderBoard);
			break;
		case GuiEvents.GuiEventType.ConfirmTransitionVideo:
			EvsarixController.GetInstance().ShowVideoTunnel();
			break;
		case GuiEvents.GuiEventType.BackTransitionVideo:
			MenuController.GetInstance().RemoveView(UIViewType.TransitionVideo);
			changeGameState(gameState.playing);
			SetGUIStates();
			break;
		case GuiEvents.GuiEventType.WinPrize:
			DailyBonusController.instance.SetPageType(false);
			guiEvent(GuiEvents.GuiEventType.DailyBonus);
			break;
		// The daily bonus opens only if the win-prize purchase succeeds.
		case GuiEvents.GuiEventType.ConfirmWinPrize:
			if(PurchaseController.GetInstance().tryBuyWinPrize())
			{
				OnDailyBonusOpenButtonPressed();
			}
			break;
		// Hides the earn-coins button. It then either plays the built-in ad chosen at game over,
		// or requests a video and marks the built-in ad as pending so the next game over can offer
		// it.
		case GuiEvents.GuiEventType.EarnCoins:
			SetEarnCoinButton(false);
			if(isShowHardcodeAd)
			{
				isPendingShowHardcodeAd = false;
				HardcodeAdController.ShowAd(-1);
				FlurryController.LogEvent("Hard Code Ad Played");
			}
			else
			{
				isPendingShowHardcodeAd = true;
				EvsarixController.GetInstance().ShowVideoEarnCoin();
			}
			
			break;
		// Answers are ignored while the quiz is refreshing. Otherwise the answer is counted and
		// allAnswerCorrect is ANDed with whether the chosen slot was right (0 for A, 1 for B, 2
		// for C); QuestionRefreshCompleted runs when the refresh ends. B and C below follow the
		// same steps.
		case GuiEvents.GuiEventType.AnswerQuestionA:
			if (UIAskQuestion.Instance.isRefreshing)
				break;
			answeredQuestion ++;
			allAnswerCorrect &= (UIAskQuestion.Instance.answerSlot == 0);
			Debug.Log(UIAskQuestion.Instance.answerSlot+" "+allAnswerCorrect);
			UIAskQuestion.Instance.StartCoroutine(UIAskQuestion.Instance.RefreshAfterAnswer(0, QuestionRefreshCompleted));
			break;
		case GuiEvents.GuiEventType.AnswerQuestionB:
			if (UIAskQuestion.Instance.isRefreshing)
				break;
			answeredQuestion ++;
			allAnswerCorrect &= (UIAskQuestion.Instance.answerSlot == 1);
			Debug.Log(UIAskQuestion.Instance.answerSlot+" "+allAnswerCorrect);
			UIAskQuestion.Instance.StartCoroutine(UIAskQuestion.Instance.RefreshAfterAnswer(1, QuestionRefreshCompleted));
			break;
		case GuiEvents.GuiEventType.AnswerQuestionC:
			if (UIAskQuestion.Instance.isRefreshing)
				break;
			answeredQuestion ++;
			allAnswerCorrect &= (UIAskQuestion.Instance.answerSlot == 2);
			Debug.Log(UIAskQuestion.Instance.answerSlot+" "+allAnswerCorrect);
			UIAskQuestion.Instance.StartCoroutine(UIAskQuestion.Instance.RefreshAfterAnswer(2, QuestionRefreshCompleted));
			break;
		// With no lives left and a continue already taken on the notification, this skips straight
		// to the report; otherwise it shows the lost-life view.
		case GuiEvents.GuiEventType.ShowDieNotification:
			Debug.Log("ShowDieNotification "+DieNotification.isContinued);
			if (lifeLeft == 0 && DieNotification.isContinued) {
				DieNotification.isContinued = false;
				toMissionReport();
			} else
				MenuController.GetInstance().AddView(UIViewType.LostLiveNotification);
			SetGUIStates();
			break;
		// With lives left, play resumes and each runner switches in over two seconds of
		// invisibility. With none, the continue prompt is offered if the scene allows continues;
		// otherwise the run ends.
		case GuiEvents.GuiEventType.CloseDieNotification:
			MenuController.GetInstance().RemoveView(UIViewType.LostLiveNotification);

			if(lifeLeft > 0)
			{
				changeGameState(gameState.playing);
				playerHolder.GetComponent<PlayerMovement>().ResetDirection();
				foreach(PlayerController pc in playerControllers)
				{
					pc.changeCharTime = 2;
					pc.InvisibleForTime(2);
				}
			}
			else if (GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().canContinue)
			{
				changeGameState(gameState.askForContinue);
			}
			else
			{
				Debug.Log("robin to mission report");
				toMissionReport();
				Debug.Log("robin to mission report done");
			}
			break;
		case GuiEvents.GuiEventType.ContinueGame:
			clickedContinue();
			CameraController.gameCameraMode = CameraController.GameCameraMode.Center;
			break;
		case GuiEvents.GuiEventType.LeftCamera:
			// Cycles the camera mode between its first two values: 0 becomes 1, and 1 becomes 0.
			CameraController.gameCameraMode = (CameraController.GameCameraMode)(((int)CameraController.gameCameraMode + 1) % 2);
			FlurryController.LogEvent("SwitchCamera"+CameraController.gameCameraMode.ToString());
			Debug.Log(CameraController.gameCameraMode);
			break;
		// Uses the same purchase as the win prize; on success the top view closes and 5 energy is
		// added.
		case GuiEvents.GuiEventType.ReplenishEnergyCoin:
			if(PurchaseController.GetInstance().tryBuyWinPrize())
			{
				MenuController.GetInstance().PopView();
				PlayerData.energy += 5;
			}
			break;
		// Opens the add-energy view only at 5 energy or less. It shows the video option when a
		// replenish video is available and the coin button otherwise, never both.
		case GuiEvents.GuiEventType.AddEnergy:
			if (PlayerData.energy <= 5) {
				if (EvsarixController.GetInstance().HasReplenishEnergyVideoAds()) {
					FlurryController.LogEvent("Replenish Video Shown");
				}

				Debug.Log("addEnergyPackage "+EvsarixController.GetInstance().HasReplenishEnergyVideoAds());

				addEnergyPackage.SetActive(EvsarixController.GetInstance().HasReplenishEnergyVideoAds());
				addEnergyByCoinButton.SetActive(!EvsarixController.GetInstance().HasReplenishEnergyVideoAds());
				MenuController.GetInstance().AddView(UIViewType.AddEnergy);
			}
			break;
		// Restart leads to the game over screen, not straight into a new run.
		case GuiEvents.GuiEventType.Restart:
			FlurryController.LogEvent("@ Restart Game");
			guiEvent(GuiEvents.GuiEventType.GameOver);
			break;
		// With checkEnergy on, an empty energy bank opens the add-energy view and stops; otherwise
		// one energy is spent. The continue count and earn-coin flags are then reset, the state
		// becomes opening, and prepareRun starts unless one is already in progress.
		case GuiEvents.GuiEventType.TapToStart:
			if (checkEnergy) {
				if (PlayerData.energy <= 0) {
					if (EvsarixController.GetInstance().HasReplenishEnergyVideoAds()) {
						FlurryController.LogEvent("Replenish Video Shown");
					}

					addEnergyByCoinButton.SetActive(!EvsarixController.GetInstance().HasReplenishEnergyVideoAds());
					addEnergyPackage.SetActive(EvsarixController.GetInstance().HasReplenishEnergyVideoAds());
					MenuController.GetInstance().AddView(UIViewType.AddEnergy);
					break;
				} else {
					EnergyController.GetInstance().consumeEnergy();
				}
			}

			FlurryController.LogEvent("Run Start");
			FlurryController.LogEvent("Run With Character", "Character", PlayerData.currentCharacter.ToString());
			FlurryController.LogEvent("@ Start Game");

			Debug.Log("tap start");

			
			_continuousTimes = 0;
			isRestartingGame = false;
			isShownEarnCoin = false;
			changeGameState(gameState.opening);
			SetEarnCoinButton(false);
			SetWinPrizeButton(false);
			DieNotification.isContinued = false;
			if (!_isPreparingRun)
				OnDashboardDisappear();
			SetGUIStates();
			CameraController.gameCameraMode = CameraController.GameCameraMode.Center;
			break;
		case GuiEvents.GuiEventType.Continue:
			clickedContinue();
			CameraController.gameCameraMode = CameraController.GameCameraMode.Center;
			break;
		case GuiEvents.GuiEventType.AskQuestion:
			uiQuestion.SetActive(true);
			MenuController.GetInstance().AddView(UIViewType.askQuestion);
			break;
		case GuiEvents.GuiEventType.MissionReport:
			toMissionReport();
			break;
		// Going through MainMenu first rebuilds the runners, so a character chosen in the store is
		// used, and then starts the run.
		case GuiEvents.GuiEventType.CharStoreToStart:
			FlurryController.LogEvent("@ Char Store to Game");

			guiEvent(GuiEvents.GuiEventType.MainMenu);
			guiEvent(GuiEvents.GuiEventType.TapToStart);
			break;
		// Rebuilds and resets the runners. When saveStatsAtQuit is set and the player leaves from
		// the pause menu, the unfinished run is saved. That check comes before the state change so
		// the pause state is still seen.
		case GuiEvents.GuiEventType.MainMenu:
			createCharacter();
			ResetPlayers();
			FlurryController.LogEvent("@ Title Screen");
			if (GlobalSettings.GetInstance().saveStatsAtQuit && currentGameState == gameState.pauseMenu) {
				updateStats();
			}
			changeGameState(gameState.startMenu);
			SetGUIStates();
			break;
		// Ignored while the active runner is dying or dead, so the death flow is not interrupted.
		case GuiEvents.GuiEventType.Pause:
			FlurryController.LogEvent("@ Pause Game");
			if (PlayerMovement.instance.GetActivePlayerController().currentAction != PlayerAction.dying && PlayerMovement.instance.GetActivePlayerController().currentAction != PlayerAction.dead) {
				changeGameState(gameState.pauseMenu);
				SetGUIStates();
			}
			break;
		// Without a countdown, play resumes at once; with one, resumeCountDown is set and
		// d_resumeTween restarts from its beginning.
		case GuiEvents.GuiEventType.Resume:
			FlurryController.LogEvent("@ Resume Game");
			if (!hasResumeCountdown) {
				changeGameState(gameState.playing);
			} else {
				changeGameState(gameState.resumeCountDown);
				d_resumeTween.Reset();
				d_resumeTween.Play(true);
			}
			SetGUIStates();
			break;
		case GuiEvents.GuiEventType.Unpause:
			changeGameState(gameState.playing);
			SetGUIStates();
			break;
		case GuiEvents.GuiEventType.Options:
			FlurryController.LogEvent("@ To Options Page");
			changeGameState(gameState.options);
			SetGUIStates();
			break;
		case GuiEvents.GuiEventType.Mission:
			FlurryController.LogEvent("@ To Mission Page");
			if(AppConfigController.GetCurrentAppConfig().platform == Platform.Amazon)
			{

				Debug.Log("casey not signed in google");
				changeGameState(gameState.missions);
				SetGUIStates();
			}
			else if(AppConfigController.GetCurrentAppConfig().platform == Platform.Google)
			{
				if(AppConfigController.GetCurrentAppConfig().platform == Platform.Google)
				{
					changeGameState(gameState.missions);
					SetGUIStates();
				}
				else
				{
					changeGameState(gameState.missions);
					SetGUIStates();
				}
			}
			else
			{
				Debug.Log("casey not signed in google");
				changeGameState(gameState.missions);
				SetGUIStates();
			}
			break;
		case GuiEvents.GuiEventType.Privacy:
			FlurryController.LogEvent("@ Privacy Link");
			Application.OpenURL(AppConfigController.GetCurrentAppConfig().privacyPolicyLink);
			break;
		case GuiEvents.GuiEventType.Store:
			FlurryController.LogEvent("@ To Store");
			changeGameState(gameState.store);
			SetGUIStates();
			break;
		// Records where the IAP screen was opened from so ToPreviousState can return there. States
		// already recorded and the not-enough screens are skipped. Opening from the character
		// store also raises OnInPurchaseDialogFromCharStore.
		case GuiEvents.GuiEventType.IAP:
			if (!_previousIAPRoutineState.Contains(currentGameState)  && currentGameState != gameState.notEnoughCoins && currentGameState != gameState.notEnoughGems) {
				_previousIAPRoutineState.Add(currentGameState);
			}
			if(currentGameState == gameState.characterStore && OnInPurchaseDialogFromCharStore != null)
			{
				OnInPurchaseDialogFromCharStore();
			}
			FlurryController.LogEvent("@ To In App Purchase");
			changeGameState(gameState.IAP);
			SetGUIStates();
			break;
		// Chooses the earn-coin and win-prize buttons once per run; TapToStart clears
		// isShownEarnCoin. With an earn-coin video available both buttons show. Without one,
		// win-prize needs at least 500 saved coins, and the built-in ad is offered while unwatched
		// ads remain. A built-in ad left pending by EarnCoins is also offered while any remain.
		case GuiEvents.GuiEventType.GameOver:
			FlurryController.LogEvent("@ Game Over Page");
			if(!isShownEarnCoin)
			{
				isRestartingGame = true;
				Debug.Log("Has Earn Coin Video "+EvsarixController.GetInstance().HasEarnCoinVideoAds());
				isShowHardcodeAd = false;
				if(isPendingShowHardcodeAd && !HardcodeAdController.isAllAdWatched)
				{
					isShowHardcodeAd = true;
				}
				if(EvsarixController.GetInstance().HasEarnCoinVideoAds())
				{
					SetEarnCoinButton(true);
					SetWinPrizeButton(true);
					if(!isShowHardcodeAd)
					{
						FlurryController.LogEvent("Earn Coin Video Shown");

						Debug.Log("isShowVideo");
					}
				}
				else
				{
					if(PlayerData.currency >= 500)
					{
						SetWinPrizeButton(true);
					}
					if(!HardcodeAdController.isAllAdWatched)
					{
						isShowHardcodeAd = true;
					}
				}

				if(isShowHardcodeAd)
				{
					SetEarnCoinButton(true);
					SetWinPrizeButton(true);
					Debug.Log("isShowHardcodeAd");
					FlurryController.LogEvent("Hard Code Ad Shown");
				}
				isShownEarnCoin = true;
			}
			
			changeGameState(gameState.gameOver);
			SetGUIStates();
			tournamentResultButton.SetActive(false);
			break;
		case GuiEvents.GuiEventType.Stats:
			FlurryController.LogEvent("@ To Stats Page");
			changeGameState(gameState.stats);
			SetGUIStates();
			break;
		case GuiEvents.GuiEventType.PostScoreFB:
			FlurryController.LogEvent("@ Share Score in FaceBook");
			Debug.Log("Share Score in FaceBook");
			break;
		case GuiEvents.GuiEventType.CharacterStore:
			FlurryController.LogEvent("@ To Char Store");
			changeGameState(gameState.characterStore);
			SetGUIStates();
			break;
		case GuiEvents.GuiEventType.LeaderBoard:
			FlurryController.LogEvent("@ To Leaderboard");
			changeGameState(gameState.leaderboard);
			SetGUIStates();
			break;
		// Prefers the Google Play Games leaderboard when the scene allows it, otherwise the
		// Facebook list when available; with neither it does nothing.
		case GuiEvents.GuiEventType.Ranking:


			if(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().canGooglePlayServices)
			{
				GoogleGameController.GetInstance().clickedBtn(GoogleGameBtnType.LeaderBoard);
			}
			else if(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().hasFacebook)
			{
				FlurryController.LogEvent("@ To Facebook Rank List");
				changeGameState(gameState.facebookList);
				SetGUIStates();
			}
			break;
		case GuiEvents.GuiEventType.FBRanking:
			changeGameState(gameState.facebookList);
			SetGUIStates();
			break;
		// Returns to the last recorded IAP origin (start menu, store, character store or game
		// over) and then pops it, so that target case's own logic runs first. Any other recorded
		// state is left on the stack and nothing happens.
		case GuiEvents.GuiEventType.ToPreviousState:
			if(_previousIAPRoutineState[_previousIAPRoutineState.Count-1] == gameState.startMenu ) {
				FlurryController.LogEvent("@ IAP Back Title Screen");
				guiEvent(GuiEvents.GuiEventType.MainMenu);
				_previousIAPRoutineState.RemoveAt(Mathf.Max(_previousIAPRoutineState.Count-1, 0));
			}else if(_previousIAPRoutineState[_previousIAPRoutineState.Count-1] == gameState.store ) {
				FlurryController.LogEvent("@ IAP Back Store");
				guiEvent(GuiEvents.GuiEventType.Store);
				_previousIAPRoutineState.RemoveAt(Mathf.Max(_previousIAPRoutineState.Count-1, 0));
			}else if(_previousIAPRoutineState[_previousIAPRoutineState.Count-1] == gameState.characterStore) {
				FlurryController.LogEvent("@ IAP Back Char Store");
				guiEvent(GuiEvents.GuiEventType.CharacterStore);
				_previousIAPRoutineState.RemoveAt(Mathf.Max(_previousIAPRoutineState.Count-1, 0));
			}else if(_previousIAPRoutineState[_previousIAPRoutineState.Count-1] == gameState.gameOver ) {
				FlurryController.LogEvent("@ IAP Back Game Over");
				guiEvent(GuiEvents.GuiEventType.GameOver);
				_previousIAPRoutineState.RemoveAt(Mathf.Max(_previousIAPRoutineState.Count-1, 0));
			}
			break;
		case GuiEvents.GuiEventType.DailyBonus:
			FlurryController.LogEvent("@ To Daily Bonus Page");
			changeGameState(gameState.dailyBonus);
			SetGUIStates();
			break;
		case GuiEvents.GuiEventType.BackMenuFromCharacterStore:
			if(isRestartingGame)
			{
				isRestartingGame = false;
			}
			guiEvent(GuiEvents.GuiEventType.MainMenu);
			FlurryController.LogEvent("@ Back Title Screen From Char Store");
			break;
		case GuiEvents.GuiEventType.BackMenuFromGameOver:
			if(isRestartingGame)
			{
				isRestartingGame = false;
			}
			guiEvent(GuiEvents.GuiEventType.MainMenu);
			FlurryController.LogEvent("@ Back Title Screen From Game Over Page");
			break;
		case GuiEvents.GuiEventType.LikeFacebook:
			Application.OpenURL(AppConfigController.GetCurrentAppConfig().facebookPageLink);
			break;
		case GuiEvents.GuiEventType.Referral:
			MenuController.GetInstance().AddView(UIViewType.Referral);
			break;
		case GuiEvents.GuiEventType.RemoveView:
			MenuController.GetInstance().PopView();
			break;
		case GuiEvents.GuiEventType.IAPPopup:
				MenuController.GetInstance().PopView();
				MenuController.GetInstance().AddView(UIViewType.IAP);
			break;
		// Closes IAP if it is the overlay on top. Otherwise IAP is a full state, and the player is
		// sent back to the screen it was opened from.
		case GuiEvents.GuiEventType.IAPPop:
			if(MenuController.GetInstance().GetTopView() == UIViewType.IAP)
			{
				guiEvent(GuiEvents.GuiEventType.RemoveView);
			}else{
				guiEvent(GuiEvents.GuiEventType.ToPreviousState);
			}
			break;
		case GuiEvents.GuiEventType.Poke:
			if(currentGameState ==gameState.startMenu)
			{
				CageController.GetInstance().playIdleAlternate();
			}
			else if(currentGameState == gameState.characterStore)
			{
				CharacterShopController.GetInstance().playCharacterRandomIdle();
			}
			break;
		case GuiEvents.GuiEventType.ContinueVideo:
			dieNotification.WatchVideo();
			break;
		case GuiEvents.GuiEventType.ContinueCoin:
			dieNotification.ContinueByCoin();
			break;
		// A video continue revives only the main runner with full stamina. Unlike continueGame, it
		// adds no extra lives and does not raise the continue count or price.
		case GuiEvents.GuiEventType.ContinueByVideo:
			MenuController.GetInstance().RemoveView(UIViewType.LostLiveNotification);
			CameraController.gameCameraMode = CameraController.GameCameraMode.Center;
			_CurrentStamina = GlobalSettings.GetInstance().staminaPerGame;
			RespawnMain();
			changeGameState(gameState.playing);
			SetGUIStates();
			break;
		case GuiEvents.GuiEventType.CompleteTournament:
			break;
		case GuiEvents.GuiEventType.GameToMainMenu:
			guiEvent (GuiEvents.GuiEventType.MainMenu);
			break;
		}
	}

	private void loginSucceededEvent()
	{
		if(currentGameState == gameState.gameOver)
		{
			shareScoreToFB();
		}
	}

	private void shareScoreToFB()
	{
	}

	/// <summary>
	/// Shows each power-up icon and its blinking tween from the runners' flags; since every pass
	/// overwrites them, the last runner's flags decide. It also refreshes the resurrect button and
	/// logs the state name through FlurryController.
	/// </summary>
	private void SetGUIStates()
	{
		foreach(PlayerController pc in playerControllers)
		{
			puMagnet.transform.gameObject.SetActive(pc.magnetActive);
			puInvis.transform.gameObject.SetActive(pc.isInvisible);
			puBoost.transform.gameObject.SetActive(pc.isBoosting);
			tc_Magnet.enabled = pc.magnetActive;
			tc_Invis.enabled = pc.isInvisible;
			tc_Boost.enabled = pc.isBoosting;
		}
		if(OnResurrectVisible != null)
		{
			OnResurrectVisible(PlayerData.utilsResurrect > 0);
		}
		FlurryController.LogEvent("@ "+ currentGameState.ToString());
	}

	/// <summary>
	/// Adds this run to the saved totals. Coins and gems go to the spendable balances, and coins
	/// also to the coin total. Bests rise only when beaten, and a new best score raises
	/// OnNewHighscore. Distance is added to the total and kept as lastRun. Called from
	/// toMissionReport and when a paused run is quit.
	/// </summary>
	private void updateStats()
	{
		PlayerData.totalGames ++;
		PlayerData.currency += _CurrentCoins;
		PlayerData.totalCoins += _CurrentCoins;
		PlayerData.gems += _currentGems;
		if(_CurrentCoins > PlayerData.mostCoins)
		{
			PlayerData.mostCoins = _CurrentCoins;
		}
		if(_CurrentScore > PlayerData.highestScore)
		{
            PlayerData.highestScore = _CurrentScore;
            if (OnNewHighscore != null)
                OnNewHighscore(_CurrentScore);
        }
		if(_CurrentDistanceRun > PlayerData.longestRun)
		{
            PlayerData.longestRun = _CurrentDistanceRun;
		}
        PlayerData.totalDistance += _CurrentDistanceRun;
        PlayerData.lastRun = _CurrentDistanceRun;

		if(_AchievedMissionCount > PlayerData.highestMultiplier)
		{
			PlayerData.highestMultiplier = _AchievedMissionCount;
		}
	}

	/// <summary>
	/// Picks a random message variant keyed by the death reason stored on PlayerMovement; any
	/// reason without a case falls back to gameover_generic_1.
	/// </summary>
	private string getDeathReasonDescriptionKey()
	{
		int randomIndex = UnityEngine.Random.Range(1, 4);
		switch ( playerHolder.GetComponent<PlayerMovement>().deathReason )
		{
			case PlayerController.playerCollisionResult.hitBomb:
				if (randomIndex==1) {
					return "Bang! and the bird is gone.";
				}
				else if(randomIndex ==2){
					return "My legs! I can't feel my legs!";
				}
				else if(randomIndex == 3){
					return "Ouch.";
				}
				else if(randomIndex == 4){
					return "Jump or lean to avoid bombs!";
				}
				break;
			case PlayerController.playerCollisionResult.noDuck:
				if (randomIndex==1) {
					return "gameover_noDuck_1";
				}
				else if(randomIndex ==2){
					return "gameover_noDuck_2";
				}
				else if(randomIndex == 3){
					return "gameover_noDuck_3";
				}
				else if(randomIndex == 4){
					return "gameover_noDuck_4";
				}
				break;
			case PlayerController.playerCollisionResult.noJumpGap:
				if (randomIndex==1) {
					return "gameover_noJumpGap_1";
				}
				else if(randomIndex ==2){
					return "gameover_noJumpGap_2";
				}
				else if(randomIndex == 3){
					return "gameover_noJumpGap_3";
				}
				else if(randomIndex == 4){
					return "gameover_noJumpGap_4";
				}
				break;
			case PlayerController.playerCollisionResult.noJumpGapAlmost:
				if (randomIndex==1) {
					return "gameover_noJumpGapAlmost_1";
				}
				else if(randomIndex ==2){
					return "gameover_noJumpGapAlmost_2";
				}
				else if(randomIndex == 3){
					return "gameover_noJumpGapAlmost_3";
				}
				else if(randomIndex == 4){
					return "gameover_noJumpGapAlmost_4";
				}
				break;
			case PlayerController.playerCollisionResult.noJumpObstacle:
				if (randomIndex==1) {
					return "gameover_noJumpObstacle_1";
				}
				else if(randomIndex ==2){
					return "gameover_noJumpObstacle_2";
				}
				else if(randomIndex == 3){
					return "gameover_noJumpObstacle_3";
				}
				else if(randomIndex == 4){
					return "gameover_noJumpObstacle_4";
				}
				break;
			case PlayerController.playerCollisionResult.noLean:
				if (randomIndex==1) {
					return "gameover_noLean_1";
				}
				else if(randomIndex ==2){
					return "gameover_noLean_2";
				}
				else if(randomIndex == 3){
					return "gameover_noLean_3";
				}
				else if(randomIndex == 4){
					return "gameover_noLean_4";
				}
				break;
			case PlayerController.playerCollisionResult.noTurn:
				if (randomIndex==1) {
					return "gameover_noTurn_1";
				}
				else if(randomIndex ==2){
					return "gameover_noTurn_2";
				}
				else if(randomIndex == 3){
					return "gameover_noTurn_3";
				}
				else if(randomIndex == 4){
					return "gameover_noTurn_4";
				}
				break;
		}
		return "gameover_generic_1";
	}

	/// <summary>
	/// Shows the game over picture at its native pixel size, scaled to 80%.
	/// </summary>
	private void getRandomDeathPic()
	{
        int randomIndex = UnityEngine.Random.Range(0, 2);
		gameOverDeathPic.spriteName = "UI_gameover_pic_20_color";
		gameOverDeathPic.MakePixelPerfect();
		gameOverDeathPic.transform.localScale = gameOverDeathPic.transform.localScale * 0.8f;
    }

	/// <summary>
	/// Subscriptions made once in Awake. Each has a matching removal in removeListener, which also
	/// removes playerEvent, added in initialise.
	/// </summary>
	private void addListener()
	{
		PurchaseController.OnMoneyReceived += onIAPMoneyReceived;
		PurchaseController.OnGemReceived += onIAPGemReceived;
		RoadController.OnThemeChangeCompleted += onThemeChangeCompleted;
		DailyBonusController.OnFinishGetBonusGift += onFinishGetBonusGift;
		PurchaseController.OnPurchasedCharNotEnoughCoins += onPurchaseCharNotEnoughCoins;
		PurchaseController.OnPurchaseUpgradeNotEnoughCoins += onPurchaseUpgradeNotEnoughCoins;
		PurchaseController.OnPurchaseStoreNotEnoughCoins += onPurchaseStoreNotEnoughCoins;
		PurchaseController.OnPurchasePowerUpNotEnoughCoins += onPurchasePowerUpNotEnoughCoins;
		PurchaseController.OnPurchaseUpgradeNotEnoughGems += onPurchaseNotEnoughGems;
		PurchaseController.OnPurchaseStoreNotEnoughGems += onPurchaseNotEnoughGems;
		PurchaseController.OnPurchasePowerUpNotEnoughGems += onPurchaseNotEnoughGems;
		PurchaseController.OnPurchasedCharNotEnoughGems += onPurchaseNotEnoughGems;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent += androidAskForReviewDontAskAgain;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent += androidAskForReviewRemindLater;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent += androidAskForReviewOpenMarket;
		MissionsController.OnMissionUnlocked += unlockMission;
		CoinController.CoinEvent += coinEvent;
		PowerupsController.PowerupEvent += powerupEvent;
		DialogController.OnDialogClicked += onDialogClicked;
	}

	private void removeListener()
	{
		PurchaseController.OnMoneyReceived -= onIAPMoneyReceived;
		PurchaseController.OnGemReceived -= onIAPGemReceived;
		PlayerController.PlayerEvent -= playerEvent;
		RoadController.OnThemeChangeCompleted -= onThemeChangeCompleted;
		DailyBonusController.OnFinishGetBonusGift -= onFinishGetBonusGift;
		PurchaseController.OnPurchasedCharNotEnoughCoins -= onPurchaseCharNotEnoughCoins;
		PurchaseController.OnPurchaseUpgradeNotEnoughCoins -= onPurchaseUpgradeNotEnoughCoins;
		PurchaseController.OnPurchaseStoreNotEnoughCoins -= onPurchaseStoreNotEnoughCoins;
		PurchaseController.OnPurchasePowerUpNotEnoughCoins -= onPurchasePowerUpNotEnoughCoins;
		PurchaseController.OnPurchaseUpgradeNotEnoughGems -= onPurchaseNotEnoughGems;
		PurchaseController.OnPurchaseStoreNotEnoughGems -= onPurchaseNotEnoughGems;
		PurchaseController.OnPurchasePowerUpNotEnoughGems -= onPurchaseNotEnoughGems;
		PurchaseController.OnPurchasedCharNotEnoughGems -= onPurchaseNotEnoughGems;
		EtceteraAndroidManager.askForReviewDontAskAgainEvent -= androidAskForReviewDontAskAgain;
		EtceteraAndroidManager.askForReviewRemindMeLaterEvent -= androidAskForReviewRemindLater;
		EtceteraAndroidManager.askForReviewWillOpenMarketEvent -= androidAskForReviewOpenMarket;
		MissionsController.OnMissionUnlocked -= unlockMission;
		CoinController.CoinEvent -= coinEvent;
		PowerupsController.PowerupEvent -= powerupEvent;
		DialogController.OnDialogClicked -= onDialogClicked;
	}

	/// <summary>
	/// Counts themes finished this run and moves the per-theme coin count into
	/// numCoinsUsedLastRound. The reset writes the field directly, so
	/// OnNumCoinsUsedInThisRoundChanged is not raised for it.
	/// </summary>
	private void onThemeChangeCompleted(RoadTheme rt)
	{
		_nextThemeName = rt.themeName;
		_numOfThemePerGame ++;
		numCoinsUsedLastRound = _numCoinsUsedInThisRound;
		_numCoinsUsedInThisRound = 0;
	}

	private void onFinishGetBonusGift()
	{
		guiEvent(GuiEvents.GuiEventType.MainMenu);
	}

	private void onPurchaseCharNotEnoughCoins(){
		showNotEnoughCoins();
	}

	private void onPurchaseUpgradeNotEnoughCoins(){
		showNotEnoughCoins();
	}

	private void onPurchaseStoreNotEnoughCoins(){
		showNotEnoughCoins();
	}

	private void onPurchasePowerUpNotEnoughCoins(){
		showNotEnoughCoins();
	}

	private void onPurchaseNotEnoughGems(){
		showNotEnoughGems();
	}

	/// <summary>
	/// Tells listeners which state the purchase failed in before stacking the view, so they react
	/// while the old screen is still current.
	/// </summary>
	private void showNotEnoughCoins()
	{
		if(OnInPurchaseDialog != null)
		{
			OnInPurchaseDialog(currentGameState);
		}
		MenuController.GetInstance().AddView(UIViewType.NotEnoughCoins);

	}

	private void showNotEnoughGems()
	{
		if(OnInPurchaseDialog != null)
		{
			OnInPurchaseDialog(currentGameState);
		}
        MenuController.GetInstance().AddView(UIViewType.NotEnoughGems);
	}

	/// <summary>
	/// Reads the singleton directly, so Awake must already have run.
	/// </summary>
	public static gameState GetCurrentGameState()
	{
		return _Instance.currentGameState;
	}

	public static GameController GetInstance()
	{
		return _Instance;
	}

	public void countDownMagnet()
	{
		if(!tc_Magnet.enabled)
		{
			tc_Magnet.enabled = true;
		}
	}
	/// <summary>
	/// Starts the blinking tween if needed and writes the remaining time rounded to a whole number,
	/// so 4.6 shows as 5. The label is found by name under the tween's parent; the Invis and Boost
	/// versions below work the same way.
	/// </summary>
	public void countDownMagnet(float time)
	{
		if(!tc_Magnet.enabled)
		{
			tc_Magnet.enabled = true;
		}
		tc_Magnet.transform.parent.FindChild("magnetLabel").GetComponent<UILabel>().text = time.ToString("0");
	}
	public void countDownInvi()
	{
		if(!tc_Invis.enabled)
		{
			tc_Invis.enabled = true;
		}
	}
	public void countDownInvi(float time)
	{
		if(!tc_Invis.enabled)
		{
			tc_Invis.enabled = true;
		}
		tc_Invis.transform.parent.FindChild("invisLabel").GetComponent<UILabel>().text = time.ToString("0");
	}

	public void countDownBoost()
	{
		if(!tc_Boost.enabled)
		{
			tc_Boost.enabled = true;
		}
	}
	public void countDownBoost(float time)
	{
		if(!tc_Boost.enabled)
		{
			tc_Boost.enabled = true;
		}
		tc_Boost.transform.parent.FindChild("boostLabel").GetComponent<UILabel>().text = time.ToString("0");
	}

	/// <summary>
	/// Restores the icon to full white, stops the blinking and clears the countdown label.
	/// prepareRun calls all three resets at the start of each run.
	/// </summary>
	public void resetMagnet()
	{
		puMagnet.color = new Color(1,1,1,1);
		tc_Magnet.enabled = false;
		tc_Magnet.transform.parent.FindChild("magnetLabel").GetComponent<UILabel>().text = string.Empty;
	}
	public void resetInvi()
	{
		puInvis.color = new Color(1,1,1,1);
		tc_Invis.enabled = false;
		tc_Invis.transform.parent.FindChild("invisLabel").GetComponent<UILabel>().text = string.Empty;
	}
	public void resetBoost()
	{
		puBoost.color = new Color(1,1,1,1);
		tc_Boost.enabled = false;
		tc_Boost.transform.parent.FindChild("boostLabel").GetComponent<UILabel>().text = string.Empty;
	}

	/// <summary>
	/// Maps the score into a fixed bucket label for the per-run FlurryController event. Each test
	/// is an upper bound, so 2999 reports "1000 - 2999" and 3000 reports "3000 - 4999".
	/// </summary>
	private string getScoreRate()
	{
		if(_CurrentScore < 1000)
			return "0 - 999";
		else if(_CurrentScore < 3000)
			return "1000 - 2999";
		else if(_CurrentScore < 5000)
			return "3000 - 4999";
		else if(_CurrentScore < 10000)
			return "5000 - 9999";
		else if(_CurrentScore < 20000)
			return "10000 - 19999";
		else if(_CurrentScore < 35000)
			return "20000 - 34999";
		else if(_CurrentScore < 50000)
			return "35000 - 49999";
		else if(_CurrentScore < 75000)
			return "50000 - 74999";
		else if(_CurrentScore < 100000)
			return "75000 - 99999";
		else if(_CurrentScore < 150000)
			return "100000 - 149999";
		else if(_CurrentScore < 200000)
			return "150000 - 199999";
		else if(_CurrentScore < 300000)
			return "200000 - 299999";
		else if(_CurrentScore < 500000)
			return "300000 - 499999";
		else if(_CurrentScore < 650000)
			return "500000 - 649999";
		else if(_CurrentScore < 800000)
			return "650000 - 799999";
		else if(_CurrentScore < 1000000)
			return "800000 - 999999";
		else if(_CurrentScore < 1200000)
			return "1000000 - 1199999";
		else if(_CurrentScore < 1500000)
			return "1200000 - 1499999";
		else if(_CurrentScore < 2000000)
			return "1500000 - 1999999";
		else if(_CurrentScore < 3000000)
			return "2000000 - 2999999";
		else if(_CurrentScore < 5000000)
			return "3000000 - 4999999";
		else if(_CurrentScore < 7500000)
			return "5000000 - 7499999";
		else if(_CurrentScore < 10000000)
			return "7500000 - 9999999";
		else if(_CurrentScore < 15000000)
			return "10000000 - 14999999";
		else if(_CurrentScore < 20000000)
			return "15000000 - 19999999";
		else if(_CurrentScore < 30000000)
			return "20000000 - 29999999";
		else if(_CurrentScore < 50000000)
			return "30000000 - 49999999";
		else if(_CurrentScore < 75000000)
			return "50000000 - 74999999";
		else if(_CurrentScore < 100000000)
			return "75000000 - 99999999";
		else if(_CurrentScore < 250000000)
			return "100000000 - 249999999";
		else if(_CurrentScore < 500000000)
			return "250000000 - 499999999";		
		return "500000000+";
	}

	/// <summary>
	/// A coin count of exactly zero gets its own "0" bucket, while 1 to 49 fall into "0 - 49".
	/// </summary>
	private string getCoinRate()
	{
		if(_CurrentCoins == 0)
			return "0";
		else if(_CurrentCoins < 50)
			return "0 - 49";
		else if(_CurrentCoins < 100)
			return "50 - 99";
		else if(_CurrentCoins < 150)
			return "100 - 149";
		else if(_CurrentCoins < 200)
			return "150 - 199";
		else if(_CurrentCoins < 300)
			return "200 - 299";
		else if(_CurrentCoins < 500)
			return "300 - 499";	
		else if(_CurrentCoins < 750)
			return "500 - 749";	
		else if(_CurrentCoins < 1000)
			return "750 - 999";
		else if(_CurrentCoins < 1500)
			return "1000 - 1499";	
		else if(_CurrentCoins < 2000)
			return "1500 - 1999";	
		else if(_CurrentCoins < 2500)
			return "2000 - 2499";	
		else if(_CurrentCoins < 3000)
			return "2500 - 2999";	
		else if(_CurrentCoins < 3500)
			return "3000 - 3499";	
		else if(_CurrentCoins < 4000)
			return "3500 - 3999";	
		else if(_CurrentCoins < 4500)
			return "4000 - 4499";	
		else if(_CurrentCoins < 5000)
			return "4500 - 4999";	
		else if(_CurrentCoins < 5500)
			return "5000 - 5499";	
		else if(_CurrentCoins < 6000)
			return "5500 - 5999";	
		else if(_CurrentCoins < 6500)
			return "6000 - 6499";	
		else if(_CurrentCoins < 7000)
			return "6500 - 6999";	
		else if(_CurrentCoins < 7500)
			return "7000 - 7499";	
		else if(_CurrentCoins < 8000)
			return "7500 - 7999";	
		else if(_CurrentCoins < 8500)
			return "8000 - 8499";	
		else if(_CurrentCoins < 9000)
			return "8500 - 8999";	
		else if(_CurrentCoins < 9500)
			return "9000 - 9499";	
		else if(_CurrentCoins < 10000)
			return "9500 - 9999";		
		return "10000+";
	}

	/// <summary>
	/// Buckets widen as distance grows: 250 wide from 1000 to 3000, 500 up to 10000, 1000 up to
	/// 20000, 2000 up to 30000 and 5000 up to 100000. Distances of 1000000 or more report
	/// "1000000+".
	/// </summary>
	private string getDistanceRate()
	{
		if(_CurrentDistanceRun < 100)
			return "0 - 99";
		else if(_CurrentDistanceRun < 200)
			return "100 - 199";
		else if(_CurrentDistanceRun < 350)
			return "200 - 349";
		else if(_CurrentDistanceRun < 500)
			return "350 - 499";
		else if(_CurrentDistanceRun < 750)
			return "500 - 749";
		else if(_CurrentDistanceRun < 1000)
			return "750 - 999";
		else if(_CurrentDistanceRun < 1250)
			return "1000 - 1249";
		else if(_CurrentDistanceRun < 1500)
			return "1250 - 1499";
		else if(_CurrentDistanceRun < 1750)
			return "1500 - 1749";
		else if(_CurrentDistanceRun < 2000)
			return "1750 - 1999";
		else if(_CurrentDistanceRun < 2250)
			return "2000 - 2249";
		else if(_CurrentDistanceRun < 2500)
			return "2250 - 2499";
		else if(_CurrentDistanceRun < 2750)
			return "2500 - 2749";
		else if(_CurrentDistanceRun < 3000)
			return "2750 - 2999";
		else if(_CurrentDistanceRun < 3500)
			return "3000 - 3499";
		else if(_CurrentDistanceRun < 4000)
			return "3500 - 3999";
		else if(_CurrentDistanceRun < 4500)
			return "4000 - 4499";
		else if(_CurrentDistanceRun < 5000)
			return "4500 - 4999";
		else if(_CurrentDistanceRun < 5500)
			return "5000 - 5499";
		else if(_CurrentDistanceRun < 6000)
			return "5500 - 5999";
		else if(_CurrentDistanceRun < 6500)
			return "6000 - 6499";
		else if(_CurrentDistanceRun < 7000)
			return "6500 - 6999";
		else if(_CurrentDistanceRun < 7500)
			return "7000 - 7499";
		else if(_CurrentDistanceRun < 8000)
			return "7500 - 7999";
		else if(_CurrentDistanceRun < 8500)
			return "8000 - 8499";
		else if(_CurrentDistanceRun < 9000)
			return "8500 - 8999";
		else if(_CurrentDistanceRun < 9500)
			return "9000 - 9499";
		else if(_CurrentDistanceRun < 10000)
			return "9500 - 9999";
		else if(_CurrentDistanceRun < 11000)
			return "10000 - 10999";
		else if(_CurrentDistanceRun < 12000)
			return "11000 - 11999";
		else if(_CurrentDistanceRun < 13000)
			return "12000 - 12999";
		else if(_CurrentDistanceRun < 14000)
			return "13000 - 13999";
		else if(_CurrentDistanceRun < 15000)
			return "14000 - 14999";
		else if(_CurrentDistanceRun < 16000)
			return "15000 - 15999";
		else if(_CurrentDistanceRun < 17000)
			return "16000 - 16999";
		else if(_CurrentDistanceRun < 18000)
			return "17000 - 17999";
		else if(_CurrentDistanceRun < 19000)
			return "18000 - 18999";
		else if(_CurrentDistanceRun < 20000)
			return "19000 - 19999";
		else if(_CurrentDistanceRun < 22000)
			return "20000 - 21999";
		else if(_CurrentDistanceRun < 24000)
			return "22000 - 23999";
		else if(_CurrentDistanceRun < 26000)
			return "24000 - 25999";
		else if(_CurrentDistanceRun < 28000)
			return "26000 - 27999";
		else if(_CurrentDistanceRun < 30000)
			return "28000 - 29999";
		else if(_CurrentDistanceRun < 35000)
			return "30000 - 34999";
		else if(_CurrentDistanceRun < 40000)
			return "35000 - 39999";
		else if(_CurrentDistanceRun < 45000)
			return "40000 - 44999";
		else if(_CurrentDistanceRun < 50000)
			return "45000 - 49999";
		else if(_CurrentDistanceRun < 55000)
			return "50000 - 54999";
		else if(_CurrentDistanceRun < 60000)
			return "55000 - 59999";
		else if(_CurrentDistanceRun < 65000)
			return "60000 - 64999";
		else if(_CurrentDistanceRun < 70000)
			return "65000 - 69999";
		else if(_CurrentDistanceRun < 75000)
			return "70000 - 74999";
		else if(_CurrentDistanceRun < 80000)
			return "75000 - 79999";
		else if(_CurrentDistanceRun < 85000)
			return "80000 - 84999";
		else if(_CurrentDistanceRun < 90000)
			return "85000 - 89999";
		else if(_CurrentDistanceRun < 95000)
			return "90000 - 94999";
		else if(_CurrentDistanceRun < 100000)
			return "95000 - 99999";
		else if(_CurrentDistanceRun < 110000)
			return "100000 - 109999";
		else if(_CurrentDistanceRun < 120000)
			return "110000 - 119999";
		else if(_CurrentDistanceRun < 130000)
			return "120000 - 129999";
		else if(_CurrentDistanceRun < 140000)
			return "130000 - 139999";
		else if(_CurrentDistanceRun < 150000)
			return "140000 - 149999";
		else if(_CurrentDistanceRun < 175000)
			return "150000 - 174999";
		else if(_CurrentDistanceRun < 200000)
			return "175000 - 199999";
		else if(_CurrentDistanceRun < 300000)
			return "200000 - 299999";
		else if(_CurrentDistanceRun < 400000)
			return "300000 - 399999";
		else if(_CurrentDistanceRun < 500000)
			return "400000 - 499999";
		else if(_CurrentDistanceRun < 750000)
			return "500000 - 749999";
		else if(_CurrentDistanceRun < 1000000)
			return "750000 - 999999";		
		return "1000000+";
	}

	/// <summary>
	/// Handlers for the three answers to the Android review prompt; each records the choice in
	/// PlayerData and logs it.
	/// </summary>
	private void androidAskForReviewDontAskAgain()
	{
		neverRemind();
		FlurryController.LogEvent("Ask For Review", "Android", "No");
	}
	
	private void androidAskForReviewRemindLater()
	{
		remindLater();
		FlurryController.LogEvent("Ask For Review", "Android", "Remind Later");
	}
	
	private void androidAskForReviewOpenMarket()
	{
		reviewed();
		FlurryController.LogEvent("Ask For Review", "Android", "Rated");
	}
	
	private void neverRemind()
	{
		PlayerData.isReviewed = true;
	}
	/// <summary>
	/// Marks the game as reviewed so askForRanking stops prompting, then thanks the player on
	/// iPhone or Android.
	/// </summary>
	private void reviewed()
	{
		PlayerData.isReviewed = true;
		Localization loc = Localization.instance;
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			MenuController.ShowPopUP(loc.Get("Thank you for your support!"));
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			MenuController.ShowPopUP(loc.Get("Thank you for your support!"));
		}
	}
	/// <summary>
	/// Stores the new earliest prompt time as text, which askForRanking parses back with
	/// DateTime.Parse.
	/// </summary>
	private void remindLater()
	{
		PlayerData.nextReviewTime = TimeManager.GetTargetDateTime(28800).ToString();
	}
	
	/// <summary>
	/// Prompts for a review once at least 4 games are saved, the stored next-review time has
	/// passed, and the game is not yet reviewed. An empty stored time is first set to now, so the
	/// first eligible call prompts at once. No prompt is shown on iPhone.
	/// </summary>
	public static void askForRanking()
	{
		if(PlayerData.totalGames < 4) {
			return;
		}
		if(PlayerData.nextReviewTime == string.Empty) PlayerData.nextReviewTime = DateTime.Now.ToString();
		
		Localization loc = Localization.instance;
		
		if(!PlayerData.isReviewed && TimeManager.GetRemainingTime(DateTime.Parse(PlayerData.nextReviewTime)) <= 0)
		{
			if (Application.platform != RuntimePlatform.IPhonePlayer) {
				EtceteraAndroid.askForReviewNow(loc.Get(AppConfigController.GetCurrentAppConfig().reviewAppTitle), loc.Get(AppConfigController.GetCurrentAppConfig().reviewAppDesc), GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().hasAmazonGameCircle);//true is amazon
			}
		}
		return;
	}

	/// <summary>
	/// The coin price grows by one base price per continue already bought, so base 100 gives 100,
	/// 200, 300. The gem price adds 10 per continue, capped at 20, so base 100 gives 100, 110, 120,
	/// 120. IAP costs the base price; any other type costs 0.
	/// </summary>
	public int getContinuePrice()
	{
		switch (continueCurrencyType) {
		case CurrencyType.Coin:
			return continuePrice + _continuousTimes * continuePrice;
		case CurrencyType.Gem:
			return continuePrice + Mathf.Clamp(_continuousTimes * 10, 0, 20);
		case CurrencyType.IAP:
			return continuePrice;
		default:
			return 0;
		}
	}

	public bool canContinue()
	{
		if(alwaysContinue)
		{
			return true;
		}
		return hasEnoughToContinue();
	}

	/// <summary>
	/// Compares the saved balance of the continue currency with the current price; IAP and any
	/// other type return false.
	/// </summary>
	public bool hasEnoughToContinue()
	{

		switch (continueCurrencyType) {
		case CurrencyType.Coin:
			return PlayerData.currency >= getContinuePrice();
		case CurrencyType.Gem:
			return PlayerData.gems >= getContinuePrice();
		default:
			return false;
		}
	}

	/// <summary>
	/// Chooses which purchase to offer for the shortfall. For coins, it takes the first pack, in
	/// order 0 to 4, whose getPackage amount covers price minus balance, with Pack5 as fallback.
	/// Short by 150 with packs of 100 and 500 picks Pack2.
	/// </summary>
	public void setContinueIAPBtn(IAPBtn btn)
	{
		if(continueCurrencyType == CurrencyType.Coin)
		{
			int price = getContinuePrice() - PlayerData.currency;
			if(price <= PurchaseController.GetInstance().getPackage(0)){
				btn.iapType = IAPBtn.IAPType.Pack1;
			}else if(price <= PurchaseController.GetInstance().getPackage(1)){
				btn.iapType = IAPBtn.IAPType.Pack2;
			}else if(price <= PurchaseController.GetInstance().getPackage(2)){
				btn.iapType = IAPBtn.IAPType.Pack3;
			}else if(price <= PurchaseController.GetInstance().getPackage(3)){
				btn.iapType = IAPBtn.IAPType.Pack4;
			}else if(price <= PurchaseController.GetInstance().getPackage(4)){
				btn.iapType = IAPBtn.IAPType.Pack5;
			}else{
				btn.iapType = IAPBtn.IAPType.Pack5;
			}
		}
		else if(continueCurrencyType == CurrencyType.Gem)
		{
			btn.iapType = IAPBtn.IAPType.Package;
			int price = getContinuePrice() - PlayerData.gems;
			// Takes the first Gem mapping whose quantity covers the shortfall. If none does, the
			// loop ends on the array's last entry and that entry's name is used; packageMap stays
			// null only for an empty array.
			ConsumablePackageMapping packageMap = null;
			for(int i=0; i<GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().consumablePackageMappings.Length; i++){
				packageMap = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().consumablePackageMappings[i];
				if(packageMap.type == CurrencyType.Gem && packageMap.quantity >= price){
					break;
				}
			}
			if(packageMap != null){
				btn.packageName = packageMap.packageName;
			}
		}
		else
		{
		}
	}

	/// <summary>
	/// Ends a run. It raises OnGameFinishedDistance and saves stats before the game over screen so
	/// the totals include this run. It then picks the death message and picture, shows game over,
	/// may ask for a review, and logs the score, coin, distance and theme buckets.
	/// </summary>
	public void toMissionReport()
	{
		if(OnGameFinishedDistance != null)
		{
			OnGameFinishedDistance(_CurrentDistanceRun);
		}
		updateStats();
		_deathMessageKey = getDeathReasonDescriptionKey();
		getRandomDeathPic();

		guiEvent(GuiEvents.GuiEventType.GameOver);
		askForRanking();
		FlurryController.LogEvent("Each Run - Score", "score", getScoreRate());
		FlurryController.LogEvent("Each Run - Coins Collected", "amount", getCoinRate());
		FlurryController.LogEvent("Each Run - Distance", "distance", getDistanceRate());
		FlurryController.LogEvent("Each Run - Number of Themes Completed", "Finished Themes", _numOfThemePerGame.ToString());
		
	}

	/// <summary>
	/// Pays for and grants a continue, with canContinue checked first. When alwaysContinue lets an
	/// unfunded player past that check, the balance is checked again here and the not-enough view
	/// is shown instead of charging. IAP continues are not charged here.
	/// </summary>
	private void clickedContinue()
	{
		FlurryController.LogEvent("@ Clicked Continue");
		if(!canContinue())
		{
			return;
		}
		FlurryController.LogEvent("Continue Game");
		FlurryController.LogEvent("Continue Count", "Continue Times", _continuousTimes.ToString());

		if(continueCurrencyType == CurrencyType.Coin)
		{
			if(alwaysContinue && !hasEnoughToContinue())
			{
				MenuController.GetInstance().AddView(UIViewType.NotEnoughCoins);
				return;
			}
			PlayerData.currency -= getContinuePrice();
		}
		else if(continueCurrencyType == CurrencyType.Gem)
		{
			if(alwaysContinue && !hasEnoughToContinue())
			{
				MenuController.GetInstance().AddView(UIViewType.NotEnoughGems);
				return;
			}
			PlayerData.gems -= getContinuePrice();
		}
		
		MenuController.GetInstance().RemoveView(UIViewType.LostLiveNotification);
		
		continueGame();
	}

	/// <summary>
	/// RespawnMain leaves one life, and the two AddOneLife calls take it to 2 and then 3, each
	/// adding a runner. The continue count rises first, so the next continue costs more.
	/// </summary>
	public void continueGame()
	{
		_continuousTimes ++;
		_CurrentStamina = GlobalSettings.GetInstance().staminaPerGame;
		RespawnMain();
		AddOneLife();
		AddOneLife();
		changeGameState(gameState.playing);
		SetGUIStates();
	}

	public int getContinueTimes()
	{
		return _continuousTimes;
	}

	/// <summary>
	/// Returns 32 lowercase hexadecimal characters: two for each byte of the 16-byte MD5 digest.
	/// </summary>
	public static string GetMd5Hash(string input)
	{
		MD5 md5Hash = MD5.Create();
		
		// Convert the input string to a byte array and compute the hash.
		byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
		
		// Create a new Stringbuilder to collect the bytes
		// and create a string.
		StringBuilder sBuilder = new StringBuilder();
		
		// Loop through each byte of the hashed data 
		// and format each one as a hexadecimal string.
		for (int i = 0; i < data.Length; i++)
		{
			sBuilder.Append(data[i].ToString("x2"));
		}
		
		// Return the hexadecimal string.
		return sBuilder.ToString();
	}
	
	/// <summary>
	/// The comparison ignores case, so an uppercase hash string matches the lowercase output of
	/// GetMd5Hash.
	/// </summary>
	public static bool VerifyMd5Hash(string input, string hash)
	{
		// Hash the input.
		string hashOfInput = GetMd5Hash(input);
		// Create a StringComparer an compare the hashes.
		StringComparer comparer = StringComparer.OrdinalIgnoreCase;
		
		if (0 == comparer.Compare(hashOfInput, hash))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	//static functions for console testing
	public static void d_OnVenderPointsReceived(int amount)
	{
		onIAPMoneyReceived(amount, "debug");
	}

	public static void d_OnGemReceived(int amount)
	{
		onIAPGemReceived(amount, "debug");
	}

	/// <summary>
	/// Mode 1 turns the resume countdown off, and mode 2 turns it on with a 0.25-second tween;
	/// other values change nothing.
	/// </summary>
	public static void d_setPauseMode(int mode)
	{
		switch (mode)
		{
		case 1:
			_Instance.d_resumeTween.duration = 0.001f;
			_Instance.hasResumeCountdown = false;
			break;
		case 2:
			_Instance.d_resumeTween.duration = 0.25f;
			_Instance.hasResumeCountdown = true;
			break;
		}
	}

    /// <summary>
    /// Does nothing at three lives. Otherwise it appends a new runner and adds a life. Every runner
    /// whose detectDeath is false is placed at the two fixed follower offsets in list order, with
    /// rotation reset and a run animation; runners with detectDeath set stay where they are.
    /// </summary>
    public void AddOneLife()
    {
        if (lifeLeft == 3)
        {
            return;
        }
		bool hasRotate = false;
        int index = 0;
        Vector3[] pos = new Vector3[2];
        pos[0] = new Vector3(-0.15f, 0, -0.35f);
        pos[1] = new Vector3(0.1f, 0, -0.5f);
        int rotateCam = -1;
        int setCamBack = -1;
		int hideFirstPeer = -1;
        int i = 0;
        CreatePlayer();
        lifeLeft++;
        foreach (PlayerController pc in playerControllers)
        {
            if (!pc.detectDeath)
            {
                pc.transform.localPosition = pos[index];
                pc.transform.localRotation = Quaternion.identity;
                pc.playRandomRunAnimation();
                index++;
            }
            else
            {
                setCamBack = i;
            }
            i++;
        }
    }

	#region Q&A
	/// <summary>
	/// Runs after each answer's refresh. A wrong answer ends the round as failed. After three
	/// correct answers the reward goes, in order of need, to a missing life, a shield if there is
	/// none, boots if there are none, or else a boost. Fewer than three answers loads the next
	/// question. FinishAskQuestion runs one second after a result shows.
	/// </summary>
	private void QuestionRefreshCompleted() {
		
		Debug.Log("QuestionRefreshCompleted "+allAnswerCorrect);
		
		if (!allAnswerCorrect) {
			QuestionResult(false);
			Invoke("FinishAskQuestion", 1f);
		} else  {
			if (answeredQuestion == 3) {
				NGUITools.PlaySound(AudioContainer.getAudioClip("answer_correct_all"));

				if (lifeLeft < 3) {
					AddOneLife();
				} else {
					if(healthShield <= 0) {
						HealthShield = 1;
					} else if (healthBoots <= 0) {
						HealthBoots = 1;
					}else {
						boost1000();
						// The quiz's boost is free: the saved Ahead1000 that boost1000 spends is given back.
						PlayerData.utilsAhead1000++;
					}
					Debug.Log("healthShield "+healthShield+"  healthBoots "+healthBoots);
				}
				QuestionResult(true);
				Invoke("FinishAskQuestion", 1f);
			} else
				UIAskQuestion.Instance.RefreshQuestion();
		}
	}
	
	/// <summary>
	/// Hides the question panel and shows the right or wrong panel with its sound;
	/// FinishAskQuestion hides both panels again.
	/// </summary>
	private void QuestionResult(bool isCorrect) {
		uiQuestion.SetActive(false);
		
		if (isCorrect) {
			NGUITools.PlaySound(AudioContainer.getAudioClip("answer_correct"));
			uiCorrectAns.SetActive(true);
		} else {
			NGUITools.PlaySound(AudioContainer.getAudioClip("answer_wrong"));
			uiWrongAns.SetActive(true);
			UIAskQuestion.Instance.DisableText();
		}
	}
	
	/// <summary>
	/// Called through Invoke by name, so a rename must also change those strings. Returns to play
	/// and gives every runner a two-second changeCharTime.
	/// </summary>
	private void FinishAskQuestion() {
		
		changeGameState(gameState.playing);
		MenuController.GetInstance().RemoveView(UIViewType.askQuestion);
		uiCorrectAns.SetActive(false);
		uiWrongAns.SetActive(false);
		
		foreach(PlayerController pc in playerControllers) {
			pc.changeCharTime = 2;
		}
	}
	#endregion
    
    /// <summary>
    /// Revives the run with a single life. A new runner is appended, but the revival applies to
    /// playerControllers[0]. Its particle children are gathered first and destroyed afterwards,
    /// because destroying children while enumerating the transform changes the set being walked. It
    /// is then reactivated at the centre with two seconds of invisibility.
    /// </summary>
    private void RespawnMain()
    {
        lifeLeft = 1;
        CreatePlayer();
        playerControllers[0].detectDeath = true;
        List<GameObject> ps = new List<GameObject>();
        foreach (Transform t in playerControllers[0].transform)
        {
            if (t.name.Contains("particle"))
            {
                ps.Add(t.gameObject);
            }
        }
        foreach (GameObject p in ps)
        {
            DestroyImmediate(p);
        }

        playerControllers[0].audio.clip = null;
        playerControllers[0].gameObject.SetActive(true);
        playerControllers[0].transform.localPosition = Vector3.zero;
        playerControllers[0].changeCharTime = 2;
		playerControllers[0].InvisibleForTime(2);
        playerControllers[0].playRandomRunAnimation();
        playerControllers[0].transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Cancels every scheduled local notification and schedules one per list entry, so each
    /// notification's delay counts again from every launch.
    /// </summary>
    private void SetUpNotification()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity
          = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        MenuController.GetInstance().notifications.DoCancelAll();
        foreach (CustomLocalNotification n in customLocalNotificationList)
        {
            MenuController.GetInstance().notifications.DoCreateWithTime(n.titleKey, n.dataKey, n.secondFromNow);
        }
    }

	/// <summary>
	/// Acts only in the opening state that TapToStart sets: the runners go idle, OnGameStarted
	/// fires and prepareRun starts.
	/// </summary>
	private void OnDashboardDisappear()
	{
		if (currentGameState == gameState.opening) {
			Debug.Log("casey Dashboard Disappear");
			foreach(PlayerController pc in playerControllers)
			{
				pc.playAnimation("idle_0");
			}
			if(OnGameStarted != null)
			{
				OnGameStarted();
			}

			StartCoroutine(prepareRun());
		}
	}

	public void OnActivateNextpeer(bool mChecked)
	{
		PlayerData.isNextpeerOn = mChecked;
	}
	
	public GameObject tournamentResultButton;
	public GameObject playAgainButton;

	public UIButton earnCoinButton;
	public UIButton winPrizeButton;
	public UISprite earnCoinButtonSprite;
	public UISprite winPrizeButtonSprite;

	public GameObject addEnergyPackage;
	public GameObject addEnergyByCoinButton;

	public GameObject transitionButtonSet;

	public TweenScale transitionRewardTween;
	public GameObject transitionRewardParticle;

	/// <summary>
	/// Offers the tunnel video only when one is available; otherwise play continues with no state
	/// change.
	/// </summary>
	public void ShowTransitionVideo()
	{
		Debug.Log ("ShowTransistionVideo");
		if (EvsarixController.GetInstance ().HasTunnelVideoAds ()) {
			FlurryController.LogEvent("Tunnel Video Shown");

			transitionButtonSet.SetActive (true);
			changeGameState (gameState.transitionVideo);
			SetGUIStates ();
			MenuController.GetInstance ().AddView (UIViewType.TransitionVideo);
		}
	}

	/// <summary>
	/// Random.Range(0, 2) yields 0 or 1: 0 adds one boots charge and 1 adds one shield charge, each
	/// with its own icon and size. The reward animation plays, and EndTransitionVideo, invoked by
	/// name, returns to play 1.5 seconds later.
	/// </summary>
	public void WatchedTransitionVideo()
	{
		int rand = UnityEngine.Random.Range(0,2);
		Vector3 v3TransitionScale = new Vector3(194,128,1);
		switch(rand)
		{
		case 0:
			HealthBoots ++;
			transitionRewardTween.GetComponent<UISprite>().spriteName = "Store_shoes";
			v3TransitionScale = new Vector3(194,128,1);
			break;
		case 1:
			HealthShield ++;
			transitionRewardTween.GetComponent<UISprite>().spriteName = "Store_clothes";
			v3TransitionScale = new Vector3(180,160,1);
			break;
		}
		transitionRewardTween.transform.localScale = v3TransitionScale;
		transitionRewardTween.to = v3TransitionScale;
		transitionButtonSet.SetActive(false);
		transitionRewardTween.Play(true);
		transitionRewardParticle.SetActive(true);
		Invoke("EndTransitionVideo", 1.5f);
	}

	private void EndTransitionVideo()
	{
		transitionRewardTween.Reset();
		transitionRewardParticle.SetActive(false);
		MenuController.GetInstance().RemoveView(UIViewType.TransitionVideo);
		changeGameState(gameState.playing);
		SetGUIStates();
	}

	public void EndTunnel()
	{
	}

	private void StartBoost()
	{
		Debug.Log ("StartBoost");
		foreach (PlayerController pc in playerControllers)
		{
			pc.pickPowerup(PowerupsController.PowerupType.Boost);
			pc.startBoost();
			puBoost.gameObject.SetActive(true);
			resetBoost();
		}
	}
	
	/// <summary>
	/// Armed by the first back press on the start menu; the next press there quits.
	/// </summary>
	bool isConfirmedLogout = false;
	bool isPendingTunnelBonus;

	/// <summary>
	/// isShowHardcodeAd is decided at game over and read by EarnCoins. isPendingShowHardcodeAd is
	/// set when a video was requested instead, so the next game over can offer the built-in ad.
	/// isShownEarnCoin limits that decision to once per run.
	/// </summary>
	bool isShowHardcodeAd = false;
	bool isPendingShowHardcodeAd = false;
	bool isShownEarnCoin;
	
	/// <summary>
	/// Enables or disables the button, its collider, its tween and its sprite together, and always
	/// resets the sprite to white so a tween stopped partway does not leave it tinted.
	/// </summary>
	private void SetEarnCoinButton(bool isSet)
	{
		earnCoinButton.enabled = isSet;
		earnCoinButton.collider.enabled = isSet;
		earnCoinButtonSprite.GetComponent<TweenColor>().enabled = isSet;
		earnCoinButtonSprite.GetComponent<UISprite>().enabled = isSet;
		earnCoinButtonSprite.GetComponent<UISprite>().color = Color.white;
	}
	
	private void SetWinPrizeButton(bool isSet)
	{
		winPrizeButton.enabled = isSet;
		winPrizeButton.collider.enabled = isSet;
		winPrizeButtonSprite.GetComponent<TweenColor>().enabled = isSet;
		winPrizeButtonSprite.GetComponent<UISprite>().enabled = isSet;
		winPrizeButtonSprite.GetComponent<UISprite>().color = Color.white;
	}

	/// <summary>
	/// When true, Escape is ignored in every state except the pause menu.
	/// </summary>
	public bool blockBackBtn = false;
}
