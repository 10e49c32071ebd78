using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts a number shown in a Text from the current value up (or down) to a new one over a
/// given time.
/// </summary>
public class TextIncrementer : MonoBehaviour
{
    private Text text;
    private string format;
    private float currentValue;
    private float startValue;
    private float targetValue;
    private float duration;
    private float elapsed;

    public void SetCurrentValue(int value)
    {
        currentValue = value;
    }

    public void AddValue(Text text, int value, float duration, string format = null)
    {
        this.text = text;
        this.format = format;
        this.duration = duration;
        startValue = currentValue;
        targetValue = value;
        elapsed = 0f;
        ShowValue();
    }

    void Update()
    {
        if (text != null && elapsed < duration)
        {
            elapsed += Time.deltaTime;
            ShowValue();
        }
    }

    private void ShowValue()
    {
        currentValue = elapsed < duration ? Mathf.Lerp(startValue, targetValue, elapsed / duration) : targetValue;
        text.text = Mathf.RoundToInt(currentValue).ToString(format);
    }
}
