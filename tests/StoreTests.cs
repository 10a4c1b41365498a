/*
 * Checks coin and gem purchases, video and in-house ad rewards, app event reporting, promos and
 * the price table lookups, through TestGame commands and the log text they return. The virtual
 * store's AnswerPaid flag chooses whether a purchase comes back paid or unpaid. Continue prices
 * and pack choice are read from GameController's die notification button. Games that must end are
 * played through with seeded randomness and continuing turned off.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class StoreTests
{
	static bool Has(UIViewType view)
	{
		return MenuController.GetInstance().ContainsView(view);
	}

	[Fact]
	public void UnpaidPackStaysUnpaidAndAPaidOneCreditsItsCoins()
	{
		using (TestGame t = new TestGame())
		{
			string log = t.Run("click IAP", "click IAP Pack1", "wait 0.1");
			// By default a purchase comes back unpaid: no coins are credited and no pop-up opens.
			Assert.Contains("Purchase of coinpack1 not paid, no credit", log);
			Assert.Equal(0, PlayerData.currency);
			Assert.False(Has(UIViewType.PopUp));

			Evsarix.VirtualStore.VirtualStore.AnswerPaid = true;
			log = t.Run("click IAP Pack1", "wait 0.1");
			// A paid first pack credits 2500 coins and announces them in a pop-up.
			Assert.Equal(2500, PlayerData.currency);
			Assert.Contains("PopUp: You've received 2500 Coins!", log);
			Assert.True(Has(UIViewType.PopUp));
		}
	}

	[Fact]
	public void PaidGemPackageCreditsGems()
	{
		using (TestGame t = new TestGame())
		{
			Evsarix.VirtualStore.VirtualStore.AnswerPaid = true;
			PurchaseController.PurchaseInAppProduct("gempack2");
			t.Run("wait 0.1", "click PopUp OK");
			// The second gem package credits 60 gems once the pop-up is closed.
			Assert.Equal(60, PlayerData.gems);
		}
	}

	[Fact]
	public void FreeButtonsOpenTheOfferWallAndShowCallsReportTheirPlaces()
	{
		using (TestGame t = new TestGame())
		{
			Assert.Contains("AppEvent: offers", t.Run("click IAP FreeCoinsFromTitle", "wait 0.1"));
			Assert.Contains("AppEvent: offers", t.Run("click IAP", "click IAP Free", "wait 0.1"));

			EvsarixController ec = EvsarixController.GetInstance();
			// With video ads off, each show call below must still report its place name with empty
			// parameters, and none may open a takeover.
			t.Run("ads off");
			// Only the log written after this point is checked.
			int mark = t.Log.Length;
			ec.ShowVideoAds();
			ec.ShowVideoEarnCoin();
			ec.ShowVideoContinue();
			ec.ShowVideoReplenishEnergy();
			ec.ShowVideoTunnel();
			ec.ShowCustomerSupport();
			ec.ShowMoreApps();
			string log = t.Log.Substring(mark);
			foreach (string place in new[] { "dailyVideo", "earncoinswithvideo", "continueByVideo", "getenergybyvideo", "restbyvideo", "customersupport", "moreapps" })
			{
				Assert.Contains("AppEvent: " + place + " {}", log);
			}
			Assert.DoesNotContain("Takeover:", log);
		}
	}

	static void PlayToLastLife(TestGame t)
	{
		t.Run("click TapToStart");
		while (true)
		{
			// Each death gets up to 60 s. The last notification is left open, so its continue
			// button can be inspected.
			Assert.True(t.RunUntil(() => Has(UIViewType.LostLiveNotification), 60));
			if (t.Game.lifeLeft == 0)
			{
				return;
			}
			t.Run("click CloseDieNotification");
		}
	}

	[Fact]
	public void ContinueOffersThePackThatCoversTheShortfall()
	{
		using (TestGame t = new TestGame(info => UnityEngine.Random.seed = 3))
		{
			// The continue price is raised before play so that the button offers the second coin
			// pack.
			t.Game.continuePrice = 3000;
			PlayToLastLife(t);
			Assert.Equal(IAPBtn.IAPType.Pack2, t.Game.dieNotification.continueIAPBtn.iapType);
			Assert.Contains("Purchase requested: coinpack2", t.Run("click IAP Continue"));
		}
	}

	[Fact]
	public void PackChoiceByShortfall()
	{
		using (TestGame t = new TestGame())
		{
			GameController gc = t.Game;
			IAPBtn btn = gc.dieNotification.continueIAPBtn;
			// With 100 coins held, the shortfall is the price minus 100. Up to 2500 picks type 0,
			// up to 15000 picks 1 and above that 2; above 15000 picks 3, above 80000 picks 4, and
			// 4 is the cap even for 999999.
			PlayerData.currency = 100;
			foreach (int[] c in new[] { new[] { 2600, 0 }, new[] { 2601, 1 }, new[] { 15100, 2 }, new[] { 15101, 3 }, new[] { 80100, 4 }, new[] { 999999, 4 } })
			{
				gc.continuePrice = c[0];
				gc.setContinueIAPBtn(btn);
				Assert.Equal((IAPBtn.IAPType)c[1], btn.iapType);
			}

			gc.continueCurrencyType = CurrencyType.Gem;
			// With 5 gems, a price of 15 (shortfall 10) picks the first gem package, while 16 and
			// above pick the second.
			PlayerData.gems = 5;
			foreach (object[] c in new[] { new object[] { 15, "gempack1" }, new object[] { 16, "gempack2" }, new object[] { 500, "gempack2" } })
			{
				gc.continuePrice = (int)c[0];
				gc.setContinueIAPBtn(btn);
				Assert.Equal(IAPBtn.IAPType.Package, btn.iapType);
				Assert.Equal((string)c[1], btn.packageName);
			}
		}
	}

	[Fact]
	public void EarnCoinsVideoPaysItsReward()
	{
		using (TestGame t = new TestGame(info => { info.canContinue = false; UnityEngine.Random.seed = 3; }))
		{
			t.PlayToGameOver();
			int coins = PlayerData.currency;
			string log = t.Run("click EarnCoins", "wait 0.1");
			Assert.Contains("AppEvent: earncoinswithvideo", log);
			Assert.Contains("PopUp: You've received 500 Coins!", log);
			// Watching the earn-coins video adds exactly 500 coins.
			Assert.Equal(coins + 500, PlayerData.currency);
		}
	}

	[Fact]
	public void WithoutVideosTheInHouseAdPaysWhenFocusReturnsOnce()
	{
		using (TestGame t = new TestGame(info => { info.canContinue = false; UnityEngine.Random.seed = 3; }))
		{
			t.Run("ads off");
			t.PlayToGameOver();
			int coins = PlayerData.currency;
			// Without videos, the in-house ad opens a store link and pays nothing yet.
			Assert.Contains("Application.OpenURL market://", t.Run("click EarnCoins"));
			Assert.Equal(coins, PlayerData.currency);
			t.Run("focus off", "focus on", "click PopUp OK");
			// The reward arrives when focus returns and the pop-up is confirmed. A second focus
			// cycle does not pay it again.
			Assert.Equal(coins + 500, PlayerData.currency);
			t.Run("focus off", "focus on");
			Assert.Equal(coins + 500, PlayerData.currency);
		}
	}

	[Fact]
	public void InHouseAdsRunOutOnceEachIsOpened()
	{
		using (TestGame t = new TestGame(info => { info.canContinue = false; UnityEngine.Random.seed = 3; }))
		{
			t.Run("ads off");
			for (int i = 0; i < 3; i++)
			{
				Assert.False(HardcodeAdController.isAllAdWatched);
				// Three ads exhaust the in-house set.
				HardcodeAdController.ShowAd(-1);
			}
			Assert.True(HardcodeAdController.isAllAdWatched);
			HardcodeAdController.isPendingAdReward = false;
			HardcodeAdController.ShowAd(-1);
			// Once all ads have been watched, showing one no longer marks a reward as pending.
			Assert.False(HardcodeAdController.isPendingAdReward);
			t.PlayToGameOver();
			// With no in-house ads left, the earn-coins button at game over is disabled.
			Assert.False(t.Game.earnCoinButton.enabled);
		}
	}

	[Fact]
	public void TunnelVideoWinsBootsOrAShieldAndCanBeDeclined()
	{
		using (TestGame t = new TestGame(info => UnityEngine.Random.seed = 3))
		{
			t.Run("click TapToStart");
			Assert.True(t.RunUntil(() => t.Game.currentGameState == GameController.gameState.playing, 5));
			t.Game.ShowTransitionVideo();
			Assert.Equal(GameController.gameState.transitionVideo, t.Game.currentGameState);
			Assert.True(Has(UIViewType.TransitionVideo));
			string log = t.Run("click ConfirmTransitionVideo", "wait 0.1");
			Assert.Contains("AppEvent: restbyvideo", log);
			// Confirming the video grants exactly one item, either boots or a shield.
			Assert.Equal(1, t.Game.HealthBoots + t.Game.HealthShield);
			t.Run("wait 2");
			Assert.Equal(GameController.gameState.playing, t.Game.currentGameState);
			Assert.False(Has(UIViewType.TransitionVideo));

			t.Game.ShowTransitionVideo();
			t.Run("click BackTransitionVideo");
			Assert.Equal(GameController.gameState.playing, t.Game.currentGameState);
			Assert.False(Has(UIViewType.TransitionVideo));
			// Declining goes back to play without changing the item count.
			Assert.Equal(1, t.Game.HealthBoots + t.Game.HealthShield);

			t.Run("ads off");
			t.Game.ShowTransitionVideo();
			// With ads off, the transition video does not open at all.
			Assert.Equal(GameController.gameState.playing, t.Game.currentGameState);
		}
	}

	[Fact]
	public void ReportQueueWaitsForAViewOutOfPlayThenGoesNewestFirst()
	{
		using (TestGame t = new TestGame())
		{
			EvsarixController ec = EvsarixController.GetInstance();
			ec.Report("first");
			ec.Report("withParams", new Hashtable { { "k", "v" } });
			ec.Report("second");
			// Reports stay queued while the main menu is showing.
			Assert.DoesNotContain("Reporting app event", t.Run("wait 1"));
			string log = t.Run("click Options", "wait 1");
			int second = log.IndexOf("AppEvent: second {}"), first = log.IndexOf("AppEvent: first {}");
			// Opening Options sends the queue: "second", then "first", then the report with
			// parameters, which are written as JSON.
			Assert.True(second >= 0 && second < first && first < log.IndexOf("AppEvent: withParams {\"k\":\"v\"}"), log);

			t.Run("click MainMenu", "click TapToStart", "wait 3");
			ec.Report("inPlay");
			// During play a report is held until the game pauses, and quitting sends whatever is
			// still queued.
			Assert.DoesNotContain("AppEvent: inPlay", t.Run("wait 3"));
			Assert.Contains("AppEvent: inPlay", t.Run("pause on"));
			ec.Report("atQuit");
			Assert.Contains("AppEvent: atQuit", t.Run("quit"));
		}
	}

	[Fact]
	public void PromosGoOutEveryPromoFrequencyThScreen()
	{
		using (TestGame t = new TestGame())
		{
			// Four screen changes send no promo.
			string log = t.Run("click Store", "click MainMenu", "click Store", "click MainMenu");
			Assert.DoesNotContain("AppEvent: promo", log);
			Assert.Contains("AppEvent: promo1", t.Run("click Store", "click MainMenu"));
			Assert.DoesNotContain("AppEvent: promo", t.Run("click Store", "click MainMenu", "click Store", "click MainMenu"));
			// Promo 1 goes out on the third Store/MainMenu pair, none on the four changes after
			// it, and promo 2 on the next change.
			Assert.Contains("AppEvent: promo2", t.Run("click CharacterStore"));
		}
	}

	[Fact]
	public void StatsAndMissionsReportMenuAndIAPQueriesPackages()
	{
		using (TestGame t = new TestGame())
		{
			Assert.Contains("AppEvent: menu", t.Run("click Options", "click Stats"));
			Assert.Contains("AppEvent: menu", t.Run("click MainMenu", "click Mission"));
			Assert.Contains("[LogCallback] \n method:OnProductPackagesQuery", t.Run("click MainMenu", "click IAP", "wait 0.1"));
		}
	}

	[Fact]
	public void PayPerActionMilestonesAreReportedOnce()
	{
		using (TestGame t = new TestGame(info => { info.canContinue = false; UnityEngine.Random.seed = 3; }))
		{
			// Starting from 4 games played, one game over reports the milestones 1 and 5 but not
			// 10.
			PlayerData.totalGames = 4;
			t.PlayToGameOver();
			Assert.Contains("AppEvent: 1 {}", t.Log);
			Assert.Contains("AppEvent: 5 {}", t.Log);
			Assert.DoesNotContain("AppEvent: 10 {}", t.Log);
			int mark = t.Log.Length;
			t.Run("review never", "click BackMenuFromGameOver");
			t.PlayToGameOver();
			Assert.Equal(6, PlayerData.totalGames);
			// The sixth game reports no milestone; offer-wall events are removed from the log
			// before checking.
			Assert.DoesNotContain("AppEvent: ", t.Log.Substring(mark).Replace("AppEvent: offers", ""));
		}
	}

	[Fact]
	public void MappingFindGivesTheFirstMatchOrNull()
	{
		PowerupMapping[] powerups = {
			new PowerupMapping(PowerupsController.PowerupType.Magnet, 1, CurrencyType.Coin, 500),
			new PowerupMapping(PowerupsController.PowerupType.Magnet, 2, CurrencyType.Gem, 3),
			new PowerupMapping(PowerupsController.PowerupType.Magnet, 2, CurrencyType.Coin, 900) };
		// Find returns the first entry with the same type and level, so the gem entry wins over
		// the later coin one at level 2.
		Assert.Equal(CurrencyType.Gem, PowerupMapping.Find(powerups, PowerupsController.PowerupType.Magnet, 2).currency);
		Assert.Null(PowerupMapping.Find(powerups, PowerupsController.PowerupType.MegaCoin, 1));
		// An unknown type or level gives null instead of throwing.
		Assert.Null(PowerupMapping.Find(powerups, PowerupsController.PowerupType.Magnet, 3));

		UpgradeMapping[] upgrades = {
			new UpgradeMapping(UpgradeBtnController.UtilityType.Boost, 1, CurrencyType.Coin, 300),
			new UpgradeMapping(UpgradeBtnController.UtilityType.Boost, 1, CurrencyType.Coin, 700) };
		// Duplicate entries resolve to the first one, which costs 300.
		Assert.Equal(300, UpgradeMapping.Find(upgrades, UpgradeBtnController.UtilityType.Boost, 1).cost);
		Assert.Null(UpgradeMapping.Find(upgrades, UpgradeBtnController.UtilityType.Magnet, 1));
	}
}
