// Stand-in for the Spine runtime's SkeletonData: there is no art, so every animation name is found,
// each with the same placeholder length, and an event exists once the code asks for it by name.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        /// <summary>Length in seconds of every animation.</summary>
        public const float PlaceholderDuration = 0.5f;

        private readonly Dictionary<string, Animation> mAnimations = new Dictionary<string, Animation>();
        private readonly Dictionary<string, EventData> mEvents = new Dictionary<string, EventData>();

        /// <summary>
        /// Any non-empty name is an animation of the placeholder length; the same name gives the
        /// same Animation.
        /// </summary>
        public Animation FindAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                return null;
            }
            Animation animation;
            if (!mAnimations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, PlaceholderDuration);
                mAnimations.Add(animationName, animation);
            }
            return animation;
        }

        /// <summary>
        /// Any non-empty name is an event; from then on the animation of the same name fires it
        /// halfway through (see AnimationState).
        /// </summary>
        public EventData FindEvent(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                return null;
            }
            EventData data;
            if (!mEvents.TryGetValue(eventName, out data))
            {
                data = new EventData(eventName);
                mEvents.Add(eventName, data);
            }
            return data;
        }

        /// <summary>The event that the named animation fires halfway through, or null.</summary>
        internal EventData EventOfAnimation(string animationName)
        {
            EventData data;
            return mEvents.TryGetValue(animationName, out data) ? data : null;
        }
    }
}
