namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid
{
    /// <summary>
    /// The clipboard target of the PLC languages (named by IInterfaceGridObject).
    /// </summary>
    public interface IClipboardTarget
    {
    }
}
