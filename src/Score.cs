/*
 * Keeps two players' scores and shows them in child Text labels; when a crown building is
 * destroyed, the opposing player gains a point, or jumps straight to 3 for a headquarters.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
	Text player1Text, player2Text;

	int player1Score;
	int player2Score;

    void Start ()
    {
		// Labels are found here by child name, so Start must run before any HandleCrownDestruction
		// call.
		player1Text = transform.Find ("Player_1").GetComponent<Text> ();
		player1Text.text = player1Score.ToString ();

		player2Text = transform.Find ("Player_2").GetComponent<Text> ();
		player2Text.text = player2Score.ToString ();
	}

	public void HandleCrownDestruction (CrownBuilding crown)
	{
		// A RED crown scores for player 2; any other team scores for player 1.
		if (crown.team == Team.RED)
		{
			if (crown.headquarters)
			{
				// Assigned rather than added, so a score of 1 becomes 3, not 4.
				player2Score = 3;
			}
			else
			{
				player2Score++;
			}

			player2Text.text = player2Score.ToString ();
		}
		else
		{
			if (crown.headquarters)
			{
				player1Score = 3;
			}
			else
			{
				player1Score++;
			}

			player1Text.text = player1Score.ToString ();
		}
	}
}
