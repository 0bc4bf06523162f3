/*
 * Typed view of a PN interface submodule that links it to the rest of the model: its central and
 * decentral interface submodules, its node, sync domain, station, ports, IO controller and IO
 * devices. It extends ITypedModelObjectPNSubmodule, so it also lists sub-submodules and accepts a
 * visitor. Navigation runs both ways, since a port's PNInterface leads back here, and
 * DevicesOfController and ControllerOfDevice return other ITypedModelObjectPNInterface objects.
 * Every member is a getter.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Domains;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface
{
    public interface ITypedModelObjectPNInterface : ITypedModelObjectPNSubmodule
    {
        IEnumerable<PnIoArStartupMode> StartupModes { get; }

        /// <summary>
        /// This central view and PNDecentralInterfaceSubmodule below are separate objects of
        /// separate types.
        /// </summary>
        ITypedModelObjectCentralInterface PNCentralInterfaceSubmodule { get; }

        ITypedModelObjectInterfaceContainer InterfaceContainer { get; }

        ITypedModelObjectNodeIE NodeIE { get; }

        UInt32 PnMrpRole { get; }

        Boolean PnMrpSupported { get; }

        ITypedModelObjectSyncDomain SyncDomain { get; }

        ITypedModelObjectStation Station { get; }

        /// <summary>
        /// SelectedRingPorts and SelectedOrDefaultRingPorts are both port sequences, and the port
        /// type carries PnMrpIsSelectedRingPort and PnMrpIsDefaultRingPort flags whose names match
        /// them.
        /// </summary>
        IEnumerable<ITypedModelObjectPNPort> SelectedRingPorts { get; }

        bool PnLLDPSupported { get; }

        ITypedModelObjectIOController PNIOController { get; }

        IEnumerable<ITypedModelObjectPNInterface> DevicesOfController { get; }

        IEnumerable<ITypedModelObjectPNPort> SelectedOrDefaultRingPorts { get; }

        UInt32 PnPdevSupportedModel { get; }

        Boolean PnPTPBoundarySupported { get; }

        bool PnIsochron { get; }

        Boolean PnIoSubmoduleModelSupp { get; }

        PnIoOperatingMode PnIoOperatingMode { get; }

        Boolean PnIoAllowSlot0WithoutSubmodule1 { get; }

        UInt32 PnInterfaceNumber { get; }

        Boolean PnAddMediaRedundancyProtSupported { get; }

        IEnumerable<ITypedModelObjectPNPort> PNPorts { get; }

        /// <summary>
        /// PNIODevice returns one device, while PNIODevices returns a sequence of them.
        /// </summary>
        ITypedModelObjectIODevice PNIODevice { get; }

        /// <summary>
        /// This sits beside PnIoSubmoduleModelSupp with the same bool type; nothing here says how
        /// the two differ, so one should not be swapped for the other without checking what each
        /// returns.
        /// </summary>
        Boolean IsPnIoSubmoduleModelSupp { get; }

        Boolean IsPnAddMediaRedundancyProtSupported { get; }

        /// <summary>
        /// Returns a PN interface, unlike PNIOController, which returns an
        /// ITypedModelObjectIOController.
        /// </summary>
        ITypedModelObjectPNInterface ControllerOfDevice { get; }

        ITypedModelObjectDecentralInterface PNDecentralInterfaceSubmodule { get; }

        IEnumerable<ITypedModelObjectIODevice> PNIODevices { get; }

        bool PnIoNameOfStationNotTransferable { get; }

        int PnMrpMaxInstances { get; }

        bool PnNRTFeedInLoadLimitationActivated { get; }

        bool PnNRTFeedInLoadLimitationSupported { get; }
    }
}
