namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Names the destination of an export; kept apart from the ExportFlags bit set.
    /// </summary>
    public enum ExportMode
    {
        Export,
        ExportInLibrary,
        Download
    }
}
