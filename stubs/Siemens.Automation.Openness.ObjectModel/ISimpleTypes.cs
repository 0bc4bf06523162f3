// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ISimpleTypes: the simple .NET types an attribute or parameter value takes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ISimpleTypes
    {
        IEnumerable<Type> SimpleTypes { get; }
    }
}
