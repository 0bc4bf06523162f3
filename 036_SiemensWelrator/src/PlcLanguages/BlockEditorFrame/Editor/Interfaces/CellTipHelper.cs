namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Interfaces
{
    /// <summary>
    /// The cell tip helper of the PLC languages (named by BreakpointListControl).
    /// </summary>
    public class CellTipHelper
    {
    }
}
