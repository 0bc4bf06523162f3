using Siemens.Welrator.PlcLanguages.BlockLogic;
namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// The document export manager, as its users call it.
    /// </summary>
    public interface IDocumentExportManager
    {
        ILibraryVersionExportStrategy GetLibraryVersionExportStrategy(string exportFormat);
    }
}
