using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online
{
    /// <summary>
    /// Interface for getting debugging support in monitoring structures task card.
    /// </summary>
    internal interface IDebugSupport
    {
        /// <summary>
        /// Source of the values shown in structure monitoring.
        /// </summary>
        IStructureMonitoringSupplier StructureMonitoringSupplier { get; }

        /// <summary>
        /// true when debug mode is online/halted, false otherwise.
        /// </summary>
        bool DebugMode { get; set; }

        /// <summary>
        /// Returns true if the items shown should have additional symbols when in monitoring loop.
        /// </summary>
        bool IsLoopMonitoringEnabled { get; }

        /// <summary>
        /// Returns CoreObject of code block.
        /// </summary>
        ICoreObject CodeBlockCoreObject { get; }

        /// <summary>
        /// Cancelable; a handler can skip preparing the watch job.
        /// </summary>
        event CancelEventHandler PreparingJob;
        event System.EventHandler ValuesUpdated;
        /// <summary>
        /// Handlers add their watch entries to the job passed in the arguments.
        /// </summary>
        event System.EventHandler<DebugWatchJobEventArgs> PrepareJob;
        /// <summary>
        /// Raised when the debug job ends, so handlers can release their data.
        /// </summary>
        event System.EventHandler Cleanup;
        event System.EventHandler DebugModeChanged;

        /// <summary>
        /// Returns true if member with specified relative UId is inside monitoring loop of the editor associated with this debug support.
        /// </summary>
        /// <param name="netId">NetId of the element.</param>
        /// <param name="uId">UId of the element.</param>
        bool IsElementInLoop(int netId, int uId);
    }
}
