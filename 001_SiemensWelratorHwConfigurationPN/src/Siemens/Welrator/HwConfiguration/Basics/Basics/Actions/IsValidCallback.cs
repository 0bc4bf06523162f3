using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public delegate bool IsValidCallback(PropertyAdapterBase info);
}
