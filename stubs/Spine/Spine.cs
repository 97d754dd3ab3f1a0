// Stand-in for the Spine runtime (Spine): skeleton skin, slot attachments, bones and animation tracks
// kept as state. There is no skeleton data, so no animation event comes by itself: the host-only
// AnimationState.FireEvent raises one as an animation's key would.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        readonly Dictionary<string, string> attachments = new Dictionary<string, string>();
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        public bool FlipX;
        /// <summary>Host-only reader: the skin last set.</summary>
        public string SkinName { get; private set; }
        public void SetSkin(string skinName) => SkinName = skinName;
        /// <summary>
        /// Only slot attachments are cleared here, and bone positions set through SetPosition stay
        /// as they are. Spine resets the bones too.
        /// </summary>
        public void SetToSetupPose() => attachments.Clear();
        /// <summary>
        /// Any slot and attachment name is accepted here, while Spine throws when either is not
        /// found.
        /// </summary>
        public void SetAttachment(string slotName, string attachmentName) => attachments[slotName] = attachmentName;
        /// <summary>Host-only reader: the attachment a slot shows.</summary>
        public string GetAttachmentName(string slotName) => attachments.TryGetValue(slotName, out var a) ? a : null;
        public Bone FindBone(string boneName)
        {
            // An unknown name makes a new bone here, while Spine's FindBone returns null.
            if (!bones.TryGetValue(boneName, out var bone)) bones[boneName] = bone = new Bone(boneName);
            return bone;
        }
    }

    public class Bone
    {
        public string Name { get; }
        public float X, Y;
        internal Bone(string name) { Name = name; }
        public void SetPosition(Vector3 position) { X = position.x; Y = position.y; }
    }

    public class Animation
    {
        public string Name { get; }
        internal Animation(string name) { Name = name; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop;
        public float AttachmentThreshold, MixDuration, Delay;
    }

    public class EventData
    {
        public string Name { get; }
        internal EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        internal Event(string name) { Data = new EventData(name); }
    }

    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);
        public event TrackEntryEventDelegate Event;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (animationName == null) throw new System.ArgumentNullException(nameof(animationName));
            // Any name is accepted here, while Spine throws when the skeleton data has no
            // animation of that name.
            var entry = new TrackEntry { Animation = new Animation(animationName), Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Queues an empty animation after the current one; without timing data it never takes over here.</summary>
        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay) =>
            new TrackEntry { Animation = new Animation("<empty>"), MixDuration = mixDuration, Delay = delay };

        public void ClearTrack(int trackIndex) => tracks.Remove(trackIndex);
        internal void ClearTracks() => tracks.Clear();
        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;

        /// <summary>Host-only: raises the named event on the track's current entry.</summary>
        public void FireEvent(int trackIndex, string eventName) => Event?.Invoke(GetCurrent(trackIndex), new Spine.Event(eventName));
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object { }

    public class SkeletonAnimation : MonoBehaviour
    {
        readonly Skeleton skel = new Skeleton();
        readonly Spine.AnimationState anim = new Spine.AnimationState();
        public Skeleton Skeleton => skel;
        public Skeleton skeleton => skel;
        public Spine.AnimationState AnimationState => anim;
        public Spine.AnimationState state => anim;
        public string AnimationName => anim.GetCurrent(0)?.Animation.Name;
        public bool loop => anim.GetCurrent(0)?.Loop ?? false;
        public void ClearState()
        {
            skel.SetToSetupPose();
            anim.ClearTracks();
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton Skeleton { get; private set; } = new Skeleton();
        public Spine.AnimationState AnimationState { get; private set; } = new Spine.AnimationState();
        public void Initialize(bool overwrite)
        {
            if (!overwrite) return;
            Skeleton = new Skeleton();
            AnimationState = new Spine.AnimationState();
        }
    }
}
