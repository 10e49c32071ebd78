using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's canvas. It registers itself with GameContext and redraws the menu from the
/// player's state.
/// </summary>
public class UI : MonoBehaviour
{
    public enum RefreshTypes
    {
        Default,
        TopHud,
    }

    public GameObject mainMenu;
    public CrewPanel CrewPanel;
    public GodfatherUI godfatherUI;
    public GameObject searchingForMatchPopup;
    public GameObject spinner;

    public Text nameText;
    public Text levelText;
    public Text cashText;

    public Button coopButton;
    public Button deathmatchButton;

    /// <summary>
    /// Set when card counts or levels changed, so the crew panel is filled again on the next frame.
    /// </summary>
    private bool dirty;

    void Awake()
    {
        Singleton<GameContext>.Instance.ui = this;
    }

    void Start()
    {
        Refresh();
        if (Singleton<GameContext>.Instance.Network.updateRequired)
        {
            transform.FindDeepChild("ForceUpdatePopup").gameObject.SetActive(true);
        }
        SafeSkull skullSafe = GetComponentInChildren<SafeSkull>(true);
        if (skullSafe != null)
        {
            skullSafe.Init(Singleton<GameContext>.Instance.Player.safeController.skullSafe);
            StartCoroutine(SecUpdate(skullSafe, GetComponentInChildren<SkullSafeEvent>(true)));
        }
    }

    void Update()
    {
        if (dirty)
        {
            CrewPanel.Fill();
            dirty = false;
        }
        // Back opens the exit popup and closes it again.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameObject exit = transform.FindDeepChild("ExitPopup").gameObject;
            exit.SetActive(!exit.activeSelf);
        }
    }

    /// <summary>
    /// Each second the skull safe counts its cooldown and one skull won in a match arrives.
    /// </summary>
    IEnumerator SecUpdate(SafeSkull skullSafe, SkullSafeEvent skullEvent)
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            skullSafe.SecUpdate();
            if (Singleton<GameContext>.Instance.Player.delayedSkulls > 0)
            {
                skullEvent.GiveSkull();
            }
        }
    }

    /// <summary>
    /// TopHud redraws only the player's name, level and cash; Default redraws the shops and the
    /// match buttons as well.
    /// </summary>
    public void Refresh(RefreshTypes type = RefreshTypes.Default)
    {
        Player player = Singleton<GameContext>.Instance.Player;
        nameText.text = player.name;
        levelText.text = player.level.ToString();
        cashText.text = player.GetCash().ToString();

        if (type == RefreshTypes.TopHud)
        {
            return;
        }

        // Only active shops: an inactive one has not run Awake yet.
        foreach (Shop shop in GetComponentsInChildren<Shop>())
        {
            shop.Refresh();
        }
        foreach (CardShop cardShop in GetComponentsInChildren<CardShop>())
        {
            cardShop.Refresh();
        }
        // Hidden ones too, so a featured card hidden by its arranger can show again.
        foreach (FeaturedCard featuredCard in GetComponentsInChildren<FeaturedCard>(true))
        {
            featuredCard.Refresh();
        }

        UnlockMatchButtons();
    }

    public void SetDirty()
    {
        dirty = true;
    }

    public void ShowSpinner()
    {
        spinner.SetActive(true);
    }

    public void ShowMessage(string message)
    {
        PopupController.main.Show(PopupType.Generic).GetComponent<GenericPopup>().Setup(string.Empty, message);
    }

    /// <summary>
    /// Empties the menu slot that showed the safe.
    /// </summary>
    public void RemoveSafe(Safe safe)
    {
        foreach (SafeBase slot in GetComponentsInChildren<SafeBase>(true))
        {
            if (slot.safe == safe)
            {
                slot.safe = null;
                slot.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The SafePanel's button: opens the first safe won and waiting.
    /// </summary>
    public void OpenWaitingSafe()
    {
        SafeController safeController = Singleton<GameContext>.Instance.Player.safeController;
        if (safeController.safes.Count > 0)
        {
            safeController.OpenSafe(safeController.safes[0]);
            Singleton<GameContext>.Instance.Player.SaveState();
            Refresh();
        }
    }

    public void SetPlayersName(string name)
    {
        Singleton<GameContext>.Instance.Player.SetName(name);
        nameText.text = name;
    }

    public void UnlockMatchButtons()
    {
        Player player = Singleton<GameContext>.Instance.Player;
        coopButton.interactable = player.coopUnlocked;
        deathmatchButton.interactable = player.deathmatchUnlocked;
    }

    /// <summary>
    /// The battle buttons (Arena/Online, coop, deathmatch): the tutorial's battles come first;
    /// after them the server is asked for a match of the type (1 versus, 2 coop, 3 deathmatch).
    /// </summary>
    public void OnBattleButton(int type)
    {
        FtueFlow ftue = Singleton<FtueFlow>.Instance;
        if (!ftue.IsCompleted(FtueFlow.FtuePart.Battle3))
        {
            Singleton<GameContext>.Instance.matchType = MatchController.MatchType.Ftue;
            ftue.StartBattle();
            return;
        }
        searchingForMatchPopup.SetActive(true);
        var data = new JSONObject();
        data.AddField("type", type);
        // The pinger's fastest of the configured match hosts (-1 while unknown).
        data.AddField("host", Singleton<GameContext>.Instance.Startup.pinger.GetBestHostIndex());
        Singleton<GameContext>.Instance.Network.socket.Emit("getMatch", data);
    }
}
