// Stand-in for Unity's UnityEngine.Events.UnityAction (engine is not rebuilt).
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}
