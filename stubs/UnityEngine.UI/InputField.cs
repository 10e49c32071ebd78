// Stand-in for Unity's UnityEngine.UI.InputField (engine is not rebuilt): the text is held; typing is the host's part.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text = "";

        public void ActivateInputField()
        {
        }
    }
}
