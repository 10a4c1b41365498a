using UnityEngine;

/// <summary>
/// The HUD's road tutorial hint: on each step that RoadTutorialController raises, shows the step's
/// text from the language data (the turn step's says left or right as the runner sees it), then hides
/// it after hideAfter seconds.
/// </summary>
public class RoadTutorialHint : MonoBehaviour
{
	public UILabel label;
	public float hideAfter = 2f;

	void Awake()
	{
		RoadTutorialController.OnRoadTutorialTriggered += onRoadTutorialTriggered;
	}

	void OnDestroy()
	{
		RoadTutorialController.OnRoadTutorialTriggered -= onRoadTutorialTriggered;
	}

	private void onRoadTutorialTriggered(int tutorialIndex, RoadCell.cellDirection direction)
	{
		string key = "road_tutorial_" + tutorialIndex;
		if(tutorialIndex == 1)
		{
			key += direction == RoadCell.TurnLeft(PlayerMovement.instance.currentDirection) ? "_left" : "_right";
		}
		label.text = Localization.instance.Get(key);
		label.gameObject.SetActive(true);
		CancelInvoke("hide");
		Invoke("hide", hideAfter);
	}

	private void hide()
	{
		label.gameObject.SetActive(false);
	}
}
