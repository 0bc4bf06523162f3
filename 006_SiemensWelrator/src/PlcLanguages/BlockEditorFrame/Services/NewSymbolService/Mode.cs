namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    /// <summary>
    /// Whether the dialog defines, renames or rewires a tag.
    /// </summary>
    public enum Mode
    {
        Define,
        Rename,
        Rewire,
        // The driver mode the ident filter names.
        Driver,
        // The modes the new-symbol service's filter names besides.
        CreateOperand,
        SubstituteOperand
    }
}
