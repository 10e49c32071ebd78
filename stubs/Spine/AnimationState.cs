// Stand-in for Spine's Spine.AnimationState (runtime not rebuilt): holds each track's animation and its queue; no time passes in it.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry { Animation = new Animation(animationName) };
            tracks[trackIndex] = entry;
            return entry;
        }

        // As in Spine, an empty track plays the animation at once; otherwise it is queued after the last one.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                return SetAnimation(trackIndex, animationName, loop);
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            last.Next = new TrackEntry { Animation = new Animation(animationName) };
            return last.Next;
        }
    }
}
