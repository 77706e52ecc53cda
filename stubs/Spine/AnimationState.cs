// Stand-in for the Spine runtime's AnimationState: tracks of timed animation entries, no bones.
// Time advances through Update (driven by SkeletonAnimation). A non-looping entry fires Complete once
// when it reaches its end and then holds its track; a looping entry fires Complete at the end of
// every loop. An entry queued by AddAnimation starts when the entry before it reaches the queued
// delay (a delay of 0 or less counts from that entry's end). An event that exists in the skeleton
// data fires halfway through the animation of the same name (every loop when looping).
// SetTimeOnTrack is a member the game's code calls that the real runtime does not have.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private readonly List<TrackEntry> mTracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public AnimationStateData Data { get; }

        /// <summary>(state, track index, number of loops completed so far).</summary>
        public event Action<AnimationState, int, int> Complete;

        /// <summary>(state, track index, the event fired).</summary>
        public event Action<AnimationState, int, Spine.Event> Event;

        /// <summary>Plays the animation on the track at once, dropping what played or was queued there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(FindAnimation(animationName), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues the animation after the last entry of the track, to start when that entry's time
        /// reaches delay (delay of 0 or less: that entry's length plus delay). On an empty track it
        /// plays at once.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(FindAnimation(animationName), loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.Next != null)
            {
                last = last.Next;
            }
            entry.StartAt = delay > 0f ? delay : last.Animation.Duration + delay;
            last.Next = entry;
            return entry;
        }

        /// <summary>Empties the track, with its queue.</summary>
        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= 0 && trackIndex < mTracks.Count)
            {
                mTracks[trackIndex] = null;
            }
        }

        /// <summary>The entry playing on the track, or null when it is empty.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            if (trackIndex < 0 || trackIndex >= mTracks.Count)
            {
                return null;
            }
            return mTracks[trackIndex];
        }

        /// <summary>Moves the playing entry of the track to the time given, firing nothing on the way.</summary>
        public void SetTimeOnTrack(int trackIndex, float time)
        {
            TrackEntry entry = GetCurrent(trackIndex);
            if (entry != null)
            {
                entry.Time = time;
            }
        }

        /// <summary>Advances every track by delta seconds, firing Event and Complete as their times are passed.</summary>
        internal void Update(float delta)
        {
            if (delta <= 0f)
            {
                return;
            }
            // Handlers may set, clear or add tracks; each track is read afresh.
            for (int i = 0; i < mTracks.Count; i++)
            {
                TrackEntry entry = mTracks[i];
                if (entry != null)
                {
                    Advance(i, entry, delta);
                }
            }
        }

        private void Advance(int trackIndex, TrackEntry entry, float delta)
        {
            float before = entry.Time;
            float after = before + delta;
            entry.Time = after;
            float duration = entry.Animation.Duration;

            EventData eventData = Data.SkeletonData.EventOfAnimation(entry.Animation.name);
            if (eventData != null)
            {
                foreach (int loop in PassedPoints(before, after, duration * 0.5f, duration, entry.Loop))
                {
                    Event?.Invoke(this, trackIndex, new Spine.Event(eventData));
                    if (GetCurrent(trackIndex) != entry)
                    {
                        return;
                    }
                }
            }

            foreach (int loop in PassedPoints(before, after, duration, duration, entry.Loop))
            {
                Complete?.Invoke(this, trackIndex, loop + 1);
                if (GetCurrent(trackIndex) != entry)
                {
                    return;
                }
            }

            TrackEntry next = entry.Next;
            if (next != null && entry.Time >= next.StartAt)
            {
                SetCurrent(trackIndex, next);
            }
        }

        /// <summary>
        /// The loop numbers n whose point offset + n * duration lies in (before, after]; n is 0 only
        /// when not looping.
        /// </summary>
        private static IEnumerable<int> PassedPoints(float before, float after, float offset, float duration, bool loop)
        {
            if (!loop || duration <= 0f)
            {
                if (before < offset && offset <= after)
                {
                    yield return 0;
                }
                yield break;
            }
            int n = Math.Max(0, (int)Math.Floor((before - offset) / duration) + 1);
            while (offset + n * duration <= after)
            {
                yield return n;
                n++;
            }
        }

        private Animation FindAnimation(string animationName)
        {
            Animation animation = Data.SkeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            }
            return animation;
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (mTracks.Count <= trackIndex)
            {
                mTracks.Add(null);
            }
            mTracks[trackIndex] = entry;
        }
    }
}
