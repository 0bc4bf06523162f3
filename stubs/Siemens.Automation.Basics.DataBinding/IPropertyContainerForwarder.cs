// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IPropertyContainerForwarder, as the PLC languages name it.
using System;
using System.Collections.Generic;
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IPropertyContainerForwarder
    {
        event EventHandler ObjectChanged;
        IList<string> Properties { get; }
        IPropertyAdapter this[string name] { get; }
    }
}
