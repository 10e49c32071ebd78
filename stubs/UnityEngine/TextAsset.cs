// Stand-in for Unity's UnityEngine.TextAsset (engine is not rebuilt): a resource file's text.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;

        internal TextAsset(string name, string content)
        {
            this.name = name;
            this.content = content;
        }

        public string text
        {
            get { return content; }
        }
    }
}
