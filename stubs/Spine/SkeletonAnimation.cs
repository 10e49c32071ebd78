// Stand-in for Spine's Spine.Unity.SkeletonAnimation (runtime not rebuilt): animations are a list of names set on the component (prefab or test).
using System.Collections.Generic;

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public List<string> animationNames = new List<string>();

        [System.NonSerialized] public Skeleton skeleton;
        [System.NonSerialized] public AnimationState state;

        void Awake()
        {
            skeleton = new Skeleton(new SkeletonData(animationNames));
            state = new AnimationState();
        }
    }
}
