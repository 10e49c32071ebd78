// Stand-in for Unity's UnityEngine.Input: keys are pressed through UnityHost (engine is not rebuilt).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressedSinceLastFrame = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return downThisFrame.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key) || downThisFrame.Contains(key);
        }

        // Called at the start of a frame: what was pressed since the last one shows now.
        internal static void BeginFrame()
        {
            downThisFrame.Clear();
            downThisFrame.UnionWith(pressedSinceLastFrame);
            pressedSinceLastFrame.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            pressedSinceLastFrame.Clear();
            downThisFrame.Clear();
        }
    }
}
