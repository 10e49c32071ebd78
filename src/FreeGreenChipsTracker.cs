using UnityEngine;

/// <summary>
/// Hands out free green chips once every interval; the time they were last taken is kept in
/// PlayerPrefs.
/// </summary>
public class FreeGreenChipsTracker : MonoBehaviour
{
    const string LAST_TAKEN_KEY = "freeGreenChipsTime";

    public int freeGreenChips = 10;
    public int interval = 14400;

    public void TakeFreeGreenChips()
    {
        int now = Singleton<GameContext>.Instance.Time;
        if (now - PlayerPrefs.GetInt(LAST_TAKEN_KEY, 0) >= interval)
        {
            PlayerPrefs.SetInt(LAST_TAKEN_KEY, now);
            PlayerPrefs.Save();
            var player = Singleton<GameContext>.Instance.Player;
            player.greenChips += freeGreenChips;
            player.SaveState();
        }
    }
}
