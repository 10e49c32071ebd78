// Stand-in for Unity's UnityEngine.CanvasGroup (engine is not rebuilt): holds its values, nothing is drawn.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
