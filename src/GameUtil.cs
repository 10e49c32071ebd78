using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Team layout and colours of a match. Players 0 and 3 form one team and 1 and 2 the other, as
/// MatchController scores 2v2 results.
/// </summary>
public class GameUtil : Singleton<GameUtil>
{
    private static readonly Color[] teamColors = { Color.red, Color.blue, Color.green, Color.yellow };
    private static readonly string[] teamMaterials = { "TeamRed", "TeamBlue", "TeamGreen", "TeamYellow" };

    public int GetTeammateId(int playerId)
    {
        return 3 - playerId;
    }

    public KeyValuePair<int, int> GetEnemyTeamIds(int playerId)
    {
        if (playerId == 0 || playerId == 3)
        {
            return new KeyValuePair<int, int>(1, 2);
        }
        return new KeyValuePair<int, int>(0, 3);
    }

    public Color GetTeamColor(int playerId)
    {
        return teamColors[playerId];
    }

    /// <summary>
    /// The local player always gets the first colour (red), and player 0 takes the local player's
    /// colour in exchange.
    /// </summary>
    public Material GetTeamColorMaterial(int team, int myPlayerId)
    {
        int colorIndex = team == myPlayerId ? 0 : (team == 0 ? myPlayerId : team);
        return GSResources.Load<Material>("Materials/" + teamMaterials[colorIndex]);
    }
}
