// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ICreateParameterServiceProvider: hands out the services a create parameter supports (default when it supports none).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ICreateParameterServiceProvider
    {
        T GetService<T>();
    }
}
