namespace Siemens.Welrator.RSE.Gui.Common
{
    /// <summary>The rows of a table in the RSE settings' printout, by index.</summary>
    public enum RsePrintingTableRowIndex
    {
        RowZero = 0
    }
}
