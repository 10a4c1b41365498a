// Stand-in for NGUI 2.x UILabel (headless: text only).
using UnityEngine;

public class UILabel : UIWidget
{
	public UIFont font;

	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
