// Stand-in for Unity's UnityEngine.SceneManagement.LoadSceneMode (engine is not rebuilt).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
