using UnityEngine;

public static class MenuSocial
{
    public static void Layout(GameObject canvas)
    {
    }
}
