namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The block header comment host of the PLC languages (named by BlockHeaderCommentHost, BlockHeaderPaletteElement).
    /// </summary>
    public interface IBlockHeaderCommentHost
    {
    }
}
