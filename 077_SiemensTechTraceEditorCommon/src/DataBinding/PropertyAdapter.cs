using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.TechTrace.Editor.Common.FeatureVersionPovider;

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    /// <summary>
    /// Represents a property adapter. The respective property value will be obtained from or passed to a domain object. Enhanced undo/redo support is supported.
    /// </summary>
    public sealed class PropertyAdapter : IPropertyAdapter, IServiceProvider, IPropertyLocalization
    {
        #region Private Variables

        /// <summary>
        /// The property host.
        /// </summary>
        private readonly IPropertyAdapterHost m_Host;

        /// <summary>
        /// The property name.
        /// </summary>
        private readonly string m_PropertyName;

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when the property changes.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;


        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapter"/> class.
        /// </summary>
        /// <param name="owner">IPropertyAdapterHost. It contains the domain object on which the hosted property is defined.</param>
        /// <param name="propertyName">The property name.</param>
        public PropertyAdapter(IPropertyAdapterHost owner, string propertyName)
        {
            m_Host = owner;
            m_PropertyName = propertyName;
        }
        #endregion
        #region IPropertyAdapter Members
        /// <summary>
        /// Gets the value indicating whether the property is browsable.
        /// </summary>
        /// <value>
        /// True if the property is browsable otherwise false.
        /// </value>
        bool IPropertyAdapter.Browsable
        {
            get
            {
                // Browsable, Enable, type, value, type editor and services all come from the host,
                // which receives this adapter so it can tell which property is being asked about.
                return m_Host.IsBrowsable(this);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property is enabled.
        /// </summary>
        /// <value>
        /// True if the property enabled.
        /// </value>
        bool IPropertyAdapter.Enable
        {
            get
            {
                return m_Host.IsEnabled(this);
            }
        }

        /// <summary>
        /// Occurs when the property changed.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                // The adapter subscribes to the host only while it has at least one listener of
                // its own. The host then holds no reference to an adapter that nobody listens to.
                // A null handler never triggers the subscription.
                if (value != null && m_PropertyChanged == null)
                    m_Host.HostedPropertyChanged += OnOwnerPropertyChanged;
                m_PropertyChanged += value;
            }
            remove
            {
                // The handler count is checked before removal so the host subscription is dropped
                // exactly once, when the last listener leaves. Removing a handler that was never
                // added changes nothing.
                bool hadHandlers = m_PropertyChanged != null;
                m_PropertyChanged -= value;
                if (hadHandlers && m_PropertyChanged == null)
                    m_Host.HostedPropertyChanged -= OnOwnerPropertyChanged;
            }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>
        /// The name of the property.
        /// </value>
        string IPropertyAdapter.PropertyName
        {
            get
            {
                return m_PropertyName;
            }
        }

        /// <summary>
        /// Gets object owning the property.
        /// </summary>
        /// <value>
        /// The property owner.
        /// </value>
        object IPropertyAdapter.PropertyOwner
        {
            get
            {
                // The owner reported to the view is the host, not the domain object the host
                // wraps.
                return m_Host;
            }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>
        /// The type of the property.
        /// </value>
        Type IPropertyAdapter.PropertyType
        {
            get
            {
                return m_Host.GetPropertyType(this);
            }
        }

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        /// <value>
        /// The value of the property.
        /// </value>
        object IPropertyAdapter.PropertyValue
        {
            get
            {
                return m_Host.GetPropertyValue(this);
            }
            set
            {
                IPropertyAdapter _this = this;
                // Equal values skip the command, so assigning the current value creates no undo
                // entry. The comparison uses object.Equals, which treats two nulls as equal.
                if (!object.Equals(_this.PropertyValue, value))
                {
                    // When there is no command processor or no command is created, the assignment
                    // is dropped silently and the value stays unchanged.
                    ICommandProcessor processor = GetCommandProcessor();
                    if (processor != null)
                    {
                        ICommand command = processor.CreateCommand(Command.SetProperty);
                        if (command != null)
                        {
                            // The command acts on the host, and it receives the adapter itself so
                            // the command can write back through it, for example through
                            // SetValueWithoutCommand.
                            command.CommandObjects = new IPropertyAdapterHost[] { m_Host };
                            command.Arguments = new NameObjectCollection
                                {
                                    {Command.SetPropertyArgument.Name, _this.PropertyName},
                                    {Command.SetPropertyArgument.Value, value},
                                    {Command.SetPropertyArgument.PropertyAdapter, this},
                                };
                            // The host may ask that this change not be inspected for automatic
                            // marking. The command then gets an extra argument saying so.
                            if (m_Host.SuppressAutomark(this))
                            {
                                command.Arguments["AutoMarkBehavior"] = "NoCommandInspection";
                            }

                            processor.Execute(command);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property is read only.
        /// </summary>
        /// <value>
        /// True if the property is read only.
        /// </value>
        bool IPropertyAdapter.ReadOnly
        {
            get
            {
                // The feature version check is keyed by the host's runtime type full name and the
                // property name, e.g. "Ns.MyHost.Speed". When the check fails the property is
                // read-only whatever the host reports.
                if (!FeatureVersionProvider.Instance.CheckPropertyAdapter(string.Format($"{m_Host.GetType().FullName}.{m_PropertyName}")))
                {
                    return true;
                }
                return m_Host.IsReadOnly(this);
            }
        }

        /// <summary>
        /// Sets the value without a command.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentException">type mismatch! Expected: {0}, but was: {1}.</exception>
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            IPropertyAdapter _this = this;
            object oldValue = _this.PropertyValue;
            // Skips the write when the old value is non-null and equal to the new one. A null old
            // value always writes, even when the new value is also null.
            if (oldValue == null || !oldValue.Equals(value))
            {
                // A null value bypasses the type check and goes straight to the host.
                if (value != null && !_this.PropertyType.IsAssignableFrom(value.GetType()))
                {
                    Type type = _this.PropertyType;
                    string sType = null != type ? type.ToString() : "unknown";
                    string sValue = value.GetType().ToString();

                    throw new ArgumentException(string.Format("type mismatch! Expected: {0}, but was: {1}.", sType, sValue));
                }

                // Only an ArgumentException from the host is wrapped, with the property name
                // added. Other exceptions pass through unchanged.
                try
                {
                    m_Host.SetPropertyValue(this, value);
                }
                catch (ArgumentException ex)
                {
                    throw new TechTraceException(string.Format("Failed to set value of property {0}", _this.PropertyName), ex);
                }
            }
        }

        /// <summary>
        /// Gets a type converter suitable for converting the value of the property.
        /// </summary>
        /// <value>
        /// The type converter suitable for converting the value of the property.
        /// </value>
        TypeConverter IPropertyAdapter.TypeConverter
        {
            get
            {
                return m_Host.GetAdapterService(this, typeof(TypeConverter)) as TypeConverter;
            }
        }

        /// <summary>
        /// Gets the type editor suitable for editing the value of the property.
        /// </summary>
        /// <value>
        /// The type editor suitable for editing the value of the property.
        /// </value>
        object IPropertyAdapter.TypeEditor
        {
            get
            {
                return m_Host.GetTypeEditor(this);
            }
        }

        #endregion

        #region IServiceProvider Members
        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>You can ask for the IPropertyAdapter which sends you the IPropertyLocalization, else the service provided by the IPropertyAdapterHost associated with this PropertyAdapter, e. g. a TypeConverter or ICommandProcessor.</returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            // Localization is answered by the adapter itself. Every other service request,
            // including the command processor and the type converter, goes to the host.
            if (serviceType == typeof(IPropertyLocalization))
            {
                return this;
            }
            else
            {
                return m_Host.GetAdapterService(this, serviceType);
            }
        }
        #endregion

        #region IPropertyLocalization Members
        /// <summary>
        /// Gets the name of the attribute which is shown in the Property Grid. Could be, but does not have to be, the name of the property.
        /// </summary>
        /// <param name="typeContext">context.</param>
        /// <returns>
        /// The name of the attribute before localization. Returns null if no name is specified. In this case the localizer provides the property name, with space characters inserted before capital letters of that name.
        /// </returns>
        MultiLanguageString IPropertyLocalization.GetAttributeName(ITypeDescriptorContext typeContext)
        {
            return m_Host.GetPropertyName(this, typeContext);
        }
        #endregion

        /// <summary>
        /// Called when the owner property has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyAdapterUpdateEventArgs"/> instance containing event data.</param>
        private void OnOwnerPropertyChanged(object sender, HostedPropertyAdapterUpdateEventArgs e)
        {
            // An empty or whitespace name in the host event addresses all properties. Otherwise
            // the event is forwarded only when the name matches this adapter's property exactly
            // and case-sensitively.
            if (string.IsNullOrWhiteSpace(e.PropertyName) || e.PropertyName.Equals(m_PropertyName))
            {
                BusinessLogicHelper.FireEventSafe(this, m_PropertyChanged, e);
            }
        }

        /// <summary>
        /// Asks the host on each use, so the processor is never cached and may differ from one call
        /// to the next.
        /// </summary>
        private ICommandProcessor GetCommandProcessor()
        {
            return m_Host.GetAdapterService(this, typeof(ICommandProcessor)) as ICommandProcessor;
        }
    }
}
