using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Full-screen windows, one per WindowType in enum order. Shown windows form a stack, so Pop
/// closes the one shown last.
/// </summary>
public class WindowController : MonoBehaviour
{
    public static WindowController main;

    public ExPanel[] windows;

    private List<ExPanel> shown = new List<ExPanel>();

    void Awake()
    {
        main = this;
    }

    void OnDestroy()
    {
        if (main == this)
        {
            main = null;
        }
    }

    public void Show(WindowType type)
    {
        ExPanel window = windows[(int)type];
        shown.Remove(window);
        shown.Add(window);
        window.Show();
    }

    public void Pop()
    {
        if (shown.Count > 0)
        {
            ExPanel window = shown[shown.Count - 1];
            shown.RemoveAt(shown.Count - 1);
            window.Hide();
        }
    }
}
