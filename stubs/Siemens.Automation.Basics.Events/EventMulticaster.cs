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

        private readonly System.Collections.Generic.List<System.Delegate> m_Listeners = new System.Collections.Generic.List<System.Delegate>();

        /// <summary>The number of handlers added.</summary>
        public int Count => m_Listeners.Count;

        public void AddListener(System.Delegate listener)
        {
            if (listener != null)
            {
                m_Listeners.Add(listener);
            }
        }

        public void RemoveListener(System.Delegate listener)
        {
            m_Listeners.Remove(listener);
        }

        /// <summary>Calls each handler added, in the order they were added, with the sender and the event's arguments.</summary>
        public void Invoke(object sender, System.EventArgs args)
        {
            foreach (System.Delegate listener in m_Listeners.ToArray())
            {
                listener.DynamicInvoke(sender, args);
            }
        }
    }
}
