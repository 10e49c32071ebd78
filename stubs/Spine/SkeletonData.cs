// Stand-in for Spine's Spine.SkeletonData (runtime not rebuilt): the animations are a list of names.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        readonly List<string> animationNames;

        public SkeletonData(List<string> animationNames)
        {
            this.animationNames = animationNames;
        }

        public Animation FindAnimation(string animationName)
        {
            return animationNames.Contains(animationName) ? new Animation(animationName) : null;
        }
    }
}
