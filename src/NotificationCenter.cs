using UnityEngine;

/// <summary>
/// Local notifications are only printed: no notification service is connected.
/// </summary>
public class NotificationCenter : Singleton<NotificationCenter>
{
    public void ScheduleNotifications()
    {
        foreach (Safe safe in Singleton<GameContext>.Instance.Player.safeController.safes)
        {
            if (safe.status == Safe.Status.Unlocking)
            {
                Debug.Log(string.Format("Notification scheduled: {0} safe unlocked in {1} s", safe.type, safe.GetRemainingUnlockTime()));
            }
        }
    }
}
