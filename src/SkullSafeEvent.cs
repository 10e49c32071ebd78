/*
 * Plays a short scale punch on the skull safe and its progress bar. It then takes one delayed
 * skull from the player and redraws the safe.
 */
using DG.Tweening;
using UnityEngine;

public class SkullSafeEvent : MonoBehaviour
{
    private GameObject skullSafe;
    private GameObject skullProgressBar;


    private void Awake() {
        var battle = GameObject.Find("BattleBG/Battle");
        skullSafe = battle.transform.Find("SkullSafe").gameObject;
        skullProgressBar = battle.transform.Find("SkullSafeBottom").gameObject;
    }


    public void GiveSkull() {
        // Completing any running tween first keeps repeated calls from stacking scale.
        skullSafe.transform.DOKill(true);
        skullSafe.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 1), 0.2f, 1, 1f);
        skullProgressBar.transform.DOKill(true);
        skullProgressBar.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 1), 0.2f, 1, 1f);
        // The count is clamped at zero, so a call with no delayed skulls leaves it at 0.
        Singleton<GameContext>.Instance.Player.delayedSkulls = Mathf.Max(Singleton<GameContext>.Instance.Player.delayedSkulls - 1, 0);
        skullSafe.GetComponent<SafeSkull>().Refresh();
    }
}
