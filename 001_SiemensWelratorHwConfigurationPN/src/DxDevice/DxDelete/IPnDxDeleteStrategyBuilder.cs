using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Container;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete
{
    /// <summary>
    /// Builds deletion strategies and the connection container that records sender and receivers
    /// before anything is removed.
    /// </summary>
    internal interface IPnDxDeleteStrategyBuilder
    {
        /// <summary>
        /// Collects the module, its sender and its receivers into one container.
        /// </summary>
        IPnDxConnectionContainer BuildPnDxConnectionContainer(ICoreObject pnDxModule);

        /// <summary>
        /// Creates the delete all pn dx connection.
        /// </summary>
        /// <param name="interfacesubmodule">The interfacesubmodule.</param>
        IPnDxDeleteStrategy CreateDeleteAllPnDxConnectionStrategy(ICoreObject interfacesubmodule);

        /// <summary>
        /// Creates the delete single pn dx connection.
        /// </summary>
        /// <param name="pnDxModule">The PN dx module.</param>
        IPnDxDeleteStrategy CreateDeleteSinglePnDxConnectionStrategy(ICoreObject pnDxModule);

        /// <summary>
        /// Builds a strategy that deletes only the given transfer area.
        /// </summary>
        IPnDxDeleteStrategy CreateDeleteTransferAreaStrategy(ICoreObject transferArea);
    }
}
