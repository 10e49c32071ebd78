// Stand-in for Unity's UnityEngine.Screen (engine is not rebuilt): a phone screen whose size is a setting.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }
}
