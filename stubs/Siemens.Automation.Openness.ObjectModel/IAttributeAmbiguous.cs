// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IAttributeAmbiguous: an attribute whose name stands in more than one object-model class, with the type names it stands in.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IAttributeAmbiguous
    {
        IEnumerable<string> EomTypeNames { get; }
    }
}
