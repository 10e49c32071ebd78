// Stand-in for Unity's UnityEngine.Texture and Texture2D (engine is not rebuilt): blank images of a size, no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
