// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IClasses: the object-model classes an attribute or parameter is offered for.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IClasses
    {
        IEnumerable<IClass> Classes { get; }
    }
}
