/*
 * Tracks tutorial progress as one ordered FtuePart, where every part before currentPart counts as
 * completed. CompletePart advances the part and saves player state. Start and StartBattle load the
 * scene for the first unfinished menu or battle part, and turning the tutorial off makes every
 * part count as completed.
 */
using UnityEngine;

public class FtueFlow : Singleton<FtueFlow>
{
	public bool isEnabled = true;

    public FtuePart currentPart;
	public bool isGoonCashCollected;

	public bool ftueSlotsSpin1;
	public bool ftueSlotsSpin2;

	public enum FtuePart {
        Intro,
        Battle1,
        CardUpgrade,
        Battle2,
        Slots,
        Battle3,
        Godfather,
        Finished
    }

    public FtueFlow()
    {
        // Release builds always enable the tutorial; debug builds take the flag from the Startup
        // object.
        if (!Debug.isDebugBuild)
        {
            isEnabled = true;
        }
        else
        {
            isEnabled = GameObject.FindObjectOfType<Startup>().enableTutorial;
        }
    }

    public void Start()
    {
        if (isEnabled && currentPart != FtuePart.Finished)
        {
            // Menu parts are checked in order: Intro, CardUpgrade, Slots, then Godfather, but
            // Godfather only once Battle3 is done. Battle parts go through StartBattle.
            if (!IsCompleted(FtuePart.Intro))
            {
                GoonSquadSceneManager.active.LoadScene("ftue_intro", true);
            }
            else if (!IsCompleted(FtuePart.CardUpgrade))
            {
                GoonSquadSceneManager.active.LoadScene("ftue_card_upgrade", true);
            }
            else if (!IsCompleted(FtuePart.Slots))
            {
                GoonSquadSceneManager.active.LoadScene("ftue_slots", true);
            }
            else if (!IsCompleted(FtuePart.Godfather) && IsCompleted(FtuePart.Battle3))
            {
                GoonSquadSceneManager.active.LoadScene("ftue_godfather", true);
            }
        }
    }

    public void StartBattle()
    {
        if (isEnabled && currentPart != FtuePart.Finished)
        {
            if (!IsCompleted(FtuePart.Battle1))
            {
                GoonSquadSceneManager.active.LoadScene("ftue_battle_1", true);
            }
            else if (!IsCompleted(FtuePart.Battle2))
            {
                GoonSquadSceneManager.active.LoadScene("ftue_battle_2", true);
            }
            else if (!IsCompleted(FtuePart.Battle3))
            {
                GoonSquadSceneManager.active.LoadScene("ftue_battle_3", true);
            }
        }
    }

    public bool IsCompleted(FtuePart part)
    {
        // With currentPart = Battle2, IsCompleted(CardUpgrade) is true because 2 < 3, while
        // IsCompleted(Battle2) is false.
        return IsFtueFinished() || part < currentPart;
    }

    public bool IsFtueFinished()
    {
        return !isEnabled || currentPart == FtuePart.Finished;
    }


    public void CompletePart(FtuePart part)
    {
        // currentPart becomes part + 1 whatever its previous value was. CompletePart(CardUpgrade)
        // gives Battle2, and CompletePart(Finished) clamps to Finished.
        int nextPartIndex = (int)part + 1;
        if (nextPartIndex > (int)FtuePart.Finished)
        {
            nextPartIndex = (int)FtuePart.Finished;
        }
        currentPart = (FtuePart)nextPartIndex;

        Singleton<GameContext>.Instance.Player.SaveState();
    }
}
