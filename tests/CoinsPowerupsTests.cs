/*
 * Checks coin sets on road cells, coin values, the magnet, star-segment combos, what powerups do
 * and how long they last, mega coin payouts, where powerups are placed, the ahead buttons and the
 * coin-set pools. Each test builds a TestGame and drives it with scripted steps ("click", "wait",
 * "key") and RunUntil polls. Most tests fix Random.seed so the road comes out the same each time.
 * Then they either let the runner play or call GameController's coinEvent and powerupEvent
 * directly to feed exact inputs. BoostedRun writes global speed, stamina and powerup settings, and
 * it must be called before the run is started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using CV = CoinController.CoinValue;
using PT = PowerupsController.PowerupType;
using Random = UnityEngine.Random;

public class CoinsPowerupsTests
{
	/// <summary>
	/// Looked up again on every read, so it follows whichever runner is active at that moment.
	/// </summary>
	static PlayerController Runner { get { return PlayerMovement.instance.GetActivePlayerController(); } }

	static int Distance { get { return PlayerMovement.instance.distanceTravelled; } }

	/// <summary>
	/// The named object must exist and be active, because GameObject.Find returns null otherwise
	/// and the GetComponent call then throws.
	/// </summary>
	static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	// Carried by the ahead-2500 boost; no stamina drain, no tunnel videos.
	static void BoostedRun(TestGame t, float speed, float powerupChance)
	{
		// Start and max speed get the same value, so the run should not speed up past it and the
		// distance covered per second stays predictable. These settings are read when the run
		// begins, so they are written before TapToStart.
		GlobalSettings.GetInstance().playerSpeedStart = GlobalSettings.GetInstance().playerSpeedMax = speed;
		GlobalSettings.GetInstance().staminaDrainPerSecond = 0;
		PowerupsController.GetInstance().powerupChance = powerupChance;
		// One ahead-2500 utility makes the Ahead2500 button appear, and "wait 1.1" gives it time
		// to show before it is clicked.
		PlayerData.utilsAhead2500 = 1;
		t.Run("ads off", "click TapToStart", "wait 1.1", "click Ahead2500");
	}

	[Fact]
	public void RunningThroughCoinSetsTakesTheirCoins()
	{
		using (TestGame t = new TestGame())
		{
			// A fixed seed gives the same road layout and coin sets on every run of the test.
			Random.seed = 4;
			var audio = CoinsController.GetInstance().GetComponent<AudioSource>();
			int taken = 0;
			float last = 0;
			// Counts every coin taken and records the time of the latest one; that time is used
			// below to time the pitch reset.
			CoinController.CoinEvent += (v, p) => { taken++; last = Time.time; };
			t.Run("click TapToStart", "wait 3");
			// At the default coin level each coin taken adds exactly one to currentCoins, so the
			// event count must match.
			Assert.True(taken > 0 && taken == t.Game.currentCoins);
			Assert.Contains(t.Game.flyOffCoins, s => s.spriteName == "UI_icon_l");
			List<RoadCell> cells = RoadController.GetInstance().cells;
			// Between 30% and 80% of the generated cells carry a coin set.
			Assert.InRange(cells.Count(c => c.coinObject != null) / (float)cells.Count, 0.3f, 0.8f);
			foreach (RoadCell c in cells.Where(c => c.coinObject != null))
			{
				// Builds the expected set name from the cell type by dropping "_Tile" and a
				// trailing _L or _R after a Half type. For example, I_Tile becomes "I", so the set
				// must be named "coinTile_I " or "coinTile_I_2 " (the trailing space is part of
				// the match).
				string type = Regex.Replace(c.type.ToString().Replace("_Tile", ""), "(Half.*)_[LR]$", "$1");
				Assert.Matches("^coinTile_" + type + "(_2)? ", c.coinObject.name);
				// Compares forward vectors so that each coin set faces the same way as its tile's
				// mesh, within 0.01.
				Assert.True(Vector3.Distance(c.mesh.transform.rotation * Vector3.forward, c.coinObject.transform.rotation * Vector3.forward) < 0.01f);
			}
			// The coin audio pitch rises above 1.1 during a streak and later drops back to exactly
			// 1.
			Assert.True(t.RunUntil(() => audio.pitch > 1.1f, 10));
			Assert.True(t.RunUntil(() => audio.pitch == 1, 10));
			// The reset happens about 0.7 s after the last coin taken.
			Assert.InRange(Time.time - last, 0.69f, 0.75f);
		}
	}

	[Fact]
	public void CoinValueFollowsTheUpgradeLevelAndTheDistanceRun()
	{
		using (TestGame t = new TestGame())
		{
			Random.seed = 1;
			// Runs at speed 40 with no powerups, so only coin sets are laid on the road.
			BoostedRun(t, 40, 0);
			// Sets laid: distance, level, shown child.
			var laid = new List<Tuple<int, int, string>>();
			// Fires each time a coin set is laid. It records the distance, the coin-value level in
			// effect, and the name of the single child that has not been parked below y = -50,
			// which is the variant being shown.
			CoinsController.CoinControllerEvent += () =>
			{
				Transform set = RoadController.GetInstance().cells.Last().coinObject.transform;
				laid.Add(Tuple.Create(Distance, GameController.PowerupCoinsValue, set.Cast<Transform>().Single(c => c.position.y > -50).name));
			};
			// Upgrade schedule: level 5 from the start, 0 from distance 1100, 1 from 1300, and 5
			// again from 1700.
			int[] levels = { 5, 0, 1, 5 };
			int[] from = { 0, 1100, 1300, 1700 };
			for (int i = 0; i < levels.Length; i++)
			{
				Assert.True(t.RunUntil(() => Distance >= from[i], 120));
				PlayerData.powerupCoinValues = levels[i];
				// Changing PlayerData alone does not change the running game (the mega coin test
				// shows this); UpdateSnapshotPowerups copies the new level in.
				GameController.UpdateSnapshotPowerups();
			}
			Assert.True(t.RunUntil(() => Distance >= 2100, 60));

			// Distance thresholds indexed by level, and 9999 means never reached. A set laid at
			// 1200 under level 0 is ONE. A set laid at 1800 under level 5 is TWO, because it is at
			// least 1000 but below 2000. A set laid at 2050 under level 5 is THREE.
			int[] two = { 9999, 1500, 1000, 1000, 1000, 1000 };
			int[] three = { 9999, 9999, 9999, 3000, 2500, 2000 };
			foreach (Tuple<int, int, string> s in laid)
			{
				Assert.Equal(s.Item1 >= three[s.Item2] ? "THREE" : s.Item1 >= two[s.Item2] ? "TWO" : "ONE", s.Item3);
			}
			// Distinct keeps the order in which values first appear, so the run must show ONE,
			// then TWO, then THREE.
			Assert.Equal(new[] { "ONE", "TWO", "THREE" }, laid.Select(s => s.Item3).Distinct());

			int coins = t.Game.currentCoins;
			var values = new List<CV>();
			CoinController.CoinEvent += (v, p) => values.Add(v);
			t.Run("wait 1");
			// Past 2100 at level 5, every coin taken is worth Three and adds 3 coins.
			Assert.Equal(CV.Three, values.Distinct().Single());
			Assert.Equal(3 * values.Count, t.Game.currentCoins - coins);
		}
	}

	[Fact]
	public void MagnetDrawsCoinsInAndMultipliesThemFromLevelThree()
	{
		using (TestGame t = new TestGame())
		{
			Random.seed = 3;
			t.Run("click TapToStart", "wait 1.1");
			// Starts the magnet through the same handler used when a magnet is picked up.
			t.Game.powerupEvent(PT.Magnet, Vector3.zero, 0);
			// A coin 5-6 units ahead is drawn in and taken 3 units early.
			Func<CoinController, float> ahead = c => c.transform.position.y < -50 ? 0 : c.transform.position.z - Runner.transform.position.z;
			CoinController coin = null;
			Assert.True(t.RunUntil(() => (coin = UnityEngine.Object.FindObjectsOfType(typeof(CoinController)).Cast<CoinController>()
				.FirstOrDefault(c => ahead(c) > 5 && ahead(c) < 6)) != null, 3));
			float z = coin.transform.position.z;
			Assert.True(t.RunUntil(() => !coin.gameObject.activeSelf, 1));
			// The coin vanished while still more than 3 units in front of the runner, so the
			// magnet took it early.
			Assert.True(z - Runner.transform.position.z > 3);

			// A Two coin yields 2 at level 2, 4 at levels 3 and 4, and 6 at level 5, so the
			// multiplier is ×2 from level 3 and ×3 at level 5.
			int[] levels = { 2, 3, 4, 5 };
			int[] gain = { 2, 4, 4, 6 };
			for (int i = 0; i < levels.Length; i++)
			{
				PlayerData.powerupMagnet = levels[i];
				GameController.UpdateSnapshotPowerups();
				int coins = t.Game.currentCoins;
				t.Game.coinEvent(CV.Two, Vector3.zero);
				Assert.Equal(gain[i], t.Game.currentCoins - coins);
			}
		}
	}

	[Fact]
	public void CoinsInARowRaiseTheStarLevelAndAStumbleResetsIt()
	{
		using (TestGame t = new TestGame())
		{
			// Pausing stops coins taken on the road from mixing with the coins fed in by hand.
			t.Run("click TapToStart", "wait 1.1", "key Escape");
			// Feeds single coins until the first star level is reached.
			while (t.Game.starSegmentLevel == 0)
			{
				t.Game.coinEvent(CV.One, Vector3.zero);
			}
			// Score: distance, 5 a coin and the star bonus.
			t.Run("click Resume");
			Assert.True(t.RunUntil(() => t.Game.currentGameState == GameController.gameState.playing, 5));
			t.Run("wait 0.02");
			// Expected score is the mission multiplier × (distance + 5 per coin + the 100 star
			// bonus). The range allows for a distance one lower than the value read here.
			int score = t.Game.AchievedMissionsCount * (Distance + 5 * t.Game.currentCoins + 100);
			Assert.InRange(t.Game.currentScore, score - t.Game.AchievedMissionsCount, score);

			t.Run("key Escape");
			// A stumble resets the star level to 0.
			Runner.stumble();
			Assert.Equal(0, t.Game.starSegmentLevel);
			// Coins needed for each next level: 10, then 20, then 30. Level 3 is the cap, and a
			// further 30 coins pays +500 again. The inner loop sends steps-1 coins and checks that
			// the level has not changed yet; the next coin crosses the threshold.
			int[] steps = { 10, 20, 30, 30 };
			string[] bonus = { "+100", "+250", "+500", "+500" };
			for (int i = 0; i < steps.Length; i++)
			{
				for (int n = 1; n < steps[i]; n++)
				{
					t.Game.coinEvent(CV.One, Vector3.zero);
				}
				Assert.Equal(i, t.Game.starSegmentLevel);
				t.Game.coinEvent(CV.One, Vector3.zero);
				Assert.Equal(Math.Min(i + 1, 3), t.Game.starSegmentLevel);
				Assert.Equal(bonus[i], t.Game.uiLabel_ComboSoreAdd.text);
			}
		}
	}

	[Fact]
	public void TakenPowerupsDoWhatEachPromises()
	{
		using (TestGame t = new TestGame())
		{
			t.Run("click TapToStart", "wait 6");
			foreach (PT p in new[] { PT.Magnet, PT.Invisible, PT.Boost, PT.Stamina })
			{
				t.Game.powerupEvent(p, Vector3.zero, 30);
			}
			// The stamina powerup refills stamina to 100 at once.
			Assert.Equal(100, t.Game._CurrentStamina);
			// A short wait lets the magnet, invisibility and boost flags take effect.
			t.Run("wait 0.02");
			Assert.True(Runner.magnetActive && Runner.isInvisible && PlayerMovement.instance.isBoosting);
			Assert.Equal("Invisible", Runner.dynamicMats[0].renderer.material.name);
			// Both countdown labels show some text while their powerups are running.
			Assert.DoesNotContain("", new[] { Label("magnetLabel"), Label("invisLabel") });
			t.Game.powerupEvent(PT.Question, Vector3.zero, 0);
			// A Question powerup opens the question view instead of giving an effect.
			Assert.True(MenuController.GetInstance().ContainsView(UIViewType.askQuestion));
		}
	}

	[Fact]
	public void PowerupsEndAfterTheirDistances()
	{
		using (TestGame t = new TestGame())
		{
			Random.seed = 1;
			// Magnet level 1 sets the magnet duration checked below.
			PlayerData.powerupMagnet = 1;
			BoostedRun(t, 10, 0);
			int start = Distance;
			t.Game.powerupEvent(PT.Magnet, Vector3.zero, 0);
			t.Game.powerupEvent(PT.ShortInvisible, Vector3.zero, 0);
			Assert.True(t.RunUntil(() => !Runner.isInvisible, 60));
			// ShortInvisible ends exactly 50 distance units after it starts.
			Assert.Equal(start + 50, Distance);
			int invisible = Distance;
			t.Game.powerupEvent(PT.Invisible, Vector3.zero, 0);
			Assert.True(t.RunUntil(() => !Runner.isInvisible, 60));
			// Invisible lasts 300 units. Afterwards the normal material is back and the label is
			// cleared.
			Assert.Equal(invisible + 300, Distance);
			Assert.Equal(Runner.dynamicMats[0].matNormal, Runner.dynamicMats[0].renderer.material);
			Assert.Equal("", Label("invisLabel"));
			Assert.True(t.RunUntil(() => !Runner.magnetActive, 60));
			// At level 1 the magnet ends 400 units after it started and clears its label.
			Assert.Equal(start + 400, Distance);
			Assert.Equal("", Label("magnetLabel"));
		}
	}

	[Fact]
	public void MegaCoinGivesFiftyToHundredFiftyByTheRunsUpgrade()
	{
		using (TestGame t = new TestGame())
		{
			PlayerData.powerupMegaCoin = 2;
			// The run starts with mega coin level 2 in its snapshot.
			t.Run("click TapToStart", "wait 1.1", "key Escape");
			// This change is not applied yet, so the first mega coin still pays 75 for level 2.
			PlayerData.powerupMegaCoin = 5;
			// After the first entry, gain[i] is the payout at level i-1, because the level is set
			// after each event. Level 0 pays nothing, and each level from 1 pays 50 + 25 × (level
			// - 1). For example, level 4 pays 125.
			int[] gain = { 75, 0, 50, 75, 100, 125, 150 };
			for (int i = 0; i < gain.Length; i++)
			{
				int coins = t.Game.currentCoins;
				t.Game.powerupEvent(PT.MegaCoin, Vector3.zero, 0);
				Assert.Equal(gain[i], t.Game.currentCoins - coins);
				PlayerData.powerupMegaCoin = i;
				GameController.UpdateSnapshotPowerups();
			}
		}
	}

	[Fact]
	public void PowerupsLieOnPlainTilesPastTheRoadsStartAndAreTakenOnce()
	{
		using (TestGame t = new TestGame())
		{
			Random.seed = 2;
			var pu = PowerupsController.GetInstance();
			// At least 3 cells between powerups, and only magnets and mega coins can be laid.
			pu.minCellsBetween = 3;
			pu.powerupTypes = new List<PT> { PT.Magnet, PT.MegaCoin };
			var taken = new List<string>();
			// Records type and position, so taking the same powerup twice would show up as a
			// duplicate.
			PowerupsController.PowerupEvent += (p, pos, v) => taken.Add(p + " " + pos);
			// A powerup chance of 1 places one wherever the rules allow.
			BoostedRun(t, 10, 1);
			List<RoadCell> road = RoadController.GetInstance().cells;
			Func<RoadCell, bool> carries = c => c.GetComponentsInChildren<Transform>(true).Any(x => x.name.StartsWith("Powerup"));
			// The first two road cells carry none and the third does.
			Assert.Equal(new[] { false, false, true }, road.Take(3).Select(carries));
			// No mega coin before its upgrade; each taken once.
			Assert.True(t.RunUntil(() => Distance >= 250, 30));
			// Only I_Tile cells carry powerups.
			Assert.True(road.Where(carries).All(c => c.type == RoadCell.cellType.I_Tile));
			// With mega coin level 0 only magnets are laid, and each one taken counts once in
			// numPowerupsCollected.
			Assert.True(taken.Count > 3 && taken.All(s => s.StartsWith("Magnet")));
			Assert.Equal(taken.Count, taken.Distinct().Count());
			Assert.Equal(taken.Count, t.Game.numPowerupsCollected);
			PlayerData.powerupMegaCoin = 1;
			GameController.UpdateSnapshotPowerups();
			// Once level 1 is applied, mega coins start to appear.
			Assert.True(t.RunUntil(() => taken.Any(s => s.StartsWith("MegaCoin")), 30));
		}
	}

	[Fact]
	public void AheadButtonsShowWithTheirUtilitiesAndOneUsedBoostsAndIsSpent()
	{
		using (TestGame t = new TestGame())
		{
			PlayerData.utilsAhead1000 = 2;
			// Right after TapToStart the button is not shown yet, so the click fails.
			Assert.Contains("No visible button", t.Run("click TapToStart", "click Ahead1000"));
			t.Run("wait 1.1");
			Assert.NotNull(GameObject.Find("Ahead1000"));
			// There is no ahead-2500 utility, so its button is absent.
			Assert.Null(GameObject.Find("Ahead2500"));
			t.Run("click Ahead1000");
			Assert.Null(GameObject.Find("Ahead1000"));
			// Using the button hides it, spends one of the two utilities and starts the boost.
			Assert.Equal(1, PlayerData.utilsAhead1000);
			Assert.True(t.Game.ahead1000Active && PlayerMovement.instance.isBoosting);
		}
	}

	[Fact]
	public void RecycledTilesGiveTheirCoinSetsBackToTheirOwnPool()
	{
		using (TestGame t = new TestGame())
		{
			Random.seed = 2;
			BoostedRun(t, 40, 0);
			Assert.True(t.RunUntil(() => Distance >= 600, 60));
			List<RoadCell> road = RoadController.GetInstance().cells;
			// Every coin set currently standing on the road.
			var standing = new HashSet<GameObject>(road.Select(c => c.coinObject).Where(o => o != null));
			// Reused sets ahead show all their coins.
			foreach (RoadCell c in road.Skip(road.IndexOf(PlayerMovement.instance.currentCell) + 2).Where(c => c.coinObject != null))
			{
				Assert.True(c.coinObject.GetComponentsInChildren<CoinController>(true).All(k => k.gameObject.activeSelf));
			}
			// Finds every pool CoinsController exposes through a property, by reflection.
			foreach (var p in typeof(CoinsController).GetProperties().Where(p => p.PropertyType == typeof(StaticModel_Pool)))
			{
				foreach (StaticModel_PoolItem i in ((StaticModel_Pool)p.GetValue(CoinsController.GetInstance())).items)
				{
					Assert.Equal(i.inUse, i.prefabInstance.activeSelf);
					// An in-use item must be active and standing on the road exactly once. A free
					// item must be inactive and not on the road. Remove returns true only the
					// first time it finds the item.
					Assert.Equal(i.inUse, standing.Remove(i.prefabInstance));
				}
			}
			// Every standing set was found in one of the pools.
			Assert.Empty(standing);
		}
	}

	[Fact]
	public void PoolHandsOutEachHiddenCopyOnceAndTakesItBack()
	{
		using (TestGame t = new TestGame())
		{
			GameObject set = new GameObject("Set");
			new GameObject("Mesh").AddComponent<MeshRenderer>().transform.parent = set.transform;
			var pool = new StaticModel_Pool();
			// Makes two hidden copies of the set.
			pool.initialise(2, set);
			IPoolItem a = pool.fetch();
			// A second fetch returns a different copy.
			Assert.NotSame(a, pool.fetch());
			Assert.True(a.prefabInstance.activeSelf);
			// A fetched copy is active but its renderers stay off.
			Assert.False(a.prefabInstance.GetComponentInChildren<MeshRenderer>().enabled);
			// Once both copies are out, fetch returns null.
			Assert.Null(pool.fetch());
			pool.release(a);
			// Release deactivates the copy, and the next fetch returns that same copy.
			Assert.False(a.prefabInstance.activeSelf);
			Assert.Same(a, pool.fetch());
		}
	}
}
