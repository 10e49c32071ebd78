using Lockstep;
using UnityEngine;

public class Map : MonoBehaviour
{
    // Battlefield size in world units, centred on the map's position.
    public float width = 18f;
    public float height = 30f;

    Vector2d[] zoneMin;
    Vector2d[] zoneMax;

    /// <summary>
    /// Each player places in the part of the map that holds their headquarters: the half of it in
    /// versus, the quarter of it with four players.
    /// </summary>
    public void GeneratePlacementZones(int myPlayer, MatchController.GameType gameType)
    {
        MatchController mc = Singleton<GameContext>.Instance.mc;
        bool quarters = gameType == MatchController.GameType.Coop || gameType == MatchController.GameType.Deathmatch;
        Vector2d center = new Vector2d(transform.position);
        long halfWidth = FixedMath.Create(width / 2f);
        long halfHeight = FixedMath.Create(height / 2f);

        zoneMin = new Vector2d[mc.players.Length];
        zoneMax = new Vector2d[mc.players.Length];
        foreach (GameObject building in mc.defaultBuildings)
        {
            CrownBuilding crown = building.GetComponent<CrownBuilding>();
            if (!crown.headquarters)
            {
                continue;
            }
            bool top = crown.position.y > center.y;
            bool right = crown.position.x > center.x;
            long minX = center.x - halfWidth;
            long maxX = center.x + halfWidth;
            if (quarters)
            {
                minX = right ? center.x : minX;
                maxX = right ? maxX : center.x;
            }
            zoneMin[crown.team] = new Vector2d(minX, top ? center.y : center.y - halfHeight);
            zoneMax[crown.team] = new Vector2d(maxX, top ? center.y + halfHeight : center.y);
        }
    }

    /// <summary>
    /// The point of the player's zone nearest to the position where the whole object fits.
    /// </summary>
    public Vector2d FindClosestPlacablePosition(Vector2d position, GameObject obj, int playerId)
    {
        long radius = obj.GetComponent<MapObject>().GetRadius();
        Vector2d min = zoneMin[playerId];
        Vector2d max = zoneMax[playerId];
        long x = FixedMath.Min(FixedMath.Max(position.x, min.x + radius), max.x - radius);
        long y = FixedMath.Min(FixedMath.Max(position.y, min.y + radius), max.y - radius);
        return new Vector2d(x, y);
    }
}
