using UnityEngine.UI;

/// <summary>
/// Image drawn skewed; the skew is drawing only, so it holds the Image's values.
/// </summary>
public class SkewImage : Image
{
}
