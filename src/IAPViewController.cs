/*
 * Calls Init each time the game enters the IAP state, using a listener registered in Awake and
 * removed in OnDestroy.
 */
using UnityEngine;

public class IAPViewController : MonoBehaviour {
	
	public void Init ()
	{
		initFreeBtn();
	}
	
	private void initFreeBtn ()
	{
		
	}
	
	void Awake ()
	{
		addListeners();
	}
	
	void OnDestroy ()
	{
		removeListeners();
	}
	
	void addListeners ()
	{
		GameController.OnGameStateChanged 	+= onGameStateChanged;
	}

	void removeListeners ()
	{
		GameController.OnGameStateChanged 	-= onGameStateChanged;
	}

	/// <summary>
	/// The old state is ignored, so any transition into IAP triggers Init.
	/// </summary>
	void onGameStateChanged(GameController.gameState oldState, GameController.gameState newState)
	{
		if(newState == GameController.gameState.IAP)
		{
			Init();
		}
	}
}
