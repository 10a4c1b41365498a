// Stand-in for NGUI 2.x UITexture (headless: the texture only).
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
