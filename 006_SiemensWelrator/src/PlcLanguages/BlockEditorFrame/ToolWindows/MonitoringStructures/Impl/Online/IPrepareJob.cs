/*
 * Prepares a debug watch job and returns whether that succeeded.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online
{
    internal interface IPrepareJob
    {
        bool PrepareJob(IDebugWatchJob job);
    }
}
