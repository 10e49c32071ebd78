// Stand-in for Unity's UnityEngine.Events.UnityAction (engine is not rebuilt).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
