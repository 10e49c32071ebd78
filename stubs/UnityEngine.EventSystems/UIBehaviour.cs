// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (engine is not rebuilt).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
