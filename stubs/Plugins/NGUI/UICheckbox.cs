// Stand-in for NGUI 2.x UICheckbox (headless: a click toggles it and sends functionName with the state to eventReceiver).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool isChecked;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	void OnClick()
	{
		isChecked = !isChecked;
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage(functionName, isChecked);
		}
	}
}
