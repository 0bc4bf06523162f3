using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    internal interface IViewFrameProvider
    {
        /// <summary>
        /// Access to View frame object.
        /// </summary>
        IViewFrame ViewFrame { get; }
    }
}
