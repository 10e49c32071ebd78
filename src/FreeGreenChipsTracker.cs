using UnityEngine;

/// <summary>
/// Hands out free green chips once every interval: once it has passed, the popup offering them
/// shows, unless the tracker is disabled. The time they were last taken is kept in PlayerPrefs.
/// </summary>
public class FreeGreenChipsTracker : MonoBehaviour
{
    const string LAST_TAKEN_KEY = "freeGreenChipsTime";

    public int freeGreenChips = 10;
    public int interval = 14400;
    public Popup popup;

    void Update()
    {
        if (!popup.gameObject.activeSelf && IsDue())
        {
            popup.Show();
        }
    }

    bool IsDue()
    {
        return Singleton<GameContext>.Instance.Time - PlayerPrefs.GetInt(LAST_TAKEN_KEY, 0) >= interval;
    }

    public void TakeFreeGreenChips()
    {
        if (IsDue())
        {
            int now = Singleton<GameContext>.Instance.Time;
            PlayerPrefs.SetInt(LAST_TAKEN_KEY, now);
            PlayerPrefs.Save();
            var player = Singleton<GameContext>.Instance.Player;
            player.greenChips += freeGreenChips;
            player.SaveState();
        }
    }
}
