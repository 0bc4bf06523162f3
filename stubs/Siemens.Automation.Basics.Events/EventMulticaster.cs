// Stand-in for the host framework: calls the handlers added for a named event.
namespace Siemens.Automation.Basics.Events
{
    public class EventMulticaster
    {
        public EventMulticaster(string eventName)
        {
            EventName = eventName;
        }

        /// <summary>The name of the event the handlers are added for.</summary>
        public string EventName { get; }


    }
}
