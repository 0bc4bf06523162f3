/*
 * Wraps an untyped IPropertyAdapter whose PropertyType is exactly T and also exposes it as
 * ITypedPropertyAdapter<T>. Every member is an explicit interface implementation that forwards to
 * the wrapped adapter, so values, metadata, change events and services all come from that adapter.
 * The typed PropertyValue only adds a cast on read.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Defines a property of the specified <typeparamref name="T"/> type.
    /// </summary>    
    public sealed class TypedPropertyAdapter<T> : ITypedPropertyAdapter<T>, IPropertyAdapter, System.IServiceProvider
    {
        private readonly IPropertyAdapter m_WrappedAdapter;

        public TypedPropertyAdapter(IPropertyAdapter wrappedAdapter)
        {
            if (wrappedAdapter == null) { throw new System.ArgumentNullException(nameof(wrappedAdapter)); }

            // The match is exact: an adapter of type string is rejected for T object, even though
            // every string is an object.
            if (wrappedAdapter.PropertyType != typeof(T))
            {
                throw new System.ArgumentException("The wrapped property adapter does not have the specified type {0}.".FormatWith(typeof(T)), nameof(wrappedAdapter));
            }

            m_WrappedAdapter = wrappedAdapter;
        }

        T ITypedPropertyAdapter<T>.PropertyValue
        {
            // Throws InvalidCastException if the wrapped value is not a T, and
            // NullReferenceException if the value is null while T is a value type.
            get => (T)m_WrappedAdapter.PropertyValue;
            set => m_WrappedAdapter.PropertyValue = value;
        }

        object IPropertyAdapter.PropertyValue
        {
            get => m_WrappedAdapter.PropertyValue;
            set => m_WrappedAdapter.PropertyValue = value;
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            m_WrappedAdapter.SetValueWithoutCommand(value);
        }

        System.ComponentModel.TypeConverter IPropertyAdapter.TypeConverter => m_WrappedAdapter.TypeConverter;

        object IPropertyAdapter.TypeEditor => m_WrappedAdapter.TypeEditor;

        bool IPropertyAdapter.ReadOnly => m_WrappedAdapter.ReadOnly;

        bool IPropertyAdapter.Browsable => m_WrappedAdapter.Browsable;

        bool IPropertyAdapter.Enable => m_WrappedAdapter.Enable;

        string IPropertyAdapter.PropertyName => m_WrappedAdapter.PropertyName;

        object IPropertyAdapter.PropertyOwner => m_WrappedAdapter.PropertyOwner;

        System.Type IPropertyAdapter.PropertyType => m_WrappedAdapter.PropertyType;

        event System.EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            // Handlers are attached to the wrapped adapter itself, so the sender they receive is
            // whatever that adapter passes.
            add => m_WrappedAdapter.PropertyChanged += value;
            remove => m_WrappedAdapter.PropertyChanged -= value;
        }

        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            // Throws InvalidCastException if the wrapped adapter does not implement
            // IServiceProvider.
            return ((System.IServiceProvider)m_WrappedAdapter).GetService(serviceType);
        }
    }
}
