/*
 * Checks what follows the loss of runners: the lost-life popup, continuing with coins, gems or a
 * video, the question continue and its countdown, the in-run quiz bonuses, mission unlocks and the
 * review prompt. PlayUntil keeps a run going by closing each lost-life popup until a condition
 * holds. LoseAllRunners uses it to reach the popup shown when no lives remain. Quiz answers by
 * clicking button A, B or C based on the current answer slot. GameOver returns only the log text
 * written by toMissionReport. Most tests set Random.seed to 7 so the runner fails at repeatable
 * points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ContinueQuizMissionTests
{
	static MenuController Menu { get { return MenuController.GetInstance(); } }

	/// <summary>
	/// Plays on, closing the lost-life popups while runners are left, until done holds.
	/// </summary>
	static void PlayUntil(TestGame t, Func<bool> done)
	{
		// Each pass waits up to 60 s for either the goal or a popup. Done is checked again before
		// closing, because the goal may itself be the popup now shown.
		while (!done())
		{
			Assert.True(t.RunUntil(() => done() || Menu.ContainsView(UIViewType.LostLiveNotification), 60));
			if (!done())
			{
				t.Run("click CloseDieNotification");
			}
		}
	}

	static void LoseAllRunners(TestGame t)
	{
		// Popups shown while lives remain are closed; the loop stops at the popup shown at zero
		// lives.
		PlayUntil(t, () => Menu.ContainsView(UIViewType.LostLiveNotification) && t.Game.lifeLeft == 0);
	}

	static void Quiz(TestGame t, bool allRight)
	{
		t.Game.powerupEvent(PowerupsController.PowerupType.Question, Vector3.zero, 0);
		Assert.Equal(GameController.gameState.askQAQuestion, t.Game.currentGameState);
		// Answers up to three questions and stops early once the question panel is hidden.
		for (int i = 0; i < 3 && t.Game.uiQuestion.activeSelf; i++)
		{
			// Wrong answers shift the slot by one, modulo 3. For example, right slot 2 gives (2 +
			// 1) % 3 = 0, so "A" is clicked.
			int slot = (UIAskQuestion.Instance.answerSlot + (allRight ? 0 : 1)) % 3;
			// The wait lets the answer result play out before the next question.
			t.Run("click AnswerQuestion" + "ABC"[slot], "wait 0.6");
		}
	}

	static string RightContinueAnswer()
	{
		return MultipleChoiceController.GetInstance().questionContinue.currentQA.answer;
	}

	[Fact]
	public void ContinuePricesGrowByCountAndCurrencyAndAShortBalanceOpensNotEnough()
	{
		using (TestGame t = new TestGame())
		{
			UnityEngine.Random.seed = 7;
			// 1000 coins covers the first two continues, 100 and 200.
			PlayerData.currency = 1000;
			t.Run("ads off", "click TapToStart");
			Assert.True(t.RunUntil(() => Menu.ContainsView(UIViewType.LostLiveNotification), 60));
			// On the first popup, while runners remain, no coin continue is offered.
			Assert.Contains("No visible button: ContinueCoin", t.Run("click ContinueCoin"));
			// The coin price grows by 100 with each continue and the gem price by 10.
			int[] coinPrices = { 100, 200, 300 };
			int[] gemPrices = { 100, 110, 120 };
			for (int n = 0; n < 3; n++)
			{
				// On the third loss the balance of 250 falls short of the 300 price.
				if (n == 2)
				{
					PlayerData.currency = 250;
				}
				LoseAllRunners(t);
				Assert.Contains("[ContinuePrice: " + coinPrices[n] + "]", Show.Text());
				t.Game.continueCurrencyType = CurrencyType.Gem;
				Assert.Equal(gemPrices[n], t.Game.getContinuePrice());
				t.Game.continueCurrencyType = CurrencyType.Coin;
				if (n < 2)
				{
					// While the price is affordable, the IAP Continue object is not shown.
					Assert.Null(GameObject.Find("IAP Continue"));
					int coins = PlayerData.currency;
					t.Run("click ContinueCoin");
					Assert.Equal(coins - coinPrices[n], PlayerData.currency);
					Assert.Equal(GameController.gameState.playing, t.Game.currentGameState);
					// A paid continue restores three lives and three runners.
					Assert.Equal(3, t.Game.lifeLeft);
					Assert.Equal(3, t.Game.playerControllers.Count);
				}
			}
			// At this point the video continue is gone and IAP Continue is shown.
			Assert.Contains("No visible button: ContinueVideo", t.Run("click ContinueVideo"));
			Assert.NotNull(GameObject.Find("IAP Continue"));
			// A short balance opens NotEnoughCoins and charges nothing.
			t.Run("click ContinueCoin");
			Assert.True(Menu.ContainsView(UIViewType.NotEnoughCoins));
			Assert.Equal(250, PlayerData.currency);
			// With gems chosen, the same button opens NotEnoughGems, and no life is given back.
			t.Game.continueCurrencyType = CurrencyType.Gem;
			t.Run("click ContinueCoin");
			Assert.True(Menu.ContainsView(UIViewType.NotEnoughGems));
			Assert.Equal(0, t.Game.lifeLeft);
		}
	}

	[Fact]
	public void ContinueByVideoGoesOnWithFullStaminaAndTheNextLastLossEndsTheRun()
	{
		using (TestGame t = new TestGame())
		{
			UnityEngine.Random.seed = 7;
			t.Run("click TapToStart");
			LoseAllRunners(t);
			int coins = PlayerData.currency;
			string log = t.Run("click ContinueVideo");
			Assert.Contains("continueByVideo", log);
			Assert.Equal(GameController.gameState.playing, t.Game.currentGameState);
			// A video continue refills stamina to the per-game amount and costs no coins.
			Assert.Equal(GlobalSettings.GetInstance().staminaPerGame, t.Game._CurrentStamina);
			Assert.Equal(coins, PlayerData.currency);
			// A video continue brings back only one life.
			Assert.Equal(1, t.Game.lifeLeft);
			// The next loss goes straight to game over, with no lost-life popup.
			Assert.True(t.RunUntil(() => t.Game.currentGameState == GameController.gameState.gameOver, 60));
			Assert.False(Menu.ContainsView(UIViewType.LostLiveNotification));
		}
	}

	[Fact]
	public void QuizBonusGoesLifeShieldBootsBoostAndOneWrongAnswerEndsIt()
	{
		using (TestGame t = new TestGame())
		{
			UnityEngine.Random.seed = 7;
			t.Run("click TapToStart");
			// Loses one runner, then closes its popup so the run goes on.
			Assert.True(t.RunUntil(() => Menu.ContainsView(UIViewType.LostLiveNotification), 60));
			t.Run("click CloseDieNotification");
			// Bonuses come in a fixed order. The first all-right quiz restores the lost life, back
			// to 3.
			Quiz(t, true);
			Assert.Equal(3, t.Game.lifeLeft);
			Assert.Equal(0, t.Game.HealthShield);
			t.Run("wait 1");
			Quiz(t, true);
			// The second gives a shield, and the result text shows "Correct!" and the shield
			// amount.
			Assert.Equal(1, t.Game.HealthShield);
			Assert.Contains("[CorrectText: Correct!]", Show.Text());
			Assert.Contains("[ShieldAmount: 1]", Show.Text());
			t.Run("wait 1");
			Quiz(t, true);
			Assert.Equal(1, t.Game.HealthBoots);
			// The third gives boots. The ahead boost is not active yet.
			Assert.False(t.Game.ahead1000Active);
			t.Run("wait 1");
			Quiz(t, true);
			// The fourth starts the ahead-1000 boost without any stored ahead-1000 utility.
			Assert.True(t.Game.ahead1000Active);
			Assert.Equal(0, PlayerData.utilsAhead1000);
			t.Run("wait 1");

			Quiz(t, false);
			// A wrong answer stops the quiz after its first question, and play goes on.
			Assert.Equal(1, t.Game.answeredQuestion);
			Assert.Contains("[WrongText: Wrong!]", Show.Text());
			t.Run("wait 1");
			Assert.Equal(GameController.gameState.playing, t.Game.currentGameState);
		}
	}

	[Fact]
	public void QuestionContinueRightAnswerContinuesTheRunWithThreeRunners()
	{
		using (TestGame t = new TestGame())
		{
			UnityEngine.Random.seed = 7;
			t.Run("click TapToStart");
			LoseAllRunners(t);
			t.Run("click CloseDieNotification");
			// Closing the final popup enters askForContinue with a 10-second countdown.
			Assert.Equal(GameController.gameState.askForContinue, t.Game.currentGameState);
			Assert.Contains("[ContinueCountDown: 10]", Show.Text());
			t.Run("click Answer " + RightContinueAnswer());
			Assert.Equal(GameController.gameState.playing, t.Game.currentGameState);
			Assert.Equal(3, t.Game.lifeLeft);
			Assert.True(DieNotification.isContinued);
		}
	}

	[Fact]
	public void QuestionContinueCountdownEndOrAWrongAnswerEndsTheRun()
	{
		using (TestGame t = new TestGame())
		{
			UnityEngine.Random.seed = 7;
			List<int> counts = new List<int>();
			// Records every countdown value shown.
			MultipleChoiceController.OnCountDownUpdated += counts.Add;
			t.Run("click TapToStart");
			LoseAllRunners(t);
			// At 9.9 s the game is still asking. 0.2 s later it is game over, after eleven values
			// from 10 down to 0.
			t.Run("click CloseDieNotification", "wait 9.9");
			Assert.Equal(GameController.gameState.askForContinue, t.Game.currentGameState);
			t.Run("wait 0.2");
			Assert.Equal(GameController.gameState.gameOver, t.Game.currentGameState);
			Assert.Equal(new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0 }, counts);

			counts.Clear();
			t.Run("click BackMenuFromGameOver", "click TapToStart");
			LoseAllRunners(t);
			t.Run("click CloseDieNotification");
			// The first choice that differs from the right answer.
			string wrong = MultipleChoiceController.GetInstance().questionContinue.currentQA.choices.Find(c => c != RightContinueAnswer());
			t.Run("click Answer " + wrong, "wait 2");
			Assert.Equal(GameController.gameState.gameOver, t.Game.currentGameState);
			// A wrong answer ends the run right away, so the countdown never goes below 10.
			Assert.Equal(new[] { 10 }, counts);
		}
	}

	[Fact]
	public void ReachingAMissionGoalUnlocksItAndTheNextRunsMultiplierIsOneHigher()
	{
		using (TestGame t = new TestGame())
		{
			UnityEngine.Random.seed = 7;
			t.Run("click TapToStart", "wait 1.1");
			// With no missions achieved the score multiplier is 1; after one unlock the next run's
			// multiplier is 2.
			Assert.Equal(1, t.Game.AchievedMissionsCount);
			PlayUntil(t, () => Menu.ContainsView(UIViewType.MissionClear));
			Assert.Equal(1, PlayerData.getAchievedMissionCount());
			Assert.Contains("[MissionClearText: ", Show.Text());
			// Ends the run so the game-over screen and its back button are reached.
			t.Game.toMissionReport();
			t.Run("click BackMenuFromGameOver", "click TapToStart", "wait 1.1");
			Assert.Equal(2, t.Game.AchievedMissionsCount);
		}
	}

	[Fact]
	public void AMissionUnlocksOnceWithItsRewardAndTheButtonMovesToTheNext()
	{
		MissionAchievement coins = new MissionAchievement { missionKey = MissionsController.MissionList.Coins30, missionReward = new MissionReward { currency = CurrencyType.Gem, amount = 2 } };
		MissionAchievement score = new MissionAchievement { missionKey = MissionsController.MissionList.Score10000, missionReward = new MissionReward() };
		// The scene info is set to these two missions before the game starts.
		using (TestGame t = new TestGame(info => info.missionAchievementList = new List<MissionAchievement> { coins, score }))
		{
			UnityEngine.Random.seed = 7;
			int unlocks = 0;
			MissionsController.OnMissionUnlocked += m => unlocks++;
			t.Run("click TapToStart", "wait 1.1");
			Assert.Contains("[MissionText: Collect 30 coins in one run]", Show.Text());
			PlayUntil(t, () => Menu.ContainsView(UIViewType.MissionClear));
			// The clear message names the reward, and the mission text moves on to the next
			// mission.
			Assert.Contains("[MissionClearText: Collect 30 coins in one run / +2 Gems]", Show.Text());
			Assert.Contains("[MissionText: Score 10000 points in one run]", Show.Text());
			t.Run("wait 3");
			// The unlock fires once and pays the 2 gems, and the clear view closes within 3 s.
			Assert.Equal(1, unlocks);
			Assert.Equal(2, PlayerData.gems);
			Assert.False(Menu.ContainsView(UIViewType.MissionClear));
		}
	}

	[Fact]
	public void ReviewWaitsForFourGamesLaterWaitsEightHoursRateThanksAndNeverStopsIt()
	{
		using (TestGame t = new TestGame())
		{
			// With 2 games already played, the first game here is the third and gets no prompt;
			// the next one is the fourth and does.
			PlayerData.totalGames = 2;
			Func<string> game = () => t.Run("click BackMenuFromGameOver", "click TapToStart", "wait 3") + GameOver(t);
			Assert.DoesNotContain("Review question:", t.Run("click TapToStart", "wait 3") + GameOver(t));
			Assert.Contains("Review question:", game());
			t.Run("review later");
			// "Later" sets the next review time about 8 hours ahead.
			Assert.InRange((DateTime.Parse(PlayerData.nextReviewTime) - DateTime.Now).TotalHours, 7.9, 8);
			Assert.DoesNotContain("Review question:", game());
			// Moving the time into the past makes the prompt due again.
			PlayerData.nextReviewTime = DateTime.Now.AddMinutes(-1).ToString();
			Assert.Contains("Review question:", game());
			Assert.Contains("PopUp: Thank you for your support!", t.Run("review rate"));
			Assert.True(PlayerData.isReviewed);
			t.Run("click PopUp OK");
			// Clearing the flag brings the prompt back, so "never" can be checked.
			PlayerData.isReviewed = false;
			Assert.Contains("Review question:", game());
			t.Run("review never");
			Assert.True(PlayerData.isReviewed);
			Assert.DoesNotContain("Review question:", game());
		}
	}

	static string GameOver(TestGame t)
	{
		// Marks the current log length, so that only text added by toMissionReport is returned.
		int mark = t.Log.Length;
		t.Game.toMissionReport();
		return t.Log.Substring(mark);
	}
}
