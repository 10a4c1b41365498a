// The start: builds the scene (Scene.cs) and runs the player loop on typed commands, as Unity's player would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reads commands one line at a time, from the file named by the first argument or else from
/// standard input, and turns each command into simulated player input followed by fixed engine
/// steps. Main starts the web helper, builds the scene and runs one step before the first command.
/// It then passes lines to Run until input ends or a quit is requested. Most handlers inject a key,
/// touches, an NGUI message or text, then step the engine so the game reacts before the next line.
/// </summary>
public static class Program
{
	/// <summary>
	/// Seconds per simulated frame, so 50 steps make one simulated second.
	/// </summary>
	public const float StepTime = 0.02f;

	public static int Main(string[] args)
	{
		WebStandIn.Start();
		// Set before Scene.Build, so any WWW created while the scene wakes already sees the proxy.
		WWW.Proxy = WebStandIn.ProxyUrl;
		Scene.Build();
		// One frame runs before any command, so the scene has had its first update when the first
		// line arrives.
		Engine.Step(StepTime);
		// A script file given as the first argument replaces interactive input.
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		// The quit flag is tested before reading, so no further line is consumed once a quit
		// command has run.
		while (!Application.isQuitRequested && (line = input.ReadLine()) != null)
		{
			Run(line);
		}
		WebStandIn.Stop();
		return 0;
	}

	/// <summary>
	/// Runs one command line; unknown commands are said so.
	/// </summary>
	public static void Run(string line)
	{
		// Blank lines and lines starting with # are skipped without being echoed, so scripts can
		// hold comments.
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return;
		}
		Console.WriteLine("> " + line);
		// Splits at the first space only: "wait 1.5" gives cmd "wait" and arg "1.5", and a line
		// with no space gives an empty arg.
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch (cmd)
		{
		case "wait":
			// Invariant culture, so "1.5" parses the same under any system locale.
			Engine.Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), StepTime);
			break;
		case "key":
			// Matched case-insensitively, so "space" and "Space" name the same KeyCode.
			Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
			Engine.Step(StepTime);
			break;
		case "swipe":
			Swipe(arg);
			break;
		case "press":
			Press(arg);
			break;
		case "click":
			Click(arg);
			break;
		case "type":
			Type(arg);
			break;
		case "pause":
			// Any argument other than exactly "on", including none, sends false.
			Message("OnApplicationPause", arg == "on");
			break;
		case "focus":
			Message("OnApplicationFocus", arg == "on");
			break;
		case "quit":
			// Quit is flagged before the message, so Message skips its trailing step and Main's
			// loop ends after this line.
			Application.Quit();
			Message("OnApplicationQuit", null);
			break;
		case "ads":
			Evsarix.Takeover.Takeovers.AdsOn = arg == "on";
			Console.WriteLine("Ads " + (Evsarix.Takeover.Takeovers.AdsOn ? "on" : "off"));
			break;
		case "review":
			// The step runs whether or not a question was open.
			if (!EtceteraAndroid.AnswerReview(arg))
			{
				Console.WriteLine("No review question is open");
			}
			Engine.Step(StepTime);
			break;
		case "show":
			Show.Print();
			break;
		default:
			Console.WriteLine("Unknown command: " + cmd);
			break;
		}
	}

	static void Swipe(string direction)
	{
		// The gesture starts at screen centre and travels a third of the screen height. On an
		// 800-pixel-tall screen d is about 266.7, so a left swipe passes x minus 133 and ends at x
		// minus 267.
		Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector2 move = Vector2.zero;
		float d = Screen.height / 3f;
		switch (direction)
		{
		case "left": move = new Vector2(-d, 0); break;
		case "right": move = new Vector2(d, 0); break;
		case "up": move = new Vector2(0, d); break;
		case "down": move = new Vector2(0, -d); break;
		default: Console.WriteLine("Swipe left|right|up|down"); return;
		}
		// Three touch frames, Began, Moved at the halfway point and Ended, each followed by one
		// step.
		Input.SetTouches(new Touch(0, start, TouchPhase.Began));
		Engine.Step(StepTime);
		Input.SetTouches(new Touch(0, start + move * 0.5f, TouchPhase.Moved));
		Engine.Step(StepTime);
		Input.SetTouches(new Touch(0, start + move, TouchPhase.Ended));
		Engine.Step(StepTime);
		// A second step after Ended gives the game one more frame to act on the finished gesture.
		Engine.Step(StepTime);
	}

	static void Press(string name)
	{
		// Pad buttons are found by their InputBtnType name, ignoring case, so "left" finds the
		// Left button; when none is found, the pad is reported as not shown.
		InputBtn btn = ((InputBtn[])UnityEngine.Object.FindObjectsOfType(typeof(InputBtn)).Select(o => (InputBtn)o).ToArray())
			.FirstOrDefault(b => b.inputBtnType.ToString().Equals(name, StringComparison.OrdinalIgnoreCase));
		if (btn == null)
		{
			Console.WriteLine("The pad is not shown");
			return;
		}
		// A press is OnPress(true), a step, then OnPress(false) and a step, so the button sees a
		// down frame and an up frame.
		btn.gameObject.SendMessage("OnPress", true);
		Engine.Step(StepTime);
		btn.gameObject.SendMessage("OnPress", false);
		Engine.Step(StepTime);
	}

	/// <summary>
	/// An NGUI click on the visible button of that name.
	/// </summary>
	public static bool Click(string name)
	{
		GameObject go = GameObject.Find(name);
		// An object whose collider is present but disabled is refused; an object with no collider
		// at all can still be clicked.
		if (go == null || (go.GetComponent<Collider>() != null && !go.GetComponent<Collider>().enabled))
		{
			Console.WriteLine("No visible button: " + name);
			return false;
		}
		go.SendMessage("OnClick");
		Engine.Step(StepTime);
		return true;
	}

	static void Type(string text)
	{
		// Only the first UIInput found is filled.
		UIInput field = UnityEngine.Object.FindObjectsOfType(typeof(UIInput)).Select(o => (UIInput)o).FirstOrDefault();
		if (field == null)
		{
			Console.WriteLine("No text field is shown");
			return;
		}
		// The text is set, then submitted, as if typed and confirmed.
		field.text = text;
		field.Submit();
		Engine.Step(StepTime);
	}

	static void Message(string message, object arg)
	{
		// Every root object is collected, and BroadcastMessage then reaches each of its
		// descendants too. The list is built with ToList before sending, so objects created by
		// receivers are not walked in the same pass.
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Select(o => ((Transform)o).gameObject).Where(g => g.transform.parent == null).ToList())
		{
			go.BroadcastMessage(message, arg);
		}
		// No frame runs after a quit.
		if (!Application.isQuitRequested)
		{
			Engine.Step(StepTime);
		}
	}
}
