// Stands in for the host framework's Siemens.Automation.Basics.PETypeDescriptorContext: the type
// descriptor context a property adapter's converter is called with.
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.Basics
{
    public class PETypeDescriptorContext : ITypeDescriptorContext
    {
        public PETypeDescriptorContext(IContainer container, IPropertyAdapter propertyAdapter)
        {
            Container = container;
            PropertyAdapter = propertyAdapter;
        }

        public IPropertyAdapter PropertyAdapter { get; }
        public IContainer Container { get; }
        public object Instance => PropertyAdapter?.PropertyOwner;
        public PropertyDescriptor PropertyDescriptor => null;
        public void OnComponentChanged() { }
        public bool OnComponentChanging() => true;
        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(PropertyAdapter) ? PropertyAdapter : null;
    }
}
