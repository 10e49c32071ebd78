using UnityEngine;

public class UnitAnimator : SpineAnimator
{
    /// <summary>
    /// Unity turns counter-clockwise from 0 to 360; the move animations count clockwise from
    /// straight up, from -180 to 180, in steps of 5 degrees. Negative angles face left.
    /// </summary>
    public static float ToOn5Degrees(float unityDegrees)
    {
        float degrees = Mathf.Repeat(180f - unityDegrees, 360f) - 180f;
        return Mathf.Round(degrees / 5f) * 5f;
    }
}
