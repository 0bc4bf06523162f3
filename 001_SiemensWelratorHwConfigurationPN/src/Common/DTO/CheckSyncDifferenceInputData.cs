using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.DTO
{
    /// <summary>
    /// What the sync difference check of a port's PDEV data needs from its interface: the frame classes it
    /// supports, its IO connectors, whether it monitors signal delays and syncs in real time, and whether the
    /// port ends the topology discovery.
    /// </summary>
    internal sealed class CheckSyncDifferenceInputData
    {
        public CheckSyncDifferenceInputData(IConfigBase interfaceSubmodule, IConfigObject portModule, List<PnIoFrameClass> suppFrameClasses, bool linkStateDiagnosis)
        {
            InterfaceSubmodule = interfaceSubmodule;
            PortModule = portModule;
            SuppFrameClasses = suppFrameClasses ?? new List<PnIoFrameClass>();
            LinkStateDiagnosis = linkStateDiagnosis;
            IoConnectors = NavigationUtilities.GetIOConnectors(interfaceSubmodule);
            IsFrameClass2Supported = SuppFrameClasses.Contains(PnIoFrameClass.Class2);
            IsMonitoringSupported = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute("PnIrtSignalDelayMonitoringActivated", new AttributeAccessCode(), false);
            // Real-time sync: the supported sync protocols are exactly the RT sync protocol (3).
            IsRtSyncSupported = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>("PnIrtSupportedSyncProtocols", new AttributeAccessCode(), 0) == 3;
            // A port with a PTP boundary ends the topology discovery.
            EndOfTopologyDiscovery = portModule.AttributeAccess.GetAnyAttribute<uint>("PnPTPBoundary", new AttributeAccessCode(), 0) != 0;
        }

        public IConfigBase InterfaceSubmodule { get; }

        public IConfigObject PortModule { get; }

        public List<PnIoFrameClass> SuppFrameClasses { get; }

        public bool LinkStateDiagnosis { get; }

        public List<IConfigObject> IoConnectors { get; }

        public bool IsFrameClass2Supported { get; }

        public bool IsMonitoringSupported { get; }

        public bool IsRtSyncSupported { get; }

        public bool EndOfTopologyDiscovery { get; }
    }
}
