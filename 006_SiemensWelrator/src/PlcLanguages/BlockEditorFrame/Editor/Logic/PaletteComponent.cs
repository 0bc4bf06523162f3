namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// The part of a block header palette that has the focus: the header line, the block comment or the title.
    /// </summary>
    public enum PaletteComponent
    {
        Header,
        Comment,
        Title
    }
}
