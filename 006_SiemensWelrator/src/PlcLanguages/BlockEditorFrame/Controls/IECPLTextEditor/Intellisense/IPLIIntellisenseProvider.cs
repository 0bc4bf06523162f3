namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    /// <summary>
    /// The pliintellisense provider of the PLC languages (implemented by TEIntellisenseProvider).
    /// </summary>
    public interface IPLIIntellisenseProvider
    {
    }
}
