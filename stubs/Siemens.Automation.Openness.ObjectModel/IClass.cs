// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IClass: a class of the public object model, named by its full name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IClass
    {
        string FullName { get; }
    }
}
