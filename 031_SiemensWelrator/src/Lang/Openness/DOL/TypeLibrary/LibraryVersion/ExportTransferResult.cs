namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// The export transfer result, as its users build and read it.
    /// </summary>
    public class ExportTransferResult
    {
    }
}
