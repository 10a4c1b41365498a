/*
 * Displays a multiple choice question with one instantiated answer button per choice, and ends it
 * in one of two ways through GameController. updateQuestion fills the question label, builds the
 * buttons under the grid and starts the MultipleChoiceController countdown coroutine. Its static
 * events are subscribed from Awake until OnDestroy: each tick updates the countdown label, and
 * completion sends the game to the mission report. clickedAns checks the answer, continues the
 * game or shows the report, then stops the countdown; closeQuestionPage destroys the buttons.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Question continue controller. 
/// A view that shows a multiple choice question with a countdown.
/// A correct answer continues the game; a wrong answer or a finished countdown shows the mission report.
/// 
/// use updateQuestion(MultipleChoiceController.MultipleChoiceQA mcqa) to show a question.
/// </summary>
public class QuestionContinueController : MonoBehaviour {

	public GameController gameController;
	
	//choices
	public GameObject go_btn;

	//QA
	public UILabel uiLabel_question;
	public UILabel uiLabel_CountDown;

	//current QA
	public MultipleChoiceController.MultipleChoiceQA currentQA;

	//choices
	
	public UIGrid uiGrid_Ans;

	/// <summary>
	/// Buttons made for the current question; createBtn replaces the list and resetBtn destroys its
	/// entries from last to first.
	/// </summary>
	private List<GameObject> list_btn = new List<GameObject>(); 


	private void Awake () {
		addListener();
	}
	
	private void addListener(){
		MultipleChoiceController.OnCountDownUpdated += onCountDownUpdated;
		MultipleChoiceController.OnCountDownCompleted += onCountDownCompleted;
	}
	
	private void removeListener(){
		MultipleChoiceController.OnCountDownUpdated -= onCountDownUpdated;
		MultipleChoiceController.OnCountDownCompleted -= onCountDownCompleted;
	}
	
	private void OnDestroy () {
		removeListener();
	}

	private void onCountDownUpdated (int i) {
		updateCountDownLabel(i);
	}

	private void onCountDownCompleted (string s) {
		gameController.toMissionReport();
	}

	private void updateCountDownLabel(int i) {
		uiLabel_CountDown.text = i+"";
	}


	public void updateQuestion( MultipleChoiceController.MultipleChoiceQA mcqa ) {

		currentQA = mcqa;
		uiLabel_question.text = mcqa.question;

		createBtn();
		// The countdown is keyed by the question ID and runs as a coroutine of this component.
		StartCoroutine(MultipleChoiceController.GetInstance().startCountDown(currentQA.ID));
	}

	public void clickedAns(string ansID) {
		if( MultipleChoiceController.GetInstance().isAnswerCorrect(currentQA.ID , ansID) == true ) {
			gameController.continueGame();
		} else {
			gameController.toMissionReport();
		}

		// Stopped on both outcomes, right or wrong, after the game controller has been told.
		MultipleChoiceController.GetInstance().stopCountDown();
	}

	private void createBtn() {
		list_btn = new List<GameObject>();

		int t_count = currentQA.choices.Count;
		for(var i=0 ; i<t_count; i++) {
			var go = (GameObject)Instantiate(go_btn);
			go.transform.parent = uiGrid_Ans.transform;
			// Reset after parenting so each button starts at the grid origin at unit scale before
			// Reposition lays them out.
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			
			QuestionBtn t_btn = go.GetComponent<QuestionBtn>();
			t_btn.updateAnsLabel(currentQA.choices[i]);
			
			list_btn.Add(go);
			
		}
		
		uiGrid_Ans.Reposition();
	}

	public void closeQuestionPage() {

		resetBtn();
	}

	private void resetBtn() {
		if (list_btn.Count == 0) return;
		
		for(var i=list_btn.Count-1 ; i>=0; i--) {
			Destroy(list_btn[i]);
		}
	}
}
