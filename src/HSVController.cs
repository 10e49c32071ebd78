using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While CycleHue is on, the graphic's colour runs round the hue circle; off, it keeps its own
/// colour.
/// </summary>
public class HSVController : MonoBehaviour
{
    public bool CycleHue;
    public float cyclesPerSecond = 0.5f;

    private Graphic graphic;
    private Color baseColor;
    private float hue;

    void Awake()
    {
        graphic = GetComponent<Graphic>();
        baseColor = graphic.color;
    }

    void Update()
    {
        if (CycleHue)
        {
            hue = Mathf.Repeat(hue + Time.deltaTime * cyclesPerSecond, 1f);
            // Full saturation and value, so each channel is a clamped triangle wave of the hue.
            graphic.color = new Color(Mathf.Clamp01(Mathf.Abs(hue * 6f - 3f) - 1f),
                                      Mathf.Clamp01(2f - Mathf.Abs(hue * 6f - 2f)),
                                      Mathf.Clamp01(2f - Mathf.Abs(hue * 6f - 4f)),
                                      baseColor.a);
        }
        else
        {
            graphic.color = baseColor;
        }
    }
}
