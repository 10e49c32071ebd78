// Stand-in for Unity's UnityEngine.Debug: messages go to the console (engine is not rebuilt).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // A setting: false by default, as in a release build.
        public static bool isDebugBuild { get; set; }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

    }
}
