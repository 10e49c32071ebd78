using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the godfather's cut taken from a reward, at the reward's place, for displayTime.
/// </summary>
public class GodfatherTaxTrigger : MonoBehaviour
{
    public float displayTime = 1.5f;

    public void Play(int amount, Vector3 position)
    {
        Play(amount, position, Vector3.one);
    }

    public void Play(int amount, Vector3 position, Vector3 scale)
    {
        gameObject.SetActive(true);
        transform.position = position;
        transform.localScale = scale;
        GetComponentInChildren<Text>().text = "-" + amount;

        StopAllCoroutines();
        StartCoroutine(HideAfterDisplayTime());
    }

    private IEnumerator HideAfterDisplayTime()
    {
        yield return new WaitForSeconds(displayTime);
        gameObject.SetActive(false);
    }
}
