// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IPropertyChangedEventSource:
// the object whose PropertyChanged event a property adapter listens to.
using System;

namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyChangedEventSource
    {
        event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
    }
}
