using Siemens.Automation.CommonServices;
using Siemens.Automation.OnlineAccess.Proxy.Extensions;
using Siemens.Automation.Security;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Features;
using Siemens.Welrator.PlcLanguages.Hwcn.Itf;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Services for Advanced (KHP) Simulation
    /// </summary>
    public interface VelvoTroDownloadInformation
    {
        /// <summary>
        /// Gets a value indicating whether this instance is KHP simulation download.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is frontpanel simulation download; otherwise, <c>false</c>.
        /// </value>
        bool IsAdvancedSimulationDownload { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is a PlcSim connection.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is a PlcSim connection; otherwise, <c>false</c>.
        /// </value>
        bool IsPlcSimConnection { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is a PlcSimAdvanced connection.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is a PlcSimAdvanced connection; otherwise, <c>false</c>.
        /// </value>
        bool IsPlcSimAdvancedConnection { get; }

        /// <summary>
        /// Gets a value indicating whether KHP download is allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if KHP download is allowed; otherwise, <c>false</c>.
        /// </value>
        bool IsKhpDownloadAllowed { get; }

        /// <summary>
        /// Gets a value indicating Advanced Simulation.
        /// </summary>
        bool IsVirtualPlcDownload { get; }
    }
}
