namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// The export format validator, as its users call it.
    /// </summary>
    public interface IExportFormatValidator
    {
    }
}
