/*
 * Holds online match result data until Execute shows it in the game over panel.
 */
using UnityEngine;

public class PendingMatchResults
{
	private JSONObject matchData;

	public PendingMatchResults(JSONObject matchData)
	{
		this.matchData = matchData;
	}

	public void Execute()
	{
		GameOverPanel.Show(matchData, true, MatchController.MatchType.Online);
	}
}
