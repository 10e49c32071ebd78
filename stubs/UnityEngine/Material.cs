// Stand-in for Unity's UnityEngine.Material (engine is not rebuilt): nothing is rendered, so a material is a named asset.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
