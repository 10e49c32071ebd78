/*
 * Removes the whole parent object when KillObject is invoked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GhostContent : MonoBehaviour
{
	public void KillObject()
	{
		Destroy(transform.parent.gameObject);
	}
}
