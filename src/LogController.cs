using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// The debug log: each message, without its NGUI colour tags ([RRGGBB] and [-]), goes to
/// Debug.Log and to the last lines kept.
/// </summary>
public static class LogController
{
	public const int MAX_LINES = 50;

	public static List<string> lines = new List<string>();

	private static Regex _colourTags = new Regex(@"\[[0-9a-fA-F]{6}\]|\[-\]");

	public static void Log(string message)
	{
		string plain = _colourTags.Replace(message, string.Empty);
		lines.Add(plain);
		if (lines.Count > MAX_LINES)
		{
			lines.RemoveAt(0);
		}
		Debug.Log("LOG: " + plain);
	}
}
