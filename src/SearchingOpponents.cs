/*
 * Provides handlers for the searching-for-match popup: hide it, play its Exit animation state, or
 * cancel matchmaking through the game loader.
 */
using UnityEngine;

public class SearchingOpponents : MonoBehaviour
{
	public void DisablePopup()
	{
		Singleton<GameContext>.Instance.ui.searchingForMatchPopup.SetActive(false);
	}

	public void PlayExitAnimation()
	{
		GetComponent<Animator>().Play("Exit");
	}

	public void CancelSearch()
	{
		Singleton<GameContext>.Instance.GameLoader.CancelSearchingForMatch();
	}
}
