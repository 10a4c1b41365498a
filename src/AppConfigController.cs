/*
 * Builds one AppConfig on first request from the text asset Resources/AppConfig and caches it, so
 * later calls return the same object. Each line is split at its first '=' into a trimmed key and
 * value. Keys that match a field set it, while unknown keys and lines without '=' are skipped,
 * leaving those fields at their defaults.
 */
using UnityEngine;
using System;

/// <summary>
/// Reads the build's AppConfig once from the TextAsset Resources/AppConfig, one "key = value"
/// line per field.
/// </summary>
public static class AppConfigController
{
	private static AppConfig _currentAppConfig;

	public static AppConfig GetCurrentAppConfig()
	{
		if (_currentAppConfig == null)
		{
			_currentAppConfig = load();
		}
		return _currentAppConfig;
	}

	private static AppConfig load()
	{
		AppConfig config = new AppConfig();
		TextAsset asset = Resources.Load("AppConfig") as TextAsset;

		// Lines are split on '\n' only; the Trim calls below also drop a trailing '\r'.
		foreach (string line in asset.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator < 0)
			{
				continue;
			}
			string key = line.Substring(0, separator).Trim();
			// Everything after the first '=' is the value, so a value such as a link may itself
			// contain '='.
			string value = line.Substring(separator + 1).Trim();

			switch (key)
			{
			case "platform":
				// The value must name a Platform member exactly.
				config.platform = (Platform)Enum.Parse(typeof(Platform), value);
				break;
			case "facebookID":
				config.facebookID = value;
				break;
			case "facebookNamespace":
				config.facebookNamespace = value;
				break;
			case "facebookPageLink":
				config.facebookPageLink = value;
				break;
			case "googlePlayStoreLink":
				config.googlePlayStoreLink = value;
				break;
			case "privacyPolicyLink":
				config.privacyPolicyLink = value;
				break;
			case "quitAppConfirmText":
				config.quitAppConfirmText = value;
				break;
			case "reviewAppDesc":
				config.reviewAppDesc = value;
				break;
			case "reviewAppTitle":
				config.reviewAppTitle = value;
				break;
			case "version":
				config.version = value;
				break;
			}
		}
		return config;
	}
}
