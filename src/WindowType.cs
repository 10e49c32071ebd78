/// <summary>
/// Its order indexes WindowController.windows, so SafeOpenWindow picks element 0.
/// </summary>
public enum WindowType
{
    SafeOpenWindow,
}
