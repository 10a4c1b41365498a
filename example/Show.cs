// The example's `show`: what the screen shows, as text.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Show
{
	public static void Print()
	{
		Console.WriteLine(Text());
	}

	public static string Text()
	{
		StringBuilder sb = new StringBuilder();
		GameController gc = GameController.GetInstance();
		MenuController menu = MenuController.GetInstance();
		sb.AppendLine("State: " + gc.currentGameState);
		// Lists each UIViewType except None that the menu currently holds, in the enum's
		// declaration order, then appends the view reported as on top.
		sb.AppendLine("Views: " + string.Join(", ", Enum.GetValues(typeof(UIViewType)).Cast<UIViewType>().Where(v => v != UIViewType.None && menu.ContainsView(v)))
			+ " (top " + menu.GetTopView() + ")");
		sb.AppendLine("Coins " + PlayerData.currency + ", gems " + PlayerData.gems + ", energy " + PlayerData.energy + ", high score " + PlayerData.highestScore);
		PlayerMovement pm = PlayerMovement.instance;
		// The run and road lines read currentCell, so they are written only once the runner stands
		// on a cell and the game is past the start menu.
		if (pm != null && pm.currentCell != null && gc.currentGameState != GameController.gameState.startMenu)
		{
			// The stamina bar is optional here; its slider value is appended only when one is
			// found in the scene.
			StaminaBar bar = (StaminaBar)UnityEngine.Object.FindObjectOfType(typeof(StaminaBar));
			sb.AppendLine("Run: score " + gc.currentScore + ", distance " + pm.distanceTravelled + ", coins " + gc.currentCoins
				+ ", lives " + gc.lifeLeft + ", stamina " + gc._CurrentStamina.ToString("0") + (bar != null ? " (bar " + bar.slider.sliderValue.ToString("0.00") + ")" : "")
				+ ", speed " + pm.playerSpeed.ToString("0.0")
				+ ", star level " + gc.starSegmentLevel);
			sb.AppendLine("Runner: cell " + pm.currentCell.type + " heading " + pm.currentDirection + " at " + pm.cellProgress.ToString("0.00")
				+ ", next turn " + pm.pendingDirection);
			RoadController road = RoadController.GetInstance();
			// If the current cell is not in the list, IndexOf gives -1 and the next line then
			// starts from the first cell.
			int at = road.cells.IndexOf(pm.currentCell);
			// Shows up to six cells after the runner's own; for example at = 3 gives cells 4 to 9.
			// L tiles add ">" and their exit direction, and "*" marks a cell with a coin object.
			sb.AppendLine("Road ahead: " + string.Join(", ", road.cells.Skip(at + 1).Take(6).Select(c => c.type + (c.type == RoadCell.cellType.L_Tile ? ">" + c.exitDirection : "") + (c.coinObject != null ? "*" : ""))));
		}
		sb.Append("Labels:");
		foreach (UILabel l in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>())
		{
			if (!string.IsNullOrEmpty(l.text))
			{
				// Labels with empty text are skipped above, and newlines become " / " so each
				// label stays on one line of the dump.
				sb.Append(" [" + l.name + ": " + l.text.Replace("\n", " / ") + "]");
			}
		}
		return sb.ToString();
	}
}
