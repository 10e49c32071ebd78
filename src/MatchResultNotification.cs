/*
 * Creates the match result prefab under the scene object named Canvas, puts the message in its
 * first child Text and destroys it after duration seconds.
 */
using Lockstep;
using UnityEngine;

public class MatchResultNotification : MonoBehaviour
{
	private const string NOTIFICATION_PREFAB = "Prefabs/UI/Battle/MatchResultNotification";

	public static void ShowMatchResult(string message, float duration)
	{
		GameObject notification = Instantiate(GSResources.Load(NOTIFICATION_PREFAB), GameObject.Find("Canvas").transform) as GameObject;
		notification.GetComponentInChildren<UnityEngine.UI.Text>().text = message;
		Destroy(notification, duration);
	}
}
