/*
 * Typed view of one port of a PN interface. As a PN submodule it links back to its interface
 * through PNInterface and to other ports through PortToPorts, and it offers its number,
 * activation, ring port flags and medium settings as getters.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Submodules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using System.Collections.Generic;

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

        /// <summary>
        /// This bool sits beside the ulong PnFiberOptic; nothing in this type derives one from the
        /// other.
        /// </summary>
        bool IsFiberOptic { get; }

        ulong PnFiberOptic { get; }

        string PnNameExtension { get; }

        bool PnPortDeactivationCapability { get; }
    }
}
