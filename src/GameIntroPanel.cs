using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The names of the match's players, shown at the start of a battle until displayTime has passed.
/// </summary>
public class GameIntroPanel : MonoBehaviour
{
    public float displayTime = 2.5f;

    public static void ShowIntro(JSONObject match)
    {
        GameObject.Find("Canvas").transform.FindDeepChild("GameIntroPanel").GetComponent<GameIntroPanel>().Show();
    }

    private void Show()
    {
        gameObject.SetActive(true);
        MatchProcessor[] players = Singleton<GameContext>.Instance.mc.players;
        for (int i = 0; i < players.Length; i++)
        {
            transform.FindDeepChild("Player" + i + "/NameText").GetComponent<Text>().text = players[i].name;
        }
        StartCoroutine(HideAfterDisplayTime());
    }

    private IEnumerator HideAfterDisplayTime()
    {
        yield return new WaitForSeconds(displayTime);
        gameObject.SetActive(false);
    }
}
