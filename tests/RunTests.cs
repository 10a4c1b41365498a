/*
 * Drives the running game through TestGame's scripted commands (click, wait, swipe, key, press,
 * show) and checks the results on singletons such as PlayerMovement, RoadController and
 * GameController. Most tests start from Run, which seeds the random generator, turns power-ups off
 * and taps to start. They then step frames with To or At until the runner reaches a given cell and
 * a given progress within it. Collision rules are probed directly through Hit, which asks a spare
 * cell's collider what would happen to the active runner in its current pose. Settings changed in
 * a test's before callback take effect ahead of the tap to start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Result = PlayerController.playerCollisionResult;
using Type = RoadCell.cellType;

public class RunTests
{
	static PlayerMovement M { get { return PlayerMovement.instance; } }
	/// <summary>
	/// The runner that the player steers, as PlayerMovement reports it; it changes after a death.
	/// </summary>
	static PlayerController Active { get { return M.GetActivePlayerController(); } }
	static RoadCell Cell(int i) { return RoadController.GetInstance().cells[i]; }
	/// <summary>
	/// Takes the first cell of that type in the road's list order, not the nearest one ahead of the
	/// runner.
	/// </summary>
	static RoadCell Next(Type type) { return RoadController.GetInstance().cells.First(c => c.type == type); }
	/// <summary>
	/// True while the lost-life notification view is open, which is how the tests detect a death.
	/// </summary>
	static bool Lost() { return MenuController.GetInstance().ContainsView(UIViewType.LostLiveNotification); }
	/// <summary>
	/// Any exit other than a right turn from the cell's direction counts as "left", and the result
	/// is used directly as a swipe command.
	/// </summary>
	static string Way(RoadCell l) { return l.exitDirection == RoadCell.TurnRight(l.direction) ? "right" : "left"; }

	// A seeded game without power-ups, its run started on the tutorial road (L tile at 6, wall at 9, bar at 12).
	static TestGame Run(Action<GameCharSceneInfo> configure = null, Action before = null)
	{
		// The seed is set inside the scene callback, before the caller's configure runs, so every
		// scene built for this game starts from the same random state.
		TestGame t = new TestGame(info => { UnityEngine.Random.seed = 7; if (configure != null) configure(info); });
		// This is set before the before hook runs, so a hook can raise the chance again, as the
		// stamina pickup test does with 1.
		PowerupsController.GetInstance().powerupChance = 0;
		if (before != null)
			before();
		// Waits 1.5 s after the tap so the tests start from a running game rather than the opening
		// state.
		t.Run("click TapToStart", "wait 1.5");
		return t;
	}

	static void To(TestGame t, RoadCell c, float p)
	{
		// Waits up to 10 s. It stops as soon as the runner is on that exact cell at or past p, so
		// a p that has already passed on the current cell only matches on that cell again.
		Assert.True(t.RunUntil(() => M.currentCell == c && M.cellProgress >= p, 10));
	}

	static void At(TestGame t, float p)
	{
		// Matches only while progress is in [p, p + 0.05) and waits up to 2 s. Asking for a
		// smaller p than the current one therefore waits for the next cell; for example, At 0.5
		// and then At 0.3 lands at 0.3 of the following cell.
		Assert.True(t.RunUntil(() => M.cellProgress >= p && M.cellProgress < p + 0.05f, 2));
	}

	static Result Hit(Type type, RoadCell c = null)
	{
		// A new cell is built unless one is passed in. Passing the same cell again lets a test see
		// results that the collider reports only once per cell.
		c = c ?? new GameObject().AddComponent<RoadCell>();
		c.type = type;
		// Only the cell type and the active runner's current action and timing decide the result;
		// the runner is not moved.
		return c.cellCollider.getCollisionResult(Active);
	}

	[Fact]
	public void TapToStartOpensThenTheThreeRunnersRunAndScore()
	{
		using (TestGame t = new TestGame())
		{
			Assert.Contains("State: opening", t.Run("click TapToStart", "show"));
			string show = t.Run("wait 3", "show");
			Assert.Contains("State: playing", show);
			Assert.Equal(3, t.Game.playerControllers.Count);
			// Every one of the three runners must be in the running action once play starts, not
			// only the active one.
			Assert.All(t.Game.playerControllers, pc => Assert.Equal(PlayerAction.running, pc.currentAction));
			// The other runners trail behind the active one, which is the one at local z 0.
			Assert.All(t.Game.playerControllers.Where(pc => pc != Active), pc => Assert.True(pc.transform.localPosition.z < 0));
			int distance = M.distanceTravelled, score = t.Game.currentScore;
			// After the 3 s wait, at least 15 distance units must have been travelled and some
			// score earned.
			Assert.True(distance >= 15 && score > 0);
			t.Run("wait 1");
			Assert.True(M.distanceTravelled > distance && t.Game.currentScore > score);
		}
	}

	[Fact]
	public void TurnJumpAndDuckTheRightWayGoOnWhileTheRoadTutorialStepsFireOnceInOrderAndAreKept()
	{
		using (TestGame t = Run())
		{
			List<int> steps = new List<int>();
			List<string> hints = new List<string>();
			RoadTutorialController.OnRoadTutorialTriggered += (i, d) =>
			{
				steps.Add(i);
				// The HUD text is read at the moment each step fires, so each entry records the
				// hint that the step put up.
				hints.Add(Regex.Match(Show.Text(), @"\[RoadTutorialHint: [^\]]*\]").Value);
			};
			RoadCell l = Cell(6), wall = Cell(9);
			RoadCell.cellDirection exit = l.exitDirection;
			string way = Way(l);

			// The tutorial road taken the right way: turn at the L tile, jump the wall, duck the bar.
			To(t, l, 0.1f);
			// Steps 0 and 1 have both fired by the time the runner is a tenth of the way into the
			// L tile.
			Assert.Equal(new[] { 0, 1 }, steps);
			t.Run("swipe " + way);
			To(t, wall, 0);
			// The swipe made at the L tile must have set the heading to the tile's exit by the
			// time the wall cell is reached.
			Assert.Equal(exit, M.currentDirection);
			t.Run("key UpArrow");
			RoadCell bar = Next(Type.I_Tile_Duck);
			To(t, bar, 0);
			t.Run("swipe down");
			// By 0.6 of the bar cell the runner must still be ducking, and no stumble may have
			// been counted on the whole tutorial road.
			To(t, bar, 0.6f);
			Assert.Equal(PlayerAction.ducking, Active.currentAction);
			Assert.Equal(0, t.Game.numStumbles);

			// Each tutorial step fired once, in order, saved, and cleared from the road on leaving.
			Assert.True(t.RunUntil(() => RoadTutorialController.LatestTutorialTriggered == RoadTutorialController.LastTutorialIndex, 10));
			Assert.Equal(new[] { 0, 1, 2, 3 }, steps.Take(4));
			// Comparing the list with its distinct values fails if any step fired twice.
			Assert.Equal(steps.Distinct(), steps);
			Assert.Equal(RoadTutorialController.LatestTutorialTriggered, PlayerData.currentRoadTutorialProgress);
			// Step 2 has already been shown, so asking for it again must return false.
			Assert.False(RoadTutorialController.TriggerTutorialIfNotShownYet(2, RoadCell.cellDirection.north));

			// The HUD's hint showed each step's text, the turn's by the side the runner sees, for 2 s.
			string[] keys = { "road_tutorial_0", "road_tutorial_1_" + way, "road_tutorial_2", "road_tutorial_3", "road_tutorial_4" };
			// The second hint's key ends in the turn side computed by Way, so the expected text
			// depends on the L tile's exit.
			Assert.Equal(keys.Select(k => "[RoadTutorialHint: " + Localization.instance.Get(k) + "]"), hints);
			// Each hint clears about 2 s after it appears.
			Assert.DoesNotContain("RoadTutorialHint", t.Run("wait 2.1", "show"));
			t.Run("key Escape", "click MainMenu");
			// Leaving to the main menu must reset every road cell's tutorial index to 0.
			Assert.All(RoadController.GetInstance().cells, c => Assert.Equal(0, c.tutorialIndex));
			Assert.DoesNotContain("RoadTutorialHint", t.Run("click TapToStart", "wait 3", "show"));
			// Starting a second run must fire no more steps, so the total stays at the five
			// counted on the first run.
			Assert.Equal(5, steps.Count);
		}
	}

	[Fact]
	public void ThePadStepsOnlyInButtonMode()
	{
		// In button mode neither swipes nor arrow keys make the runner jump; only the on-screen
		// pad does.
		using (TestGame t = Run(info => info.gameControlType = GameControlType.Button))
		{
			t.Run("swipe up", "key UpArrow");
			Assert.Equal(0, M.playerJump);
			t.Run("press Up");
			Assert.True(M.playerJump > 0);
		}
		using (TestGame t = Run())
		{
			// Outside button mode the pad command is refused with this message.
			Assert.Contains("The pad is not shown", t.Run("press Up"));
		}
		// A swipe that starts between the invalid-bounds markers is ignored.
		using (TestGame t = Run(null, () =>
		{
			InputController input = InputController.GetInstance();
			// These settings go in the before hook, so the input controller has its bounds before
			// the tap to start.
			input.checkInvalidBounds = true;
			input.TLInvalid = new GameObject("TLInvalid").transform;
			input.BRInvalid = new GameObject("BRInvalid").transform;
			input.TLInvalid.parent = input.BRInvalid.parent = Camera.main.transform;
			// Both markers hang 5 units in front of the camera, at (-3, 2) and (3, -2) in its
			// local space, and so frame a box in the middle of the view.
			input.TLInvalid.localPosition = new Vector3(-3, 2, 5);
			input.BRInvalid.localPosition = new Vector3(3, -2, 5);
		}))
		{
			t.Run("swipe up");
			Assert.Equal(0, M.playerJump);
			t.Run("key UpArrow");
			// A key press still makes the runner jump, because the bounds check applies only to
			// swipes.
			Assert.True(M.playerJump > 0);
		}
	}

	[Fact]
	public void TurnWindowRunsFromTheTileBeforeToTheMidpoint()
	{
		using (TestGame t = Run())
		{
			RoadCell before = Cell(5), l = Cell(6);
			To(t, Cell(4), 0.5f);
			t.Run("swipe " + Way(l));
			// A swipe made at the middle of cell 4 is too early. The heading waiting for the turn
			// is still north.
			To(t, before, 0);
			Assert.Equal(RoadCell.cellDirection.north, M.pendingDirection);
			t.Run("swipe " + Way(l));
			// The turn is still not applied at 0.45 of the L tile.
			To(t, l, 0.45f);
			Assert.Equal(RoadCell.cellDirection.north, M.currentDirection);
			To(t, l, 0.5f);
			// At the tile's midpoint the heading has switched to the exit.
			Assert.Equal(l.exitDirection, M.currentDirection);
		}
	}

	[Fact]
	public void CollisionResultsByCellTypeAndTiming()
	{
		// This is set before the start so that the road built for this run uses it.
		using (TestGame t = Run(null, () => RoadController.GetInstance().easyCells = 10))
		{
			At(t, 0.5f);
			// With the runner upright and running at mid-cell: a gap or wall fails as a missed
			// jump, a bar as a missed duck, and a half cut as a missed lean. The front-half cut,
			// an L tile and a wide cut on the other side have no effect, and the wide cut on the
			// right is a bomb.
			Assert.Equal(new[] { Result.noJumpGap, Result.noJumpObstacle, Result.noDuck, Result.noJumpObstacle, Result.noLean, Result.none, Result.hitBomb, Result.none },
				new[] { Type.I_Tile_Broken, Type.I_Tile_Jump, Type.I_Tile_Duck, Type.I_Tile_JumpDuck, Type.I_Tile_Half_L, Type.I_Tile_Half_Front_L, Type.I_Tile_Half_Wide_R, Type.L_Tile }.Select(c => Hit(c)));
			// Leaning right turns the left half cut harmless, makes the right half cut a failure,
			// and leaves the right-side wide cut a bomb.
			t.Run("key RightArrow");
			Assert.Equal(new[] { Result.none, Result.noLean, Result.none, Result.hitBomb },
				new[] { Type.I_Tile_Half_L, Type.I_Tile_Half_R, Type.I_Tile_Half_Wide_L, Type.I_Tile_Half_Wide_R }.Select(c => Hit(c)));

			At(t, 0.3f);
			// Ducking at 0.3 and checking at 0.5 shows that the duck still lasts by then. It
			// passes both duck kinds but not the wall or the gap.
			t.Run("key DownArrow");
			At(t, 0.5f);
			Assert.Equal(new[] { Result.none, Result.none, Result.noJumpObstacle, Result.noJumpGap },
				new[] { Type.I_Tile_Duck, Type.I_Tile_JumpDuck, Type.I_Tile_Jump, Type.I_Tile_Broken }.Select(c => Hit(c)));

			At(t, 0.35f);
			// While jumping, the runner clears every kind of obstacle except the duck bar.
			t.Run("key UpArrow");
			At(t, 0.5f);
			Assert.Equal(new[] { Result.none, Result.none, Result.none, Result.noDuck, Result.none, Result.none },
				new[] { Type.I_Tile_Jump, Type.I_Tile_JumpDuck, Type.I_Tile_Broken, Type.I_Tile_Duck, Type.I_Tile_Half_L, Type.I_Tile_Half_Wide_L }.Select(c => Hit(c)));
			// Landed a moment ago: the gap is a jump that fell short.
			At(t, 0.45f);
			Assert.Equal(Result.noJumpGapAlmost, Hit(Type.I_Tile_Broken));

			// Landing just past the gap only stumbles, once a pass.
			At(t, 0.62f);
			// Jumping at 0.62 puts the landing about 0.6 of the next cell, just past where a gap
			// would be.
			t.Run("key UpArrow");
			At(t, 0.6f);
			RoadCell gap = new GameObject().AddComponent<RoadCell>();
			Assert.Equal(Result.NoJumpGapOnlyJust, Hit(Type.I_Tile_Broken, gap));
			// The same gap cell asked again gives none, so this stumble counts once per cell.
			Assert.Equal(Result.none, Hit(Type.I_Tile_Broken, gap));

			// Upright within the grace of a cut, a lean only stumbles; upright past it, a fall.
			At(t, 0.1f);
			RoadCell half = new GameObject().AddComponent<RoadCell>();
			// Before leaning there is no result, because the cut's check has not started yet.
			Assert.Equal(Result.none, Hit(Type.I_Tile_Half_L, half));
			t.Run("key RightArrow");
			// A lean that starts within the cut's grace only stumbles, and the same cell then
			// reports none.
			Assert.Equal(Result.noLeanStumble, Hit(Type.I_Tile_Half_L, half));
			Assert.Equal(Result.none, Hit(Type.I_Tile_Half_L, half));
			At(t, 0.95f);
			// Going to 0.95 and then to 0.2 carries the runner into a fresh cell, where the
			// earlier lean no longer holds.
			At(t, 0.2f);
			// Upright at 0.2, left and front-right cuts fail; a rear cut does not yet count this
			// early.
			Assert.Equal(new[] { Result.noLean, Result.noLean, Result.none },
				new[] { Type.I_Tile_Half_L, Type.I_Tile_Half_Front_R, Type.I_Tile_Half_Rear_L }.Select(c => Hit(c)));
		}
	}

	[Fact]
	public void ANearMissStumblesUnlessTheBootsTakeIt()
	{
		using (TestGame t = Run())
		{
			t.Run("wait 1");
			// One pair of boots absorbs exactly one stumble: the first call spends it and adds no
			// stumble.
			t.Game.HealthBoots = 1;
			float stamina = t.Game._CurrentStamina;
			Active.stumble();
			Assert.Equal(0, t.Game.HealthBoots);
			Assert.Equal(0, t.Game.numStumbles);
			Active.stumble();
			Assert.Equal(1, t.Game.numStumbles);
			// The counted stumble costs 10 stamina, checked to one decimal place.
			Assert.Equal(stamina - 10, t.Game._CurrentStamina, 1);
			Assert.Equal(PlayerAction.stumble, Active.currentAction);
			t.Run("wait 1");
			// Within 1 s the runner is back to running.
			Assert.Equal(PlayerAction.running, Active.currentAction);
		}
	}

	[Fact]
	public void TheShieldTakesTheWallButNotTheNextBar()
	{
		// Both guards are set before the start, and they show up as one shield point.
		using (TestGame t = Run(null, () => { PlayerData.powerupChestGuard = 1; PlayerData.powerupLegGuard = 1; }))
		{
			RoadCell l = Cell(6);
			Assert.Equal(1, t.Game.HealthShield);
			To(t, l, 0.1f);
			t.Run("swipe " + Way(l));
			To(t, Next(Type.I_Tile_Duck), 0);
			// The wall costs the shield, because the test makes no jump between the turn and the
			// bar.
			Assert.Equal(0, t.Game.HealthShield);
			Assert.True(t.RunUntil(() => Active.currentAction == PlayerAction.dying, 2));
			Assert.Equal(Result.noDuck, M.deathReason);
			// The bar then kills the runner with a missed duck, while the boots stay unused.
			Assert.Equal(1, t.Game.HealthBoots);
		}
	}

	[Fact]
	public void NextRunnerTakesOverWhereTheDeadOneFell()
	{
		using (TestGame t = Run())
		{
			RoadCell l = Cell(6);
			PlayerController first = Active;
			To(t, l, 0.2f);
			// Swiping the wrong way at the L tile gives a missed-turn death.
			t.Run("swipe " + (Way(l) == "right" ? "left" : "right"));
			Assert.True(t.RunUntil(Lost, 5));
			Assert.Equal(Result.noTurn, M.deathReason);
			// One death leaves 2 lives.
			Assert.Equal(2, t.Game.lifeLeft);
			t.Run("click CloseDieNotification");
			Assert.Equal(GameController.gameState.playing, t.Game.currentGameState);
			Assert.NotSame(first, Active);
			// The next runner replaces the dead one on the same cell, moves to the front (z 0) and
			// takes the ball.
			Assert.Same(l, M.currentCell);
			Assert.Equal(0, Active.transform.localPosition.z);
			Assert.Same(Active, M.football.GetComponent<BallAnimation>().player);
			t.Run("wait 0.5");
			// Half a second later, the new runner has made the turn the dead one missed.
			Assert.Equal(l.exitDirection, M.currentDirection);
			Assert.Equal(PlayerAction.running, Active.currentAction);
		}
	}

	[Fact]
	public void ThreeDeathsEndTheGameWithTheReasonAndSaveTheRun()
	{
		// With continuing turned off, the third death leads straight to game over.
		using (TestGame t = Run(info => info.canContinue = false))
		{
			// With no input, the tutorial road kills in this order: the missed turn at the L tile,
			// then the wall, then the bar.
			foreach (Result reason in new[] { Result.noTurn, Result.noJumpObstacle, Result.noDuck })
			{
				Assert.True(t.RunUntil(Lost, 20));
				Assert.Equal(reason, M.deathReason);
				t.Run("click CloseDieNotification");
			}
			Assert.Contains("State: gameOver", t.Run("show"));
			// The game-over text is one of three localized variants for the last death reason.
			Assert.Contains(t.Game.gameoverDeathReason.text, Enumerable.Range(1, 3).Select(i => Localization.instance.Get("gameover_noDuck_" + i)));
			Assert.Equal(1, PlayerData.totalGames);
			// With one game played, every saved record equals this run's value.
			Assert.Equal(t.Game.currentScore, PlayerData.highestScore);
			Assert.Equal(M.distanceTravelled, PlayerData.longestRun);
			Assert.Equal(M.distanceTravelled, PlayerData.totalDistance);
			Assert.Equal(t.Game.currentCoins, PlayerData.mostCoins);
		}
	}

	[Fact]
	public void EscapeOrPausePausesResumeGoesOnAndLosingFocusPauses()
	{
		using (TestGame t = Run())
		{
			Assert.Contains("State: pauseMenu", t.Run("key Escape", "show"));
			int distance = M.distanceTravelled;
			t.Run("wait 1");
			// The distance does not change while paused.
			Assert.Equal(distance, M.distanceTravelled);
			Assert.Contains("State: resumeCountDown", t.Run("click Resume", "show"));
			// The resume countdown still holds the distance at 2.9 s, and play is back by 3.5 s.
			Assert.Contains("distance " + distance + ",", t.Run("wait 2.9", "show"));
			Assert.Contains("State: playing", t.Run("wait 0.6", "show"));
			Assert.True(M.distanceTravelled > distance);
			Assert.Contains("State: pauseMenu", t.Run("click Pause", "show"));
			// Losing focus during play opens the pause menu again.
			Assert.Contains("State: pauseMenu", t.Run("click Resume", "wait 3.5", "focus off", "show"));
		}
	}

	[Fact]
	public void StaminaDrainsAlertsBelowTheThresholdAndKillsAtZero()
	{
		using (TestGame t = Run())
		{
			StaminaBar bar = (StaminaBar)UnityEngine.Object.FindObjectOfType(typeof(StaminaBar));
			t.Run("wait 2");
			Assert.True(t.Game._CurrentStamina < 100);
			// The bar shows stamina as a fraction of 100, checked to two decimals.
			Assert.Equal(t.Game._CurrentStamina / 100, bar.slider.sliderValue, 2);
			Assert.False(bar.alertScale.gameObject.activeSelf);
			t.Game._CurrentStamina = 20;
			// Setting stamina to 20 switches the alert on at once, and at 5 the clip changes to
			// the fast one.
			Assert.True(bar.alertScale.gameObject.activeSelf);
			Assert.Equal("stamina_alert", bar.audio.clip.name);
			t.Game._CurrentStamina = 5;
			Assert.Equal("stamina_alert_fast", bar.audio.clip.name);
			Assert.True(t.RunUntil(Lost, 5));
			Assert.Equal(Result.noStamina, M.deathReason);
			// A stamina death resets stamina to 100.
			Assert.Equal(100, t.Game._CurrentStamina);
		}
	}

	[Fact]
	public void AfterAStaminaPickupTheBarFollowsTheStaminaAgain()
	{
		using (TestGame t = Run(null, () =>
		{
			// Every power-up placed is stamina, with one possible every 3 cells at the least.
			PowerupsController.GetInstance().powerupTypes = new List<PowerupsController.PowerupType> { PowerupsController.PowerupType.Stamina };
			PowerupsController.GetInstance().powerupChance = 1;
			PowerupsController.GetInstance().minCellsBetween = 3;
		}))
		{
			bool picked = false;
			PowerupsController.PowerupEvent += (type, at, value) => picked = true;
			// The pickup adds its 30 once, not once a runner.
			Assert.True(t.RunUntil(() =>
			{
				if (!picked)
					t.Game._CurrentStamina = 40;
				return picked;
			}, 5));
			Assert.InRange(t.Game._CurrentStamina, 69, 70);
			t.Run("wait 1.6");
			t.Game._CurrentStamina = 50;
			// Setting 50 and waiting 0.6 s checks that the HUD line follows the current value:
			// stamina rounded to a whole number and the bar to two decimals.
			string show = t.Run("wait 0.6", "show");
			float stamina = t.Game._CurrentStamina;
			Assert.True(stamina < 50);
			Assert.Contains("stamina " + stamina.ToString("0") + " (bar " + (stamina / 100).ToString("0.00") + ")", show);
		}
	}

	[Fact]
	public void PastTheTunnelTheRoadTakesTheNextTheme()
	{
		List<string> themes = new List<string>(), messages = new List<string>();
		int coins = 0;
		using (TestGame t = Run(null, () =>
		{
			// With a theme lasting 5 cells and the tutorial progress already set, cell 5 is a
			// tunnel.
			RoadController.GetInstance().cellsPerTheme = 5;
			RoadTutorialController.LatestTutorialTriggered = 4;
			CoinController.CoinEvent += (v, p) => coins++;
		}))
		{
			RoadController.OnThemeChangeCompleted += theme => themes.Add(theme.themeName);
			PlayerController.PlayerEvent += (e, pc) => { if (e == PlayerEventType.CellMessage) messages.Add(M.currentCell.cellMessage); };
			Assert.Equal(Type.I_Tile_Tunnel, Cell(5).type);
			To(t, Cell(5), 0);
			Assert.Contains("TransitionVideo", t.Run("show"));
			// The transition video offered at the tunnel is declined, so no reward changes the
			// stamina.
			t.Run("click BackTransitionVideo");
			float stamina = t.Game._CurrentStamina;
			Assert.True(t.RunUntil(() => RoadController.GetInstance().roadThemesIndex == 1, 5));
			// Stamina is checked to one decimal place, so it must not drain during the theme
			// change.
			Assert.Equal(stamina, t.Game._CurrentStamina, 1);
			Assert.Equal(new[] { "Stadium" }, themes);
			// The theme event and the tunnel cell's message each fire once, both naming "Stadium".
			Assert.Equal(new[] { "Stadium" }, messages);
			// Every coin event counted during the run must show up in the coins used for the
			// round.
			Assert.Equal(coins, t.Game.numCoinsUsedLastRound);
			t.Run("wait 3");
			Color stadium = RoadController.GetInstance().roadThemes[1].backGroundColor;
			// After 3 s, the camera's background and the fog colour have faded to within 0.05 of
			// the new theme's colour on one channel each.
			Assert.True(Mathf.Abs(Camera.main.backgroundColor.b - stadium.b) < 0.05f);
			Assert.True(Mathf.Abs(RenderSettings.fogColor.g - stadium.g) < 0.05f);
		}
	}

	[Fact]
	public void ScoreIsTheMultiplierTimesCoinsStarBonusesHundredsAndPowerups()
	{
		using (TestGame t = new TestGame())
		{
			// This mission is marked achieved before the run starts, and the expected score
			// doubles everything.
			PlayerData.setMissionAchieved(MissionsController.MissionList.Coins30.ToString());
			t.Run("click TapToStart");
			Assert.True(t.RunUntil(() => t.Game.currentGameState == GameController.gameState.playing, 2));
			// The game is paused while coins are fed in, so no coins from running are mixed in.
			t.Run("key Escape");
			Assert.Equal(0, t.Game.currentCoins);
			// 100 coins: one star of level 1 (10), one of level 2 (20 more), two of level 3 (30 each), one full hundred.
			for (int i = 0; i < 100; i++)
				t.Game.coinEvent(CoinController.CoinValue.One, Vector3.zero);
			// The power-up event adds its own bonus on top of the coins.
			t.Game.powerupEvent(PowerupsController.PowerupType.MegaCoin, Vector3.zero, 0);
			t.Run("click Resume");
			Assert.True(t.RunUntil(() => t.Game.currentGameState == GameController.gameState.playing, 4));
			t.Run("wait 0.02");
			// The sum inside is 500 + 100 + 250 + 1000 + 500 + 25 = 2375, with 5 * 100 matching
			// the 100 coins, so the expected score is 4750.
			Assert.Equal(2 * (0 + 5 * 100 + 100 + 250 + 2 * 500 + 500 + 25), t.Game.currentScore);
		}
	}
}
