/*
 * Thin pass-through to Unity's Resources.Load, for untyped and typed loading.
 */
using UnityEngine;

public static class GSResources
{
    public static Object Load(string path)
    {
        return Resources.Load(path);
    }

    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}
