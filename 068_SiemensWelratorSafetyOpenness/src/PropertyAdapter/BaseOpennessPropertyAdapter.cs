using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.Openness.PropertyAdapter
{
    /// <summary>
    /// Base implementation for property adapters referring to IBrowsable.
    /// </summary>
    internal abstract class BaseOpennessPropertyAdapter<T> : IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        /// The property name.
        /// </summary>
        private readonly string m_PropertyName;

        /// <summary>
        /// The property name owner.
        /// </summary>
        private readonly object m_PropertyOwner;

        /// <summary>
        /// Indicates whether or not the propery's value is read only.
        /// </summary>
        private readonly bool m_IsReadOnly;

        /// <summary>
        /// Gets the property value.
        /// </summary>
        protected abstract T GetPropertyValue();

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseOpennessPropertyAdapter{T}"/> class.
        /// </summary>
        /// <param name="propertyOwner">The property owner.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="isReadOnly">True for a read only property; otherwise False.</param>
        /// <exception cref="ArgumentNullException">If the specified object is <c>null</c>.</exception>
        protected BaseOpennessPropertyAdapter(object propertyOwner, string propertyName, bool isReadOnly)
        {
            // A null name or owner is rejected up front, so the interface getters never hand back
            // null for them.
            m_PropertyName = propertyName ?? throw new ArgumentNullException(nameof(propertyName));
            m_PropertyOwner = propertyOwner ?? throw new ArgumentNullException(nameof(propertyOwner));
            m_IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Called when [set property value] is called.
        /// <remarks>Extension point</remarks>
        /// </summary>
        /// <param name="value">The new value of property.</param>
        protected virtual void OnSetPropertyValue(T value)
        {
        }

        /// <summary>
        /// Called when SetValueWithoutCommand is called.
        /// </summary>
        /// <param name="value">New value.</param>
        protected virtual void OnSetValueWithoutCommand(T value)
        {
            // nop
        }

        /// <summary>
        /// Requests a service implementation of a specified type from the implementing object. 
        /// </summary>
        /// <param name="serviceType">The requested service.</param>
        /// <returns>
        /// The <see cref="IPropertyAdapter"/> implementation or
        /// <c>null</c> if it this object doesn't support it.
        /// </returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException(nameof(serviceType));
            }

            // The adapter can only provide itself; for example, asking for IPropertyAdapter
            // returns this, while asking for an unrelated type returns null.
            if (!serviceType.IsInstanceOfType(this))
            {
                return null;
            }

            return this;
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            T tValue = GetAs(value);
            OnSetValueWithoutCommand(tValue);
        }

        /// <summary>
        /// Gets or sets the value of the property this adapter refers to.
        /// </summary>
        /// <value>The value of the property this adapter refers to.</value>
        /// <returns>Value of the property as a boxed value.</returns>
        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // The value is read fresh on every access, since no value is cached here.
                return GetPropertyValue();
            }
            // The base read-only flag is not checked here; a subclass that has no setter just
            // leaves OnSetPropertyValue empty.
            set
            {
                T tValue = GetAs(value);
                OnSetPropertyValue(tValue);
            }
        }

        /// <summary>
        /// Gets the type converter (used to convert from string to object type and vice versa) of the property this adapter refers to.
        /// </summary>
        /// <value>The type converter of the property this adapter refers to.</value>
        /// <returns>Type converter of the property this adapter referres to.</returns>
        TypeConverter IPropertyAdapter.TypeConverter => TypeDescriptor.GetConverter(((IPropertyAdapter)this).PropertyType);

        /// <summary>
        /// Gets the type editor (used to edit the property in the properties view).
        /// </summary>
        /// <value>The type editor.</value>
        object IPropertyAdapter.TypeEditor => null;

        /// <summary>
        /// Gets a value indicating whether this property is read only.
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        bool IPropertyAdapter.ReadOnly => m_IsReadOnly;

        /// <summary>
        /// Gets a value indicating whether this property is browsable.
        /// </summary>
        /// <value><c>true</c> if browsable; otherwise, <c>false</c>.</value>
        bool IPropertyAdapter.Browsable => false;

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        bool IPropertyAdapter.Enable => false;

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>The name of the property.</value>
        string IPropertyAdapter.PropertyName => m_PropertyName;

        /// <summary>
        /// Gets the property owner.
        /// </summary>
        /// <value>The property owner.</value>
        object IPropertyAdapter.PropertyOwner => m_PropertyOwner;

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <value>The type of the property.</value>
        Type IPropertyAdapter.PropertyType => typeof(T);

        /// <summary>
        /// Whenever the value of the adapter changes this event is fired. This event is fired thread safe.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            // Change notification is not offered; subscribing throws, so binding code has to poll
            // PropertyValue.
            add { throw new NotSupportedException(); }
            remove { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Converts to the generic type and throws an exception if the type could not be converted.
        /// </summary>
        /// <param name="obj">Object to convert.</param>
        /// <exception cref="System.InvalidOperationException">If the specified object can not be converted.</exception>
        private T GetAs(object obj)
        {
            // A value of type T is passed through. Null becomes default(T) only when default(T)
            // equals null, so for a reference type T null is allowed, while for a value type such
            // as ulong null throws.
            if (obj is T)
            {
                return (T)obj;
            }

            if (object.Equals(obj, default(T)))
            {
                return default;
            }

            // Throwing here stops a wrong-typed value from reaching the setter callbacks.
            throw new InvalidOperationException();
        }
    }
}
