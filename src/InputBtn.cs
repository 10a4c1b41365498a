/*
 * Forwards each touch-down, but not the release, to the InputController with this button's
 * direction.
 */
using UnityEngine;

public class InputBtn : MonoBehaviour {

	public InputController 		inputController;
	public InputBtnType		 	inputBtnType;
	
	void OnPress (bool b)
	{
		pressed(b);
	}
	
	void pressed (bool b)
	{
		if(!b)
			return;
		
		inputController.pressedBtn(inputBtnType);
	}
	
}
