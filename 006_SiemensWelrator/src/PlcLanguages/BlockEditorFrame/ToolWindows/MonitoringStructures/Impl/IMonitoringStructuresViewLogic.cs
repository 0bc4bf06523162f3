using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    /// <summary>
    /// Interface of main logic class of monitoring structures.
    /// </summary>
    internal interface IMonitoringStructuresViewLogic
    {
        /// <summary>
        /// Cancelable; a handler can stop an update before it starts.
        /// </summary>
        event CancelEventHandler Updating;
        event System.EventHandler Updated;
        bool IsCollectionEmpty { get; }
        /// <summary>
        /// Raises Updating, then Updated unless cancelled.
        /// </summary>
        void Update(SelectionInfo selectionInfo);
        void Clear();
    }
}
