using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.CommonServices;

    /// <summary>
    /// The base implementation of the IPropertyContainer interface that is designed to contain properties of the new property adapter framework.
    /// </summary>
    internal class PropertyContainer : PropertyAdapterHost, IPropertyContainer, INotifyPropertyChanged, IServiceProvider
    {
        #region fields

        /// <summary>
        /// Handlers for IPropertyContainer.ObjectChanged. Raised only while events are not
        /// suppressed.
        /// </summary>
        private event EventHandler m_PropertyContainerObjectChanged;
        /// <summary>
        /// INotifyPropertyChanged handlers. Both events share the base registration count.
        /// </summary>
        private event PropertyChangedEventHandler m_NotifyPropertyChanged;

        #endregion fields

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyContainer"/> class.
        /// </summary>
        public PropertyContainer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyContainer"/> class.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        public PropertyContainer(ICommandProcessor commandProcessor)
            : base(commandProcessor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyContainer"/> class.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="commandProcessor">The command processor.</param>
        public PropertyContainer(IEnumerable<HostedPropertyDescriptor> properties, ICommandProcessor commandProcessor = null)
            : base(properties, commandProcessor)
        {
        }

        #endregion constructors

        #region IPropertyContainer Members

        event EventHandler IPropertyContainer.ObjectChanged
        {
            add
            {
                // Counted once per event as in the base host, so the first and last hooks see all
                // three events together.
                if (value != null && m_PropertyContainerObjectChanged == null)
                {
                    AddEventRegistration();
                }

                m_PropertyContainerObjectChanged += value;
            }

            remove
            {
                var isChanged = m_PropertyContainerObjectChanged != null;

                m_PropertyContainerObjectChanged -= value;

                // Decrements only if this removal emptied a list that had handlers.
                if (isChanged && m_PropertyContainerObjectChanged == null)
                {
                    RemoveEventRegistration();
                }
            }
        }

        IList<string> IPropertyContainer.Properties
        {
            get { return OnGetProperties(); }
        }

        IPropertyAdapter IPropertyContainer.this[string name]
        {
            // Each access builds a fresh adapter, or returns null for unknown names.
            get { return OnCreateAdapter(name); }
        }

        #endregion IPropertyContainer Members

        #region INotifyPropertyChanged members

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                if (value != null && m_NotifyPropertyChanged == null)
                {
                    AddEventRegistration();
                }

                m_NotifyPropertyChanged += value;
            }

            remove
            {
                bool isChanged = m_NotifyPropertyChanged != null;

                m_NotifyPropertyChanged -= value;

                if (isChanged && m_NotifyPropertyChanged == null)
                {
                    RemoveEventRegistration();
                }
            }
        }

        #endregion INotifyPropertyChanged members

        #region IServiceProvider members

        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        #endregion IServiceProvider members

        #region protected methods

        /// <summary>
        /// Called when a property has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="updateControlState">if set to <see langword="true" /> update the control states of the adapter's host.</param>
        /// <param name="updateControlStateExclusive">if set to <see langword="true" /> update the control states exclusively.</param>
        protected void OnPropertyChanged(string propertyName, bool updateControlState, bool updateControlStateExclusive)
        {
            OnHostedPropertyChanged(propertyName, new PropertyAdapterUpdateEventArgs(updateControlState, updateControlStateExclusive));
        }

        /// <summary>
        /// Gets the service for a particular type.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>The service for the requested type.</returns>
        protected virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }
            if (serviceType == typeof(INotifyPropertyChanged))
            {
                return this;
            }
            // May return null when the container was built without a command processor.
            if (serviceType == typeof(ICommandProcessor))
            {
                return CommandProcessor;
            }

            return null;
        }

        /// <summary>
        /// Gets the service for a particular adapter.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <param name="serviceType">The type of the service.</param>
        /// <returns>The service for the requested type.</returns>
        protected override object GetAdapterService(IPropertyAdapter propertyAdapter, Type serviceType)
        {
            ExceptionHelper.ThrowIfNull(propertyAdapter, "propertyAdapter");

            // These two are answered before the base, so wrapped adapters can never replace them.
            // Everything else, including ICommandProcessor, follows the base order.
            if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }
            if (serviceType == typeof(INotifyPropertyChanged))
            {
                return this;
            }

            return base.GetAdapterService(propertyAdapter, serviceType);
        }

        /// <summary>
        /// Called when the object has changed.
        /// </summary>
        protected override void OnObjectChanged()
        {
            // Dropped while suppressed. OnReleaseEvents calls this after nesting reaches zero, so
            // a suppressed batch produces a single ObjectChanged.
            if (CanSendEvents)
            {
                base.OnObjectChanged();

                this.FireEventSafe(m_PropertyContainerObjectChanged, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Called when a property has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="args">The event arguments.</param>
        protected override void OnHostedPropertyChanged(string propertyName, PropertyAdapterUpdateEventArgs args)
        {
            // The base runs first and buffers while suppressed. The replay on release comes back
            // through this override, so PropertyChanged is raised then, once per buffered name.
            base.OnHostedPropertyChanged(propertyName, args);

            if (CanSendEvents)
            {
                PropertyChangedEventHandler eventHandler = m_NotifyPropertyChanged;
                if (null != eventHandler)
                {
                    var eventArgs = new PropertyChangedEventArgs(propertyName);
                    // Raised with propertyName even when the args carry their own property name.
                    eventHandler(this, eventArgs);
                }
            }
        }

        #endregion protected methods
    }
}
