using System;
using LocalizedString;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup over the game-over panel showing the safe won. Collecting it hands the safe back to the
/// caller with no cash or chips: the safe is already the player's and waits unopened in the safe
/// panel, so nothing more is won here.
/// </summary>
public class ReceivedSafeReward : MonoBehaviour
{
    private Safe safe;
    private Action<Safe, int, int> onFinished;

    public static void ShowPopup(Safe safe, Action<Safe, int, int> onFinished)
    {
        GameObject prefab = GSResources.Load<GameObject>("Prefabs/UI/Battle/ReceivedSafeReward");
        GameObject popup = Instantiate(prefab, GameObject.Find("Canvas").transform, false);
        popup.GetComponent<ReceivedSafeReward>().Show(safe, onFinished);
    }

    private void Show(Safe safe, Action<Safe, int, int> onFinished)
    {
        this.safe = safe;
        this.onFinished = onFinished;

        transform.FindDeepChild("SafeImage").GetComponent<Image>().sprite = new Spritesheet(Spritesheet.Name.UI).GetSprite(SafeBase.Icons[safe.type]);
        transform.FindDeepChild("TitleText").GetComponent<Text>().text = safe.type.ToString().T("SAFE_TYPE_" + safe.type.ToString().ToUpper()) + " " + "Safe".T("SAFE");
    }

    public void OnCollect()
    {
        onFinished(safe, 0, 0);
        Destroy(gameObject);
    }
}
