/*
 * Places an action overlay at a selected card and forwards Use and Info presses to that card's
 * controller. SetCardObject must run before Start, because Start reads the card object's position
 * and configures buttons from it.
 */
using UnityEngine;

public class SelectionLayout : MonoBehaviour {
    public GameObject useBtn;
    [HideInInspector]
    public GameObject originalCardObj;

    void Start() {
        transform.position = originalCardObj.transform.position;
        ConfigureButtons();
    }

    public void SetCardObject (GameObject originalObj)
    {
        AudioManager.Instance.PlaySound(AudioManager.SoundClip.SelectCard);
        originalCardObj = originalObj;
    }

    void ConfigureButtons() 
    {
        Player player = Singleton<GameContext>.Instance.Player;
        CardInfo info = originalCardObj.GetComponent<CardInfo>();
        // Scans each slot of the active deck's row. If the card is already in the deck, Use is
        // hidden and "buttons" is set to 1; otherwise it is set to 2.
        for (int i = 0; i < player.decks.GetLength(1); i++) {
            if (player.decks[player.activeDeck,i] == info.card.id) {
                info.SetAnimationValue("buttons", 1);
                useBtn.SetActive(false);
                return;
            }
        }
        info.SetAnimationValue("buttons", 2);
        useBtn.SetActive(true);
    }

    public void OnUse()
    {
        originalCardObj.GetComponent<CardInfo>().controller.OnUse();
    }

    public void OnInfo()
    {
        CardInfo originalInfo = originalCardObj.GetComponent<CardInfo>();
        originalInfo.controller.OnInfo(originalInfo);
    }
}
