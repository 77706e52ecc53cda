// Stand-in for the Spine runtime's Event: one firing of an event, handed to AnimationState.Event.
namespace Spine
{
    public class Event
    {
        public Event(EventData data)
        {
            Data = data;
        }

        public EventData Data { get; }
    }
}
