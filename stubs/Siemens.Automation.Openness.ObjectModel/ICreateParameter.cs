// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ICreateParameter: a parameter that creating an object through the public object model takes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ICreateParameter
    {
        string Name { get; }
    }
}
