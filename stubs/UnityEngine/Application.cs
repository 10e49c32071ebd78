// Stand-in for Unity's UnityEngine.Application (engine is not rebuilt): the stand-in plays a phone, so the purchase check stays in force.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // A setting; a folder under the temp folder by default.
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "GameStandIn");

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        // Unity saves PlayerPrefs and raises this event on quit; the host decides what quitting means.
        public static event Action quitting;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            if (quitting != null)
            {
                quitting();
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }
}
