using UnityEngine;

public static class MenuSlotsCrew
{
    public static void Layout(GameObject canvas)
    {
    }
}
