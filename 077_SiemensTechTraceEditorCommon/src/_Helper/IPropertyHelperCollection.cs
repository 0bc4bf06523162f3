using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using System;
using System.Collections.Generic;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Interface that shall be used for collections managing the <see cref="IPropertyAdapter"/>s.
    /// </summary>
    /// <typeparam name="T">Type of the identificator mapping to a <see cref="IPropertyAdapter"/> in the collection</typeparam>
    interface IPropertyHelperCollection<T>
    {
        /// <summary>
        /// Gets the count elements.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the identifiers of the helper collection.
        /// </summary>
        ICollection<T> Keys { get; }

        /// <summary>
        /// Attaches the property changed event.
        /// </summary>
        /// <param name="identifier">The identifier holding the propertyAdapter.</param>
        /// <param name="propertyContainer"><see cref="IPropertyContainer"/> to attach the <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="eventHandler"><see cref="EventHandler{PropertyAdapterUpdateEventArgs}"/> for <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="propertyName">Name of the property.</param>
        void AttachPropertyChangedEvent(T identifier, IPropertyContainer propertyContainer, string propertyName, EventHandler<PropertyAdapterUpdateEventArgs> eventHandler);

        /// <summary>
        /// Attaches the property changed event.
        /// </summary>
        /// <param name="identifier">The identifier holding the propertyAdapter.</param>
        /// <param name="propertyContainer"><see cref="IPropertyContainer"/> to attach the <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="eventHandler"><see cref="EventHandler{PropertyAdapterUpdateEventArgs}"/> for <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyAdapter">Cached <see cref="IPropertyAdapter"/>.</param>
        void AttachPropertyChangedEvent(T identifier, IPropertyContainer propertyContainer, string propertyName, EventHandler<PropertyAdapterUpdateEventArgs> eventHandler, out IPropertyAdapter propertyAdapter);

        /// <summary>
        /// Determines whether the collection contains an element with the specified identifier.
        /// </summary>
        /// <param name="identifier">The identifier to search.</param>
        /// <returns><c>true</c>, if the identifier is contained in the collection. Otherwise <c>false</c>.</returns>
        bool ContainsKey(T identifier);

        /// <summary>
        /// Detaches all property changed events.
        /// </summary>
        void DetachAllPropertyChangedEvents();

        /// <summary>
        /// Detaches the property changed event.
        /// </summary>
        /// <param name="identifier">The identifier to search.</param>
        void DetachPropertyChangedEvents(T identifier);
    }
}
