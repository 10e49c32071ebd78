using Spine.Unity;
using UnityEngine;

/// <summary>
/// Spine visuals of a spell.
/// </summary>
public class SpellAnimator : MonoBehaviour
{
    public static readonly string ANIMATION_PROGRESS = "progress";

    /// <summary>
    /// Loops the spell's effect, as shown in card info.
    /// </summary>
    public void AnimateForDisplay()
    {
        GetComponent<SkeletonAnimation>().state.SetAnimation(0, ANIMATION_PROGRESS, true);
    }
}
