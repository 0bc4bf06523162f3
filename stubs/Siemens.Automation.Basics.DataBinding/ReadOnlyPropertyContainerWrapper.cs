// Stands in for the host framework's Siemens.Automation.Basics.DataBinding class ReadOnlyPropertyContainerWrapper, as the PLC languages name it:
// a property container over another one whose properties it gives as they are, only read-only.
namespace Siemens.Automation.Basics.DataBinding
{
    public class ReadOnlyPropertyContainerWrapper : IPropertyContainer
    {
        public ReadOnlyPropertyContainerWrapper(IPropertyContainer wrappedPropertyContainer)
        {
            WrappedPropertyConatiner = wrappedPropertyContainer;
        }

        /// <summary>The container wrapped (the name as its callers write it).</summary>
        public IPropertyContainer WrappedPropertyConatiner { get; }

        public event System.EventHandler ObjectChanged
        {
            add { WrappedPropertyConatiner.ObjectChanged += value; }
            remove { WrappedPropertyConatiner.ObjectChanged -= value; }
        }

        public System.Collections.Generic.IList<string> Properties => WrappedPropertyConatiner.Properties;

        public IPropertyAdapter this[string name] => WrappedPropertyConatiner[name] is IPropertyAdapter adapter ? new ReadOnlyAdapter(adapter) : null;

        sealed class ReadOnlyAdapter : IPropertyAdapter
        {
            readonly IPropertyAdapter m_Adapter;

            internal ReadOnlyAdapter(IPropertyAdapter adapter)
            {
                m_Adapter = adapter;
            }

            public string PropertyName => m_Adapter.PropertyName;
            public object PropertyOwner => m_Adapter.PropertyOwner;
            public System.Type PropertyType => m_Adapter.PropertyType;

            /// <summary>The wrapped value; it is not written through this adapter.</summary>
            public object PropertyValue
            {
                get { return m_Adapter.PropertyValue; }
                set { throw new System.InvalidOperationException("The property " + PropertyName + " is read-only."); }
            }

            public bool ReadOnly => true;
            public void SetValueWithoutCommand(object value) => PropertyValue = value;
            public System.ComponentModel.TypeConverter TypeConverter => m_Adapter.TypeConverter;
            public object TypeEditor => m_Adapter.TypeEditor;
            public bool Browsable => m_Adapter.Browsable;
            public bool Enable => m_Adapter.Enable;

            public event System.EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
            {
                add { m_Adapter.PropertyChanged += value; }
                remove { m_Adapter.PropertyChanged -= value; }
            }

            public object GetService(System.Type serviceType) => m_Adapter.GetService(serviceType);
        }
    }
}
