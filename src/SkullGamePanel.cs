/*
 * Sets the look of one skull image: unearned skulls are tinted dark grey, earned ones white, and
 * its material is swapped separately.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skull on the game-over shelf.
/// </summary>
public class SkullGamePanel : MonoBehaviour
{
    private static readonly Color unearnedColor = new Color(0.3f, 0.3f, 0.3f, 1f);

    public void SetEarnedSkull(bool earned)
    {
        GetComponent<Image>().color = earned ? Color.white : unearnedColor;
    }

    public void SetSkullColour(Material material)
    {
        GetComponent<Image>().material = material;
    }
}
