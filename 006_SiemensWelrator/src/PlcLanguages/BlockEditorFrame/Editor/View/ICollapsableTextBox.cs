namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The collapsable text box of the PLC languages (named by BlockHeaderCommentHost, BlockHeaderPaletteElement, CollapsableTextBoxElement).
    /// </summary>
    public interface ICollapsableTextBox
    {
    }
}
