/*
 * Shows one player's energy as a whole-number count and a fill bar every frame, once Init has
 * bound it to that player in the scene's MatchController.
 */
using Lockstep;
using UnityEngine;
using UnityEngine.UI;

public class Mana : MonoBehaviour
{
    private MatchProcessor player;
    private Image image;
    private Text text;

    private bool initialized;

    public void Init(int playerId)
    {
        MatchController match = FindObjectOfType<MatchController>();
        player = match.players[playerId];
        image = GetComponent<Image>();
        text = transform.parent.FindChild("ManaCount").GetComponent<Text>();

        initialized = true;
    }

    private void Update()
    {
        if (initialized == false)
        {
            return;
        }

        // The count is floored, so 3.7 available energy shows as 3.
        text.text = FixedMath.ToInt(FixedMath.Floor(player.GetAvailableEnergy())).ToString();

        // The fill is available energy over max energy, or zero when energy is not above zero.
        if (player.energy > 0)
        {
            image.fillAmount = player.GetAvailableEnergy().ToFloat() / player.maxEnergy.ToFloat();
        }
        else
        {
            image.fillAmount = 0f;
        }
    }
}
