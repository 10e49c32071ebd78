using System;

/// <summary>
/// A child of the scene's "Popups" object; PopupController finds it by its type.
/// </summary>
public class Popup : ExPanel
{
    public PopupType type;

    public event Action Close;

    public override void Hide()
    {
        base.Hide();
        if (Close != null)
        {
            Close();
        }
    }

    public void Pop()
    {
        PopupController.main.Pop(this);
    }
}
