// Stand-in for NGUI 2.x Localization (headless: "key = value" language TextAssets, no PlayerPrefs).
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInst;

	public static Localization instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInst == null) mInst = new GameObject("Localization").AddComponent<Localization>();
			}
			return mInst;
		}
	}

	public string startingLanguage = "English";
	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			// A name missing from languages leaves the language unchanged here; NGUI's setter then
			// tries to load a TextAsset of that name through Resources.Load.
			if (mLanguage == value || languages == null) return;
			foreach (TextAsset asset in languages)
			{
				if (asset != null && asset.name == value)
				{
					Load(asset);
					return;
				}
			}
		}
	}

	void Awake()
	{
		if (mInst == null) mInst = this;
	}

	void OnDestroy()
	{
		if (mInst == this) mInst = null;
	}

	void Load(TextAsset asset)
	{
		mLanguage = asset.name;
		mDictionary = Parse(asset.text);
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
		{
			if (t.parent == null) t.gameObject.BroadcastMessage("OnLocalize", this);
		}
	}

	static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		if (text == null) return dict;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			string key = line.Substring(0, eq).Trim();
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			dict[key] = val;
		}
		return dict;
	}

	public string Get(string key)
	{
		if (key == null) return null;
		if (mLanguage == null && languages != null && languages.Length > 0)
		{
			currentLanguage = startingLanguage;
			if (mLanguage == null && languages[0] != null) currentLanguage = languages[0].name;
		}
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static string Localize(string key)
	{
		return instance.Get(key);
	}
}
