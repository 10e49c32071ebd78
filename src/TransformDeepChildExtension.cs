using System.Collections.Generic;
using UnityEngine;

public static class TransformDeepChildExtension
{
    /// <summary>
    /// Breadth-first search for a descendant by name. In a path "a/b" only "a" is searched for;
    /// the rest is looked up relative to it.
    /// </summary>
    public static Transform FindDeepChild(this Transform parent, string nameOrPath)
    {
        int slash = nameOrPath.IndexOf('/');
        string name = slash < 0 ? nameOrPath : nameOrPath.Substring(0, slash);
        string rest = slash < 0 ? null : nameOrPath.Substring(slash + 1);

        var queue = new Queue<Transform>();
        queue.Enqueue(parent);
        while (queue.Count > 0)
        {
            foreach (Transform child in queue.Dequeue())
            {
                if (child.name == name)
                {
                    if (rest == null)
                    {
                        return child;
                    }
                    Transform found = child.Find(rest);
                    if (found != null)
                    {
                        return found;
                    }
                }
                queue.Enqueue(child);
            }
        }
        return null;
    }
}
