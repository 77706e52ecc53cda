// Stand-in for the Spine runtime's EventData: the name of an event that an animation fires.
namespace Spine
{
    public class EventData
    {
        public readonly string name;

        public EventData(string name)
        {
            this.name = name;
        }
    }
}
