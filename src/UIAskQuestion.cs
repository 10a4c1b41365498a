using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The in-run quiz opened by the Question power-up: a question and three answers (buttons
/// AnswerQuestionA/B/C); answerSlot is the index of the right one.
/// </summary>
public class UIAskQuestion : MonoBehaviour
{
	public static UIAskQuestion Instance;

	public UILabel uiLabel_Question;
	public UILabel[] uiLabel_Answers = new UILabel[3];

	public Color rightColor = Color.green;
	public Color wrongColor = Color.red;
	public Color normalColor = Color.white;
	/// <summary>
	/// Seconds the marked answer stays on screen before the callback.
	/// </summary>
	public float markTime = 0.5f;

	private int _answerSlot;
	private bool _isRefreshing;

	public int answerSlot { get { return _answerSlot; } }
	public bool isRefreshing { get { return _isRefreshing; } }

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Each opening of the quiz starts with a new question.
	/// </summary>
	void OnEnable()
	{
		_isRefreshing = false;
		RefreshQuestion();
	}

	public void RefreshQuestion()
	{
		MultipleChoiceController.MultipleChoiceQA qa = MultipleChoiceController.GetInstance().getNextQA();
		uiLabel_Question.text = qa.question;
		for(int i = 0; i < uiLabel_Answers.Length; i++)
		{
			uiLabel_Answers[i].text = i < qa.choices.Count ? qa.choices[i] : string.Empty;
			uiLabel_Answers[i].color = normalColor;
		}
		_answerSlot = qa.choices.IndexOf(qa.answer);
		enableText(true);
	}

	/// <summary>
	/// Marks the chosen answer (and the right one), waits markTime, then calls onCompleted.
	/// Answers are ignored meanwhile (isRefreshing).
	/// </summary>
	public IEnumerator RefreshAfterAnswer(int slot, Action onCompleted)
	{
		_isRefreshing = true;
		uiLabel_Answers[_answerSlot].color = rightColor;
		if(slot != _answerSlot)
		{
			uiLabel_Answers[slot].color = wrongColor;
		}
		yield return new WaitForSeconds(markTime);
		_isRefreshing = false;
		if(onCompleted != null)
		{
			onCompleted();
		}
	}

	public void DisableText()
	{
		enableText(false);
	}

	private void enableText(bool enable)
	{
		uiLabel_Question.enabled = enable;
		foreach(UILabel label in uiLabel_Answers)
		{
			label.enabled = enable;
		}
	}
}
