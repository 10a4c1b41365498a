using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoinsPowerupsTests
{
	static void W(string s) { File.AppendAllText("/tmp/coins4/explore.txt", s + "\n"); }

	[Fact]
	public void Explore()
	{
		using (TestGame t = new TestGame())
		{
			UnityEngine.Random.seed = 5;
			PlayerData.utilsAhead2500 = 1;
			t.Run("click TapToStart", "wait 1.1");
			var sw = System.Diagnostics.Stopwatch.StartNew();
			t.Game.boost2500();
			AudioSource a = CoinsController.GetInstance().GetComponent<AudioSource>();
			float maxPitch = 1;
			int sets = 0, total = 0;
			t.RunUntil(() => { maxPitch = Math.Max(maxPitch, a.pitch); return PlayerMovement.instance.distanceTravelled >= 1200; }, 200);
			W("elapsed " + sw.ElapsedMilliseconds + " dist " + PlayerMovement.instance.distanceTravelled + " coins " + t.Game.currentCoins + " maxPitch " + maxPitch + " pitch " + a.pitch + " boosting " + PlayerMovement.instance.isBoosting);
			W(Show.Text());
			foreach (RoadCell c in RoadController.GetInstance().cells) W(c.type + " " + (c.coinObject != null ? c.coinObject.name : "-"));
		}
	}
}
