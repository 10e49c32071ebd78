/// <summary>
/// Headquarters stats: Hp and Damage, each paired with a ToAdd amount.
/// </summary>
public enum HqStat
{
    Hp,
    HpToAdd,
    Damage,
    DamageToAdd
}
