using UnityEngine;

/// <summary>
/// The crew screen: the battle deck's slots and the other cards. One card is selected at a time;
/// its overlay offers Use, which puts it into the deck in place of the deck card tapped next, and
/// Info, which opens the unit info popup with the upgrade offered.
/// </summary>
public class CrewPanel : CrewController
{
    public enum Sort
    {
        Name,
        Rarity,
        Cost,
    }

    /// <summary>
    /// The Use and Info overlay shown over the selected card.
    /// </summary>
    public GameObject selectionLayoutPrefab;

    private BasicCardInfo selected;
    private GameObject selectionLayout;
    private BasicCardInfo cardToUse;
    private Transform crewCards;
    private Transform[] deckSlots;

    void Awake()
    {
        cardPopup = GameObject.Find("Popups").transform.FindChild("UnitInfoPopup").gameObject;
        crewCards = transform.FindDeepChild("CrewCards");
        Player player = Singleton<GameContext>.Instance.Player;
        deckSlots = new Transform[player.decks.GetLength(1)];
        for (int i = 0; i < deckSlots.Length; i++)
        {
            deckSlots[i] = transform.FindDeepChild("BattleCrewSlot" + (i + 1));
        }
    }

    void Start()
    {
        Fill();
    }

    /// <summary>
    /// Deck cards go into their slots; the other unlocked cards and, locked, those of cities not
    /// reached yet go into the crew list.
    /// </summary>
    public void Fill()
    {
        Deselect();
        Clear(crewCards);
        Player player = Singleton<GameContext>.Instance.Player;
        for (int i = 0; i < deckSlots.Length; i++)
        {
            Clear(deckSlots[i]);
            string id = player.decks[player.activeDeck, i];
            if (!string.IsNullOrEmpty(id))
            {
                CreateCrewCard(player.cards[id], unlockedCardPrefab, deckSlots[i], true);
            }
        }
        foreach (Card card in player.cards.Values)
        {
            if (GetDeckIndex(card.id) >= 0)
            {
                continue;
            }
            if (card.unlocked)
            {
                CreateCrewCard(card, unlockedCardPrefab, crewCards);
            }
            else if (card.data.city > player.currentCity)
            {
                CreateCrewCard(card, lockedCardPrefab, crewCards);
            }
        }
    }

    public override void OnCardSelection(BasicCardInfo info)
    {
        int slot = System.Array.IndexOf(deckSlots, info.transform.parent);
        if (cardToUse != null && slot >= 0)
        {
            // The two tiles swap cards: the deck card goes where the used card was.
            Player player = Singleton<GameContext>.Instance.Player;
            Card deckCard = info.card;
            player.decks[player.activeDeck, slot] = cardToUse.card.id;
            info.SetCard(cardToUse.card, this, true);
            cardToUse.SetCard(deckCard, this);
            cardToUse = null;
            player.SaveState();
            return;
        }

        if (selected != null && selected != info)
        {
            selected.OnDeselect();
        }
        selected = info;

        Destroy(selectionLayout);
        selectionLayout = Instantiate(selectionLayoutPrefab, transform, false);
        selectionLayout.GetComponent<SelectionLayout>().SetCardObject(info.gameObject);
    }

    public override void OnUse()
    {
        if (selected != null && selected.card.unlocked)
        {
            cardToUse = selected;
            Deselect();
        }
    }

    public override void OnInfo(BasicCardInfo info)
    {
        if (info is LockedCardInfo)
        {
            PopupController.main.GetFirstPopup(PopupType.LockedUnitInfo).GetComponent<LockedCrewInfoPopup>().SetCard(info.card);
            PopupController.main.Show(PopupType.LockedUnitInfo);
            return;
        }
        cardPopup.GetComponent<CrewInfoPopup>().SetCard(info, true);
        PopupController.main.Show(PopupType.UnitInfo);
    }

    public override void Deselect()
    {
        if (selected != null)
        {
            selected.OnDeselect();
            selected = null;
        }
        Destroy(selectionLayout);
        selectionLayout = null;
    }

    int GetDeckIndex(string id)
    {
        Player player = Singleton<GameContext>.Instance.Player;
        for (int i = 0; i < deckSlots.Length; i++)
        {
            if (player.decks[player.activeDeck, i] == id)
            {
                return i;
            }
        }
        return -1;
    }

    void Clear(Transform parent)
    {
        foreach (Transform child in parent)
        {
            Destroy(child.gameObject);
        }
        // Destroy waits for the end of the frame; the new cards must not sit beside the old ones.
        parent.DetachChildren();
    }
}
