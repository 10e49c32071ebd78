// Stand-in for Unity's UnityEngine.SceneManagement.Scene (engine is not rebuilt): scenes are names only.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }
    }
}
