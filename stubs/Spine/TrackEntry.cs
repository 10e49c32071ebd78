// Stand-in for Spine's Spine.TrackEntry (runtime not rebuilt): an animation set or queued on a track.
namespace Spine
{
    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public TrackEntry Next { get; internal set; }
    }
}
