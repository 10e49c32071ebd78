// Stand-in for Unity's UnityEngine.UI.Text (engine is not rebuilt): the text is held, nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
    }
}
