/*
 * Saves the player state, schedules local notifications, then quits the application, in that
 * order.
 */
using UnityEngine;

public class ExitPopup : MonoBehaviour
{
    public void OnExit()
    {
        Singleton<GameContext>.Instance.Player.SaveState();
        Singleton<NotificationCenter>.Instance.ScheduleNotifications();

        Application.Quit();
    }
}
