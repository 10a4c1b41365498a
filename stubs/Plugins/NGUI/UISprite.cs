// Stand-in for NGUI 2.x UISprite (headless: sprite name only).
using UnityEngine;

public class UISprite : UIWidget
{
	string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}
