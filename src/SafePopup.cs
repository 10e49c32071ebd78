using UnityEngine;

/// <summary>
/// The shared safe popup, for a safe in the shop, a safe slot or the skull safe.
/// </summary>
public class SafePopup : MonoBehaviour
{
    public enum SafeImageState
    {
        Normal,
        Skull,
    }

    /// <summary>
    /// The slot whose safe is shown; null when the safe is not in a slot.
    /// </summary>
    public SafeBase safeItem;

    public void SetSafeImageState(SafeImageState state)
    {
        transform.FindDeepChild("SkullIcon").gameObject.SetActive(state == SafeImageState.Skull);
    }
}
