// Stand-in for Spine's Spine.Animation (runtime not rebuilt): only the name is held.
namespace Spine
{
    public class Animation
    {
        public Animation(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
