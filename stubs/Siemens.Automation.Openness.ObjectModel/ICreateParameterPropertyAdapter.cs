// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ICreateParameterPropertyAdapter: the property adapter that handles a create parameter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ICreateParameterPropertyAdapter
    {
        string PropertyAdapterName { get; }
    }
}
