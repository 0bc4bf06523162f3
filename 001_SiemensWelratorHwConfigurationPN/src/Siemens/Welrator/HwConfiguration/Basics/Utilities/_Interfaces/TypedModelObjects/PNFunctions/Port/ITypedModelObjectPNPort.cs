using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port
{
    public interface ITypedModelObjectPNPort : ITypedModelObjectPNSubmodule
    {
        ITypedModelObjectPNInterface PNInterface { get; }

        bool PnMrpIsDefaultRingPort { get; }

        IEnumerable<ITypedModelObjectPNPort> PortToPorts { get; }

        bool PnMrpIsSelectedRingPort { get; }

        int PnPortNumber { get; }

        bool PnPortDeactivated { get; }

        uint PnPTPBoundary { get; }

        bool PnMrpSupportsRingConfig { get; }

        bool PnIsMultipleConnectionEnabled { get; }

        uint PnEthernetMediumDuplex { get; }

        bool IsFiberOptic { get; }
    }
}
