using UnityEngine;

/// <summary>
/// The five-reel slot machine on the menu's "Slots" object.
/// </summary>
public class Slots5Reels : MonoBehaviour
{
    public GreenChipsBank greenChipsBank = new GreenChipsBank();
    /// <summary>
    /// Spins since the count was last sent to analytics.
    /// </summary>
    public int TotalNumberOfSpins;
}
