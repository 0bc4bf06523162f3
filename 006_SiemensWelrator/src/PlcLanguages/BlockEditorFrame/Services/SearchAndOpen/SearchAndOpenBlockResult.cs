namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    /// <summary>
    /// How far the input reads as a block address: not at all, the start of one, or a whole one.
    /// </summary>
    internal enum SearchAndOpenBlockResult
    {
        None,
        Partial,
        Valid
    }
}
