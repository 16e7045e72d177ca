// Stand-in for spine-unity 3.x (Spine.AnimationState, TrackEntry, Spine.Unity.SkeletonRenderer / SkeletonAnimation /
// SkeletonDataAsset; plug-in not available): no rendering, the animation state only. An animation has no length here
// (the skeleton data is an asset), so each one lasts AnimationState.DefaultDuration seconds; Complete fires at each end.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; private set; }
        public float Duration { get; set; }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float Time { get; set; }
        internal int completedLoops;
    }

    public class AnimationState
    {
        // Length of every animation (the real length is in the skeleton data asset, which is not in the code).
        public static float DefaultDuration = 1f;

        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event CompleteDelegate Complete;

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName, DefaultDuration), Loop = loop };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count) tracks[trackIndex] = null;
        }

        // Advances every track; called by SkeletonAnimation each frame. A looping animation completes at the end of
        // each loop, a single one once (it then holds its last frame).
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                current.Time += delta;
                float duration = current.Animation.Duration > 0f ? current.Animation.Duration : 0.0001f;
                int loops = (int)(current.Time / duration);
                if (!current.Loop && loops > 1) loops = 1;
                if (loops > current.completedLoops)
                {
                    current.completedLoops = loops;
                    if (Complete != null) Complete(this, i, loops);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName = "default";
        public bool valid;

        public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = true;
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [System.NonSerialized] public Spine.AnimationState state;
        public bool loop;
        [SerializeField] string _animationName;

        public string AnimationName
        {
            get
            {
                if (!valid || state == null) return _animationName;
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (_animationName == value && state != null && state.GetCurrent(0) != null) return;
                _animationName = value;
                if (state == null) return;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            if (state != null) state.Update(Time.deltaTime);
        }
    }
}
