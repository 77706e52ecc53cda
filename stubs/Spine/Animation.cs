// Stand-in for the Spine runtime's Animation: a name and a length, no timelines (there is no art).
namespace Spine
{
    public class Animation
    {
        public readonly string name;

        public Animation(string name, float duration)
        {
            this.name = name;
            Duration = duration;
        }

        /// <summary>Length in seconds.</summary>
        public float Duration { get; }
    }
}
