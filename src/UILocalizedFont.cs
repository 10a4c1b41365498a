using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-language font setting.
/// </summary>
[System.Serializable]
public class UILocalizedFont
{
    public string language;
    public UIFont font;
}

/// <summary>
/// Registers the per-language fonts on awake.
/// </summary>
public class LocalizedFontSettings : MonoBehaviour
{
	public List<UILocalizedFont> fonts;

    /// <summary>
    /// Registered fonts, keyed by language.
    /// </summary>
    public static Dictionary<string, UIFont> Fonts = new Dictionary<string, UIFont>();

    /// <summary>
    /// Later entries with the same language replace earlier ones; the static map persists across
    /// scenes.
    /// </summary>
    void Awake()
    {
        foreach(var item in fonts)
            Fonts[item.language] = item.font;
    }
}
