// Stand-in for Unity's UnityEngine.ParticleSystem (engine is not rebuilt): nothing is drawn; playing shows nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
