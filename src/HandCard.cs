using Lockstep;
using UnityEngine;
using Viceprotocol.Commands;

public class HandCard
{
    public int handIndex;
    public Card card;
    // Energy held back while the card's command waits for its step.
    public long reservedEnergy;

    HandController controller;

    public HandCard(HandController controller, int handIndex)
    {
        this.controller = controller;
        this.handIndex = handIndex;
    }

    /// <summary>
    /// Plays the card at a world position through the step manager, as every input goes.
    /// </summary>
    public void TryToSpawn(Vector3 worldPosition)
    {
        MatchProcessor player = controller.player;
        long cost = card.GetSummonCost();
        if (controller.playerDestroyed || reservedEnergy > 0 || player.GetAvailableEnergy() < cost)
        {
            return;
        }

        MatchController mc = Singleton<GameContext>.Instance.mc;
        Vector2d position = new Vector2d(worldPosition);
        if (card.type != CardType.Spell)
        {
            position = mc.map.FindClosestPlacablePosition(position, card.GetPrefab(0), controller.playerId);
        }

        UseCardCommand command = new UseCardCommand();
        command.playerId = controller.playerId;
        command.handId = handIndex;
        command.position = position;

        reservedEnergy = cost;
        player.ReserveEnergy(cost);
        mc.stepManager.AddCommand(command);
    }
}
