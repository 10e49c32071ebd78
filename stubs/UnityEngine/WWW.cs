// Stand-in for Unity 5's UnityEngine.WWW (engine is not rebuilt): no network; a download is done at once and gives a blank texture.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly string url;

        public WWW(string url)
        {
            this.url = url;
        }

        public string error
        {
            get { return null; }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D blank = new Texture2D(8, 8);
                blank.name = url;
                return blank;
            }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }
    }
}
