/*
 * Gives access to the editor support object used by monitoring structures.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    internal interface IEditorMonitoringStructuresSupportProvider
    {
        IEditorMonitoringStructuresSupport EditorSupport { get; }
    }
}
