namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    /// <summary>
    /// The list box measurements of the PLC languages (named by BreakpointControl, BreakpointListControl).
    /// </summary>
    public interface IListBoxMeasurements
    {
    }
}
