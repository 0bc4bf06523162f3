namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    /// <summary>
    /// Interface for selection checking (derived from SelectionInfo) - part of UML (information expert) structure.
    /// </summary>
    internal interface ISelectionInfoCheck
    {
        /// <summary>
        /// Returns false for selections the monitoring structures cannot show.
        /// </summary>
        bool IsSupported(SelectionInfo selectionInfo);
    }
}
