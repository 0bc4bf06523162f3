/*
 * Supplies the stop-mode delta download strategy for this controller family without overriding
 * anything, so every download step runs as implemented in PlusDeltaDownloadStopStrategy; the
 * internal constructor only forwards the load context to it.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic.LoaderInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.DloadPlc;
using Siemens.Welrator.PlcLanguages.BlockLogic.LoaderInterface.Internal;
using Siemens.Welrator.PlcLanguages.Platform.Interfaces;
using Siemens.Welrator.PlcLanguages.SwTarget.Interfaces;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Platform;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Class which implements PLC1200 specific steps within the plus delta download in stop.
    /// </summary>
    public class PLC1200DeltaDLStopStrategy : PlusDeltaDownloadStopStrategy
    {
        internal PLC1200DeltaDLStopStrategy(IPlusLoadContext plusLoadContext) : base(plusLoadContext) { }
    }
}
