// Stand-in for Unity's UnityEngine.Application (engine is not rebuilt): the stand-in plays a phone, so the purchase check stays in force.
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

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            UnityHost.hasQuit = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
