namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor
{
    /// <summary>
    /// The pllogic of the PLC languages (named by IECPLBookmarkManager, IECPLFoldingManager, IECPLSuggestionManager).
    /// </summary>
    public interface IPLLogic
    {
    }
}
