namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    /// <summary>
    /// Asks the editor whether intellisense may open and for the text it starts filtering with
    /// (TEIntellisenseWrapper calls it, TEIntellisenseProvider.GetInitialFilterText answers).
    /// </summary>
    public delegate bool GetInitialFilterTextCallBack(bool viaTimer, out string initialFilterText);
}
