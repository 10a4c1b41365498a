using System;
using UnityEngine;

/// <summary>
/// One look of the road: its name and the background and fog colour the camera eases to.
/// </summary>
[Serializable]
public class RoadTheme
{
	public string themeName;
	public Color backGroundColor;

	public RoadTheme() {}
	public RoadTheme(string _themeName, Color _backGroundColor)
	{
		themeName = _themeName;
		backGroundColor = _backGroundColor;
	}
}
