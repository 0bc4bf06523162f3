using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    public interface IDetailsControllerBase
    {
        IConfigBase InterfaceSubmodule { get; }

        void UpdateRefreshableControls();

        void UpdateAllControls();

        int PositionNumber { get; }

        bool HasReverse { get; }

        bool HasRemote { get; }

        bool HasLocal { get; }

        IConfigBase GetLocalSubmoduleByPositionnumber();

        int DetailsNodeIdSuffix { get; }

        IList<IPropertyContainer> GetAddressObjectsByPropertyAdapterNamePC(System.String adapterName);
    }
}
