using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface IStateIndependentPropertyContainer
    {
        IPropertyAdapter GetPropertyAdapterStateIndependently(string name);
    }
}
