using UnityEngine;

/// <summary>
/// Picks the texture variant of the asset bundles from the screen size.
/// </summary>
public class TextureQuality : Singleton<TextureQuality>
{
    public string variantName;

    public TextureQuality()
    {
        variantName = Mathf.Max(Screen.width, Screen.height) >= 1280 ? "hd" : "sd";
    }
}
