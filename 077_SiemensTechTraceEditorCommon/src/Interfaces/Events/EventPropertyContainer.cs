/*
 * Nests event properties. A container is itself a property, so containers can hold containers and
 * build a tree of any depth.
 */
using System.Collections.Generic;

namespace Siemens.TechTrace.Editor.Interfaces.Events
{
    /// <summary>A property that groups other properties under a name and a value.</summary>
    public class EventPropertyContainer : EventPropertyBase
    {
        private readonly List<EventPropertyBase> m_Properties = new List<EventPropertyBase>();

        public EventPropertyContainer(string name, string value) : base(name)
        {
            Value = value;
        }

        public string Value { get; }
        public IReadOnlyList<EventPropertyBase> Properties => m_Properties;

        public void AddProperty(EventPropertyBase property) => m_Properties.Add(property);

        /// <summary>
        /// Empties only this level. Nested containers are removed from the list, but their own
        /// properties are not cleared.
        /// </summary>
        public void ClearProperties() => m_Properties.Clear();
    }
}
