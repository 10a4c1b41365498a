/*
 * Checks the title screen and menu flow. This covers title buttons and their states and panels,
 * the back key, returns from the IAP screen, the view stack, and clicks blocked by popups and ads.
 * It also covers the character shop, the prize draw, energy, the camera mode, localization, links
 * and settings, notifications, repeating title animations, Play Games sign-in and the shop hint.
 * Shown treats a panel as shown when GameObject.Find can locate it, since Find returns only active
 * objects. Tests act through TestGame commands and read the state from GameController and the
 * views from MenuController.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using S = GameController.gameState;

public class MenusTests
{
	static MenuController Menu { get { return MenuController.GetInstance(); } }

	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	[Fact]
	public void EachTitleButtonOpensItsStateAndPanelAndBackReturns()
	{
		using (TestGame t = new TestGame())
		{
			// The shop's first-visit hint, which holds the back key, was seen.
			PlayerPrefs.SetInt("CharacterShopTutorialDone", 1);
			// Parallel arrays: Ranking and FBRanking both lead to the facebookList state and the
			// FBRanking panel.
			string[] buttons = { "Options", "Mission", "Store", "CharacterStore", "LeaderBoard", "Ranking", "FBRanking", "DailyBonus" };
			S[] states = { S.options, S.missions, S.store, S.characterStore, S.leaderboard, S.facebookList, S.facebookList, S.dailyBonus };
			string[] panels = { "Options", "Mission", "Store", "CharacterStore", "LeaderBoard", "FBRanking", "FBRanking", "DailyBonus" };
			for (int i = 0; i < buttons.Length; i++)
			{
				t.Run("click " + buttons[i]);
				Assert.Equal(states[i], t.Game.currentGameState);
				Assert.True(Shown("Panel " + panels[i]) && !Shown("Panel Title"), buttons[i]);
				// Odd entries leave with the back key and even ones with MainMenu, so both ways
				// back are covered.
				t.Run(i % 2 == 1 ? "key Escape" : "click MainMenu");
				Assert.Equal(S.startMenu, t.Game.currentGameState);
				Assert.True(Shown("Panel Title") && !Shown("Panel " + panels[i]), buttons[i]);
			}
			// On the Google platform, Mission still opens missions, and back from Stats returns to
			// Options rather than the title.
			AppConfigController.GetCurrentAppConfig().platform = Platform.Google;
			t.Run("click Mission");
			Assert.Equal(S.missions, t.Game.currentGameState);
			t.Run("click MainMenu");
			t.Run("click Options", "click Stats");
			Assert.True(Shown("Panel Stats"));
			t.Run("key Escape");
			Assert.Equal(S.options, t.Game.currentGameState);
		}
	}

	[Fact]
	public void BackKeyPausesResumesAndWaitsForOpenViewsAndTheQuestion()
	{
		using (TestGame t = new TestGame())
		{
			t.Run("click Referral");
			// Back while the Referral view is open logs no Toast.
			Assert.DoesNotContain("Toast", t.Run("key Escape"));
			Random.seed = 1;
			t.Run("click RemoveView", "click TapToStart", "wait 1.5", "key Escape");
			Assert.Equal(S.pauseMenu, t.Game.currentGameState);
			// Back from the pause menu resumes through the countdown.
			t.Run("key Escape");
			Assert.Equal(S.resumeCountDown, t.Game.currentGameState);
			// In askForContinue the back key changes nothing.
			t.Game.changeGameState(S.askForContinue);
			t.Run("key Escape");
			Assert.Equal(S.askForContinue, t.Game.currentGameState);
		}
	}

	[Fact]
	public void IapReturnsToTheScreenItWasOpenedFrom()
	{
		using (TestGame t = new TestGame())
		{
			Random.seed = 1;
			// Each IAP exit returns to the state it was opened from: store, title, character store
			// or game over.
			t.Run("click Store", "click IAP");
			Assert.Equal(S.IAP, t.Game.currentGameState);
			t.Run("click IAPPop");
			Assert.Equal(S.store, t.Game.currentGameState);
			t.Run("click MainMenu", "click IAP", "click ToPreviousState");
			Assert.Equal(S.startMenu, t.Game.currentGameState);
			t.Run("click CharacterStore", "click IAP", "click ToPreviousState");
			Assert.Equal(S.characterStore, t.Game.currentGameState);
			t.Run("click Char Back", "click TapToStart", "wait 3");
			t.Game.toMissionReport();
			t.Run("click IAP", "click IAPPop");
			Assert.Equal(S.gameOver, t.Game.currentGameState);
		}
	}

	[Fact]
	public void ViewStackMovesAReopenedViewToTheTopAndPopsFromIt()
	{
		using (TestGame t = new TestGame())
		{
			List<UIViewType> opened = new List<UIViewType>();
			UIViewComponent.OnTransitionFinished_on += v => opened.Add(v);
			Menu.AddView(UIViewType.AddEnergy);
			Menu.AddView(UIViewType.NotEnoughCoins);
			t.Run("wait 0.4");
			// The title's own transition is filtered out; the other two views opened in the order
			// added.
			Assert.Equal(new[] { UIViewType.AddEnergy, UIViewType.NotEnoughCoins }, opened.FindAll(v => v != UIViewType.Title));
			// Adding an open view again moves it to the top. PopView then closes it, and the view
			// under it is on top again.
			Menu.AddView(UIViewType.AddEnergy);
			Assert.Equal(UIViewType.AddEnergy, Menu.GetTopView());
			Menu.PopView();
			Assert.Equal(UIViewType.NotEnoughCoins, Menu.GetTopView());
			Assert.False(Menu.ContainsView(UIViewType.AddEnergy));
			Assert.True(Shown("View NotEnoughCoins") && !Shown("View AddEnergy"));
			// RemoveView closes a view by type; after the last PopView the stack is empty and the
			// top reads None.
			Menu.RemoveView(UIViewType.NotEnoughCoins);
			Menu.PopView();
			Assert.Equal(UIViewType.None, Menu.GetTopView());
		}
	}

	[Fact]
	public void PopUpOrAdBlocksGuiEventsUntilClosed()
	{
		using (TestGame t = new TestGame())
		{
			// While a popup is up, the Options click is ignored until OK closes it.
			MenuController.ShowPopUP("Hello");
			Assert.Contains("[PopUpText: Hello]", Show.Text());
			t.Run("click Options");
			Assert.Equal(S.startMenu, t.Game.currentGameState);
			t.Run("click PopUp OK");
			Assert.False(Menu._isPopUp);
			// Clicks are also ignored while an ad is showing.
			EvsarixController.GetInstance().isShowingAD = true;
			t.Run("click Options");
			Assert.Equal(S.startMenu, t.Game.currentGameState);
			EvsarixController.GetInstance().isShowingAD = false;
			t.Run("click Options");
			Assert.Equal(S.options, t.Game.currentGameState);
		}
	}

	[Fact]
	public void CharacterShopPagesRemembersTheShirtAndBackRestoresTheRunners()
	{
		using (TestGame t = new TestGame())
		{
			// Saves a red shirt for Puppy_6, so that preview must use the red material.
			PlayerPrefs.SetString("characterShirt_Puppy_6", "Red");
			t.Run("click CharacterStore", "click Char Next");
			Assert.Contains("[Char Name: Puppy_6] [Char Price: 5000]", Show.Text());
			Assert.Equal("Shirt_footballKit_RedP", UpgradeBtnController.currentShirtMat.name);
			t.Run("click Char Previous", "click Char Previous");
			Assert.Contains("[Char Name: Puppy_7]", Show.Text());
			// Puppy_7 has no saved shirt and shows the default one.
			Assert.Equal("Shirt_footballKit_DefaultP", UpgradeBtnController.currentShirtMat.name);
			t.Run("click Char Back");
			Assert.Equal(S.startMenu, t.Game.currentGameState);
			// Back removes the preview character and reactivates every runner.
			Assert.False(Shown("Puppy_7"));
			Assert.True(t.Game.playerControllers.TrueForAll(pc => pc.gameObject.activeSelf));
		}
	}

	[Fact]
	public void PokePlaysAnIdleAndCharStoreToStartRuns()
	{
		using (TestGame t = new TestGame())
		{
			Random.seed = 1;
			// Poking on the title logs an alternate idle from the cage controller.
			Assert.Contains("CageController idle alternate title_idle_alt_", t.Run("click Poke"));
			List<string> played = new List<string>();
			PlayerController.OnStartAnimation += c => played.Add(c);
			t.Run("click CharacterStore", "click Poke");
			// In the shop, a poke plays exactly one idle clip, and not idle_0.
			Assert.True(played.Count == 1 && played[0].StartsWith("idle_") && played[0] != "idle_0");
			t.Run("click CharStoreToStart", "wait 1.5");
			Assert.Equal(S.playing, t.Game.currentGameState);
		}
		// A character with the default idle alone plays it.
		using (TestGame t = new TestGame())
		{
			foreach (GameObject c in t.Game.characters)
			{
				PlayerController pc = c.GetComponent<PlayerController>();
				// Keeps only the first idle clip for each character.
				pc.clipsIdle = pc.clipsIdle.GetRange(0, 1);
			}
			List<string> played = new List<string>();
			PlayerController.OnStartAnimation += c => played.Add(c);
			t.Run("click CharacterStore", "click Poke", "wait 3");
			Assert.Equal("idle_0", played[0]);
		}
	}

	[Fact]
	public void WinPrizePaysFiveHundredGrantsThePrizeThenTheTitleReturns()
	{
		// A single reward mapping makes the prize always Gem_1.
		using (TestGame t = new TestGame(info => info.dailyRewardMappings = new[] { new DailyRewardMapping("Gem_1") }))
		{
			Random.seed = 1;
			t.Run("click TapToStart", "wait 3");
			t.Game.toMissionReport();
			// The draw costs 500, so 600 leaves 100.
			PlayerData.currency = 600;
			t.Run("click WinPrize");
			Assert.True(t.Game.currentGameState == S.dailyBonus && Shown("Win Prize Page") && !Shown("Daily Bonus Page"));
			t.Run("click ConfirmWinPrize");
			Assert.Equal(100, PlayerData.currency);
			Assert.Equal(1, PlayerData.gems);
			Assert.Contains("[PrizeLabel: 1 Gem]", Show.Text());
			// After 2.1 s the game returns to the title, and the daily bonus page shows again.
			t.Run("wait 2.1");
			Assert.Equal(S.startMenu, t.Game.currentGameState);
			t.Run("click DailyBonus");
			Assert.True(Shown("Daily Bonus Page") && !Shown("Win Prize Page"));
		}
	}

	[Fact]
	public void PrizesOfEachKindAreGrantedAndShown()
	{
		using (TestGame t = new TestGame())
		{
			// Each run draws one fixed prize. The 500-coin prize comes last: 500 is paid from 500,
			// then 500 is added, leaving 500.
			string[] items = { "Ahead2500", "Resurrect_3", "Coin_500" };
			string[] shown = { "1 Head Start 2500", "3 Second Chance", "500 Coins" };
			for (int i = 0; i < items.Length; i++)
			{
				GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().dailyRewardMappings = new[] { new DailyRewardMapping(items[i]) };
				t.Game.toMissionReport();
				PlayerData.currency = 500;
				t.Run("click WinPrize", "click ConfirmWinPrize");
				Assert.Contains("[PrizeLabel: " + shown[i] + "]", Show.Text());
				t.Run("wait 2.1");
			}
			Assert.Equal(500, PlayerData.currency);
			Assert.Equal(1, PlayerData.utilsAhead2500);
			Assert.Equal(3, PlayerData.utilsResurrect);
		}
	}

	[Fact]
	public void WinPrizeWithoutCoinsOpensNotEnoughWhichSwapsToTheStoreView()
	{
		using (TestGame t = new TestGame())
		{
			t.Game.toMissionReport();
			// One coin short of the 500 price.
			PlayerData.currency = 499;
			t.Run("click WinPrize", "click ConfirmWinPrize");
			Assert.Equal(UIViewType.NotEnoughCoins, Menu.GetTopView());
			Assert.Equal(499, PlayerData.currency);
			// IAPPopup replaces NotEnoughCoins with the IAP view, and closing IAP leaves the prize
			// screen in place.
			t.Run("click IAPPopup");
			Assert.Equal(UIViewType.IAP, Menu.GetTopView());
			Assert.False(Menu.ContainsView(UIViewType.NotEnoughCoins));
			t.Run("click IAPPop");
			Assert.Equal(UIViewType.None, Menu.GetTopView());
			Assert.Equal(S.dailyBonus, t.Game.currentGameState);
		}
	}

	[Fact]
	public void EnergyRunCostsOneAndAtZeroCoinsRefillFive()
	{
		using (TestGame t = new TestGame())
		{
			Random.seed = 1;
			// Energy is only checked when this flag is set; the run uses the single unit.
			t.Game.checkEnergy = true;
			PlayerData.energy = 1;
			t.Run("ads off", "click TapToStart", "wait 2");
			Assert.Equal(0, PlayerData.energy);
			// With 0 energy, TapToStart stays on the title and opens AddEnergy.
			t.Run("click Pause", "click MainMenu", "click TapToStart");
			Assert.Equal(S.startMenu, t.Game.currentGameState);
			Assert.Equal(UIViewType.AddEnergy, Menu.GetTopView());
			t.Run("click ReplenishEnergyCoin");
			Assert.Equal(UIViewType.NotEnoughCoins, Menu.GetTopView());
			PlayerData.currency = 500;
			// The refill costs 500 coins, gives 5 energy and closes the view.
			t.Run("click RemoveView", "click ReplenishEnergyCoin");
			Assert.Equal(5, PlayerData.energy);
			Assert.Equal(0, PlayerData.currency);
			Assert.Equal(UIViewType.None, Menu.GetTopView());
		}
	}

	[Fact]
	public void LeftCameraSwitchesModesAndARunStartsCentred()
	{
		using (TestGame t = new TestGame())
		{
			t.Run("click Options", "click LeftCamera");
			Assert.Equal(CameraController.GameCameraMode.Left, CameraController.gameCameraMode);
			t.Run("click LeftCamera");
			Assert.Equal(CameraController.GameCameraMode.Center, CameraController.gameCameraMode);
			// Starting a run puts the camera back to Center, even when left mode was chosen.
			t.Run("click LeftCamera", "click MainMenu", "click TapToStart");
			Assert.Equal(CameraController.GameCameraMode.Center, CameraController.gameCameraMode);
		}
	}

	[Fact]
	public void LabelsShowTheLanguageTextAndFontAndTheVersion()
	{
		using (TestGame t = new TestGame())
		{
			UILabel label = GameObject.Find("title_tap_to_start").GetComponent<UILabel>();
			Assert.Equal("Tap to start", label.text);
			Assert.Same(LocalizedFontSettings.Fonts["English"], label.font);
			Localization loc = Localization.instance;
			// Adds a second language from a one-line text asset; switching to it updates the
			// existing label.
			loc.languages = new[] { loc.languages[0], new TextAsset("Other", "title_tap_to_start = Other start") };
			loc.currentLanguage = "Other";
			Assert.Equal("Other start", label.text);
			Assert.Contains("[VersionLabel: v1.0]", Show.Text());
		}
	}

	[Fact]
	public void LinksOpenTheTournamentToggleIsSavedAndVolumeReachesCoins()
	{
		using (TestGame t = new TestGame())
		{
			t.Run("click LikeFacebook", "click Options", "click Privacy");
			// Opened links are recorded in order.
			Assert.Equal(new[] { "https://example.com/facebook", "https://example.com/privacy" }, Application.openedUrls);
			t.Run("click Tournament");
			Assert.True(PlayerData.isNextpeerOn);
			t.Run("click Tournament");
			Assert.False(PlayerData.isNextpeerOn);
			// The sound volume setting is applied to the coin audio and the listener.
			PlayerData.settingsSoundVolume = 0.25f;
			Assert.Equal(0.25f, GameObject.Find("CoinsController").GetComponent<AudioSource>().volume);
			Assert.Equal(0.25f, AudioListener.volume);
		}
	}

	[Fact]
	public void StartCancelsOldNotificationsThenSchedulesTheListed()
	{
		using (TestGame t = new TestGame())
		{
			int cancel = t.Log.IndexOf("Notifications: cancel all");
			// All old notifications are cancelled before the energy reminder is scheduled one day
			// (86400 s) ahead, and only that one remains.
			Assert.True(cancel >= 0 && cancel < t.Log.IndexOf("Notification scheduled: notification_title notification_energy in 86400s"));
			Assert.Single(Menu.notifications.scheduled);
		}
	}

	[Fact]
	public void RepeatedAnimationsPlayInOrderAtRandomOrNeverTheSameTwice()
	{
		using (TestGame t = new TestGame())
		{
			Random.seed = 3;
			Animation anim = GameObject.Find("Title Logo").GetComponent<Animation>();
			PlayRepeatedAnimations repeat = anim.GetComponent<PlayRepeatedAnimations>();
			foreach (PlayRepeatedAnimationsMode mode in new[] { PlayRepeatedAnimationsMode.IN_ORDER, PlayRepeatedAnimationsMode.RANDOM, PlayRepeatedAnimationsMode.RANDOM_ALWAYS_DIFFERENT_FROM_LAST })
			{
				repeat.mode = mode;
				List<string> plays = new List<string>();
				string last = anim.clip.name;
				float lastTime = 0;
				// Polls every frame and counts a play when the clip changes, or when the same
				// clip's time goes back because it restarted; stops after 12 plays or 20 s.
				t.RunUntil(() =>
				{
					AnimationState s = anim[anim.clip.name];
					if (anim.isPlaying && (anim.clip.name != last || s.time < lastTime))
					{
						plays.Add(anim.clip.name);
					}
					last = anim.clip.name;
					lastTime = anim.isPlaying ? s.time : lastTime;
					return plays.Count == 12;
				}, 20);
				bool repeats = false, inOrder = true;
				for (int i = 1; i < plays.Count; i++)
				{
					repeats |= plays[i] == plays[i - 1];
					// Character 5 of each clip name is a, b or c. In order means each letter
					// follows the previous one in a cycle, so 'a' comes after 'c'.
					inOrder &= plays[i][5] == "abc"[("abc".IndexOf(plays[i - 1][5]) + 1) % 3];
				}
				// Only IN_ORDER keeps the cycle, and only plain RANDOM repeats a clip back to
				// back.
				Assert.Equal(mode == PlayRepeatedAnimationsMode.IN_ORDER, inOrder);
				Assert.Equal(mode == PlayRepeatedAnimationsMode.RANDOM, repeats);
			}
		}
	}

	[Fact]
	public void PlayGamesSignsInOnceAndShowsTheScoreLeaderboard()
	{
		using (TestGame t = new TestGame(info => info.canGooglePlayServices = true))
		{
			// Ranking signs in and shows the score leaderboard while staying on the title; a later
			// leaderboard click does not sign in again.
			string log = t.Run("click Ranking");
			Assert.Contains("Play Games: signed in", log);
			Assert.Contains("Play Games: leaderboard leaderboard_score", log);
			Assert.Equal(S.startMenu, t.Game.currentGameState);
			Assert.DoesNotContain("signed in", t.Run("click GPGSLeaderboard"));
		}
	}

	[Fact]
	public void TheShopsHintHoldsTheBackKeyOnTheFirstVisitUntilTheFirstSwitch()
	{
		using (TestGame t = new TestGame())
		{
			// On the first shop visit the hint holds the back key until the first arrow switch,
			// and it is not shown again on later visits.
			Assert.Contains("[CharacterShopHint: Tap the arrows", t.Run("click CharacterStore", "show"));
			t.Run("key Escape");
			Assert.Equal(S.characterStore, t.Game.currentGameState);
			Assert.DoesNotContain("CharacterShopHint", t.Run("click Char Next", "show"));
			t.Run("key Escape");
			Assert.Equal(S.startMenu, t.Game.currentGameState);
			Assert.DoesNotContain("CharacterShopHint", t.Run("click CharacterStore", "show"));
		}
	}
}
