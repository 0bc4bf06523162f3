using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO._Interface
{
    public interface IDecentralInterfaceSubmodule
    {
        /// <summary>
        /// Frame class used by this decentral interface.
        /// </summary>
        PnIoFrameClass GetPnIoFrameClass();

        /// <summary>
        /// Ports linked to this interface through the topology.
        /// </summary>
        IEnumerable<IConfigObject> TopologicallyConnectedPorts { get; }

        /// <summary>
        /// Statically checks ipr interface capable slots if child port control or ethernet port is used (no access to not instantiated member)
        /// </summary>
        bool HasTopologyConfiguration();
    }
}
