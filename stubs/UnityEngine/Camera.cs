// Stand-in for Unity's UnityEngine.Camera (engine is not rebuilt): holds its settings, nothing is rendered.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera tagged "MainCamera", as in Unity.
        public static Camera main
        {
            get
            {
                foreach (Camera c in UnityHost.FindLiveObjects(typeof(Camera)))
                {
                    if (c.enabled && c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }
    }
}
