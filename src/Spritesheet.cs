/*
 * Loads a sprite from Resources by path: Spritesheet(Name.Shop).GetSprite("Icon") asks for
 * Spritesheets/Shop/Icon, and a missing sprite gives null.
 */
using UnityEngine;

public class Spritesheet
{
    public enum Name
    {
        UI,
        Shop,
        Cards
    }

    private readonly Name name;

    public Spritesheet(Name name)
    {
        this.name = name;
    }

    public Sprite GetSprite(string spriteName)
    {
        return Resources.Load<Sprite>("Spritesheets/" + name + "/" + spriteName);
    }
}
