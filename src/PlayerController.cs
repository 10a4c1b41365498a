/*
 * Drives one runner character through a run. It reads motion state from the PlayerMovement
 * component on its parent, checks the current road cell for collisions, and turns each collision
 * into a stumble, a hit absorbed by shield or boots health on the GameController, or a death
 * sequence. Invisibility and magnet powerups are timed by distance travelled, and the wing effect
 * decays over time. Every animation call is mirrored onto the boots Animation components from
 * index 1 upward. A dying player is destroyed two seconds later, after the death event is raised.
 * Shop characters skip gameplay and only cycle idle clips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class PlayerController : MonoBehaviour {
	/// <summary>
	/// Outcomes of a cell collision check. NoJumpGapOnlyJust and noLeanStumble only cause a stumble
	/// in updateProgress, none means no hit, and the others lead to killPlayer or die.
	/// </summary>
	public enum playerCollisionResult {
		none,
		noTurn,
		noJumpObstacle,
		noJumpGap,
		noJumpGapAlmost,
		NoJumpGapOnlyJust,
		noLean,
		noLeanStumble,
		noDuck,
		hitBomb,
		caughtByMonster,
		noStamina
	};
	
	/// <summary>
	/// Every movement-backed property below calls this, so each read does a fresh GetComponent on
	/// the parent. The controller needs a parent that carries PlayerMovement.
	/// </summary>
	private PlayerMovement getMovementDetail() {
		return transform.parent.GetComponent<PlayerMovement>();
	}
	
	private float playerDuck {
		get { return getMovementDetail ().playerDuck; }
	}
	private float playerJump {
		get { return getMovementDetail().playerJump; }
	}
	private int distanceTravelled {
		get { return getMovementDetail().distanceTravelled; }
	}
	private RoadCell _currentCell {
		get { return getMovementDetail().currentCell; }
	}
	private float _cellProgress {
		get { return getMovementDetail().cellProgress; }
	}
	private RoadCell.cellDirection pendingDirection {
		get { return getMovementDetail().pendingDirection; }
	}
	private RoadCell.cellDirection currentDirection {
		get { return getMovementDetail().currentDirection; }
	}
	private float _playerStumble {
		get { return getMovementDetail().playerStumble; }
	}

	private PlayerAction _currentAction;
	public PlayerAction currentAction {
		get { return _currentAction; }
		set { _currentAction = value; }
	}
	
	/// <summary>
	/// Shared across instances. Within this class it is only written on the missed-turn death path,
	/// while the instance deathReason is set on every death.
	/// </summary>
	public static playerCollisionResult DeathReason;
	private playerCollisionResult _deathReason;
	public playerCollisionResult deathReason  {
		get { return _deathReason; }
		set { _deathReason = value; }
	}
	
	public float playerSpeed {
		get { return getMovementDetail().playerSpeed; }
	}
	
	/// <summary>
	/// auto makes killPlayer return at once, so collisions never kill; debug is not read here.
	/// </summary>
	public bool debug = false, auto = false;
	public GameController gameController;
	public string playerCharacter;
	
	public Transform rootTransform;
	
	public List<AnimationClip> clipsRun = new List<AnimationClip>();
	
	public List<AnimationClip> clipsJump = new List<AnimationClip>();
	public AnimationCurve curveJump;
	public bool hasCustomJumpCurve = false;
	
	public List<AnimationClip> clipsDuck = new List<AnimationClip>();
	public List<AnimationClip> clipsStumble = new List<AnimationClip>();
	
	public bool autoRandomPlayIdle = true;
	public List<AnimationClip> clipsIdle = new List<AnimationClip>();
	/// <summary>
	/// Pool of alternate idle clips (clipsIdle from index 1) that playRandomIdleAnimation draws
	/// from. The default idle at index 0 never enters it.
	/// </summary>
	private List<AnimationClip> _clipsRemainingIdle = new List<AnimationClip>();
	private AnimationClip _clipsCurrentIdle;
	public List<AnimationClip> clipsActivated = new List<AnimationClip>();
	
	public AnimationClip clipDieGap;
	public AnimationClip clipDieWall;
	public AnimationClip clipDieDuck;
	public AnimationClip clipDieJump;
	public AnimationClip clipDieBomb;
	public AnimationClip clipDieMonster;
	
	public AnimationClip clipStandby;
	public List<AnimationClip> clipsStandbyAlternate = new List<AnimationClip>();
	
	public AnimationClip clipActive;
	
	/// <summary>
	/// Weight of each alternate run clip relative to the main run clip's weight of 1, used by
	/// playRandomRunAnimation.
	/// </summary>
	public float alternativeRunAnimationWeight = 0.2f;
	
	/// <summary>
	/// Collision checks, missed-turn checks and bus spawning on boost all run only while this is
	/// true.
	/// </summary>
	public bool detectDeath = false;
	/// <summary>
	/// Seconds of grace counted down in updateProgress. While it is positive, the movement
	/// component's isChangingChar is held true and collision checks are skipped; absorbed hits set
	/// it to 1.
	/// </summary>
	public float changeCharTime = 0f;

	public static PlayerEventHandler PlayerEvent;
	public GameObject boostingBird;
	public static System.Action<string> OnStartAnimation;
	public static System.Action OnBoostStarted;
	
	public EffectParticle effect_boost;
	public EffectParticle effect_magnet;
	public EffectParticle effect_invisible;
	
	public GameObject effect_slide;
	public GameObject effect_crash;
	public GameObject effect_splash;
	public GameObject effect_resurrection;
	public GameObject effect_enableWings;
	public GameObject effect_thruObstacleAtBoost;
	public GameObject effect_pickPowerup;
	public GameObject effect_pickStamina;
	
	public DynamicMat[] dynamicMats;

	public GameObject angelWings;
	
	public GameObject p_helmetCollision;
	public GameObject p_shieldCollision;
	public GameObject p_bootsCollision;

	public Transform parent_helmet;
	public Transform parent_shield;
	public Transform parent_boots;
	
	public List<Transform> helmetUpgrades;
	public List<Transform> shieldUpgrades;
	public List<Transform> bootsUpgrades;
	
	private GameObject _bird;
	
	private GameObject _helmet;
	private GameObject _shield;
	private GameObject _boots;
	
	private Animation _bootsAnimation;
	public List<Animation> bootsAnimation;
	
	public List<SkinnedMeshRenderer> boots;
	
	/// <summary>
	/// Seconds left before a dying player becomes dead. die sets it to 2 and Update counts it down.
	/// </summary>
	float _deathTimeOut = 0f;
	
	bool _pendingJump = false;
	bool _pendingDuck = false;
	
	bool _isInvisible = false;
	int _invisDistanceStart = 0;

	bool _magnetActive = false;
	int _magnetDistanceStart = 0;
	
	/// <summary>
	/// Wing charge: enableWings sets it to 1 and updateWings drains it.
	/// </summary>
	float _angelic = 0f;

	/// <summary>
	/// Persistent particle effect per active powerup type. At most one entry exists per type;
	/// Stamina is never stored.
	/// </summary>
	Dictionary<PowerupsController.PowerupType, EffectParticle> _effects = new Dictionary<PowerupsController.PowerupType, EffectParticle>();
	
	/// <summary>
	/// Game times before which another hit on helmet, shield, boots or a boost pass-through is
	/// ignored. Each is set to Time.time plus upgradeInvincibleInterval when a hit is counted.
	/// </summary>
	float _nextHelmVincibleTime = 0;
	float _nextShieldVincibleTime = 0;
	float _nextBootsVincibleTime = 0;
	float _nextBoostVincibleTime = 0;
	
	/// <summary>
	/// Example: with 0.2, a shield that absorbs a hit at time 10.0 ignores further shield hits
	/// until 10.2, and those hits neither cost health nor kill.
	/// </summary>
	public float upgradeInvincibleInterval = 0.2f;
	
	Vector3 _targetPosition;
	
	bool _eventsHooked = false;	
	
	public GameObject shadowProjector;
	public GameObject shadowPlane;
	public GameObject charPivotPoint;
	
	public float _magicNumForProjection = 6.5f;
	
	public Vector3 orgShadowSize = new Vector3(1, 1, 1);
	
	private Transform bus;
	
	public bool isShopCharacter = false;
	public PlayerSkill skill;
	

	public bool isInvisible {
		get { return _isInvisible; }
	}
	
	public bool isBoosting {
		get { return getMovementDetail().isBoosting; }
	}

	public bool magnetActive {
		get { return _magnetActive; }
	}
	
	public bool isChangingChar {
		get { return getMovementDetail().isChangingChar; }
	}
	
	private bool alreadyDead = false;
	
	float _playerJump = 0f;
	float _playerVelocityY = 0;	

	/// <summary>
	/// Re-enables the body animation and the boots animations. Index 0 of bootsAnimation is left
	/// alone, as in every boots loop in this class.
	/// </summary>
	void OnEnable() {
		animation.enabled = true;
		for (int i = 1; i < bootsAnimation.Count; i++) {
			bootsAnimation[i].enabled = true;
		}
	}
	
	void OnDisable() {
		animation.enabled = false;
		for (int i = 1; i < bootsAnimation.Count; i++) {
			if (bootsAnimation[i] != null) {
				bootsAnimation[i].enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Speeds and wrap modes are set before anything plays. The idle pool is then filled with the
	/// alternate idles only, skipping the default at index 0.
	/// </summary>
	void Start () {
		configureAnimations();
		
		audio.volume = PlayerData.settingsSoundVolume;
		
		_clipsRemainingIdle.Clear();
		for (int i = 1; i < clipsIdle.Count; i++) {
			_clipsRemainingIdle.Add(clipsIdle[i]);
		}
	}
	
	/// <summary>
	/// Shop characters are display-only, so gameplay updates and the death timer are bypassed.
	/// </summary>
	void Update() {
		if (isShopCharacter)
			return;

		if (gameController != null) {
			if (
				RoadController.GetInstance().initialized &&
				InputController.GetInstance().initialized &&
				gameController.currentGameState == GameController.gameState.playing
			) {
				updateProgress();
			}

			// The death timer runs only during play, so pausing freezes the dying state. Once it
			// expires, the death event fires before the controller unregisters itself and destroys
			// its GameObject.
			if (
				currentAction == PlayerAction.dying && 
				gameController.currentGameState == GameController.gameState.playing
			) {
				_deathTimeOut -= Time.deltaTime;
				if (_deathTimeOut <= 0) {
					currentAction = PlayerAction.dead;
					raiseEvent(PlayerEventType.death, this);
					gameController.playerControllers.Remove(this);
					
					Destroy(gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs after the animation system has advanced, so the normalizedTime checks below see this
	/// frame's clip positions. Shop characters return early after cycling idles.
	/// </summary>
	void LateUpdate() {
		
		if (isShopCharacter) {
			for (int i = 0; i < clipsIdle.Count; i++) {
				if (base.animation[(clipsIdle[i].name)].weight == 1 && base.animation[(clipsIdle[i].name)].normalizedTime >= 0.9f) {
					playRandomIdleAnimation();
					break;
				}
			}
			return;
		}
		
		// Debug key: grants two seconds of collision grace through changeCharTime and spawns the
		// stamina pickup effect.
		if (Input.GetKeyDown(KeyCode.Q)) {
			changeCharTime = 2f;
			InvisibleForTime(2f);
		}

		if (gameController != null) {
			updateShadow();
		}

		// Once a fully weighted run clip reaches a normalizedTime of 1 or more, a new
		// weighted-random run clip is chosen.
		for(int i = 0;i< clipsRun.Count;i++)
		{
			if( base.animation[(clipsRun[i].name)].weight == 1 && base.animation[(clipsRun[i].name)].normalizedTime >= 1)
			{
				playRandomRunAnimation();
				break;
			}
		}
		// When a fully weighted idle is 90% through: with auto-random on, a new random idle is
		// picked. Otherwise only an alternate idle (i != 0) hands back to the default, and the
		// default keeps looping.
		for(int i = 0;i< clipsIdle.Count;i++)
		{
			if( base.animation[(clipsIdle[i].name)].weight == 1 && base.animation[(clipsIdle[i].name)].normalizedTime >= 0.9f)
			{	
				if (autoRandomPlayIdle) {
					playRandomIdleAnimation();
				}
				else {
					if (i != 0) {
						playDefaultIdleAnimation();
					}
				}
				break;
			}
		}
		
		// Unlike the loops above, this checks no weight. The first activated clip found at 90% or
		// more sends the character back to idle.
		for(int i = 0;i < clipsActivated.Count;i++)
		{
			if( base.animation[(clipsActivated[i].name)].normalizedTime >= 0.9f)
			{
				if (autoRandomPlayIdle) {
					playRandomIdleAnimation();
				}
				else {
					playDefaultIdleAnimation();
				}
				break;
			}
		}
		
		// Index -1 stands for clipStandby and 0 upward for the alternates. The first clip found at
		// 90% triggers a switch to a different clip from the same set.
		if (clipsStandbyAlternate.Count != 0) {
			for (int i = -1;i < clipsStandbyAlternate.Count;i++) {
				AnimationState anim = null;
				if (i == -1) {
					anim = base.animation[clipStandby.name];
				} else {
					anim = base.animation[clipsStandbyAlternate[i].name];
				}
				
				if (anim.normalizedTime >= 0.9f) {
					int toPlayPos = UnityEngine.Random.Range(0, clipsStandbyAlternate.Count);
					
					// Shifting every pick at or below i down by one excludes clip i itself.
					// Example with two alternates: when alternate 0 finishes (i = 0), a roll of 0
					// becomes -1, the standby, and a roll of 1 stays alternate 1. When the standby
					// finishes (i = -1), no roll is shifted, so one of the alternates always
					// plays.
					toPlayPos = toPlayPos <= i ? toPlayPos - 1 : toPlayPos;
					
					if (toPlayPos == -1) {
						playAnimation(clipStandby.name);
					}
					else {
						playAnimation(clipsStandbyAlternate[toPlayPos].name);
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Handlers always receive this controller as the player, whatever is passed in the player
	/// argument.
	/// </summary>
	public void raiseEvent(PlayerEventType eventType, PlayerController player) {
		if(PlayerEvent != null) {
			PlayerEvent(eventType, this);
		}
	}
	
	/// <summary>
	/// Returns the controller to a fresh running state: grace and death timers cleared, normal
	/// materials restored, magnet and wings off, and any playing animation stopped.
	/// </summary>
	public void reset() {
		detectDeath = false;
		changeCharTime = 0;

		configureAnimations();
		transform.rotation = Quaternion.identity;
		currentAction = PlayerAction.running;
		_deathTimeOut = 0;
		_isInvisible = false;
		for (int i = 0; i < dynamicMats.Length; i++) {
			dynamicMats[i].renderer.material = dynamicMats[i].matNormal;
		}
		_magnetActive = false;
		_angelic = 0;
		enableWings(false);
		animation.Stop();
	}
	
	/// <summary>
	/// Decides whether a collision is absorbed by equipment or kills. Shield health covers ducking,
	/// obstacle and bomb hits; boots health covers gaps and leans, and also bombs once the shield
	/// is gone. Absorbed hits return early. All other reasons, including caughtByMonster, fall
	/// through to the death logging and die.
	/// </summary>
	public void killPlayer(playerCollisionResult dR) {
		if (auto)
			return;
		
		Debug.Log(
			"Helmet " +
			gameController.HealthHelm +
			" Shield " +
			gameController.HealthShield +
			" Boots" +
			gameController.HealthBoots
		);
		switch (dR) {
			case playerCollisionResult.caughtByMonster:
				break;
			case playerCollisionResult.noDuck:
				// A health value above 0.9 counts as at least one point left. Inside the
				// invincibility window the hit is still absorbed (the method returns) but no
				// health is spent.
				if (gameController.HealthShield > 0.9f) {
					if (Time.time >= _nextShieldVincibleTime) {
						gameController.HealthShield -= 1;
						_nextShieldVincibleTime = Time.time + upgradeInvincibleInterval;
						
						
						// Gives one second of grace so the same obstacle is not checked again
						// while the player passes it.
						changeCharTime = 1f;
						
						// The impact effect and sound play when the hit leaves at least 0 health.
						// Example: health 1 drops to 0, the effect plays, and the check below then
						// removes the shield model because 0 is at most 0.1.
						if (gameController.HealthShield > -0.1f) {
							createEffect(p_shieldCollision);
							audio.PlayOneShot(getMovementDetail().audioShield);
						}
					}
					
					if (gameController.HealthShield <= 0.1f) {
						enableShield(false);
					}
					
					return;
				}
				break;
			case playerCollisionResult.noJumpObstacle:
				if (gameController.HealthShield > 0.9f) {
					if (Time.time >= _nextShieldVincibleTime) {
						gameController.HealthShield -= 1;
						_nextShieldVincibleTime = Time.time + upgradeInvincibleInterval;
						
						changeCharTime = 1f;
						
						if (gameController.HealthShield > -0.1f) {
							createEffect(p_shieldCollision);
							audio.PlayOneShot(getMovementDetail().audioShield);
						}
					}
					
					if (gameController.HealthShield <= 0.1f) {
						enableShield(false);
					}
					return;
				}
				break;
			case playerCollisionResult.hitBomb:
				if (gameController.HealthShield > 0.9f) {
					if (Time.time >= _nextShieldVincibleTime) {
						gameController.HealthShield -= 1;
						_nextShieldVincibleTime = Time.time + upgradeInvincibleInterval;
						
						changeCharTime = 1f;
						
						if (gameController.HealthShield > -0.1f) {
							createEffect(p_shieldCollision);
							audio.PlayOneShot(getMovementDetail().audioShield);
						}
					}
					
					if (gameController.HealthShield <= 0.1f) {
						enableShield(false);
					}
					return;
				} else if (gameController.HealthBoots > 0.9f) {
					if (Time.time >= _nextBootsVincibleTime) {
						gameController.HealthBoots -= 1;
						_nextBootsVincibleTime = Time.time + upgradeInvincibleInterval;
						
						changeCharTime = 1f;
						
						if (gameController.HealthBoots > -0.1f) {
							createEffect(p_bootsCollision);
							audio.PlayOneShot(getMovementDetail().audioShield);
						}
					}
					
					if (gameController.HealthBoots <= 0.1f) {
						enableBoots(false);
					}
					return;
				}
				break;
			case playerCollisionResult.noJumpGapAlmost:
				if (gameController.HealthBoots > 0.9f) {
					if (Time.time >= _nextBootsVincibleTime) {
						gameController.HealthBoots -= 1;
						_nextBootsVincibleTime = Time.time + upgradeInvincibleInterval;
						
						changeCharTime = 1f;
						
						if (gameController.HealthBoots > -0.1f) {
							createEffect(p_bootsCollision);
							audio.PlayOneShot(getMovementDetail().audioShield);
						}
					}
					
					if (gameController.HealthBoots <= 0.1f) {
						enableBoots(false);
					}
					return;
				}
				break;
			case playerCollisionResult.noJumpGap:
			case playerCollisionResult.noLean:
				if (gameController.HealthBoots > 0.9f) {
					if (Time.time >= _nextBootsVincibleTime) {
						gameController.HealthBoots -= 1;
						_nextBootsVincibleTime = Time.time + upgradeInvincibleInterval;
						
						changeCharTime = 1f;
						
						if (gameController.HealthBoots > -0.1f) {
							createEffect(p_bootsCollision);
							audio.PlayOneShot(getMovementDetail().audioShield);
						}
					}
					
					if (gameController.HealthBoots <= 0.1f) {
						enableBoots(false);
					}
					return;
				} 
				break;
		}
		// Only reached for unabsorbed hits. The reason is stored on both this controller and the
		// movement component before die plays the matching death.
		FlurryController.LogEvent("Game Over", "Death Reason", dR.ToString());
		
		deathReason = dR;
		getMovementDetail().deathReason = dR;
		
		die();
	}

	public GameObject createEffect(GameObject prefab) {
		GameObject go = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
		go.transform.parent = transform;
		
		return go;
	}
	
	public void makeInvisible(bool normalTime) {
		_isInvisible = true;
		
		// A normal pickup starts a full-length invisibility at the current distance. Otherwise the
		// start is set back so that only 50 units remain. Example: with an invisibility distance
		// of 500 at distance 2000, the start becomes 1550 and invisibility ends at 2050.
		_invisDistanceStart = normalTime ? distanceTravelled : distanceTravelled - StorePowerup.GetInvisibilityDistance() + 50;
		
		for (int i = 0; i < dynamicMats.Length; i++) {
			dynamicMats[i].renderer.material = dynamicMats[i].matInvisible;
		}
	}
	
	/// <summary>
	/// Spawns the stamina pickup effect parented to the player; the time argument is not read.
	/// </summary>
	public void InvisibleForTime(float time) {
		GameObject go = Instantiate(effect_pickStamina, transform.position, transform.rotation) as GameObject;
		go.transform.parent = transform;
	}

	IEnumerator Invisible(float time) {
		yield return new WaitForSeconds(time);
		
		if(!_isInvisible) {
			for (int i = 0; i < dynamicMats.Length; i++) {
				dynamicMats[i].renderer.material = dynamicMats[i].matNormal;
			}
		}
	}
	/// <summary>
	/// Refuses a new boost while already boosting with either ahead-distance bonus active.
	/// Otherwise it may attach a bus, plays the boots_0 clip, stops all animation half a second
	/// later and notifies OnBoostStarted.
	/// </summary>
	public void startBoost() {
		if (isBoosting) {
			if (gameController.ahead1000Active || gameController.ahead2500Active) {
				//MAX!
				return;
			}
		}
		
		// The bus is spawned 1.42 units below the player and parented to it, and only once:
		// RemoveBus clears the reference so a later boost can create another.
		if (detectDeath && bus == null) {
			bus = Instantiate(gameController.prefab_bus, transform.position - new Vector3(0, 1.42f, 0), transform.rotation) as Transform;
			bus.parent = transform;
		}
		
		animation.Stop();
		animation.Play("boots_0");
		
		// Coroutines cannot start on an inactive GameObject, hence the activeSelf check. Starting
		// by name lets the coroutine be stopped by that name.
		if(gameObject.activeSelf)
			StartCoroutine("StopAnimationAfter", 0.5f);
		
		
		if (OnBoostStarted != null)
			OnBoostStarted();
		
	}
	
	
	IEnumerator StopAnimationAfter(float second) {
		yield return new WaitForSeconds(second);
		animation.Stop();

	}
	
	public void startMagnet() {
		_magnetActive = true;
		_magnetDistanceStart = distanceTravelled;
	}
	
	/// <summary>
	/// Called to sync equipment with saved upgrade levels. The helmet is hidden if present; shield
	/// and boots are shown only when their saved level is above zero.
	/// </summary>
	public void checkAndEnableUpgrades() {
		enableHelmet(false);
		enableShield(PlayerData.powerupChestGuard > 0);
		enableBoots(PlayerData.powerupLegGuard > 0);
	}
	
	/// <summary>
	/// Showing the helmet rebuilds it: any old instance is destroyed, and the prefab at the saved
	/// helmet level is instantiated and zeroed under parent_helmet. Hiding only deactivates an
	/// existing instance.
	/// </summary>
	public void enableHelmet(bool state) {
		if (state) {
			if (_helmet) {
				Destroy(_helmet);
			}
			if (helmetUpgrades.Count == 0) {
				//Nothing
			} else if(helmetUpgrades[PlayerData.utilsHelmet] != null) {				
				if (helmetUpgrades[PlayerData.utilsHelmet]) {
					Transform helmet = Instantiate(helmetUpgrades[PlayerData.utilsHelmet]) as Transform;
					
					helmet.parent = parent_helmet;
					helmet.localPosition = Vector3.zero;
					helmet.localEulerAngles = Vector3.zero;
					
					_helmet = helmet.gameObject;
				}
			}
		}
		
		if (_helmet) {
			_helmet.SetActiveRecursively(state);
		}
	}
	
	public void enableShield(bool state) {
		if (state) {
			if (_shield) {
				Destroy(_shield);
			}
			if (shieldUpgrades.Count == 0) {
				//Nothing
			} else if(shieldUpgrades[PlayerData.powerupChestGuard] != null) {				
				if (shieldUpgrades[PlayerData.powerupChestGuard]) {
					Transform shield = Instantiate(shieldUpgrades[PlayerData.powerupChestGuard]) as Transform;
					
					shield.parent = parent_shield;
					shield.localPosition = Vector3.zero;
					shield.localEulerAngles = Vector3.zero;
					
					_shield = shield.gameObject;
				}
			}
		}
		
		if (_shield) {
			_shield.SetActiveRecursively(state);
		}
	}
	
	/// <summary>
	/// Boots are not instantiated. Each boots renderer from index 1 is enabled only if its index
	/// equals the saved leg guard level, so exactly one variant shows, or none when the level is 0.
	/// Hiding disables them all.
	/// </summary>
	public void enableBoots(bool state) {
		
		if (state) {
			if (bootsUpgrades.Count == 0) {
					
			} else if(bootsUpgrades[PlayerData.powerupLegGuard] != null) {				
				if (bootsUpgrades[PlayerData.powerupLegGuard]) {
					
					int npw = PlayerData.powerupLegGuard;
	
					for (int i = 1; i < boots.Count; i++) {
						boots[i].enabled = (i == npw);
					}
				}
			}
				
		} else {
			for (int i = 1; i < boots.Count; i++) {
				boots[i].enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Turning wings on also sets the wing charge to 1, which updateWings drains. Turning them off
	/// leaves the charge as it is.
	/// </summary>
	public void enableWings(bool state) {
		if (state) {
			_angelic = 1;
			createEffect(effect_enableWings);
		}
		
		if (angelWings != null) {
			angelWings.SetActiveRecursively(state);
		}
	}
	
	/// <summary>
	/// Per-frame gameplay step, run only while playing with a current cell. The order matters:
	/// timers first, then the grace countdown, then collision and turn checks, which the grace
	/// state can suppress, and finally a return to running once no jump, duck or stumble is left.
	/// </summary>
	void updateProgress() {
		
		if (gameController.currentGameState != GameController.gameState.playing || _currentCell == null) {
			return;
		}

		// Dead or dying players skip everything, so no further collisions or state events occur
		// during the death timeout.
		if (currentAction != PlayerAction.dead && currentAction != PlayerAction.dying) {
			raiseEvent(PlayerEventType.stateChange, this);

			updateInvisibility();
			updateBoost();
			updateMagnet();
			updateWings();
			
			// Keeps the movement component's isChangingChar true while grace lasts and clears it
			// on the frame grace runs out.
			if (changeCharTime > 0f) {
				getMovementDetail().isChangingChar = true;
				changeCharTime -= Time.deltaTime;
				
				if (changeCharTime <= 0) {
					getMovementDetail().isChangingChar = false;
				}
			}

			if (detectDeath && changeCharTime <= 0) {
				if (_currentCell.cellCollider != null) {
					playerCollisionResult collisionResult = _currentCell.cellCollider.getCollisionResult(this);
					if (collisionResult != playerCollisionResult.none) {
						// Near misses only stumble. Other hits kill unless the player is invisible
						// or boosting, in which case the obstacle is passed through with an
						// effect.
						if (collisionResult == playerCollisionResult.NoJumpGapOnlyJust || collisionResult == playerCollisionResult.noLeanStumble) {
							stumble();
						} else if (!_isInvisible && !isBoosting) {
							killPlayer(collisionResult);
						} else {
							// Pass-through feedback is rate-limited by the boost invincibility
							// window and skipped entirely while boosting in flight mode.
							if (Time.time > _nextBoostVincibleTime) {
								if (!isBoosting || !GlobalSettings.GetInstance().flightMode) {
									createEffect(effect_thruObstacleAtBoost);
									audio.PlayOneShot(getMovementDetail().audioShield);
									_nextBoostVincibleTime = Time.time + upgradeInvincibleInterval;
								}
							}
						}
					}
				}
				
				// Past the middle of a cell, a pending direction the cell does not allow means the
				// turn was missed, and the player dies at once. The early return skips the running
				// fallback below.
				if (!isChangingChar) {
					if (_cellProgress > 0.5f && !_currentCell.isValidTurnDirection(pendingDirection)) {
						Debug.Log("Pending " + pendingDirection + " " + _currentCell.direction);
						getMovementDetail().deathReason = playerCollisionResult.noTurn;
						deathReason = playerCollisionResult.noTurn;
						DeathReason = deathReason;
						die();
						return;
					}
				}
			}
			
			// Falls back to running only when jump, duck and stumble have all finished. The run
			// clip gets a random speed between 0.8 and 1.2 so repeated runs do not look identical,
			// except while boosting.
			if (playerJump <= 0 && playerDuck <= 0 && _playerStumble <= 0 &&
				currentAction != PlayerAction.running && currentAction != PlayerAction.dead && currentAction != PlayerAction.dying) {
				currentAction = PlayerAction.running;
				
				if(!isBoosting) {
					base.animation[clipsRun[0].name].speed = Random.Range(0.8f,1.2f);
					playAnimation(clipsRun[0].name);
				}
			}
		}
	}
	
	IEnumerator TestRun() {
		while (!base.animation.IsPlaying(clipsRun[0].name))
		{
			playAnimation(clipsRun[0].name);
			yield return null;
		}
	}
	
	/// <summary>
	/// Invisibility lasts a distance, not a time. Example: speed 10 with invisibility ending at
	/// 1000; from distance 700 (1000 - 10 * 30) the HUD countdown is fed (1000 - distance) / 140,
	/// which is about 2.14 at 700. At the end point, the normal materials, the HUD icon, its label
	/// and the particle effect are cleared.
	/// </summary>
	void updateInvisibility() {
		if (_isInvisible) {
			int _invisibilityDuration = StorePowerup.GetInvisibilityDistance();
			float endInvis = _invisDistanceStart + _invisibilityDuration;
			if (distanceTravelled >= endInvis - playerSpeed * 30) {
				float time = ((endInvis - distanceTravelled) / (playerSpeed * 14));
				gameController.countDownInvi(time);
			}
			
			if (distanceTravelled - _invisDistanceStart >= _invisibilityDuration) {
				_isInvisible = false;
				
				for (int i = 0; i < dynamicMats.Length; i++) {
					dynamicMats[i].renderer.material = dynamicMats[i].matNormal;
				}
				gameController.puInvis.gameObject.SetActiveRecursively(false);
				gameController.puInvis.transform.parent.FindChild("invisLabel").GetComponent<UILabel>().text = string.Empty;
				
				removePowerupEffect(PowerupsController.PowerupType.Invisible);
			}
		}
	}
	
	void updateBoost() {
	}
	
	/// <summary>
	/// A Magnet skill keeps the magnet on permanently and bypasses the countdown. Otherwise it uses
	/// the same distance-based warning and expiry maths as invisibility, ending with the HUD icon
	/// off, the magnet reset on the game controller and the effect removed.
	/// </summary>
	void updateMagnet() {
		if (skill == PlayerSkill.Magnet) {
			_magnetActive = true;
			return;
		}
		
		if (_magnetActive) {
			int _magnetDuration = StorePowerup.GetMagnetDuration();
			float endMagnet = _magnetDistanceStart + _magnetDuration;
			if (distanceTravelled >= endMagnet - playerSpeed * 30) {
				float time = ((endMagnet - distanceTravelled) / (playerSpeed * 14));
				gameController.countDownMagnet(time);
			}
			
			if (distanceTravelled - _magnetDistanceStart >= _magnetDuration) {
				_magnetActive = false;
				
				gameController.puMagnet.gameObject.SetActiveRecursively(false);
				
				gameController.resetMagnet();
				
				removePowerupEffect(PowerupsController.PowerupType.Magnet);
			}
		}
	}
	
	/// <summary>
	/// Charge falls by 0.05 per second, so a full charge of 1 lasts 20 seconds before the wings are
	/// hidden.
	/// </summary>
	void updateWings() {
		if (_angelic > 0) {
			_angelic -= Time.deltaTime * 0.05f;
			if (_angelic <= 0 && angelWings != null) {
				angelWings.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Boosting or invisible players ignore stumbles. Any positive boots health with chaser deaths
	/// enabled spends a boots point (rate-limited) instead of stumbling, and the boots model is
	/// removed when health drops to 0.1 or below.
	/// </summary>
	public void stumble() {
		if (isBoosting || _isInvisible) {
			return;
		}
		
		if (gameController.HealthBoots > 0 && !GlobalSettings.GetInstance().noChaserDeaths) {
			if (Time.time >= _nextBootsVincibleTime) {
				gameController.HealthBoots -= 1;
				
				_nextBootsVincibleTime = Time.time + upgradeInvincibleInterval;
				
				if (gameController.HealthBoots > -0.1f) {
					createEffect(p_bootsCollision);
					audio.PlayOneShot(getMovementDetail().audioShield);
				}
			}
			
			if (gameController.HealthBoots <= 0.1f) {
				enableBoots(false);
			}
				
			return;
		}
		
		// A new stumble starts only when the movement component reports no stumble in progress, so
		// a running stumble is not restarted.
		if (_playerStumble <= 0) {
			currentAction = PlayerAction.stumble;
			playRandomAnimation(clipsStumble);
			
			audio.clip = getMovementDetail().audioStumble;
			audio.Play();
			raiseEvent(PlayerEventType.playerStumbled, this);
		}
	}
	
	/// <summary>
	/// Switches to dying, which stops updateProgress and starts Update's two-second timer. Any
	/// reason not listed in the switch, such as none, changes state and rotation but plays no clip
	/// or sound.
	/// </summary>
	private void die() {
		removeAllPowerupEffects();
		
		currentAction = PlayerAction.dying;
		_deathTimeOut = 2;
		// Snaps the body to the cell's rotation at progress 0.49, just before the turn point,
		// between the current and pending directions, so the death plays facing along the road.
		transform.rotation = _currentCell.getCellProgressRotation (0.49f, currentDirection, pendingDirection);
		
		
		Debug.Log("Die: " + deathReason);
		
		getMovementDetail().EnableBall(false, this, true);
		
		switch (deathReason) {
			case playerCollisionResult.caughtByMonster:
			case playerCollisionResult.noStamina:
				playAnimation(clipDieMonster.name);
				audio.clip = getMovementDetail().audioCaughtByBear;
				audio.Play();
				break;
			case playerCollisionResult.noDuck:
				playAnimation(clipDieDuck.name);
				
				createEffect(effect_crash);
				// A cell-specific splat sound is used when the collider names one; an empty name
				// falls back to the default splat clip.
				if (_currentCell.cellCollider.splatSound != string.Empty)
					audio.clip = AudioContainer.getAudioClip (_currentCell.cellCollider.splatSound);
				else
					audio.clip = getMovementDetail().audioSplat;
				audio.Play();
				break;
			case playerCollisionResult.noJumpGap:
			{
				playAnimation(clipDieGap.name);
				createEffect(effect_splash);
				audio.clip = getMovementDetail().audioFall;
				audio.Play();
			}
				break;
			case playerCollisionResult.noJumpGapAlmost:	
				playAnimation(clipDieJump.name);
				createEffect(effect_crash);
				
				// These two translations are in the player's own space: 0.25 units forward and
				// 0.25 down, before the jump death plays.
				transform.Translate(Vector3.forward * 0.25f);
				transform.Translate(Vector3.down * 0.25f);
				
				if (_currentCell.cellCollider.splatSound != string.Empty)
					audio.clip = AudioContainer.getAudioClip (_currentCell.cellCollider.splatSound);
				else
					audio.clip = getMovementDetail().audioSplat;
				audio.Play();
				break;
			case playerCollisionResult.noJumpObstacle:
				playAnimation(clipDieJump.name);
				createEffect(effect_crash);
				
				if (_currentCell.cellCollider.splatSound != string.Empty)
					audio.clip = AudioContainer.getAudioClip (_currentCell.cellCollider.splatSound);
				else
					audio.clip = getMovementDetail().audioSplat;
				audio.Play();
				break;
			case playerCollisionResult.hitBomb:
				playAnimation(clipDieBomb.name);
				break;
			case playerCollisionResult.noLean:
				playAnimation(clipDieGap.name);
				createEffect(effect_splash);
				audio.clip = getMovementDetail().audioFall;
				audio.Play();
				break;
			case playerCollisionResult.noTurn:
				playAnimation(clipDieWall.name);
				createEffect(effect_crash);
				transform.Translate(Vector3.forward * 0.5f);
				
				audio.clip = getMovementDetail().audioTurn;
				audio.Play();
				break;
		}
	}
	
	/// <summary>
	/// Unity's integer Random.Range excludes the maximum, so any index of a non-empty list can be
	/// picked. An empty list has no valid index, so callers must pass at least one clip.
	/// </summary>
	string getRandomAnimation(List<AnimationClip> anims) {
		 return anims[Random.Range(0,anims.Count)].name;	
	}
	
	void setAnimationSpeed(List<AnimationClip> anims, float speed){
		foreach (AnimationClip a in anims)
		{
			base.animation[a.name].speed = speed;
		}
	}
	
	/// <summary>
	/// Run clips loop, while jump, duck and stumble clips play once. Jump and duck clips use the
	/// global jump and duck time settings as their playback speed, and the same speed is copied to
	/// the boots animations.
	/// </summary>
	void configureAnimations() {
		foreach (AnimationClip a in clipsRun)
		{
			base.animation[a.name].wrapMode = WrapMode.Loop;
			// Runs on every loop pass but only touches clipsRun[0], so the main run clip ends up
			// with one random speed between 0.8 and 1.2.
			base.animation[clipsRun[0].name].speed = Random.Range(0.8f,1.2f);
			updateBootsAnimation(a.name, 1, WrapMode.Loop);
		}
		foreach (AnimationClip a in clipsJump)
		{
			float speed = GlobalSettings.GetInstance().playerJumpTime;
			WrapMode wrapMode = WrapMode.Once;
		
			base.animation[a.name].wrapMode = wrapMode;
			base.animation[a.name].speed = speed;
			updateBootsAnimation(a.name, speed, wrapMode);
		}
		foreach (AnimationClip a in clipsDuck)
		{
			float speed = GlobalSettings.GetInstance().playerDuckTime;
			WrapMode wrapMode = WrapMode.Once;
			
			base.animation[a.name].wrapMode = wrapMode;
			base.animation[a.name].speed = speed;
			updateBootsAnimation(a.name, speed, wrapMode);
		}
		foreach (AnimationClip a in clipsStumble)
		{
			float speed = 1;
			WrapMode wrapMode = WrapMode.Once;
			base.animation[a.name].wrapMode = wrapMode;
			base.animation[a.name].speed = speed;
			updateBootsAnimation(a.name, speed, wrapMode);
		}
	}
	/// <summary>
	/// Copies only the speed to each boots Animation from index 1 upward.
	/// </summary>
	void updateBootsAnimation(string name, float speed, WrapMode wm) {
		for (int i = 1; i < bootsAnimation.Count; i++) {
			bootsAnimation[i][name].speed = speed;
		}
	}
	/// <summary>
	/// Puts the current alternate back into the pool before drawing, so every alternate, the
	/// current one included, can be drawn again.
	/// </summary>
	public void playRandomIdleAnimation() {
		if (_clipsCurrentIdle != null) {
			_clipsRemainingIdle.Add(_clipsCurrentIdle);
		}
		// With no alternate idle the pool is empty, and the default idle plays instead.
		if (_clipsRemainingIdle.Count == 0) {
			playDefaultIdleAnimation();
			return;
		}
		// The drawn clip is looked up on the Animation component by name and removed from the pool
		// while it plays.
		_clipsCurrentIdle = base.animation.GetClip(getRandomAnimation(_clipsRemainingIdle));
		_clipsRemainingIdle.Remove(_clipsCurrentIdle);
		
		playAnimation(_clipsCurrentIdle.name);
	}
	
	public void playDefaultIdleAnimation() {
		playAnimation(clipsIdle[0].name);
	}
	
	/// <summary>
	/// True when no alternate idle has any blend weight, that is, only the default idle (or a
	/// non-idle clip) is contributing.
	/// </summary>
	public bool isNotPlayingAlternateIdleAnimations() {
		for (int i = 1; i < clipsIdle.Count; i++) {
			if (base.animation[clipsIdle[i].name].weight > 0) {
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// With a positive time, the chosen clip is scaled to fit it. Example: a 1.2-second clip with
	/// time 0.6 plays at speed 2. Without a time, the else branch draws its own random clip and
	/// keeps that clip's current speed.
	/// </summary>
	public void playRandomAnimation(List<AnimationClip> anims, float time = -1) {
		AnimationClip crip = base.animation.GetClip(getRandomAnimation(anims));
		float speed = 1;
		
		if (time > 0) {
			speed = crip.length / time;
			
			playAnimation(crip.name, speed);
		} else {
			playAnimation(getRandomAnimation(anims));
		}
	}
	
	/// <summary>
	/// Rolls p over a line where the main clip covers [0, 1) and each alternate a slice the width
	/// of alternativeRunAnimationWeight. Example with three clips and weight 0.2: p is in [0, 1.4);
	/// below 1 plays clip 0, [1, 1.2) plays clip 1 and [1.2, 1.4) plays clip 2.
	/// </summary>
	public void playRandomRunAnimation() {
		float p = UnityEngine.Random.Range(0, 1 + (clipsRun.Count - 1) * alternativeRunAnimationWeight);
		if (p < 1) {
			playAnimation(clipsRun[0].name);
		} else {
			for (int i = 1; i < clipsRun.Count; i++) {
				float j = 1 + alternativeRunAnimationWeight * i;
				if (p < j) {
					playAnimation(clipsRun[i].name);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the speed and crossfades over 0.1 seconds on the body and on every boots Animation from
	/// index 1, then tells OnStartAnimation listeners the clip name.
	/// </summary>
	public void playAnimation(string clip, float speed) {
		base.animation[clip].speed = speed;
		base.animation.CrossFade(clip, 0.1f);
		
		for (int i = 1; i < bootsAnimation.Count; i++) {
			bootsAnimation[i][clip].speed = speed;
			bootsAnimation[i].CrossFade(clip, 0.1f);
		}
		
		if (OnStartAnimation != null)
			OnStartAnimation(clip);
	}
	
	/// <summary>
	/// Same crossfade and notification as the overload above, but each clip keeps whatever speed it
	/// was last given.
	/// </summary>
	public void playAnimation(string clip) {
		base.animation.CrossFade(clip, 0.1f);
		
		for (int i = 1; i < bootsAnimation.Count; i++) {
			bootsAnimation[i].CrossFade(clip, 0.1f);
		}
		
		if (OnStartAnimation != null)
			OnStartAnimation(clip);

	}
	
	public IEnumerator DelayJump(string clip)
	{
		yield return new WaitForSeconds( UnityEngine.Random.Range(0.1f, 1));
		
	}
	
	public void playRandomAnimationQueued(List<AnimationClip> anims) {
		playAnimationQueued(getRandomAnimation(anims));
	}
	
	/// <summary>
	/// Queues the crossfade on the body and the boots from index 1 so it starts after the current
	/// clip. No OnStartAnimation notification is sent.
	/// </summary>
	public void playAnimationQueued(string clip) {
		base.animation.CrossFadeQueued(clip);
		
		for (int i = 1; i < bootsAnimation.Count; i++) {
			bootsAnimation[i].CrossFadeQueued(clip);
		}
	}
	
	/// <summary>
	/// Picking up a powerup that already has an effect removes the old one first, so a re-pick
	/// restarts the effect rather than stacking a second one. A one-shot pickup effect spawns for
	/// every type.
	/// </summary>
	public void pickPowerup(PowerupsController.PowerupType powerupType) {
		if (_effects.ContainsKey(powerupType)) {
			removePowerupEffect(powerupType);
		}
		audio.PlayOneShot(getMovementDetail().audioPickPowerup);
		
		GameObject go = Instantiate(effect_pickPowerup, transform.position, transform.rotation) as GameObject;
		go.transform.parent = transform;
		
		switch (powerupType) {
			case PowerupsController.PowerupType.Boost:
				_effects[powerupType] = Instantiate(effect_boost, transform.position, transform.rotation) as EffectParticle;
				break;
			case PowerupsController.PowerupType.Magnet:
				// Players with the Magnet skill already have a permanent magnet, so no magnet
				// particle is attached.
				if (skill != PlayerSkill.Magnet) {
					_effects[powerupType] = Instantiate(effect_magnet, transform.position, transform.rotation) as EffectParticle;
				}
				break;
			case PowerupsController.PowerupType.Invisible:
				_effects[powerupType] = Instantiate(effect_invisible, transform.position, transform.rotation) as EffectParticle;
				break;
			// Stamina adds a second one-shot effect but nothing to _effects, so there is nothing
			// for removePowerupEffect to clear later.
			case PowerupsController.PowerupType.Stamina:
				go = Instantiate(effect_pickStamina, transform.position, transform.rotation) as GameObject;
				go.transform.parent = transform;
				break;
		}
		

		// Stored effects are parented after creation so they follow the player.
		if (_effects.ContainsKey(powerupType)) {
			_effects[powerupType].transform.parent = transform;
		}
		
		
	}
	
	/// <summary>
	/// Disables the stored effect and forgets it; a type with no stored effect is ignored.
	/// </summary>
	public void removePowerupEffect(PowerupsController.PowerupType powerupType) {
		if (_effects.ContainsKey(powerupType)) {
			_effects[powerupType].enable(false);
			_effects.Remove(powerupType);
		}
	}
	/// <summary>
	/// Called by die; covers every type that pickPowerup stores.
	/// </summary>
	public void removeAllPowerupEffects() {
		removePowerupEffect(PowerupsController.PowerupType.Invisible);
		removePowerupEffect(PowerupsController.PowerupType.Magnet);
		removePowerupEffect(PowerupsController.PowerupType.Boost);
	}
	
	/// <summary>
	/// Places the shadow plane under the pivot point (or under itself if there is none) at a fixed
	/// height of 0.85. When the projector rises above 2.8 the plane shrinks linearly, reaching 0 at
	/// 5.6. Example: height 4.2 gives scaleDown 0.5, so x = orgShadowSize.x * 0.5 *
	/// _magicNumForProjection. At 2.8 or below the original size is used unscaled.
	/// </summary>
	void updateShadow(){
		if( shadowProjector != null )
 		{
			float height = shadowProjector.transform.position.y;
			GameObject targetPoint = charPivotPoint == null ? shadowPlane : charPivotPoint;
			if (height > 2.8f)
			{
				float scaleDown =  Mathf.Clamp (1-( (height - 2.8f) / 2.8f),0f, 1f);
				shadowPlane.transform.localScale		= new Vector3(orgShadowSize.x * scaleDown * _magicNumForProjection, 1 , orgShadowSize.z * scaleDown * _magicNumForProjection);
				shadowPlane.transform.position 	= new Vector3(targetPoint.transform.position.x, 0.85f, targetPoint.transform.position.z);
			}
			else
			{				
				shadowPlane.transform.localScale 	=  orgShadowSize;
				shadowPlane.transform.position 	= new Vector3(targetPoint.transform.position.x, 0.85f, targetPoint.transform.position.z);
			}
		}
	}
	
	/// <summary>
	/// Destroys the bus spawned by startBoost and clears the reference so a later boost can spawn a
	/// new one.
	/// </summary>
	public void RemoveBus()
	{
		if (bus) {
			Destroy(bus.gameObject);
			bus = null;	
		}
	}
	
	/// <summary>
	/// Starts a jump on this transform after the given delay. The jump value counts down from 1 to
	/// 0 in updateJump, independently of the movement component's own jump value.
	/// </summary>
	public void Jump(float delay) {
		_playerJump = 1;
		_playerVelocityY = 0;
		
		StartCoroutine("updateJump", delay);
	}
	
	IEnumerator updateJump(float delay) {		
		yield return new WaitForSeconds(delay);
		while (_playerJump > 0) {
			// The height is reset to 0 each frame before the translation below, so each frame sets
			// an absolute height above the local base rather than adding to the last one.
			transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
			if (_playerJump > 0) {
				// A jump lasts playerJumpTime * playerSpeedStart / playerSpeed seconds, so faster
				// running shortens it. Boosting multiplies the decrement by 0.7, stretching the
				// jump. Example: a 0.6-second jump at start speed lasts about 0.86 seconds while
				// boosting.
				_playerJump -= Time.deltaTime / (GlobalSettings.GetInstance().playerJumpTime * GlobalSettings.GetInstance().playerSpeedStart / playerSpeed) * (isBoosting ? 0.7f : 1);
				_playerJump = Mathf.Clamp01(_playerJump);

				if (GlobalSettings.GetInstance().hasPlayerDefaultJumpCurve) {
            		transform.Translate(Vector3.up * 
						GlobalSettings.GetInstance().playerDefaultJumpCurve.Evaluate(1 - _playerJump) * 
						GlobalSettings.GetInstance().playerJumpHeight, Space.Self);
				} else {
					// Maps the remaining jump value 1..0 to -1..1 and takes 1 minus its square, an
					// arch peaking at mid-jump; both branches compute the same value. Example: a
					// value of 0.75 gives 0.5 and a height of 0.75 * playerJumpHeight. At 0 the
					// height is 0, so the jump lands.
					float temp_playerJump = (_playerJump - 0.5f) * 2;
					if (temp_playerJump > 0f) {
	                    _playerVelocityY = 1f - temp_playerJump * temp_playerJump;
	                } else {
	                    _playerVelocityY = 1f - Mathf.Abs(temp_playerJump) * Mathf.Abs(temp_playerJump);
					}
	            	transform.Translate(Vector3.up * _playerVelocityY * GlobalSettings.GetInstance().playerJumpHeight);
				}
			}
			yield return null;
		}
	}
	
	public delegate void PlayerEventHandler(PlayerEventType eventType, PlayerController player);
}
