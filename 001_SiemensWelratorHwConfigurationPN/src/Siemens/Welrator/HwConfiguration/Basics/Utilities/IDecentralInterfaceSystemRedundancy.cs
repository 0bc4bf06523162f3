using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IDecentralInterfaceSystemRedundancy
    {
        RedundancyLevel RedundancyLevel();

        ISysRedInfoCalculator SysRedInfoCalculator { get; }

        T GetSRInfoData<T>(int? stationNumber = null);
    }
}
