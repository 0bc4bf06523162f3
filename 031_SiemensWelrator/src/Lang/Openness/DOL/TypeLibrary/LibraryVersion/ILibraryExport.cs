namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// The library export, as its users call it.
    /// </summary>
    public interface ILibraryExport
    {
    }
}
