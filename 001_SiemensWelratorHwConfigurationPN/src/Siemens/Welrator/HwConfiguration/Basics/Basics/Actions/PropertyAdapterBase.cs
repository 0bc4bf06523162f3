using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// The hardware configuration's property adapters: a view binds through one to a property of an object.
    /// The base keeps what is set on it; derived adapters supply the value.
    /// </summary>
    public abstract class PropertyAdapterBase : IPropertyAdapter
    {
        private object m_PropertyValue;

        protected PropertyAdapterBase()
        {
        }

        protected PropertyAdapterBase(object propertyOwner, ICoreObject coreObject)
        {
            PropertyOwner = propertyOwner;
            CoreObject = coreObject;
        }

        /// <summary>An adapter of a property of the given type, shown or hidden in the view.</summary>
        protected PropertyAdapterBase(object propertyOwner, ICoreObject coreObject, Type propertyType, bool browsable)
            : this(propertyOwner, coreObject)
        {
            PropertyType = propertyType;
            Browsable = browsable;
        }

        /// <summary>
        /// An adapter with all its settings given at once: whether it is enabled, the service provider it
        /// serves its services through (none: null), its object, whether the view shows it, the property's
        /// name, its owner, type and first value, its converter, whether it is read-only, its editor and the
        /// provider of its texts.
        /// </summary>
        protected PropertyAdapterBase(bool enable, IServiceProvider serviceProvider, ICoreObject coreObject, bool browsable, string propertyName, object propertyOwner,
            Type propertyType, object propertyValue, TypeConverter typeConverter, bool readOnly, object typeEditor, DescriptionProviderCallback descriptionProvider)
            : this(propertyOwner, coreObject, propertyType, browsable)
        {
            Enable = enable;
            m_ServiceProvider = serviceProvider;
            PropertyName = propertyName;
            m_PropertyValue = propertyValue;
            TypeConverter = typeConverter;
            ReadOnly = readOnly;
            TypeEditor = typeEditor;
            DescriptionProvider = descriptionProvider;
        }

        /// <summary>The same, editable, without an editor and a provider of texts.</summary>
        protected PropertyAdapterBase(bool enable, IServiceProvider serviceProvider, ICoreObject coreObject, bool browsable, string propertyName, object propertyOwner,
            Type propertyType, object propertyValue, TypeConverter typeConverter)
            : this(enable, serviceProvider, coreObject, browsable, propertyName, propertyOwner, propertyType, propertyValue, typeConverter, false, null, null)
        {
        }

        /// <summary>The same, without an editor and a provider of texts.</summary>
        protected PropertyAdapterBase(bool enable, IServiceProvider serviceProvider, ICoreObject coreObject, bool browsable, string propertyName, object propertyOwner,
            Type propertyType, object propertyValue, TypeConverter typeConverter, bool readOnly)
            : this(enable, serviceProvider, coreObject, browsable, propertyName, propertyOwner, propertyType, propertyValue, typeConverter, readOnly, null, null)
        {
        }

        private readonly IServiceProvider m_ServiceProvider;

        /// <summary>The object that created the adapter (a view controller, an ACF ...).</summary>
        public virtual object PropertyOwner { get; set; }

        /// <summary>The object whose property the adapter shows.</summary>
        public ICoreObject CoreObject { get; set; }

        private EventHandler<ObjectChangedEventArgs> m_ObjectChanged;
        private IConfigObjectEvents m_ObservedEvents;

        /// <summary>
        /// An attribute of the adapter's object changed. While handlers are attached, the adapter listens to the
        /// changes of its object (the one it has when the first handler is attached).
        /// </summary>
        public event EventHandler<ObjectChangedEventArgs> ObjectChanged
        {
            add
            {
                if (m_ObjectChanged == null && m_ObservedEvents == null)
                {
                    m_ObservedEvents = CoreObject == null ? null : Siemens.Welrator.HwConfiguration.Basics.Utilities.CoreObjectExtensions.GetConfigObject(CoreObject)?.Events;
                    if (m_ObservedEvents != null)
                    {
                        m_ObservedEvents.ObjectChanged += OnConfigObjectChanged;
                    }
                }
                m_ObjectChanged += value;
            }
            remove
            {
                m_ObjectChanged -= value;
                if (m_ObjectChanged == null && m_ObservedEvents != null)
                {
                    m_ObservedEvents.ObjectChanged -= OnConfigObjectChanged;
                    m_ObservedEvents = null;
                }
            }
        }

        private void OnConfigObjectChanged(object sender, ConfigObjectEventArgs e)
        {
            if (e is ObjectChangedEventArgs args)
            {
                m_ObjectChanged?.Invoke(sender, args);
            }
        }

        public virtual string PropertyName { get; set; }

        public virtual Type PropertyType { get; set; }

        public virtual object PropertyValue
        {
            get { return m_PropertyValue; }
            set { m_PropertyValue = value; }
        }

        public virtual bool ReadOnly { get; set; }

        public virtual bool Enable { get; set; } = true;

        public virtual bool Browsable { get; set; } = true;

        public virtual TypeConverter TypeConverter { get; set; }

        public virtual object TypeEditor { get; set; }

        /// <summary>Gives the texts (description, tooltip) shown for the property.</summary>
        public virtual DescriptionProviderCallback DescriptionProvider { get; set; }

        /// <summary>The values to choose from, with their display names; null when the value is free.</summary>
        public List<NamedValue> NamedValues { get; set; }

        /// <summary>Checks a value before it is taken (the adapter's validation service); null takes every value.</summary>
        public IPropertyValidateValue PropertyValidateValueService { get; set; }

        public virtual event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>Takes the value as the view's input, without a command of its own.</summary>
        public virtual void SetValueWithoutCommand(object value)
        {
            PropertyValue = value;
        }

        private Dictionary<Type, object> m_Services;

        /// <summary>The service attached for the type; else the adapter when it is of the service type; else null.</summary>
        public virtual object GetService(Type serviceType)
        {
            if (serviceType != null && m_Services != null && m_Services.TryGetValue(serviceType, out object service))
            {
                return service;
            }
            if (serviceType == typeof(IPropertyValidateValue) && PropertyValidateValueService != null)
                return PropertyValidateValueService;
            if (serviceType != null && serviceType.IsInstanceOfType(this))
                return this;
            return serviceType == null ? null : m_ServiceProvider?.GetService(serviceType);
        }

        /// <summary>Offers the service under the type (e.g. an object picker context for the adapter's editor), in place of one attached before.</summary>
        protected void AttachService(Type serviceType, object service)
        {
            (m_Services ?? (m_Services = new Dictionary<Type, object>()))[serviceType] = service;
        }

        /// <summary>Takes back the service attached under the type.</summary>
        protected void DetachService(Type serviceType)
        {
            m_Services?.Remove(serviceType);
        }

        /// <summary>Tells the views that the property changed.</summary>
        public virtual void Refresh(PropertyChangedReason reason, bool updateVisualProperties)
        {
            OnPropertyChanged(new PropertyAdapterUpdateEventArgs(reason, updateVisualProperties, false));
        }

        public virtual void Refresh(PropertyChangedReason reason, bool updateVisualProperties, IErrorInfo errorInfo)
        {
            Refresh(reason, updateVisualProperties);
        }

        public void Refresh()
        {
            Refresh(PropertyChangedReason.All, true);
        }

        /// <summary>Has the views check the current value again.</summary>
        public virtual void ReValidate()
        {
            Refresh(PropertyChangedReason.Validation, true);
        }

        protected virtual void OnPropertyChanged(PropertyAdapterUpdateEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
