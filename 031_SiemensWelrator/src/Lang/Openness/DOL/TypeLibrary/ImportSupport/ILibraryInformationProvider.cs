namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// The library information provider, as its users call it.
    /// </summary>
    public interface ILibraryInformationProvider
    {
    }
}
