/*
 * Localizes the NGUI widget on the same object. For a label it sets the text and the registered
 * font for the current language; for a sprite it sets the sprite name. Start marks the component
 * as started and localizes. OnEnable localizes again only after Start has run, and OnLocalize only
 * when the language has changed. Localize itself does nothing when the key and language match the
 * last applied pair.
 */
using UnityEngine;

/// <summary>
/// Ngui text or sprite with localization.
/// </summary>
public class UILocalizeWithFont : MonoBehaviour
{
    public string key;
    string currentKey;
    string mLanguage;
    bool mStarted = false;
	
	void OnLocalize (Localization loc)
    {
        if (mLanguage != loc.currentLanguage)
            Localize();
    }

    void OnEnable()
    {
        if (mStarted && Localization.instance != null)
            Localize();
    }

    void Start()
    {
        mStarted = true;
        if (Localization.instance != null)
            Localize();
    }

    public void Localize ()
    {
        // Once localized, the same key in the same language is skipped.
        if (currentKey == key && mLanguage == Localization.instance.currentLanguage) return; // To prevent update with every localization attempt

        Localization loc = Localization.instance;
        UIWidget w = GetComponent<UIWidget>();

        UILabel lbl = w as UILabel;
        UISprite sp = w as UISprite;

        // On the first pass, if no key is set, the label's current text becomes the key; otherwise
        // the object's name is used.
        if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null)
            key = lbl.text;

        if (string.IsNullOrEmpty(key))
            key = w.name;

        string val = loc.Get(key);

        if (lbl != null)
        {
            lbl.text = val;
            UIFont font;
            // The font changes only when LocalizedFontSettings has an entry for this language;
            // otherwise the label keeps its current font.
            if (LocalizedFontSettings.Fonts.TryGetValue(loc.currentLanguage, out font))
                lbl.font = font;
        }
        else if (sp != null)
        {
            sp.spriteName = val;
            // This resizes the sprite to the native pixel size of the newly named sprite.
            sp.MakePixelPerfect();
        }
        // Stores the applied pair for the skip check at the top of Localize.
        mLanguage = loc.currentLanguage;
        currentKey = key;
    }
}
