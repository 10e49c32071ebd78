// Stand-in for Unity's UnityEngine.ParticleSystem (engine is not rebuilt): nothing is drawn; it only knows whether it plays.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
