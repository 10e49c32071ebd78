/// <summary>
/// The kind a card is shown as in its info popup's type text.
/// </summary>
public enum DisplayType
{
    Troop,
    Building,
    Weapon,
    Booster
}
