// Stand-in for NGUI 2.x UIInput (headless: text, shown on its label; Submit sends the message).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";

	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label == null) label = GetComponentInChildren<UILabel>();
			if (label != null) label.text = mText;
		}
	}

	public void Submit()
	{
		GameObject go = (eventReceiver != null) ? eventReceiver : gameObject;
		go.SendMessage(functionName);
	}
}
