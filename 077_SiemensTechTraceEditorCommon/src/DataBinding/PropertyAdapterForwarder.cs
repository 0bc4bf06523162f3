using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    /// <summary>
    /// Implements the IPropertyAdapter interface on top of a target adapter:
    /// * The property type, the property name (unless one is given) and the change events are taken from the target adapter.
    /// * Values, states and services are obtained from the host.
    /// </summary>
    public sealed class PropertyAdapterForwarder : IPropertyAdapter, IServiceProvider
    {
        #region Private variables

        /// <summary>
        /// The host supplies value, state, services and read-only status. The target supplies only
        /// the type, the fallback name and change events.
        /// </summary>
        private readonly IPropertyAdapterHost m_Host;
        private readonly string m_PropertyName;
        private readonly IPropertyAdapter m_Target;
        #endregion

        #region Constructor

        /// <summary>
        /// A null property name is stored as empty, which makes PropertyName fall back to the
        /// target's name.
        /// </summary>
        public PropertyAdapterForwarder(IPropertyAdapterHost host, IPropertyAdapter target, string propertyName = null)
        {
            m_Host = host;
            m_Target = target;
            m_PropertyName = propertyName ?? string.Empty;
        }

        #endregion

        #region Public and Private properties
        /// <summary>
        /// Gets the target adapter object.
        /// </summary>
        public IPropertyAdapter Target
        {
            get
            {
                return this.m_Target;
            }
        }
        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when the property changes.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;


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
                // The forwarder subscribes to the target only while it has listeners of its own,
                // and unsubscribes when the last one leaves, so an unused forwarder is not kept
                // alive by the target.
                if (value != null && m_PropertyChanged == null)
                    m_Target.PropertyChanged += OnTargetPropertyChanged;
                m_PropertyChanged += value;
            }
            remove
            {
                bool hadHandlers = m_PropertyChanged != null;
                m_PropertyChanged -= value;
                if (hadHandlers && m_PropertyChanged == null)
                    m_Target.PropertyChanged -= OnTargetPropertyChanged;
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
                // An own name that is empty or whitespace defers to the target. That name is also
                // the one passed to the set-property command.
                if(!string.IsNullOrWhiteSpace(m_PropertyName))
                    return m_PropertyName;

                return m_Target.PropertyName;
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
                // The type comes from the target even though the value is read from the host, so
                // the host's value must be assignable to the target's type for
                // SetValueWithoutCommand to accept it.
                return m_Target.PropertyType;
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
                // Equal values create no command. When no processor or no command is available,
                // the assignment is dropped silently.
                if (!object.Equals(_this.PropertyValue, value))
                {
                    ICommandProcessor processor = GetCommandProcessor();
                    if (processor != null)
                    {
                        ICommand command = processor.CreateCommand(Command.SetProperty);
                        if (command != null)
                        {
                            command.CommandObjects = new IPropertyAdapterHost[] { m_Host };
                            command.Arguments = new NameObjectCollection
                            {
                                {Command.SetPropertyArgument.Name, _this.PropertyName},
                                {Command.SetPropertyArgument.Value, value},
                                {Command.SetPropertyArgument.PropertyAdapter, this},
                            };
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
                // Unlike PropertyAdapter, there is no feature version check here. Read-only status
                // is decided only by the host.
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
            var oldValue = _this.PropertyValue;
            // A null old value always writes. The type check uses the target's type, and a null
            // value skips it.
            if (oldValue == null || !oldValue.Equals(value))
            {
                if (value != null && !_this.PropertyType.IsAssignableFrom(value.GetType()))
                {
                    Type type = _this.PropertyType;
                    string sType = null != type ? type.ToString() : "unknown";
                    string sValue = value.GetType().ToString();
                    throw new ArgumentException(string.Format("type mismatch! Expected: {0}, but was: {1}.", sType, sValue));
                }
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
        /// <returns>
        /// The service provided by the IPropertyAdapterHost associated with this adapter, e. g. a TypeConverter or ICommandProcessor.
        /// </returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            return m_Host.GetAdapterService(this, serviceType);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Called when the target property has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyAdapterUpdateEventArgs"/> instance containing event data.</param>
        private void OnTargetPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Every target event is passed on unfiltered, with the same args and this forwarder as
            // sender, whatever property name the args carry.
            BusinessLogicHelper.FireEventSafe(this, m_PropertyChanged, e);
        }

        private ICommandProcessor GetCommandProcessor()
        {
            return m_Host.GetAdapterService(this, typeof(ICommandProcessor)) as ICommandProcessor;
        }
        #endregion
    }
}
