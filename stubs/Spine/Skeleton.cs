// Stand-in for Spine's Spine.Skeleton (runtime not rebuilt): holds its data and the flip; nothing is drawn.
namespace Spine
{
    public class Skeleton
    {
        public SkeletonData data;
        public bool flipX;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
        }
    }
}
