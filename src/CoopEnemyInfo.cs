using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player plates of a four-player match, children Player0 to Player3, the local player first.
/// </summary>
public class CoopEnemyInfo : MonoBehaviour
{
    /// <summary>
    /// Plates go local player, teammate, then the enemy pair.
    /// </summary>
    public void UpdatePlayerInfoCoop(MatchProcessor[] players)
    {
        int me = Singleton<GameContext>.Instance.mc.myPlayer;
        var enemies = GameUtil.Instance.GetEnemyTeamIds(me);
        SetPlate(0, players, me);
        SetPlate(1, players, GameUtil.Instance.GetTeammateId(me));
        SetPlate(2, players, enemies.Key);
        SetPlate(3, players, enemies.Value);
    }

    /// <summary>
    /// Plates go local player, then the others in player order.
    /// </summary>
    public void UpdatePlayerInfoDM(MatchProcessor[] players)
    {
        int me = Singleton<GameContext>.Instance.mc.myPlayer;
        int plate = 0;
        SetPlate(plate++, players, me);
        for (int i = 0; i < players.Length; i++)
        {
            if (i != me)
            {
                SetPlate(plate++, players, i);
            }
        }
    }

    private void SetPlate(int plate, MatchProcessor[] players, int playerId)
    {
        Transform info = transform.Find("Player" + plate);
        info.GetComponent<Image>().color = GameUtil.Instance.GetTeamColor(playerId);
        info.FindDeepChild("NameText").GetComponent<Text>().text = players[playerId].name;
        info.FindDeepChild("LevelText").GetComponent<Text>().text = players[playerId].level.ToString();
    }
}
