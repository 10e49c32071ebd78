/*
 * Handles the enlarged copy of a selected card. Deselecting destroys the copy and restores the
 * decorations on the original; an exchange updates the green chips bank and both copies.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedCardTrigger : MonoBehaviour {
	[HideInInspector]
	public GameObject unselectedCard;

	public void Deselect() {
		gameObject.SetActive(false);
		Destroy(this.gameObject);
		// The original's paper background and tape are shown again only if it is still linked.
		if (unselectedCard != null) {
			unselectedCard.transform.Find("PaperBackground").gameObject.SetActive(true);
			unselectedCard.transform.Find("DuctTape").gameObject.SetActive(true);
		}
	}

	public void OnExchangeCards(int numCards) {
		if (unselectedCard != null) {
			this.GetComponent<CardInfo>().card = unselectedCard.GetComponent<CardInfo>().card;
		} else {
			Debug.LogError("This shouldn't happen, i think...");
		}

		GameObject.Find("GreenChipsBank").GetComponent<GreenChipsController>().OnExchangeCards(numCards);

		var card = this.GetComponent<CardInfo>().card;

		var exchangeButton = this.transform.Find("ExchangeButton2");
		// Below 10 copies the exchange button is disabled and the original's button mirrors it; at
		// 0 copies the original card is destroyed.
		if (card.count < 10) {
			exchangeButton.GetComponent<Button>().interactable = false;
		}

		if (unselectedCard != null) {
			var cardInfo = unselectedCard.GetComponent<CardInfo>();
			cardInfo.SetCard(card, null, false, BasicCardInfo.UpdateTypes.Image
					| BasicCardInfo.UpdateTypes.Rarity
					| BasicCardInfo.UpdateTypes.Count);
			unselectedCard.transform.Find("ExchangeButton2").GetComponent<Button>().interactable = exchangeButton.GetComponent<Button>().interactable;

			if (card.count == 0)
				Destroy(unselectedCard);
		}
	}
}
