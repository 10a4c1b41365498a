// Runs the example's scene in-process as a user would: a fresh engine and saves, statics reset as a
// Unity domain reload would, commands through Program.Run, and a log that fails the test on an exception.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestGame : IDisposable
{
	static readonly StringWriter _out = new StringWriter();
	static bool _webStarted;
	int _mark;

	public TestGame(Action<GameCharSceneInfo> configure = null)
	{
		Engine.Reset();
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		ReloadStatics(typeof(GameController).Assembly, typeof(Localization).Assembly);
		if (!_webStarted)
		{
			WebStandIn.Start();
			_webStarted = true;
		}
		WWW.Proxy = WebStandIn.ProxyUrl;
		Console.SetOut(_out);
		_out.GetStringBuilder().Clear();
		UnityEngine.Random.seed = 1;
		Scene.Build();
		if (configure != null)
		{
			configure(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo());
		}
		Engine.Step(Program.StepTime);
	}

	public GameController Game { get { return GameController.GetInstance(); } }

	public string Log { get { return _out.ToString(); } }

	/// <summary>
	/// Runs the commands and returns what they printed.
	/// </summary>
	public string Run(params string[] commands)
	{
		_mark = _out.GetStringBuilder().Length;
		foreach (string c in commands)
		{
			Program.Run(c);
		}
		return _out.ToString().Substring(_mark);
	}

	/// <summary>
	/// Runs the loop until the condition holds, at most the given game seconds.
	/// </summary>
	public bool RunUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += Program.StepTime)
		{
			if (condition())
			{
				return true;
			}
			Engine.Step(Program.StepTime);
		}
		return condition();
	}

	/// <summary>
	/// Starts a run and lets every runner die at the road's first turn, closing each lost-life popup.
	/// </summary>
	public void PlayToGameOver()
	{
		Run(Game.currentGameState == GameController.gameState.gameOver ? "click CharStoreToStart" : "click TapToStart");
		MenuController menu = MenuController.GetInstance();
		while (Game.currentGameState != GameController.gameState.gameOver)
		{
			Assert.True(RunUntil(() => menu.ContainsView(UIViewType.LostLiveNotification) || menu.ContainsView(UIViewType.askQuestion)
				|| menu.ContainsView(UIViewType.TransitionVideo) || Game.currentGameState == GameController.gameState.gameOver, 60));
			if (menu.ContainsView(UIViewType.askQuestion))
			{
				Run("click AnswerQuestionA", "wait 1.5");
			}
			else if (menu.ContainsView(UIViewType.TransitionVideo))
			{
				Run("click BackTransitionVideo");
			}
			else if (Game.currentGameState != GameController.gameState.gameOver)
			{
				Run("click CloseDieNotification");
			}
		}
	}

	public void Dispose()
	{
		string log = Log;
		Engine.Reset();
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		string bad = Array.Find(log.Split('\n'), l => l.Contains("Exception"));
		Assert.True(bad == null, bad);
	}

	/// <summary>
	/// Static fields back to their initial values, as entering play mode in Unity does.
	/// </summary>
	static void ReloadStatics(params Assembly[] assemblies)
	{
		List<Type> types = new List<Type>();
		foreach (Assembly a in assemblies)
		{
			types.AddRange(Array.FindAll(a.GetTypes(), t => !t.IsGenericTypeDefinition));
		}
		foreach (Type t in types)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly)
				{
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			}
		}
		foreach (Type t in types)
		{
			if (t.TypeInitializer != null)
			{
				DynamicMethod rerun = new DynamicMethod("cctor", null, Type.EmptyTypes, t.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				((Action)rerun.CreateDelegate(typeof(Action)))();
			}
		}
	}
}
