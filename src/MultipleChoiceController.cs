using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Quiz provider: reads the questions (Resources/Questions.txt, one a line
/// "question|right answer|wrong 1|wrong 2"), hands them out with the choices shuffled, checks
/// answers and runs the countdown of the question continue. It opens the question continue
/// when the game enters askForContinue.
/// </summary>
public class MultipleChoiceController : MonoBehaviour
{
	[Serializable]
	public class MultipleChoiceQA
	{
		public string ID;
		public string question;
		public List<string> choices = new List<string>();
		[HideInInspector]
		public string answer;
	}

	public static event Action<int> OnCountDownUpdated;
	public static event Action<string> OnCountDownCompleted;

	public string questionFile = "Questions";
	public int countDownSeconds = 10;
	public QuestionContinueController questionContinue;

	private static MultipleChoiceController _instance;

	private List<MultipleChoiceQA> _questions = new List<MultipleChoiceQA>();
	private List<int> _order = new List<int>();
	/// <summary>
	/// Each countdown runs under the number taken at its start; stopCountDown or a newer
	/// countdown changes the number, which ends the older one.
	/// </summary>
	private int _countDownRun;

	public static MultipleChoiceController GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
		loadQuestions();
		GameController.OnGameStateChanged += onGameStateChanged;
	}

	void OnDestroy()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
	}

	#region questions
	private void loadQuestions()
	{
		_questions.Clear();
		TextAsset file = Resources.Load(questionFile, typeof(TextAsset)) as TextAsset;
		if(file == null)
		{
			Debug.LogError("MultipleChoiceController: no question file " + questionFile);
			return;
		}
		foreach(string line in file.text.Split('\n'))
		{
			string[] parts = line.Trim().Split('|');
			if(parts.Length < 3)
			{
				continue;
			}
			MultipleChoiceQA qa = new MultipleChoiceQA();
			qa.ID = _questions.Count.ToString();
			qa.question = parts[0].Trim();
			qa.answer = parts[1].Trim();
			for(int i = 1; i < parts.Length; i++)
			{
				qa.choices.Add(parts[i].Trim());
			}
			_questions.Add(qa);
		}
	}

	/// <summary>
	/// The next question of a shuffled round through all of them, as a copy with its choices in
	/// a random order.
	/// </summary>
	public MultipleChoiceQA getNextQA()
	{
		if(_questions.Count == 0)
		{
			return null;
		}
		if(_order.Count == 0)
		{
			for(int i = 0; i < _questions.Count; i++)
			{
				_order.Insert(UnityEngine.Random.Range(0, _order.Count + 1), i);
			}
		}
		MultipleChoiceQA source = _questions[_order[0]];
		_order.RemoveAt(0);

		MultipleChoiceQA qa = new MultipleChoiceQA();
		qa.ID = source.ID;
		qa.question = source.question;
		qa.answer = source.answer;
		foreach(string choice in source.choices)
		{
			qa.choices.Insert(UnityEngine.Random.Range(0, qa.choices.Count + 1), choice);
		}
		return qa;
	}

	public bool isAnswerCorrect(string questionID, string answerID)
	{
		foreach(MultipleChoiceQA qa in _questions)
		{
			if(qa.ID == questionID)
			{
				return qa.answer == answerID;
			}
		}
		return false;
	}
	#endregion

	#region countdown
	/// <summary>
	/// Raises OnCountDownUpdated with the seconds left, once a second, then OnCountDownCompleted
	/// at zero, unless stopCountDown is called first.
	/// </summary>
	public IEnumerator startCountDown(string questionID)
	{
		int run = ++_countDownRun;
		for(int left = countDownSeconds; left > 0; left--)
		{
			if(OnCountDownUpdated != null)
			{
				OnCountDownUpdated(left);
			}
			yield return new WaitForSeconds(1f);
			if(run != _countDownRun)
			{
				yield break;
			}
		}
		_countDownRun++;
		if(OnCountDownUpdated != null)
		{
			OnCountDownUpdated(0);
		}
		if(OnCountDownCompleted != null)
		{
			OnCountDownCompleted(questionID);
		}
	}

	public void stopCountDown()
	{
		_countDownRun++;
	}
	#endregion

	#region question continue
	/// <summary>
	/// askForContinue opens the question continue; leaving it closes the page again. Going on
	/// to play from it means the continue was used.
	/// </summary>
	private void onGameStateChanged(GameController.gameState oldState, GameController.gameState newState)
	{
		if(questionContinue == null)
		{
			return;
		}
		if(newState == GameController.gameState.askForContinue)
		{
			questionContinue.gameObject.SetActive(true);
			questionContinue.updateQuestion(getNextQA());
		}
		else if(oldState == GameController.gameState.askForContinue)
		{
			stopCountDown();
			questionContinue.closeQuestionPage();
			questionContinue.gameObject.SetActive(false);
			if(newState == GameController.gameState.playing)
			{
				DieNotification.isContinued = true;
			}
		}
	}
	#endregion
}
