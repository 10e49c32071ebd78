using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the graphic's alpha between lowAlpha and 1 and back, once per period.
/// </summary>
public class GlowPulse : MonoBehaviour
{
    public float lowAlpha;
    public float period = 1f;

    private Graphic graphic;
    private float time;

    void Awake()
    {
        graphic = GetComponent<Graphic>();
    }

    void Update()
    {
        time += Time.deltaTime;
        Color color = graphic.color;
        color.a = Mathf.Lerp(lowAlpha, 1f, Mathf.PingPong(time * 2f / period, 1f));
        graphic.color = color;
    }
}
