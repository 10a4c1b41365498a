/*
 * Runs xUnit checks on the built game. A TestGame session should start at the title menu with
 * Puppy_1 unlocked, and Escape should ask once before the quit flag is set. GameController's MD5
 * helpers give lowercase hex that verifies in any case, and ScreenHelper.screenRect scales
 * fractions by the screen size.
 */
using System;
using UnityEngine;
using Xunit;

public class BuildTests
{
	[Fact]
	public void StartsToTheTitleWithTheOwnedCharacterUnlocked()
	{
		using (TestGame t = new TestGame())
		{
			Assert.Contains("set char unlocked: Puppy_1", t.Log);
			Assert.True(PlayerData.getCharacterUnlocked("Puppy_1"));
			Assert.Contains("State: startMenu", t.Run("show"));
		}
	}

	[Fact]
	public void BackKeyOnTheTitleAsksOnceThenQuits()
	{
		using (TestGame t = new TestGame())
		{
			Assert.Contains("Toast: Press back again to quit", t.Run("key Escape"));
			Assert.False(Application.isQuitRequested);
			t.Run("key Escape");
			Assert.True(Application.isQuitRequested);
		}
	}

	[Fact]
	public void Md5IsLowercaseHexAndMatchesInAnyCase()
	{
		string hash = GameController.GetMd5Hash("abc");
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", hash);
		Assert.True(GameController.VerifyMd5Hash("abc", hash.ToUpperInvariant()));
		Assert.False(GameController.VerifyMd5Hash("abd", hash));
	}

	[Fact]
	public void ScreenRectTurnsFractionsIntoPixels()
	{
		Screen.width = 1280;
		Screen.height = 720;
		// Each fraction is scaled by the screen size set just above: 0.25×1280=320, 0.5×720=360,
		// 0.5×1280=640 and 0.1×720=72.
		Rect r = ScreenHelper.screenRect(0.25f, 0.5f, 0.5f, 0.1f);
		Assert.Equal(new Rect(320, 360, 640, 72), r);
	}
}
