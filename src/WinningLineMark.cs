/*
 * Writes a winning line's amount and multiplier into the Text components of two assigned label
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;


public class WinningLineMark : MonoBehaviour {
	
	public GameObject amountLabel;
	public GameObject multiplierLabel;

	public WinningLineMark (){}

	public void SetAmount(int amount){
		amountLabel.GetComponent<Text> ().text = amount.ToString();
	}
	
	public void SetMultiplier(float multiplier){
		// With a period decimal separator, 2.5 shows as x2.5.
		multiplierLabel.GetComponent<Text> ().text = "x" + multiplier.ToString();
	}
}
