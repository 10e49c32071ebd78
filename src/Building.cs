/// <summary>
/// A MapObject type that Building-only attackers accept in AttackModule.CanTarget.
/// </summary>
public class Building : MapObject
{
}
