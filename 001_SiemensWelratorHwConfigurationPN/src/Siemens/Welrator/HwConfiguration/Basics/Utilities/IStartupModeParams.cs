using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IStartupModeParams
    {
        int HighPrioScanCycleIn10ms { get; set; }

        bool FastStartupProcedure { get; set; }

        bool AcceleratedStartupProcedure { get; set; }

        bool IpSuiteRemanenze { get; set; }
    }
}
