/*
 * Holds one player's match state: an 8-card deck, a 4-slot hand of deck indices, a queue of the
 * remaining indices, and fixed-point energy that regenerates during Simulate. UseCard spends
 * energy, spawns units, buildings or spells through MatchController, then cycles the used slot
 * through the queue. Card data comes from server match JSON in online modes or from the local
 * player's active deck otherwise. SetPlayerId must run before any card use, since it creates the
 * usage table. UpdateAvailableCards must run before Simulate, since it sets up the hand controller
 * and queue that energy and hand changes notify.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lockstep;
using Viceprotocol.Commands;
using LocalizedString;

[Serializable]
public class MatchProcessor : CommandProcessor
{
    private HandController handController;
    /// <summary>
    /// Deck indices not currently in the hand, in the order they return to it.
    /// </summary>
    private Queue<int> handQueue;

    private int earnedCash = 0;
    private int earnedChips = 0;
    private int playerId;
    public int level;
    public int reputation;

    private Dictionary<string, int> cardUsage;
    private long time = 0;
    /// <summary>
    /// 120 in the fixed-point scale used for delta, after which regeneration doubles.
    /// </summary>
    private const long doubleTokenSeconds = 120 * FixedMath.One;
    /// <summary>
    /// One-way switch: once set, it is never cleared.
    /// </summary>
    private bool doubleTokensEnabled;

    [SerializeField]
    public Card[] deck = new Card[8];
    [SerializeField]
    public int[] hand = new int[4];

    [FixedNumber]
    public long energy = FixedMath.Create(10);
    [FixedNumber]
    public long reservedEnergy = FixedMath.Create(0);
    [FixedNumber]
    public long maxEnergy = FixedMath.Create(10);
    [FixedNumber]
    public long energyMultiplier = FixedMath.Create(0.5);

    [SerializeField]
    private MatchController matchController;
    public string name = string.Empty;
    /// <summary>
    /// -1 marks the value as not yet computed; GetGodfatherBoost fills and caches it.
    /// </summary>
    private long godfatherBoost = -1;
    private bool alive = true;

    public MatchProcessor() : base()
    {
    }

    public void SetPlayerId(int id)
    {
        playerId = id;
        cardUsage = new Dictionary<string, int>();
    }

    public override void ProcessCommand(Command command)
    {
        command.Execute(this);
    }

    public override void Simulate(long delta)
    {
        // With delta equal to FixedMath.One, 0.5 energy is added before double tokens and 1 after.
        AddEnergy(FixedMath.Mul(delta, energyMultiplier));

        time += delta;
        if (!doubleTokensEnabled && time >= doubleTokenSeconds)
        {
            doubleTokensEnabled = true;
            energyMultiplier = FixedMath.One;
        }
    }

    public void OnDefeated(int simulationStep)
    {
        alive = false;
        handController.OnPlayerDestroyed();
    }

    public void AddEnergy(long energy, bool allowOverride = false)
    {
        // Does nothing once energy has reached maxEnergy, even with allowOverride.
        if (this.energy < maxEnergy)
        {
            // Measured before clamping: the hand controller is told only when a whole number is
            // crossed. 3.8 plus 0.5 gives floor 4 minus 3, so it notifies; 3.2 plus 0.5 does not.
            bool updateEnergyText = FixedMath.ToInt(FixedMath.Floor(this.energy + energy)) - FixedMath.ToInt(FixedMath.Floor(this.energy)) >= 1;
            this.energy += energy;

            if (!allowOverride)
            {
                this.energy = FixedMath.Min(this.energy, maxEnergy);
            }

            if (updateEnergyText)
            {
                handController.OnEnergyGained(energy);
            }
        }
    }

    public Card GetCardFromDeck(int deckIndex)
    {
        return deck[deckIndex];
    }

    public int GetDeckIndexFromHand(int handIndex)
    {
        return hand[handIndex];
    }

    public Card GetCardFromHand(int handIndex)
    {
        return deck[GetDeckIndexFromHand(handIndex)];
    }

    public HandController GetHandController()
    {
        return handController;
    }

    public bool IsAlive()
    {
        return alive;
    }

    public long GetAvailableEnergy()
    {
        // Spendable energy: the total minus what ReserveEnergy has set aside.
        return energy - reservedEnergy;
    }

    /// <summary>
    /// The hand controller is notified on reserve only; ClearReserve adjusts the number silently.
    /// </summary>
    public void ReserveEnergy(long energy)
    {
        reservedEnergy += energy;
        handController.OnEnergyUsed(energy);
    }

    public void ClearReserve(long energy)
    {
        reservedEnergy -= energy;
    }

    public virtual void UseCard(UseCardCommand command)
    {
        Card card = GetCardFromHand(command.handId);
        UseCard(card, command.position, command.playerId, command.handId);
        // Runs whether or not the card was played; after a play, the slot already holds the card
        // drawn by Dequeue.
        handController.UpdateHand(command.handId);
    }

    public void GenerateStartingHand()
    {
        // Deck indices 0 to 7; four are drawn without replacement. Removing by value works because
        // each value is unique.
        List<int> pool = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7 };

        for (int i = 0; i < hand.Length; ++i)
        {
            int index = Rand.Range(pool.Count);
            int value = pool[index];

            pool.Remove(value);
            hand[i] = value;
        }
    }

    /// <summary>
    /// Order matters: cards and hand are filled first, then the controller is initialised, and the
    /// queue is built last because it announces the next card through the controller.
    /// </summary>
    public void UpdateAvailableCards(HandController controller, int id)
    {
        if (Singleton<GameContext>.Instance.matchType == MatchController.MatchType.Online ||
            Singleton<GameContext>.Instance.matchType == MatchController.MatchType.FakeOnline)
        {
            CreatePlayerCardsFromMatchData(id);
        }
        else
        {
            SetOfflineCards();
        }
        GenerateStartingHand();
        SetPlayersName(id);

        handController = controller;
        handController.Init(this, id);

        handQueue = new Queue<int>();
        UpdateCardsQueue();
    }

    public void UpdateCardsQueue()
    {
        // Rebuilt in ascending deck order from indices not in the hand. A hand of 2, 5, 0, 7 gives
        // a queue of 1, 3, 4, 6, with 1 shown as next.
        handQueue.Clear();

        for (int i = 0; i < deck.Length; ++i)
        {
            bool include = true;
            foreach (int h in hand)
            {
                if (h == i)
                {
                    include = false;
                    break;
                }
            }

            if (include)
            {
                handQueue.Enqueue(i);
            }
        }

        UpdateNextCard();
    }

    public void Dequeue(int handId)
    {
        // The played index goes to the back before the front is taken. With the queue 1, 3, 4, 6,
        // playing index 2 puts 1 into the slot and leaves 3, 4, 6, 2.
        handQueue.Enqueue(hand[handId]);

        hand[handId] = handQueue.Dequeue();

        UpdateNextCard();
    }

    public int GetPlayerId()
    {
        return playerId;
    }

    public string GetUserIdFromPlayerId(int playerId)
    {
        // A playerId past the end of the players list falls back to player 0.
        if (Singleton<GameContext>.Instance.Match["players"].list.Count <= playerId)
        {
            playerId = 0;
        }

        return Singleton<GameContext>.Instance.Match["players"].list[playerId].str;
    }

    public JSONObject GetPlayerDataFromPlayerId(int playerId)
    {
        string id = GetUserIdFromPlayerId(playerId);
        return Singleton<GameContext>.Instance.Match["initdata"][id];
    }

    public Dictionary<string, int> GetCardUsage()
    {
        return cardUsage;
    }

    private void UpdateNextCard()
    {
        if (handQueue.Count > 0)
        {
            handController.Next(deck[handQueue.Peek()]);
        }
    }

    private void SetOfflineCards()
    {
        Player player = Singleton<GameContext>.Instance.Player;
        level = player.level;
        reputation = player.reputation;

        // Copies the active deck's row of card indices from the player's card list.
        for (int i = 0; i < player.decks.GetLength(1); ++i)
        {
            deck[i] = player.cards[player.decks[player.activeDeck, i]];
        }
    }

    private void CreatePlayerCardsFromMatchData(int playerId)
    {
        JSONObject player = GetPlayerDataFromPlayerId(playerId);
        JSONObject cards = player["cards"];

        level = (int)player["level"].n;
        reputation = (int)player["rating"].n;

        // Expects exactly eight cards in the match data.
        for (int i = 0; i < 8; ++i)
        {
            JSONObject cardJson = cards[i];
            deck[i] = new Card(cardJson["id"].str, cardJson, true);
        }
    }

    //Analytics
    public void LogMatchResult(MatchController.GameResult gameResult)
    {
        MatchController.GameType type = Singleton<GameContext>.Instance.mc.gameType;
        switch (type)
        {
            case MatchController.GameType.Versus:
                // In Versus, Won requires the winning index to match this player's id; a 1v1 draw
                // overrides either outcome.
                bool player1Won = gameResult.Equals(MatchController.GameResult.Player0Won) && this.playerId.Equals(0);
                bool player2Won = gameResult.Equals(MatchController.GameResult.Player1Won) && this.playerId.Equals(1);
                string resultValue = player1Won ? "Won" : player2Won ? "Won" : "Lost";

                if (gameResult.Equals(MatchController.GameResult.Draw1v1))
                {
                    resultValue = "Draw";
                }

                string gaEvent = Singleton<GameContext>.Instance.matchType != MatchController.MatchType.Training ? "Played" : "Training_Played";
                Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.Versus, gaEvent, resultValue);
                break;

            case MatchController.GameType.Coop:
                // Team results are flag combinations; equality requires the result to be exactly
                // this pair, with players 0 and 3 on one team and 1 and 2 on the other.
                MatchController.GameResult blueTeam = (MatchController.GameResult.Player0Won | MatchController.GameResult.Player3Won);
                MatchController.GameResult orangeTeam = (MatchController.GameResult.Player1Won | MatchController.GameResult.Player2Won);

                bool blueTeamPlayerWon = gameResult.Equals(blueTeam) && (this.playerId.Equals(0) || this.playerId.Equals(3));
                bool orangeTeamPlayerWon = gameResult.Equals(orangeTeam) && (this.playerId.Equals(1) || this.playerId.Equals(2));
                string coopResultValue = blueTeamPlayerWon ? "Won" : orangeTeamPlayerWon ? "Won" : "Lost";

                if(gameResult == MatchController.GameResult.Draw2v2)
                {
                    coopResultValue = "Draw";
                }

                Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.Coop, "Played", coopResultValue);
                break;

            // Deathmatch results are deliberately not logged.
            case MatchController.GameType.Deathmatch:
                break;

            default:
                Debug.LogError("GameType doesn't contain an implementation for sending match result analytics to Google.");
                break;

        }
    }

    public void LogDeckUsage() {
        string gaEvent = Singleton<GameContext>.Instance.matchType != MatchController.MatchType.Training ? "Deck": "Training_Deck";

        foreach (KeyValuePair<string, int> entry in GetCardUsage())
        {
            Singleton<GameContext>.Instance.GA.LogEvent(GAWrapper.EventCategory.Match, gaEvent, entry.Key, entry.Value);
        }

        // Usage counts are also merged into the local player's totals.
        Singleton<GameContext>.Instance.Player.AddCardUsage(GetCardUsage());
    }

    private void SetPlayersName(int playerId)
    {
        if (Singleton<GameContext>.Instance.matchType == MatchController.MatchType.Online ||
            Singleton<GameContext>.Instance.matchType == MatchController.MatchType.FakeOnline)
        {
            JSONObject player = GetPlayerDataFromPlayerId(playerId);
            player.GetField(ref name, "name");
        }
        else
        {
            // Offline, only the local player keeps their own name; every other slot gets the
            // localized trainer label.
            name = Singleton<GameContext>.Instance.mc.myPlayer != playerId ? "Trainer".T("TRAINER") : Singleton<GameContext>.Instance.Player.name;
        }
    }

    public long GetGodfatherBoost()
    {
        // Computed once and cached. It comes from the godfather reputation in online match data,
        // and is FixedMath.One otherwise.
        if(godfatherBoost == -1)
        { 
        
            if (Singleton<GameContext>.Instance.matchType == MatchController.MatchType.Online ||
                Singleton<GameContext>.Instance.matchType == MatchController.MatchType.FakeOnline)
            {
                JSONObject player = GetPlayerDataFromPlayerId(playerId);
                int godfatherReputation = 0;
                if (player.HasField("godfather"))
                {
                    godfatherReputation = (int)player["godfather"]["reputation"].n;
                    godfatherBoost = GodfatherUtil.GetBattlePowerMultiplierFromRep(godfatherReputation);
                }
                else
                {
                    godfatherBoost = FixedMath.One;
                }
            }
            else
            {
                godfatherBoost = FixedMath.One;
            }
        }
        return godfatherBoost;
    }


    public void UseCard(Card card, Vector2d position, int playerId, int handId, bool ignoreEnergy = false)
    {
        long cost = card.GetSummonCost();
        // Checks the total energy, not GetAvailableEnergy; ignoreEnergy skips both the check and
        // the deduction.
        if (cost <= energy || ignoreEnergy)
        {
            if (!ignoreEnergy)
            {
                energy -= card.GetSummonCost();
            }

            if (card.type == CardType.Unit)
            {
                List<MapObject> summonedUnits = new List<MapObject>();
                // Integer division of the fixed-point cost: a cost of 3 split over three units
                // gives a token value of 1 each.
                long eachCost = (cost / card.GetNumUnitsToSpawn());
                GameObject unit = null;

                for (int i = 0; i < card.GetNumUnitsToSpawn(); ++i)
                {
                    Vector2d offset = Vector2d.zero;
                    unit = card.CreateUnit(i);
                    // A single unit spawns exactly at position; a group spreads out by
                    // Card.offsets scaled by each unit's radius.
                    if (card.GetNumUnitsToSpawn() > 1)
                    {
                        offset = Card.offsets[i];
                    }

                    matchController.SpawnCardUnit(playerId, unit, position + (offset * unit.GetComponent<MapObject>().GetRadius()));
                    MapObject unitMap = unit.GetComponent<MapObject>();
                    unitMap.SetTokenValue(eachCost);
                    summonedUnits.Add(unitMap);
                }

                // Requires a scene object named InfoCanvas.
                Transform infoCanvasTransform = GameObject.Find("InfoCanvas").transform;
                GameObject activatorObject = UnityEngine.Object.Instantiate(GSResources.Load("Prefabs/DeployActivator") as GameObject, infoCanvasTransform);

                activatorObject.transform.localScale = Vector3.one;
                DeployActivator activator = activatorObject.GetComponent<DeployActivator>();
                matchController.simulator.CreateObject(activator);
                activator.Setup(card.GetDeployTime(), summonedUnits, playerId);
                // Placed using the last unit spawned, since unit holds the final loop value.
                activator.transform.position = matchController.map.FindClosestPlacablePosition(position, unit, playerId).ToVector3();
            }
            else if (card.type == CardType.Building)
            {
                GameObject building = card.CreateBuilding();
                matchController.SpawnCardBuilding(playerId, building, position);

                GameObject activatorObject = UnityEngine.Object.Instantiate(GSResources.Load("Prefabs/DeployActivator") as GameObject);
                DeployActivator activator = activatorObject.GetComponent<DeployActivator>();
                matchController.simulator.CreateObject(activator);

                MapObject buildingMapObject = building.GetComponent<MapObject>();
                // A building carries the card's full cost as its token value.
                buildingMapObject.SetTokenValue(cost);

                List<MapObject> summonedUnits = new List<MapObject>();
                summonedUnits.Add(buildingMapObject);

                activator.Setup(card.GetDeployTime(), summonedUnits, playerId);
                activator.transform.position = matchController.map.FindClosestPlacablePosition(position, building, playerId).ToVector3();
            }
            else if (card.type == CardType.Spell)
            {
                // Spells get no deploy activator.
                GameObject spell = card.CreateSpell();
                matchController.SpawnCardSpell(playerId, spell, position);
            }

            
            AudioManager.Instance.PlaySound(card.data.spawnSound);

            cardUsage.Increment(card.id);

            // The hand only cycles when the card was actually played.
            Dequeue(handId);
        }
    }

    public void AddEarnedCash(int amount)
    {
        earnedCash += amount;
    }

    public void AddEarnedChips(int amount)
    {
        earnedChips += amount;
    }

    public int RollCrateCash()
    {
        // Rolls only when the game context holds match data; otherwise the result is 0.
        if (Singleton<GameContext>.Instance.Match)
        {
            JSONObject player = GetPlayerDataFromPlayerId(playerId);
            int reputation = (int)player["rating"].n;
            int city = Singleton<GameContext>.Instance.Player.GetCityFromReputation(reputation);
            // City c bounds the roll to 10+2c to 15+2c, with max+1 passed as the upper bound; city
            // 3 gives 16 and 21.
            int min = 10 + city * 2;
            int max = 15 + city * 2;
            return Rand.Range(min, max + 1);
        }else
        {
            return 0;
        }
       
    }

    public int RollCrateChips()
    {
        if (Singleton<GameContext>.Instance.Match)
        {
            JSONObject player = GetPlayerDataFromPlayerId(playerId);
            int reputation = (int)player["rating"].n;
            int city = Singleton<GameContext>.Instance.Player.GetCityFromReputation(reputation);
            // Integer division: city 5 gives min 1 + 1 = 2 and max 1 + 3 = 4.
            int min = 1 + Mathf.FloorToInt(city / 4);
            int max = 1 + Mathf.FloorToInt((city + 1) / 2);
            return Rand.Range(min, max + 1);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Only the earned cash and chips totals are exported.
    /// </summary>
    public JSONObject GenerateJson()
    {
        JSONObject json = new JSONObject();
        json.AddField("earnedCash", earnedCash);
        json.AddField("earnedChips", earnedChips);
        return json;
    }
}
