using System;

/// <summary>
/// Per-build settings: store target, links, Facebook ids and the localization keys of the
/// native texts. Loaded by AppConfigController from Resources/AppConfig.
/// </summary>
[Serializable]
public class AppConfig
{
	public Platform platform = Platform.Google;
	public string facebookID = string.Empty;
	public string facebookNamespace = string.Empty;
	public string facebookPageLink = string.Empty;
	public string googlePlayStoreLink = string.Empty;
	public string privacyPolicyLink = string.Empty;
	/// <summary>
	/// Localization key of the quit option of the native dialog.
	/// </summary>
	public string quitAppConfirmText = string.Empty;
	public string reviewAppDesc = string.Empty;
	public string reviewAppTitle = string.Empty;
	/// <summary>
	/// Shown with a "v" prefix, e.g. "1.0".
	/// </summary>
	public string version = string.Empty;
}
