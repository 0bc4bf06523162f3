using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using System;
using System.Collections.Generic;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Helper methods for the property handling
    /// </summary>
    interface IPropertyHelper
    {
        /// <summary>
        /// Attaches the property changed event.
        /// </summary>
        /// <param name="propertyAdapterDictionary">Dictionary to cache <see cref="IPropertyAdapter"/>.</param>
        /// <param name="propertyContainer"><see cref="IPropertyContainer"/> to attach the <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="eventHandler"><see cref="EventHandler{PropertyAdapterUpdateEventArgs}"/> for <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="propertyName">Name of the property.</param>
        void AttachPropertyChangedEvent(IDictionary<IPropertyAdapter, EventHandler<PropertyAdapterUpdateEventArgs>> propertyAdapterDictionary, IPropertyContainer propertyContainer,
            string propertyName, EventHandler<PropertyAdapterUpdateEventArgs> eventHandler);

        /// <summary>
        /// Attaches the property changed event.
        /// </summary>
        /// <param name="propertyAdapterDictionary">Dictionary to cache <see cref="IPropertyAdapter"/>.</param>
        /// <param name="propertyContainer"><see cref="IPropertyContainer"/> to attach the <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="eventHandler"><see cref="EventHandler{PropertyAdapterUpdateEventArgs}"/> for <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="propertyAdapter">The cached propertyAdapter object.</param>
        /// <param name="propertyName">Name of the property.</param>
        void AttachPropertyChangedEvent(IDictionary<IPropertyAdapter, EventHandler<PropertyAdapterUpdateEventArgs>> propertyAdapterDictionary, IPropertyContainer propertyContainer,
            string propertyName, EventHandler<PropertyAdapterUpdateEventArgs> eventHandler, out IPropertyAdapter propertyAdapter);

        /// <summary>
        /// Attaches the property changed event.
        /// </summary>
        /// <param name="propertyAdapterDictionary">Dictionary to cache <see cref="IPropertyAdapter"/>.</param>
        /// <param name="propertyContainer"><see cref="IPropertyContainer"/> to attach the <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="eventHandler"><see cref="EventHandler{PropertyAdapterUpdateEventArgs}"/> for <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="propertyName">Name of the property.</param>
        void AttachPropertyChangedEvent(IDictionary<string, IPropertyAdapter> propertyAdapterDictionary, IPropertyContainer propertyContainer,
            string propertyName, EventHandler<PropertyAdapterUpdateEventArgs> eventHandler);

        /// <summary>
        /// Attaches the property changed event.
        /// </summary>
        /// <param name="propertyAdapterDictionary">Dictionary to cache <see cref="IPropertyAdapter"/>.</param>
        /// <param name="propertyContainer"><see cref="IPropertyContainer"/> to attach the <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="eventHandler"><see cref="EventHandler{PropertyAdapterUpdateEventArgs}"/> for <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="propertyAdapter">The cached propertyAdapter object.</param>
        /// <param name="propertyName">Name of the property.</param>
        void AttachPropertyChangedEvent(IDictionary<string, IPropertyAdapter> propertyAdapterDictionary, IPropertyContainer propertyContainer,
            string propertyName, EventHandler<PropertyAdapterUpdateEventArgs> eventHandler, out IPropertyAdapter propertyAdapter);

        /// <summary>
        /// Attaches the property changed event.
        /// </summary>
        /// <param name="propertyAdapter">The cached propertyAdapter object.</param>
        /// <param name="handler">The propertyAdapter event handler.</param>
        void AttachPropertyChangedEvent(IPropertyAdapter propertyAdapter, EventHandler<PropertyAdapterUpdateEventArgs> handler);

        /// <summary>
        /// Attaches the property changed event.
        /// </summary>
        /// <param name="propertyContainer"><see cref="IPropertyContainer"/> to attach the <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="eventHandler"><see cref="EventHandler{PropertyAdapterUpdateEventArgs}"/> for <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyAdapter">The cached propertyAdapter object.</param>
        void AttachPropertyChangedEvent(IPropertyContainer propertyContainer, string propertyName, EventHandler<PropertyAdapterUpdateEventArgs> eventHandler, out IPropertyAdapter propertyAdapter);

        /// <summary>
        /// Copies specified properties of the source container to the target container.
        /// </summary>
        /// <param name="sourcePropertyContainer">source</param>
        /// <param name="targetPropertyContainer">target</param>
        /// <param name="propertyNames">the properties to copy</param>
        void CopyProperties(IPropertyContainer sourcePropertyContainer, IPropertyContainer targetPropertyContainer, IEnumerable<string> propertyNames);

        /// <summary>
        /// Copies the given property to the target property container.
        /// </summary>
        /// <param name="sourcePropertyContainer">source</param>
        /// <param name="targetPropertyContainer">target</param>
        /// <param name="propertyName">name of the property</param>
        void CopyProperty(IPropertyContainer sourcePropertyContainer, IPropertyContainer targetPropertyContainer, string propertyName);

        /// <summary>
        /// Detaches all property changed events.
        /// </summary>
        /// <param name="propertyAdapterDictionary">Dictionary to cache <see cref="IPropertyAdapter"/>.</param>
        void DetachAllPropertyChangedEvents(IDictionary<IPropertyAdapter, EventHandler<PropertyAdapterUpdateEventArgs>> propertyAdapterDictionary);

        /// <summary>
        /// Detaches the property changed event.
        /// </summary>
        /// <param name="propertyAdapterDictionary">Dictionary to cache <see cref="IPropertyAdapter"/>.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="eventHandler"><see cref="EventHandler{PropertyAdapterUpdateEventArgs}"/> for <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        void DetachPropertyChangedEvent(IDictionary<string, IPropertyAdapter> propertyAdapterDictionary, string propertyName, EventHandler<PropertyAdapterUpdateEventArgs> eventHandler);

        /// <summary>
        /// Detaches the property changed event.
        /// </summary>
        /// <param name="propertyAdapter">The cached propertyAdapter object.</param>
        /// <param name="eventHandler"><see cref="EventHandler{PropertyAdapterUpdateEventArgs}"/> for <see cref="IPropertyAdapter.PropertyChanged"/>.</param>
        void DetachPropertyChangedEvent(IPropertyAdapter propertyAdapter, EventHandler<PropertyAdapterUpdateEventArgs> eventHandler);

        /// <summary>
        /// Gets owner of the property adapter
        /// </summary>
        /// <typeparam name="T">type of the owner</typeparam>
        /// <param name="sender">Sender of the property adapter event</param>
        /// <returns>Owner of the property adapter</returns>
        T GetOwnerOfAdapter<T>(object sender) where T : class;

        /// <summary>
        /// Sets the specified property value.
        /// </summary>
        /// <param name="propertyContainer">Container containing the property</param>
        /// <param name="propertyName">Name of the property to set</param>
        /// <param name="propertyValue">Value of the property to set</param>
        /// <param name="workingContext">Working context</param>
        /// <param name="isBuffered">Flag specifying whether the property value shall be buffered in the <see cref="IPropertyContainerBuffer"/>
        /// of <see cref="IPropertyContainer"/>. Only used if <see cref="IPropertyContainer.IsBufferingSupported"/> is <c>true</c>.</param>
        void WriteProperty(IPropertyContainer propertyContainer, string propertyName, object propertyValue, IWorkingContext workingContext, bool isBuffered = false);
    }
}
