/*
 * Holds one recorded event. Its fixed fields are set once in the constructor and never change,
 * while its detail properties are a list that callers add to after construction and read through a
 * read-only view.
 */
using System.Collections.Generic;

namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>An event a device recorded with a trace (a motion command or an alarm), with its detail properties.</summary>
    public class Event
    {
        /// <summary>
        /// Filled only through AddProperty. Properties returns this same list rather than a
        /// snapshot, so properties added later show up for anyone already holding it.
        /// </summary>
        private readonly List<EventPropertyBase> m_Properties = new List<EventPropertyBase>();

        /// <summary>
        /// Stores each argument as given, with no checks, so null texts or a null help link are
        /// kept as null.
        /// </summary>
        public Event(int id, ulong timestamp, EventProblemType eventProblemType, string eventType, string eventName, string objectName,
            string objectType, string group, string status, string callerBlock, string instance, HelpLinkData helpLink)
        {
            Id = id;
            Timestamp = timestamp;
            EventProblemType = eventProblemType;
            EventType = eventType;
            EventName = eventName;
            Object = objectName;
            ObjectType = objectType;
            Group = group;
            Status = status;
            CallerBlock = callerBlock;
            Instance = instance;
            HelpLink = helpLink;
        }

        public int Id { get; }
        public ulong Timestamp { get; }
        public EventProblemType EventProblemType { get; }
        public string EventType { get; }
        public string EventName { get; }
        public string Object { get; }
        public string ObjectType { get; }
        public string Group { get; }
        public string Status { get; }
        public string CallerBlock { get; }
        public string Instance { get; }
        public HelpLinkData HelpLink { get; }
        public IReadOnlyList<EventPropertyBase> Properties => m_Properties;

        /// <summary>
        /// Appends in call order with no check for null or duplicates, so the list keeps the order
        /// and count of the calls.
        /// </summary>
        public void AddProperty(EventPropertyBase property) => m_Properties.Add(property);
    }
}
