/*
 * Each frame, Update does nothing until the simulator has started and the match has no result. It
 * adds frame time to timer, and once timer reaches actionFrequency it makes one attempt to play.
 * An attempt picks a random hand slot, drops out if that card costs more than the available
 * energy, and otherwise picks a target. Spells aim at a random live enemy crown building; other
 * cards go to the placeable spot closest to a random point on the map. The play is then queued as
 * a UseCardCommand on the step manager.
 */
using System.Collections.Generic;
using Lockstep;
using UnityEngine;
using Viceprotocol.Commands;

/// <summary>
/// Plays cards for its team every actionFrequency seconds, through the same step manager path as a
/// player's hand.
/// </summary>
public class AIController : MonoBehaviour
{
    public enum Difficulty
    {
        FakePlayer,
        Normal
    }

    public Difficulty difficulty;
    public int teamId;
    public float actionFrequency;
    // The fake player's strength, 0 to 1: how often it takes its chance to play.
    public float skill;

    float timer;

    void Update()
    {
        MatchController mc = Singleton<GameContext>.Instance.mc;
        if (!mc.simulator.Started || mc.GetResult() != MatchController.GameResult.None)
        {
            return;
        }

        timer += Time.deltaTime;
        if (timer < actionFrequency)
        {
            return;
        }
        // The timer restarts at zero rather than keeping the overshoot, and it restarts before any
        // check below. A skipped attempt (dead player, failed roll, too expensive) therefore still
        // waits a full period.
        timer = 0f;

        MatchProcessor player = mc.players[teamId];
        if (!player.IsAlive())
        {
            return;
        }
        // A fake player plays with chance 0.5 + skill × 0.5. For example, skill 0.4 gives 0.7, so
        // it plays when Random.value ≤ 0.7. Skill 0 plays half the time, and skill 1 never skips.
        if (difficulty == Difficulty.FakePlayer && Random.value > 0.5f + skill * 0.5f)
        {
            return;
        }

        // The integer Random.Range excludes its upper bound, so handId runs from 0 to hand.Length
        // − 1.
        int handId = Random.Range(0, player.hand.Length);
        Card card = player.GetCardFromHand(handId);
        if (card.GetSummonCost() > player.GetAvailableEnergy())
        {
            return;
        }

        Vector2d position;
        if (card.type == CardType.Spell)
        {
            position = FindEnemyCrownPosition(mc);
        }
        else
        {
            // Each offset lies between −width/2 and width/2 (or −height/2 and height/2), so the
            // point falls in the map's rectangle around its transform position.
            Vector3 point = mc.map.transform.position + new Vector3(Random.Range(-mc.map.width, mc.map.width) / 2f, Random.Range(-mc.map.height, mc.map.height) / 2f, 0f);
            position = mc.map.FindClosestPlacablePosition(new Vector2d(point), card.GetPrefab(0), teamId);
        }

        UseCardCommand command = new UseCardCommand();
        command.playerId = teamId;
        command.handId = handId;
        command.position = position;
        mc.stepManager.AddCommand(command);
    }

    Vector2d FindEnemyCrownPosition(MatchController mc)
    {
        List<CrownBuilding> targets = new List<CrownBuilding>();
        foreach (GameObject building in mc.defaultBuildings)
        {
            CrownBuilding crown = building.GetComponent<CrownBuilding>();
            if (crown.alive && MapObject.AreEnemies(teamId, crown.team))
            {
                targets.Add(crown);
            }
        }
        // With no live enemy crown, the spell aims at Vector2d.zero.
        return targets.Count > 0 ? targets[Random.Range(0, targets.Count)].position : Vector2d.zero;
    }
}
