using UnityEngine;

public static class MenuShops
{
    public static void Layout(GameObject canvas)
    {
    }
}
