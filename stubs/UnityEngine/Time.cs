// Stand-in for Unity's UnityEngine.Time; advanced only by UnityHost.Step (engine is not rebuilt).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int renderedFrameCount { get; internal set; }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            realtimeSinceStartup = 0f;
            renderedFrameCount = 0;
        }
    }
}
