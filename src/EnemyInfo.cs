/*
 * Looks up the match's other player and writes its name, level and reputation into the Text
 * components of child objects found by name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opponent's name, level and reputation in a 1v1 match.
/// </summary>
public class EnemyInfo : MonoBehaviour
{
    public void UpdateEnemy()
    {
        MatchController mc = Singleton<GameContext>.Instance.mc;
        // 1 - myPlayer picks the other of two players: myPlayer 0 reads players[1], and myPlayer 1
        // reads players[0].
        MatchProcessor enemy = mc.players[1 - mc.myPlayer];
        transform.FindDeepChild("NameText").GetComponent<Text>().text = enemy.name;
        transform.FindDeepChild("LevelText").GetComponent<Text>().text = enemy.level.ToString();
        transform.FindDeepChild("RepText").GetComponent<Text>().text = enemy.reputation.ToString();
    }
}
