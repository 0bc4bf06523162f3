using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
    /// <summary>
    /// Makes the cells of the name column of the monitoring structures grid: the member's name as text.
    /// </summary>
    internal class NameColumnCellDescriptionFactory : PropertyColumnCellDescriptionFactory
    {
        protected override CellPainter CreatePainter()
        {
            return new StringCellPainter();
        }
    }
}
