namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Actions
{
    /// <summary>
    /// The block header palette of the PLC languages (named by BlockHeaderPaletteElement).
    /// </summary>
    public interface IBlockHeaderPalette
    {
    }
}
