using UnityEngine;

/// <summary>
/// An ahead-boost button on the run's screen: shown while GameController offers its boost
/// (OnAhead1000Visible / OnAhead2500Visible), hidden otherwise.
/// </summary>
public class AheadButton : MonoBehaviour
{
	public StoreUtil.UtilityType type;

	void Awake()
	{
		GameController.OnAhead1000Visible += onAhead1000Visible;
		GameController.OnAhead2500Visible += onAhead2500Visible;
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		GameController.OnAhead1000Visible -= onAhead1000Visible;
		GameController.OnAhead2500Visible -= onAhead2500Visible;
	}

	void onAhead1000Visible(bool visible)
	{
		if(type == StoreUtil.UtilityType.Ahead1000)
		{
			gameObject.SetActive(visible);
		}
	}

	void onAhead2500Visible(bool visible)
	{
		if(type == StoreUtil.UtilityType.Ahead2500)
		{
			gameObject.SetActive(visible);
		}
	}
}
