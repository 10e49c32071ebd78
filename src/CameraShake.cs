using UnityEngine;

/// <summary>
/// Holds where the battle camera rests, the point a shake returns to.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public Vector3 initialCameraPosition;
}
