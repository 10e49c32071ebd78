/*
 * A menu page that, besides the alpha fade, stops the Animators on its slot lights and on every
 * button while hidden and restarts them when shown.
 */
using UnityEngine;

public class MenuSlotsContent : MenuContent
{
    private Animator lights;
    private Animator[] buttons;

    protected override void Awake()
    {
        base.Awake();
        lights = transform.FindDeepChild("Slots/Box/Frame/Lights").GetComponent<Animator>();
        // Collects the Animators on the Buttons object itself and on all its children.
        buttons = transform.FindDeepChild("Slots/Box/Buttons").GetComponentsInChildren<Animator>();
    }

    public override void Hide()
    {
        base.Hide();
        lights.enabled = false;

        foreach (var button in buttons)
        {
            button.enabled = false;
        }
    }

    public override void Show()
    {
        base.Show();
        lights.enabled = true;

        foreach (var button in buttons)
        {
            button.enabled = true;
        }
    }
}
