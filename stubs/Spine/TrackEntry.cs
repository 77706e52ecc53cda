// Stand-in for the Spine runtime's TrackEntry: one animation playing (or queued) on a track.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; }

        internal bool Loop { get; }

        /// <summary>Seconds played; keeps growing past the end (a finished entry holds its track).</summary>
        internal float Time { get; set; }

        /// <summary>For a queued entry: the time of the entry before it at which this one starts.</summary>
        internal float StartAt { get; set; }

        /// <summary>The entry queued after this one by AddAnimation, or null.</summary>
        internal TrackEntry Next { get; set; }
    }
}
