/*
 * Shows a player's goons in two tabs: a grid of sixteen cards and a stats grid with one row per
 * goon. Callers fill the goon list with ClearGoons and AddGoon, then call UpdateGoons to bind
 * goons to cards by position and rebuild the stats rows. OnSort steps to the next sort key,
 * reorders the list, and moves each goon's card and stat row to match. Clicking a card shows one
 * shared selection layout, which is hidden again by switching tabs, re-sorting or Deselect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LocalizedString;

public class GoonsPanel : MonoBehaviour
{
	public enum Sort { Name, Cash, Chips, Reputation, Count };
	/// <summary>
	/// Holds one goon's values and optional references to its card and stat row, so Reposition can
	/// move both views together.
	/// </summary>
	public class Goon
	{
		private GoonCard card;
		private GoonStat stat;
		public string id;
		public string name;
		public string avatarUrl;
        public string timestamp;
		public int rep, cash, chips;
		public int level;
		public bool gift;

		public Goon(string id, int level, string name, string avatarUrl, int rep, int cash, int chips, bool gift, string timestamp = "")
		{
			Update(id, level, name, avatarUrl, rep, cash, chips, gift, timestamp);
		}

		/// <summary>
		/// Overwrites every field. If timestamp is omitted it becomes an empty string.
		/// </summary>
		public void Update(string id, int level, string name, string avatarUrl, int rep, int cash, int chips, bool gift, string timestamp = "")
		{
            this.level = level;
            this.id = id;
			this.name = name;
			this.avatarUrl = avatarUrl;
			this.rep = rep;
			this.cash = cash;
			this.chips = chips;
			this.gift = gift;
            this.timestamp = timestamp;
		}

		public void SetCardRef(GoonCard card)
		{
			this.card = card;
		}

		public void SetStatRef(GoonStat stat)
		{
			this.stat = stat;
		}

		/// <summary>
		/// Sets both views to sibling index i so their order in the grids follows the sorted list.
		/// A view with no reference is left where it is.
		/// </summary>
		public void Reposition(int i)
		{
			if (card != null) card.transform.SetSiblingIndex(i);
			if (stat != null) stat.transform.SetSiblingIndex(i);
		}
	}

	public enum GoonTabs
	{
		Stats,
		Goons
	}

	private GameObject selectionLayout;
	private GoonCard selectedCard;
	/// <summary>
	/// Sets how many cards AddGoons creates. Goons past this count get no card, but AddStats still
	/// gives them a stat row.
	/// </summary>
	private static readonly int GOON_COUNT = 16;
	public GameObject goonPrefab, statPrefab;
	private List<Goon> goons = new List<Goon>();
	private Transform goonGrid, statsGrid;
	private Transform statsTransform, goonsTransform;
	private List<GoonCard> myGoons = new List<GoonCard>();
	private List<GoonStat> myStats = new List<GoonStat>();
	/// <summary>
	/// Starting at Count makes the first OnSort fall through to the default case and sort by name.
	/// </summary>
	private Sort sortBy = Sort.Count;
	private Text sortByText;

	void Awake()
	{
		goonsTransform = transform.FindDeepChild("GoonsGridPanel");
		statsTransform = transform.FindDeepChild("StatsGridPanel");
		goonGrid = goonsTransform.FindDeepChild("GoonsGrid");
		statsGrid = statsTransform.FindDeepChild("StatsGrid");
		sortByText = transform.FindDeepChild("SortBtn/Text").GetComponent<Text>();
		selectionLayout = transform.FindDeepChild("GoonSelectionLayout").gameObject;
		selectionLayout.GetComponent<GoonSelectionLayout>().SetPanel(this);
		// This must come after selectionLayout is found, because OnSwitchTab calls Deselect, which
		// uses it.
		OnSwitchTab(GoonTabs.Goons);
		AddGoons();
    }

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so enabling the panel again does not
        // subscribe twice.
        GFSwitcherElement[] tabButtons = transform.FindDeepChild("Buttons").GetComponentsInChildren<GFSwitcherElement>();
        foreach (GFSwitcherElement tabButton in tabButtons)
        {
            tabButton.onTabSelected += OnSwitchTab;
        }
    }

    void OnDisable()
    {
        GFSwitcherElement[] tabButtons = transform.FindDeepChild("Buttons").GetComponentsInChildren<GFSwitcherElement>();
        foreach (GFSwitcherElement tabButton in tabButtons)
        {
            tabButton.onTabSelected -= OnSwitchTab;
        }
    }

    private void OnSwitchTab(GoonTabs tab)
	{
        goonsTransform.gameObject.SetActive(tab != GoonTabs.Stats);
        statsTransform.gameObject.SetActive(tab == GoonTabs.Stats);
        Deselect();
    }

	public void UpdateGoons()
	{
		for(int i = 0; i < myGoons.Count; i++)
		{
			// Cards past the end of the goon list get null. For example, with 5 goons, cards 5 to
			// 15 are cleared.
			myGoons[i].SetGoon(goons.Count <= i ? null : goons[i]);
			myGoons[i].UpdateGoon();
		}
		AddStats();
	}

	public GoonCard GetGoonCard(string id)
	{
		// Cards beyond the number of goons hold null.
		return myGoons.Find(g => g.GetGoon() != null && g.GetGoon().id == id);
	}

	public void ClearGoons()
	{
		goons.Clear();
	}

	public void AddGoon(Goon goon)
	{
		goons.Add(goon);
	}

    /// <summary>
    /// Each call moves one step through Count/Reputation → Name → Cash → Chips → Reputation → Name.
    /// Name sorts A–Z. Cash, chips and rep sort highest first. The default case keeps the name
    /// label set before the switch.
    /// </summary>
    public void OnSort(bool animate = true)
	{
		string sortLabel = "Sorted by name".T("GOON_SORT_BY_NAME");
		switch(sortBy)
		{
			case Sort.Name:
				sortBy = Sort.Cash;
				sortLabel = "Sorted by cash".T("GOON_SORT_BY_CASH");
				goons = goons.OrderByDescending(o => o.cash).ToList();
				break;
			case Sort.Cash:
				sortBy = Sort.Chips;
				sortLabel = "Sorted by chips".T("GOON_SORT_BY_CHIPS");
				goons = goons.OrderByDescending(o => o.chips).ToList();
				break;
			case Sort.Chips:
				sortBy = Sort.Reputation;
				sortLabel = "Sorted by rep".T("GOON_SORT_BY_REP");
				goons = goons.OrderByDescending(o => o.rep).ToList();
				break;
			default:
				sortBy = Sort.Name;
				goons = goons.OrderBy(o => o.name).ToList();
				break;
		}
		sortByText.text = sortLabel;
		Rearrange(animate);
	}

	public void AddGoons()
	{
		for(int i = 0; i < GOON_COUNT; i++)
		{
			Goon goon = goons.Count <= i ? null : goons[i];
			GoonCard card = Instantiate(goonPrefab, goonGrid, false).GetComponent<GoonCard>();
			card.SetGoon(goon);
			card.SetPanel(this);
			myGoons.Add(card);
		}
		goonGrid.GetComponent<LooseGridLayout>().dirty = true;
	}

	public void AddStats()
	{
		// All existing rows are destroyed and rebuilt, so each call reflects the current goon
		// order and count.
		foreach (Transform child in statsGrid)
		{
			GameObject.Destroy(child.gameObject);
        }
		myStats.Clear();
		foreach(var goon in goons)
		{
			GoonStat stat = Instantiate(statPrefab, statsGrid, false).GetComponent<GoonStat>();
			stat.SetGoon(goon);
			myStats.Add(stat);
			stat.UpdateGoon();
		}
		statsGrid.GetComponent<LooseGridLayout>().dirty = true;
	}

	private void Rearrange(bool animate = true)
	{
		// Index i follows the newly sorted list. Both grid layouts are then told to place their
		// children in the new order, with animation if requested.
		for (int i = 0; i < goons.Count; i++)
		{
			goons[i].Reposition(i);
		}
		goonGrid.GetComponent<LooseGridLayout>().UpdateChildren(animate);
		statsGrid.GetComponent<LooseGridLayout>().UpdateChildren(animate);
		Deselect();
	}

	private void AddRandomGoons()
	{
		int numToAdd = GOON_COUNT;
		for (int i = 0; i < numToAdd; i++)
		{
			myGoons.Add(Instantiate(goonPrefab, goonGrid, false).GetComponent<GoonCard>());
		}
		goonGrid.GetComponent<LooseGridLayout>().UpdateChildren(false);
		foreach (var card in myGoons)
		{
			myStats.Add(Instantiate(statPrefab, statsGrid, false).GetComponent<GoonStat>());
		}
		statsGrid.GetComponent<LooseGridLayout>().UpdateChildren(false);
	}

	public void ShowSelection(GoonCard card)
	{
		// Clicking the card that is already shown does nothing. Clicking another card hides the
		// layout first, then shows it again for the new card.
		if (selectionLayout == null || (selectedCard == card && selectionLayout.activeSelf)) return;
		Deselect();
		selectedCard = card;
		selectionLayout.GetComponent<GoonSelectionLayout>().card = card;
		selectionLayout.SetActive(true);
	}

	public void Deselect()
	{
        // Depends on selectionLayout having been set in Awake.
        selectionLayout.SetActive(false);
        selectedCard = null;
	}
}
