// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ICreateParameterSimple: a create parameter whose value is of a simple type.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ICreateParameterSimple : ICreateParameter
    {
    }
}
