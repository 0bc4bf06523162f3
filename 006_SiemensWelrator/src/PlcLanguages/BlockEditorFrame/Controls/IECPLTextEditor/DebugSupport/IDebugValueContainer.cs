namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>
    /// The debug value container of the PLC languages.
    /// </summary>
    public interface IDebugValueContainer
    {
    }
}
