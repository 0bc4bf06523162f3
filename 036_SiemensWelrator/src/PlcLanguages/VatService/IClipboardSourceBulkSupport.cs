namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// The clipboard source bulk support of the PLC languages (named by ClipboardSource, VarTableViewDlc).
    /// </summary>
    public interface IClipboardSourceBulkSupport
    {
    }
}
