using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for a quick compare hook to compare an offline block to an online block.
    /// </summary>
    [PublicUse]
    public interface IIECPLQuickCompareHook
    {
        /// <summary>
        /// Performs the compare. E.g. compares timestamps.
        /// </summary>
        /// <param name="omsConnection">The oms connection.</param>
        /// <param name="onlineBlock">The online block.</param>
        /// <param name="offlineBlock">The offline block.</param>
        /// <returns>True if blocks are equal, else false.</returns>
        bool CompareBlock(IOMSConnection omsConnection, Rid onlineBlock, ICoreObject offlineBlock);
    }
}
