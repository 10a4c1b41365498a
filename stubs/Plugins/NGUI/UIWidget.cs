// Stand-in for NGUI 2.x UIWidget (headless: colour only).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public virtual void MakePixelPerfect()
	{
	}
}
