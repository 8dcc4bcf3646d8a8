// Stand-in for the Spine runtime's UI skeleton (Spine.Unity.SkeletonGraphic): keeps the animation tracks the game sets; nothing is drawn or animated.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public string animationName;
        public bool loop;
        public float delay;
    }

    public class AnimationState
    {
        readonly Dictionary<int, List<TrackEntry>> tracks = new Dictionary<int, List<TrackEntry>>();

        // Replaces what the track plays (and its queue).
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { animationName = animationName, loop = loop };
            tracks[trackIndex] = new List<TrackEntry> { entry };
            return entry;
        }

        // What the track plays now (null when nothing).
        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out List<TrackEntry> list) && list.Count > 0 ? list[0] : null;
        }

        // Queues an animation after the track's current one.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { animationName = animationName, loop = loop, delay = delay };
            if (!tracks.TryGetValue(trackIndex, out List<TrackEntry> list)) tracks[trackIndex] = list = new List<TrackEntry>();
            list.Add(entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public string startingAnimation = "";
        public bool startingLoop;

        AnimationState state;

        public AnimationState AnimationState
        {
            get
            {
                if (state == null)
                {
                    state = new AnimationState();
                    if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
                }
                return state;
            }
        }
    }
}
