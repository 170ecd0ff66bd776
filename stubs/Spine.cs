// Stands in for the Spine runtime (Spine, Spine.Unity): the skeleton animation keeps the animation each
// track was told to play and the skin it was given. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        public string skin { get; private set; }

        public void SetSkin(string skinName) { skin = skinName; }
        public void SetSlotsToSetupPose() { }
    }

    public class TrackEntry
    {
        public string animation { get; internal set; }
        public bool loop { get; internal set; }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { animation = animationName, loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) { return tracks.TryGetValue(trackIndex, out TrackEntry entry) ? entry : null; }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.AnimationState AnimationState { get; private set; } = new Spine.AnimationState();
        public Spine.Skeleton Skeleton { get; private set; } = new Spine.Skeleton();
    }
}
