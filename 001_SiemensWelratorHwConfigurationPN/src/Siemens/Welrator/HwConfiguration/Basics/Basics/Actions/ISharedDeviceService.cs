using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface ISharedDeviceService
    {
        IPropertyAdapter GetExtendedPropertyAdapter(ICoreObject currentItem, IPropertyAdapter propertyAdapter, bool checkIfSharedDeviceSupported = false);
    }
}
