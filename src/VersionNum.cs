/*
 * Writes "v" plus the current app config version into the label.
 */
using UnityEngine;

public class VersionNum : MonoBehaviour {
	
	public UILabel uiLabel_VersionNum;
	
	
	void Awake ()
	{
		uiLabel_VersionNum.text = "v" + AppConfigController.GetCurrentAppConfig().version;
	}
}
