/*
 * Holds the safe that a green chips exchange button stands for.
 */
using UnityEngine;

public class GreenChipsSafeItem : MonoBehaviour {

  public Safe safe;

}
