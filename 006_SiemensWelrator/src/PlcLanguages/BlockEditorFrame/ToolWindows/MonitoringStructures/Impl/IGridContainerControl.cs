namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    /// <summary>
    /// Interface for control used to split logic and grid. 
    /// </summary>
    internal interface IGridContainerControl
    {
        /// <summary>
        /// Switches between showing the grid and the other content.
        /// </summary>
        bool ShowGrid { get; set; }
    }
}
