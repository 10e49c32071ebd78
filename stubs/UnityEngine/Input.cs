// Stand-in for Unity's UnityEngine.Input: keys are pressed through UnityHost (engine is not rebuilt).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> pressedSinceLastFrame = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> releasedSinceLastFrame = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> downThisFrame = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> upThisFrame = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return downThisFrame.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key) || downThisFrame.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return upThisFrame.Contains(key);
        }

        // Called at the start of a frame: what was pressed or released since the last one shows now.
        internal static void BeginFrame()
        {
            downThisFrame.Clear();
            upThisFrame.Clear();
            downThisFrame.UnionWith(pressedSinceLastFrame);
            upThisFrame.UnionWith(releasedSinceLastFrame);
            pressedSinceLastFrame.Clear();
            releasedSinceLastFrame.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            pressedSinceLastFrame.Clear();
            releasedSinceLastFrame.Clear();
            downThisFrame.Clear();
            upThisFrame.Clear();
        }
    }
}
