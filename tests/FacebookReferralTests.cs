/*
 * Checks the Facebook friends leaderboard and the referral screen. Entry builds one score record
 * in the nested Hashtable shape that the Graph API scores call returns: score, user id and name,
 * and the app namespace. Tests pass lists of these to OnFacebookApiRespond to check filtering,
 * sorting, thumbnails and the ranking rows. Other tests follow a high score that stays pending
 * until a post succeeds. The rest check the referral code's check digit, redeeming a friend's
 * code, refusing bad codes and sharing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class FacebookReferralTests
{
	static Hashtable Entry(int score, string id, string ns)
	{
		Hashtable user = new Hashtable { { "id", id }, { "name", "Player " + id } };
		Hashtable app = new Hashtable { { "namespace", ns } };
		// The user name is "Player " followed by the id, which the ranking rows later show.
		return new Hashtable { { "score", score }, { "user", user }, { "application", app } };
	}

	[Fact]
	public void FriendsScoresLogInFirstThenComeSortedWithTheirPictures()
	{
		using (TestGame t = new TestGame())
		{
			List<string> thumbs = new List<string>();
			FBLeaderboardController.OnThumbnailGet += (id, tex) => thumbs.Add(id);
			List<FBLeaderboardController.ScoreInfo> got = null;
			FBLeaderboardController.OnScoresGet += list => got = list;
			string log = t.Run("click FBRanking", "click FB Scores");
			// Opening the friends scores logs in with publish rights first.
			Assert.Contains("Facebook.LoginForPublish", log);
			Assert.True(Evsarix.Facebook.Facebook.IsLoggedIn());

			// A Graph answer with another game's entry: dropped, the rest sorted highest first.
			FBLeaderboardController.GetInstance().getScores();
			// The entry from another namespace must be dropped.
			ArrayList data = new ArrayList { Entry(120, "11", "example_runner"), Entry(900, "22", "example_runner"), Entry(500, "33", "other_game") };
			FBLeaderboardController.GetInstance().OnFacebookApiRespond(new Hashtable { { "data", data } }, null, null);
			// The remaining scores come highest first.
			Assert.Equal(new[] { "900", "120" }, got.ConvertAll(s => s.score));
			t.Run("wait 0.1");
			// Thumbnails are fetched in ranking order.
			Assert.Equal(new[] { "22", "11" }, thumbs);
		}
	}

	[Fact]
	public void TheFriendsPageListsOneRowAFriendInRankingOrderWithItsPicture()
	{
		using (TestGame t = new TestGame())
		{
			t.Run("click FBRanking", "click FB Scores");
			ArrayList data = new ArrayList { Entry(900, "22", "example_runner"), Entry(120, "11", "example_runner") };
			FBLeaderboardController.GetInstance().getScores();
			FBLeaderboardController.GetInstance().OnFacebookApiRespond(new Hashtable { { "data", data } }, null, null);
			// Each row reads "rank. name score", one row per friend.
			Assert.Contains("[FBRank1: 1. Player 22 900] [FBRank2: 2. Player 11 120]", t.Run("wait 0.1", "show"));
			Assert.NotNull(GameObject.Find("FBRank1").GetComponentInChildren<UITexture>().mainTexture);
		}
	}

	[Fact]
	public void HighScoreIsPendingUntilLoginThenPostedAndCleared()
	{
		using (TestGame t = new TestGame(info => info.canContinue = false))
		{
			// With continues off, the run ends at the first loss.
			t.PlayToGameOver();
			Assert.True(PlayerData.highestScore > 0);
			// While not logged in, the new high score is kept as pending.
			Assert.Equal(PlayerData.highestScore, PlayerData.pendToPostHighestScore);
			string log = t.Run("click BackMenuFromGameOver", "click FBRanking", "click FB Scores", "wait 0.2");
			// Logging in posts the pending score, requests the scores with both permissions, and
			// then clears the pending value.
			Assert.Contains("Facebook.ExecuteApi POST me/scores", log);
			Assert.Contains("/scores {} [user_games_activity,user_friends]", t.Log);
			Assert.Equal(0, PlayerData.pendToPostHighestScore);
			// The local player's own score is listed.
			Assert.Contains("[FBRank1: 1. Local Player " + PlayerData.highestScore + "]", Show.Text());
		}
	}

	[Fact]
	public void LoggedInAHighScoreIsPostedAtOnce()
	{
		using (TestGame t = new TestGame(info => info.canContinue = false))
		{
			t.Run("click FBRanking", "click FB Scores", "wait 0.1", "click MainMenu");
			// With the SDK switched off nothing is sent, and nothing waits for an answer.
			FBLeaderboardController fb = FBLeaderboardController.GetInstance();
			// With the controller disabled, postScore returns false. getScores must not leave a
			// request waiting, which the later getScores call relies on.
			EvsarixController.GetInstance().enabled = false;
			Assert.False(fb.postScore(5));
			fb.getScores();
			EvsarixController.GetInstance().enabled = true;
			t.PlayToGameOver();
			// Already logged in, the new high score is posted at game over and nothing is left
			// pending.
			Assert.Contains("Facebook.ExecuteApi POST me/scores {\"score\":\"" + PlayerData.highestScore + "\"}", t.Log);
			Assert.Equal(0, PlayerData.pendToPostHighestScore);

			// Scores asked for while a post is in flight come after it, with it.
			List<FBLeaderboardController.ScoreInfo> got = null;
			FBLeaderboardController.OnScoresGet += list => got = list;
			fb.postScore(PlayerData.highestScore + 1);
			fb.getScores();
			t.Run("wait 0.1");
			// The request made during the post is answered after it, with the posted score on top.
			Assert.Equal((PlayerData.highestScore + 1).ToString(), got[0].score);
		}
	}

	[Fact]
	public void PendingScoreStaysWhenItsPostFails()
	{
		using (TestGame t = new TestGame(info => info.canContinue = false))
		{
			PlayerData.pendToPostHighestScore = 1234;
			t.Run("click FBRanking", "click FB Scores");
			Assert.True(t.RunUntil(() => t.Log.Contains("Facebook.ExecuteApi POST me/scores {\"score\":\"1234\"}"), 1));
			// The stand-in accepts every post, so the SDK's failure answer is given here, ahead of the stand-in's.
			FBLeaderboardController.GetInstance().OnFacebookApiFail(new Evsarix.Facebook.FacebookApiException("(#200) publish_actions not granted"), null);
			t.Run("wait 0.2");
			// The failed post leaves the pending score in place.
			Assert.Equal(1234, PlayerData.pendToPostHighestScore);

			// So does a new high score whose post, sent at once, fails.
			GameController.OnNewHighscore += s => FBLeaderboardController.GetInstance().OnFacebookApiFail(new Evsarix.Facebook.FacebookApiException("(#200) publish_actions not granted"), null);
			t.Run("click MainMenu");
			t.PlayToGameOver();
			Assert.Contains("Facebook.ExecuteApi POST me/scores {\"score\":\"" + PlayerData.highestScore + "\"}", t.Log);
			Assert.Equal(PlayerData.highestScore, PlayerData.pendToPostHighestScore);
		}
	}

	[Fact]
	public void OwnCodeIsMadeOnceWithItsCheckDigit()
	{
		string code;
		using (TestGame t = new TestGame())
		{
			t.Run("click Referral");
			code = PlayerData.referralCode;
			Assert.Contains("[ReferralCode: " + code + "]", Show.Text());
			int sum = 0;
			// The check digit at position 1 is the sum of the hex digits at positions 0 and 2 to
			// 5, modulo 16, written in hex. For example, "1FE000" gives 1 + 14 + 0 + 0 + 0 = 15,
			// which is F.
			for (int i = 0; i < 6; i++)
			{
				sum += i == 1 ? 0 : int.Parse(code.Substring(i, 1), NumberStyles.HexNumber);
			}
			Assert.Equal((sum % 16).ToString("X"), code.Substring(1, 1));
		}
		// A second start with the code saved keeps it, though its new install id would make another.
		using (TestGame t = new TestGame(info => PlayerData.referralCode = code))
		{
			t.Run("click Referral");
			Assert.Contains("[ReferralCode: " + code + "]", Show.Text());
		}
	}

	[Fact]
	public void FriendsCodeCountsOnceAndGrantsItsReward()
	{
		using (TestGame t = new TestGame())
		{
			// Typing a valid friend's code counts one referred friend and grants 1 gem.
			t.Run("click Referral", "type 1FE000");
			Assert.Equal(1, PlayerData.referredFriends);
			Assert.Equal(1, PlayerData.gems);
			Assert.True(MenuController.GetInstance().ContainsView(UIViewType.Referral_success));
			Assert.True(MenuController.GetInstance().ContainsView(UIViewType.Referral_friend));
			Assert.Contains("[FriendDesc: 1 Gem]", Show.Text());

			// Each of these is refused: a code already used, a wrong check digit, the player's own
			// code, and a code one digit short.
			foreach (string bad in new[] { "1FE000", "1EE000", PlayerData.referralCode, "1FE00" })
			{
				Assert.Contains("PopUp: The referral code is invalid.", t.Run("type " + bad, "click PopUp OK"));
			}
			Assert.Equal(1, PlayerData.referredFriends);
		}
	}

	[Fact]
	public void NoConnectionRefusesACode()
	{
		using (TestGame t = new TestGame())
		{
			// With this proxy set no request gets through, so the code cannot be checked and no
			// friend is counted.
			WWW.Proxy = "http://127.0.0.1:9";
			t.Run("wait 11", "click Referral");
			Assert.Contains("Please ensure you are connected to the Internet", t.Run("type 1FE000"));
			Assert.Equal(0, PlayerData.referredFriends);
		}
	}

	[Fact]
	public void ShareMarksTheCodeShared()
	{
		using (TestGame t = new TestGame())
		{
			string log = t.Run("click Referral", "click Share", "wait 0.1");
			// Sharing posts to the wall and marks the code shared.
			Assert.Contains("Posted to wall", log);
			Assert.True(PlayerData.referralCodeShared);
		}
	}
}
