using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    /// <summary>
    /// The base implementation of a property adapter host supports the IPropertyAdapterHost interface and can automatically
    /// create property adapters based on provided property descriptors (HostedPropertyDescriptor instances).
    /// The behavior of the property adapter host may be customized by overriding the corresponding virtual methods.
    /// </summary>
    public class PropertyAdapterHost : IPropertyAdapterHost, IPropertyAdapterHostExtensible, IEventBlockable
    {
        #region fields
        /// <summary>
        /// Null when the parameterless constructor is used; IsReadOnly then reports every
        /// non-forwarded property as read-only.
        /// </summary>
        private readonly ICommandProcessor m_CommandProcessor;
        private readonly IDictionary<string, HostedPropertyDescriptor> m_HostedProperties;
        private readonly IDictionary<string, object> m_HostedPropertyValues;
        private int m_EventRegistrations;
        /// <summary>
        /// Nesting depth of suppression. Events are sent only while this is zero.
        /// </summary>
        private int m_EventBlockers;
        /// <summary>
        /// Exists only between the outermost SuppressEvents and the matching release. It holds at
        /// most one merged entry per property name.
        /// </summary>
        private IDictionary<string, PropertyAdapterUpdateEventArgs> m_BufferedEvents;

        private event EventHandler<HostedPropertyAdapterUpdateEventArgs> m_HostedPropertyChanged;
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterHost"/> class.
        /// </summary>
        public PropertyAdapterHost()
        {
            // properties
            m_EventBlockers = 0;
            m_CommandProcessor = null;
            m_HostedProperties = new PEDictionary<string, HostedPropertyDescriptor>();
            m_HostedPropertyValues = new PEDictionary<string, object>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterHost"/> class.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        public PropertyAdapterHost(ICommandProcessor commandProcessor)
            : this()
        {
            // properties
            m_CommandProcessor = commandProcessor;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterHost"/> class.
        /// </summary>
        /// <param name="propertyDescriptors">The property descriptors.</param>
        /// <param name="commandProcessor">The command processor.</param>
        public PropertyAdapterHost(IEnumerable<HostedPropertyDescriptor> propertyDescriptors, ICommandProcessor commandProcessor = null)
            : this()
        {
            ExceptionHelper.ThrowIfNull(propertyDescriptors, "propertyDescriptors");

            // properties
            m_CommandProcessor = commandProcessor;

            // add properties
            ((IPropertyAdapterHostExtensible)this).EnsureProperties(propertyDescriptors);
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Gets a value indicating whether this instance has any events registered.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance has any events registered; otherwise, <see langword="false" />.
        /// </value>
        protected bool HasRegistrations
        {
            get { return m_EventRegistrations > 0; }
        }

        /// <summary>
        /// Gets the command processor.
        /// </summary>
        /// <value>
        /// The command processor.
        /// </value>
        protected ICommandProcessor CommandProcessor
        {
            get { return m_CommandProcessor; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can send events.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance can send events; otherwise, <see langword="false" />.
        /// </value>
        protected bool CanSendEvents
        {
            get { return m_EventBlockers == 0; }
        }

        #endregion properties

        #region IPropertyAdapterHost methods

        bool IPropertyAdapterHost.IsReadOnly(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            return IsReadOnly(propertyAdapter);
        }

        bool IPropertyAdapterHost.IsBrowsable(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            return IsBrowsable(propertyAdapter);
        }

        bool IPropertyAdapterHost.IsEnabled(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            return IsEnabled(propertyAdapter);
        }

        bool IPropertyAdapterHost.SuppressAutomark(IPropertyAdapter propertyAdapter)
        {
            return SuppressAutomark(propertyAdapter);
        }

        object IPropertyAdapterHost.GetTypeEditor(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            return GetAdapterTypeEditor(propertyAdapter);
        }

        object IPropertyAdapterHost.GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            return GetAdapterService(propertyAdapter, serviceType);
        }

        Type IPropertyAdapterHost.GetPropertyType(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            return GetPropertyType(propertyAdapter);
        }

        object IPropertyAdapterHost.GetPropertyValue(IPropertyAdapter propertyAdapter)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            return GetPropertyValue(propertyAdapter);
        }

        void IPropertyAdapterHost.SetPropertyValue(IPropertyAdapter propertyAdapter, object value)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            SetPropertyValue(propertyAdapter, value);
        }

        MultiLanguageString IPropertyAdapterHost.GetPropertyName(IPropertyAdapter propertyAdapter, ITypeDescriptorContext typeContext)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            return GetPropertyName(propertyAdapter, typeContext);
        }

        event EventHandler<HostedPropertyAdapterUpdateEventArgs> IPropertyAdapterHost.HostedPropertyChanged
        {
            add
            {
                // Registration is counted only when the handler list goes from empty to non-empty,
                // so each event counts once however many handlers it has.
                if (value != null && m_HostedPropertyChanged == null)
                {
                    AddEventRegistration();
                }

                m_HostedPropertyChanged += value;
            }
            remove
            {
                // Captured before removal so that removing a handler from an already empty event
                // does not decrement the registration count.
                var isChanged = m_HostedPropertyChanged != null;

                // Removing any handler, even one that was never added, leaves the list as it was.
                // The count drops only when the last handler goes.
                m_HostedPropertyChanged -= value;

                if (isChanged && m_HostedPropertyChanged == null)
                {
                    RemoveEventRegistration();
                }
            }
        }
        #endregion IPropertyAdapterHost methods

        #region IPropertyAdapterHostExtensible methods

        bool IPropertyAdapterHostExtensible.EnsureProperty(HostedPropertyDescriptor propertyDescriptor)
        {
            // The name must be non-empty because it is the dictionary key for both the descriptor
            // and any stored value.
            ExceptionHelper.ThrowIfEmpty(propertyDescriptor.PropertyName, "property.PropertyName");
            ExceptionHelper.ThrowIfNull(propertyDescriptor.PropertyNameInternational, "property.PropertyNameInternational");
            ExceptionHelper.ThrowIfNull(propertyDescriptor.PropertyType, "property.PropertyType");

            var propertyName = propertyDescriptor.PropertyName;
            var propertyType = propertyDescriptor.PropertyType;
            if (!m_HostedProperties.ContainsKey(propertyName))
            {
                m_HostedProperties.Add(propertyName, propertyDescriptor);
                // Without a PropertyInfo the value lives in this host, so a default is seeded.
                // Reflected properties get no entry in m_HostedPropertyValues.
                if (propertyDescriptor.PropertyInfo == null)
                {
                    // Value types start at their default, e.g. 0 for int and false for bool.
                    // Strings start as empty, and other reference types start as null.
                    if (propertyType.IsPrimitive || propertyType.IsValueType)
                    {
                        m_HostedPropertyValues.Add(propertyName, Activator.CreateInstance(propertyType));
                    }
                    else if (propertyType == typeof(string))
                    {
                        m_HostedPropertyValues.Add(propertyName, string.Empty);
                    }
                    else
                    {
                        m_HostedPropertyValues.Add(propertyName, null);
                    }
                }

                return true;
            }

            // A repeated name keeps the first descriptor. The new type must be assignable to the
            // existing one: an existing object property accepts a string descriptor, but an
            // existing string property rejects an object descriptor with ArgumentException.
            var existingPropertyType = m_HostedProperties[propertyName].PropertyType;
            if (!existingPropertyType.IsAssignableFrom(propertyDescriptor.PropertyType))
            {
                throw new ArgumentException(string.Format("Property '{0}' already exists with type '{1}'!", propertyName, propertyDescriptor.PropertyType.Name));
            }

            return false;
        }

        bool IPropertyAdapterHostExtensible.EnsureProperties(IEnumerable<HostedPropertyDescriptor> propertyDescriptors)
        {
            ExceptionHelper.ThrowIfNull(propertyDescriptors, "propertyDescriptors");

            // True only if every descriptor was new. An empty sequence returns true, and one
            // already-known name makes the result false while the rest are still added.
            var changed = true;
            IPropertyAdapterHostExtensible extensibleHost = this;
            foreach (var property in propertyDescriptors)
            {
                if (!extensibleHost.EnsureProperty(property))
                {
                    changed = false;
                }
            }

            return changed;
        }

        #endregion IPropertyAdapterHostExtensible methods

        #region IEventBlockable methods

        void IEventBlockable.SuppressEvents(IEventBlocker eventBlocker)
        {
            ExceptionHelper.ThrowIfNull(eventBlocker, "eventBlocker");

            // A blocker that does not register this instance adds no nesting level.
            if (!eventBlocker.RegisterInstance(this))
            {
                return;
            }

            // Post-increment: only the 0 to 1 transition creates the buffer, so nested
            // suppressions share one buffer.
            if (m_EventBlockers++ == 0)
            {
                OnSuppressEvents();
            }
        }
        void IEventBlockable.ResumeEvents(IEventBlocker eventBlocker)
        {
            ExceptionHelper.ThrowIfNull(eventBlocker, "eventBlocker");

            // The counter is decremented before the check, so CanSendEvents is already true while
            // OnReleaseEvents replays the buffered events.
            m_EventBlockers--;

            if (m_EventBlockers == 0)
            {
                OnReleaseEvents();
            }
        }
        bool IEventBlockable.HasSuppressEvents
        {
            // True while buffered notifications exist, i.e. between the first buffered change and
            // the end of OnReleaseEvents.
            get { return ((m_BufferedEvents != null) && (m_BufferedEvents.Count > 0)); }
        }

        bool IEventBlockable.IsResumeOnGoing
        {
            // Releasing: nesting is back to zero but the buffer is not yet cleared, which holds
            // only while OnReleaseEvents runs.
            get { return ((m_EventBlockers == 0) && ((IEventBlockable)this).HasSuppressEvents); }
        }

        #endregion IEventBlockable methods

        #region protected methods

        /// <summary>
        /// Adds an event registration.
        /// </summary>
        protected void AddEventRegistration()
        {
            // The hook runs before the increment, so the count is still zero inside
            // OnFirstEventRegistration.
            if (m_EventRegistrations == 0)
            {
                OnFirstEventRegistration();
            }

            m_EventRegistrations++;
        }

        /// <summary>
        /// Removes an event registration.
        /// </summary>
        protected void RemoveEventRegistration()
        {
            // Decrement first, so the count is already zero inside OnLastEventUnregistration.
            m_EventRegistrations--;

            if (m_EventRegistrations == 0)
            {
                OnLastEventUnregistration();
            }
        }

        /// <summary>
        /// Updates the provided member if the new value is different than the old one.
        /// </summary>
        /// <typeparam name="T">The type of the member.</typeparam>
        /// <param name="field">The field.</param>
        /// <param name="value">The new value.</param>
        /// <param name="propertyName">Name of the property that is changed (used for firing events).</param>
        /// <returns>
        /// <see langword="true" /> if the value has been updated; otherwise, <see langword="false" />.
        /// </returns>
        protected bool UpdateField<T>(ref T field, T value, string propertyName = null)
        {
            // Value types, and references with a non-null field, compare with Equals. A null field
            // stays unchanged for a null value and is overwritten for a non-null one.
            if (typeof(T).IsValueType || field != null)
            {
                if (field.Equals(value))
                {
                    return false;
                }
            }
            else if (typeof(T).IsValueType || value == null)
            {
                return false;
            }

            // The event comes after the write, so handlers reading the property see the new value.
            field = value;

            if (!string.IsNullOrEmpty(propertyName))
            {
                // A change sent this way asks for a control-state update, not an exclusive one.
                OnHostedPropertyChanged(propertyName, new PropertyAdapterUpdateEventArgs(true, false));
            }

            return true;
        }

        /// <summary>
        /// Updates the provided member if the new value is different than the old one and triggers the object-changed event in case of value changed.
        /// </summary>
        /// <typeparam name="T">The type of the member.</typeparam>
        /// <param name="field">The field.</param>
        /// <param name="value">The value.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        protected bool UpdateFieldAndTriggerObjectChangedEvent<T>(ref T field, T value, string propertyName = null)
        {
            // Object-changed fires only after the property event, and only when the value actually
            // changed.
            if (UpdateField(ref field, value, propertyName))
            {
                OnObjectChanged();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the provided field has to be updated and calls setter when a value has changed.
        /// </summary>
        /// <typeparam name="T">The type of the member.</typeparam>
        /// <param name="field">The field.</param>
        /// <param name="value">The new value.</param>
        /// <param name="setter">The setter.</param>
        /// <param name="propertyName">Name of the property that is changed (used for firing events).</param>
        /// <returns>
        /// <see langword="true" /> if the setter has been called; otherwise, <see langword="false" />.
        /// </returns>
        protected bool UpdateField<T>(T field, T value, Action setter, string propertyName = null)
        {
            // This overload compares a copy of the current value and leaves the write to the
            // setter. It is used where the storage cannot be passed by ref, such as a dictionary
            // entry.
            ExceptionHelper.ThrowIfNull(setter, "setter");

            if (typeof(T).IsValueType || field != null)
            {
                if (field.Equals(value))
                {
                    return false;
                }
            }
            else if (typeof(T).IsValueType || value == null)
            {
                return false;
            }

            setter();

            if (!string.IsNullOrEmpty(propertyName))
            {
                OnHostedPropertyChanged(propertyName, new PropertyAdapterUpdateEventArgs(true, false));
            }
            return true;
        }

        /// <summary>
        /// Called when events are suppressed.
        /// </summary>
        protected virtual void OnSuppressEvents()
        {
            // Each outermost suppression starts with an empty buffer. Nothing from earlier
            // suppressions is kept.
            m_BufferedEvents = new PEDictionary<string, PropertyAdapterUpdateEventArgs>();
        }

        /// <summary>
        /// Called when events should be released.
        /// </summary>
        protected virtual void OnReleaseEvents()
        {
            // Replayed with nesting at zero, so each entry goes straight to the handlers (and in
            // derived hosts through their overrides) instead of being buffered again.
            foreach (var entry in m_BufferedEvents)
            {
                OnHostedPropertyChanged(entry.Key, entry.Value);
            }

            // One object-changed for the whole suppressed batch, and only if something was
            // buffered.
            if ((m_BufferedEvents != null) && (m_BufferedEvents.Count > 0))
            {
                OnObjectChanged();
            }

            // Clearing here ends IsResumeOnGoing and makes later changes fire immediately.
            m_BufferedEvents = null;
        }

        /// <summary>
        /// Called when the object has changed.
        /// </summary>
        protected virtual void OnObjectChanged()
        {
        }

        /// <summary>
        /// Called when a property has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="updateControlState">if set to <see langword="true" /> update the control states of the adapter's host.</param>
        /// <param name="updateControlStateExclusive">if set to <see langword="true" /> update the control states exclusively.</param>
        protected void OnHostedPropertyChanged(string propertyName, bool updateControlState, bool updateControlStateExclusive)
        {
            OnHostedPropertyChanged(propertyName, new PropertyAdapterUpdateEventArgs(updateControlState, updateControlStateExclusive));
        }

        /// <summary>
        /// Called when a property has changed; the control states are updated as asked, not exclusively.
        /// </summary>
        protected void OnHostedPropertyChanged(string propertyName, bool updateControlState)
        {
            OnHostedPropertyChanged(propertyName, updateControlState, false);
        }

        /// <summary>
        /// Called when a property's value has changed; the control states stay.
        /// </summary>
        protected void OnHostedPropertyChanged(string propertyName)
        {
            OnHostedPropertyChanged(propertyName, false, false);
        }

        /// <summary>
        /// Called when all properties have changed (an empty property name stands for all).
        /// </summary>
        protected void OnHostedPropertyChanged()
        {
            OnHostedPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Called when a property has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="args">The event arguments.</param>
        protected virtual void OnHostedPropertyChanged(string propertyName, PropertyAdapterUpdateEventArgs args)
        {
            if (CanSendEvents)
            {
                // Args that are already HostedPropertyAdapterUpdateEventArgs are sent unchanged.
                // Their own property name applies, not propertyName.
                var eventArg = args as HostedPropertyAdapterUpdateEventArgs;
                if (eventArg != null)
                {
                    this.FireEventSafe(m_HostedPropertyChanged, eventArg);
                }
                else
                {
                    eventArg = new HostedPropertyAdapterUpdateEventArgs(propertyName, args);
                    this.FireEventSafe(m_HostedPropertyChanged, eventArg);
                }
            }
            else
            {
                // While suppressed, notifications are kept only if a buffer exists. Repeated
                // changes to one name merge: the earliest ErrorInfo wins, reasons are OR-ed,
                // UpdateControlState is OR-ed, and Exclusive is AND-ed. For example, (true, false)
                // merged with (false, true) gives (true, false).
                if (m_BufferedEvents != null)
                {
                    PropertyAdapterUpdateEventArgs exisingArgs;
                    if (m_BufferedEvents.TryGetValue(propertyName, out exisingArgs))
                    {
                        args = new PropertyAdapterUpdateEventArgs(
                            exisingArgs.ErrorInfo ?? args.ErrorInfo,
                            exisingArgs.PropertyChangedReason | args.PropertyChangedReason,
                            exisingArgs.UpdateControlState || args.UpdateControlState,
                            exisingArgs.UpdateControlStateExclusive && args.UpdateControlStateExclusive);
                    }

                    m_BufferedEvents[propertyName] = args;
                }
            }
        }

        /// <summary>
        /// Creates the property adapter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// The created property adapter
        /// </returns>
        protected virtual IPropertyAdapter OnCreateAdapter(string name)
        {
            HostedPropertyDescriptor propDescriptor;
            if (!m_HostedProperties.TryGetValue(name, out propDescriptor))
            {
                // Unknown names yield null. A new adapter is created on every call.
                return null;
            }

            return new PropertyAdapter(this, name);
        }

        /// <summary>
        /// Gets all provided properties.
        /// </summary>
        /// <returns>All provided properties.</returns>
        protected virtual IList<string> OnGetProperties()
        {
            // Returns a copy, so callers cannot add or remove hosted properties through the list.
            return new PEList<string>(m_HostedProperties.Keys);
        }

        /// <summary>
        /// Called during registration of first event.
        /// </summary>
        protected virtual void OnFirstEventRegistration()
        {
        }

        /// <summary>
        /// Called during unregistration of last event.
        /// </summary>
        protected virtual void OnLastEventUnregistration()
        {
        }

        /// <summary>
        /// Determines whether the specified property adapter is read only.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns><see langword="true"/> if the specified property adapter is read only; otherwise <see langword="false"/>.</returns>
        protected virtual bool IsReadOnly(IPropertyAdapter propertyAdapter)
        {
            HostedPropertyDescriptor propertyDescriptor;
            var adapter = propertyAdapter as PropertyAdapterForwarder;
            var targetAdapter = adapter != null ? adapter.Target : null;
            // A forwarder with a target defers to the wrapped adapter. Forwarders without a target
            // fall through to the hosted lookup by name.
            if (targetAdapter != null)
            {
                return targetAdapter.ReadOnly;
            }

            // Without a command processor no non-forwarded property is editable.
            if (m_CommandProcessor == null)
            {
                return true;
            }

            // Unknown names are read-only. Reflected properties are read-only when they lack a
            // public setter, since GetSetMethod() returns only public accessors. Stored values are
            // always writable here.
            return !m_HostedProperties.TryGetValue(propertyAdapter.PropertyName, out propertyDescriptor)
                || (propertyDescriptor.PropertyInfo != null && propertyDescriptor.PropertyInfo.GetSetMethod() == null);
        }

        /// <summary>
        /// Determines whether the specified property adapter is browsable.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns><see langword="true"/> if the specified property adapter is readable; otherwise <see langword="false"/>.</returns>
        protected virtual bool IsBrowsable(IPropertyAdapter propertyAdapter)
        {
            var adapter = propertyAdapter as PropertyAdapterForwarder;
            var targetAdapter = adapter != null ? adapter.Target : null;
            if (targetAdapter != null)
            {
                return targetAdapter.Browsable;
            }

            // Non-forwarded adapters are visible exactly when their name is hosted.
            return m_HostedProperties.ContainsKey(propertyAdapter.PropertyName);
        }

        /// <summary>
        /// Determines whether the specified property adapter is enabled.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns><see langword="true"/> if the specified property adapter is enabled; otherwise <see langword="false"/>.</returns>
        protected virtual bool IsEnabled(IPropertyAdapter propertyAdapter)
        {
            var adapter = propertyAdapter as PropertyAdapterForwarder;
            var targetAdapter = adapter != null ? adapter.Target : null;
            if (targetAdapter != null)
            {
                return targetAdapter.Enable;
            }

            // Non-forwarded adapters are enabled exactly when their name is hosted.
            return m_HostedProperties.ContainsKey(propertyAdapter.PropertyName);
        }

        /// <summary>
        /// Suppresses the automark functionality for the specified property adapter.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns><see langword="true"/> to suppress the automark functionality for the specified property adapter; otherwise <see langword="false"/>.</returns>
        protected virtual bool SuppressAutomark(IPropertyAdapter propertyAdapter)
        {
            var adapter = propertyAdapter as PropertyAdapterForwarder;
            var targetAdapter = adapter != null ? adapter.Target : null;
            if (targetAdapter != null)
            {
                // Only a target whose owner is itself a host can suppress automark. Everything
                // else returns false.
                var propertyOwner = targetAdapter.PropertyOwner as IPropertyAdapterHost;
                if (propertyOwner != null)
                {
                    return propertyOwner.SuppressAutomark(targetAdapter);
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the type editor for the provided property.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns>The type editor of the provided property or null.</returns>
        protected virtual object GetAdapterTypeEditor(IPropertyAdapter propertyAdapter)
        {
            var adapter = propertyAdapter as PropertyAdapterForwarder;
            var targetAdapter = adapter != null ? adapter.Target : null;
            if (targetAdapter != null)
            {
                var typeEditor = targetAdapter.TypeEditor;
                if (typeEditor != null)
                {
                    return typeEditor;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the service for a particular adapter.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <param name="serviceType">The type of the service.</param>
        /// <returns>
        /// The service for the requested type.
        /// </returns>
        protected virtual object GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType)
        {
            // Checked first, so the host's command processor, even if null, is never replaced by
            // one from a wrapped adapter.
            if (typeof(ICommandProcessor) == serviceType)
            {
                return m_CommandProcessor;
            }

            var adapter = propertyAdapter as PropertyAdapterForwarder;
            var targetAdapter = adapter != null ? adapter.Target : null;
            if (targetAdapter != null)
            {
                var service = targetAdapter.GetService(serviceType);
                if (service != null)
                {
                    return service;
                }
            }

            // Fallback converter taken from the declared property type. Unknown names get null.
            if (typeof(TypeConverter) == serviceType)
            {
                var type = GetPropertyType(propertyAdapter);
                return type != null ? TypeDescriptor.GetConverter(type) : null;
            }

            return null;
        }

        /// <summary>
        /// Gets the property owner of the provided property adapter.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns>The property owner.</returns>
        protected virtual object GetPropertyOwner(IPropertyAdapter propertyAdapter)
        {
            // Reflected PropertyInfo members are read and written on this instance. Override to
            // point them at another object.
            return this;
        }

        /// <summary>
        /// Gets the type of a provided property.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns>The type of the property.</returns>
        protected virtual Type GetPropertyType(IPropertyAdapter propertyAdapter)
        {
            HostedPropertyDescriptor propDescriptor;
            if (m_HostedProperties.TryGetValue(propertyAdapter.PropertyName, out propDescriptor))
            {
                return propDescriptor.PropertyType;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Retrieves the value of a provided property.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <returns>The value of the given property.</returns>
        protected virtual object GetPropertyValue(IPropertyAdapter propertyAdapter)
        {
            var adapter = propertyAdapter as PropertyAdapterForwarder;
            var targetAdapter = adapter != null ? adapter.Target : null;
            if (targetAdapter != null)
            {
                return targetAdapter.PropertyValue;
            }

            var name = propertyAdapter.PropertyName;
            HostedPropertyDescriptor propDescriptor;
            if (m_HostedProperties.TryGetValue(name, out propDescriptor))
            {
                if (propDescriptor.PropertyInfo == null)
                {
                    return m_HostedPropertyValues[name];
                }

                // Reads through reflection on the owner on every call, so no value is cached in
                // this host.
                return propDescriptor.PropertyInfo.GetValue(GetPropertyOwner(propertyAdapter), null);
            }

            return null;
        }

        /// <summary>
        /// Updates the value of a provided property.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <param name="value">The new value.</param>
        protected virtual void SetPropertyValue(IPropertyAdapter propertyAdapter, object value)
        {
            var adapter = propertyAdapter as PropertyAdapterForwarder;
            var targetAdapter = adapter != null ? adapter.Target : null;
            if (targetAdapter != null)
            {
                // Forwarded writes bypass the command processor. They raise object-changed every
                // time, but no hosted property event.
                targetAdapter.SetValueWithoutCommand(value);
                OnObjectChanged();
                return;
            }

            var name = propertyAdapter.PropertyName;
            HostedPropertyDescriptor propDescriptor;
            if (m_HostedProperties.TryGetValue(name, out propDescriptor))
            {
                if (propDescriptor.PropertyInfo != null)
                {
                    // Reflected writes raise no notification from this method, neither property
                    // nor object change.
                    propDescriptor.PropertyInfo.SetValue(GetPropertyOwner(propertyAdapter), value, null);
                }
                else
                {
                    // Stored values are written only when they differ. Then the property event
                    // fires, then object-changed. Unknown names are ignored.
                    if (UpdateField(m_HostedPropertyValues[name], value, () => m_HostedPropertyValues[name] = value, name))
                    {
                        OnObjectChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of a provided property.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <param name="typeContext">The context that can be used to gain additional information about the property.</param>
        /// <returns>The multi-language name of the property.</returns>
        protected virtual MultiLanguageString GetPropertyName(IPropertyAdapter propertyAdapter, ITypeDescriptorContext typeContext)
        {
            HostedPropertyDescriptor propDescriptor;
            if (m_HostedProperties.TryGetValue(propertyAdapter.PropertyName, out propDescriptor))
            {
                return propDescriptor.PropertyNameInternational;
            }

            // Unhosted names fall back to the plain property name.
            return new MultiLanguageString(propertyAdapter.PropertyName);
        }

        #endregion protected methods
    }
}
