using UnityEngine;

/// <summary>
/// Answer button of the question continue (the prefab QuestionContinueController copies into
/// its grid); a click answers with its text.
/// </summary>
public class QuestionBtn : MonoBehaviour
{
	public UILabel uiLabel_Ans;

	private string _answer;

	/// <summary>
	/// The object is named after its answer ("Answer <text>"), so each copy has its own name.
	/// </summary>
	public void updateAnsLabel(string answer)
	{
		_answer = answer;
		uiLabel_Ans.text = answer;
		gameObject.name = "Answer " + answer;
	}

	void OnClick()
	{
		Transform t = transform.parent;
		while(t != null)
		{
			QuestionContinueController questionContinue = t.GetComponent<QuestionContinueController>();
			if(questionContinue != null)
			{
				questionContinue.clickedAns(_answer);
				return;
			}
			t = t.parent;
		}
	}
}
