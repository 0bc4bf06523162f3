using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// IPropertyHelperCollection implmentation
    /// </summary>
    /// <typeparam name="T">Any type to identifiy the IPropertyAdapters (for example per Job, ...)</typeparam>
    internal class PropertyHelperCollection<T> : IPropertyHelperCollection<T>
    {
        /// <summary>
        /// Contains the PropertyAdpaters per identifier
        /// </summary>
        private readonly IDictionary<T, IDictionary<IPropertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs>>> m_PropertyAdapterDictionary;

        /// <summary>
        /// PropertyHelper reference
        /// </summary>
        private readonly IPropertyHelper m_PropertyHelper;

        /// <summary>
        /// Ctor
        /// </summary>
        public PropertyHelperCollection()
        {
            // Outer key is the caller's identifier; the inner dictionary maps each adapter to the
            // exact handler attached to it, so detaching can later remove that same handler.
            m_PropertyAdapterDictionary = new PEDictionary<T, IDictionary<IPropertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs>>>();
            m_PropertyHelper = PropertyHelper.Instance;
        }

        /// <summary>
        /// Returns count of dictionary
        /// </summary>
        public int Count
        {
            get { return m_PropertyAdapterDictionary.Count; }
        }

        /// <summary>
        /// Returns the keys of the list
        /// </summary>
        public ICollection<T> Keys
        {
            get { return m_PropertyAdapterDictionary.Keys; }
        }

        /// <summary>
        /// Attach property changed event for specified identifier
        /// </summary>
        /// <param name="identifier">Identifier</param>
        /// <param name="propertyContainer">Property container (for example CoreObject, ...)</param>
        /// <param name="propertyName">property name</param>
        /// <param name="eventHandler">event handler which contains the work</param>
        public void AttachPropertyChangedEvent(T identifier, IPropertyContainer propertyContainer,
            string propertyName, System.EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            IPropertyAdapter tmpIPropertyAdapter;
            // The adapter found is discarded; use the other overload when the caller needs it.
            AttachPropertyChangedEvent(identifier, propertyContainer, propertyName, eventHandler, out tmpIPropertyAdapter);
        }

        /// <summary>
        /// Attach property changed event for specified identifier
        /// </summary>
        /// <param name="identifier">Identifier</param>
        /// <param name="propertyContainer">Property container (for example CoreObject, ...)</param>
        /// <param name="propertyName">property name</param>
        /// <param name="eventHandler">event handler which contains the work</param>
        /// <param name="propertyAdapter"> </param>
        public void AttachPropertyChangedEvent(T identifier, IPropertyContainer propertyContainer, string propertyName,
                                               System.EventHandler<PropertyAdapterUpdateEventArgs> eventHandler, out IPropertyAdapter propertyAdapter)
        {
            // A null container, an unknown property name or an adapter already tracked under this
            // identifier all leave the out value null and attach nothing.
            if (propertyContainer != null)
            {
                var tmpPropertyAdapter = propertyContainer[propertyName];
                // Skipping an adapter already registered for this identifier keeps the handler
                // from being attached twice, since the inner dictionary can hold only one handler
                // per adapter and a second one could never be detached.
                if (tmpPropertyAdapter != null && !ContainsValue(identifier, tmpPropertyAdapter))
                {
                    propertyAdapter = tmpPropertyAdapter;
                    // The handler is attached before being recorded; Add cannot meet a duplicate
                    // key here because ContainsValue was checked just above.
                    m_PropertyHelper.AttachPropertyChangedEvent(propertyAdapter, eventHandler);
                    Add(identifier, propertyAdapter, eventHandler);
                    return;
                }
            }
            propertyAdapter = null;
        }

        /// <summary>
        /// Returns true if dictionary contains identifer
        /// </summary>
        /// <param name="identifier">Identifier</param>
        /// <returns>true if identifier is contained</returns>
        public bool ContainsKey(T identifier)
        {
            return m_PropertyAdapterDictionary.ContainsKey(identifier);
        }

        /// <summary>
        /// Detach all IPropertyAdapters
        /// </summary>
        public void DetachAllPropertyChangedEvents()
        {
            // Keys are copied first because DetachPropertyChangedEvents removes entries, which
            // would otherwise change the dictionary while it is being enumerated.
            IList<T> keys = m_PropertyAdapterDictionary.Keys.ToList();
            foreach (var key in keys)
            {
                DetachPropertyChangedEvents(key);       
            }
            keys.Clear();
        }

        /// <summary>
        /// Detach all IPropertyAdapter for specified identifier
        /// </summary>
        /// <param name="identifier">Identifier</param>
        public void DetachPropertyChangedEvents(T identifier)
        {
            IDictionary<IPropertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs>> propertyAdapterDictionary;
            // An unknown identifier is ignored, so detaching twice is harmless.
            if (m_PropertyAdapterDictionary.TryGetValue(identifier, out propertyAdapterDictionary))
            {
                foreach (var elem in propertyAdapterDictionary)
                {
                    // Each adapter is unsubscribed with the handler stored when it was attached;
                    // the entry for the identifier is removed only after all are detached.
                    m_PropertyHelper.DetachPropertyChangedEvent(elem.Key, elem.Value);
                }
                m_PropertyAdapterDictionary.Remove(identifier);
            }
        }

        /// <summary>
        /// Returns true if dictionary contains value for specified identifier
        /// </summary>
        /// <param name="identifier">Identifier</param>
        /// <param name="propertyAdapter">PropertyAdapter</param>
        /// <returns>true if dictionary contains value</returns>
        private bool ContainsValue(T identifier, IPropertyAdapter propertyAdapter)
        {
            if(m_PropertyAdapterDictionary.ContainsKey(identifier))
            {
                // Adapters are matched as dictionary keys, so the lookup depends on the adapter's
                // own equality.
                return m_PropertyAdapterDictionary[identifier].Keys.Contains(propertyAdapter);
            }
            return false;
        }

        /// <summary>
        /// Add property adapter + event handler for specifier identifier
        /// </summary>
        /// <param name="identifier">Identifier</param>
        /// <param name="propertyAdapter">PropertyAdapter</param>
        /// <param name="eventHandler">EventHandler</param>
        private void Add(T identifier, IPropertyAdapter propertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs> eventHandler)
        {
            IDictionary<IPropertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs>> existingEntry;
            if (m_PropertyAdapterDictionary.TryGetValue(identifier, out existingEntry))
            {
                // A given identifier can hold many adapters, one handler each.
                existingEntry.Add(propertyAdapter, eventHandler);
            }
            else
            {
                var newEntry = new PEDictionary<IPropertyAdapter, System.EventHandler<PropertyAdapterUpdateEventArgs>>()
               {{propertyAdapter , eventHandler}};
                m_PropertyAdapterDictionary.Add(identifier, newEntry);
            }
        }
    }
}
