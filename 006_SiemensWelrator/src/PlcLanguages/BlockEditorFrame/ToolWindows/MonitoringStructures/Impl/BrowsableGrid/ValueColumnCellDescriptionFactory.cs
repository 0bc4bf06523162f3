using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
    /// <summary>
    /// Makes the cells of a value column (value, input value, output value) of the monitoring structures grid: the
    /// online value as text.
    /// </summary>
    internal class ValueColumnCellDescriptionFactory : PropertyColumnCellDescriptionFactory
    {
        protected override CellPainter CreatePainter()
        {
            return new StringCellPainter();
        }
    }
}
