using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// The debug log: each message, without its NGUI colour tags ([RRGGBB] and [-]), goes to
/// Debug.Log.
/// </summary>
public static class LogController
{
	private static Regex _colourTags = new Regex(@"\[[0-9a-fA-F]{6}\]|\[-\]");

	public static void Log(string message)
	{
		string plain = _colourTags.Replace(message, string.Empty);
		Debug.Log("LOG: " + plain);
	}
}
