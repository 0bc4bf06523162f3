namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    /// <summary>
    /// The generate source from blocks handling exporter, as its users call it.
    /// </summary>
    public interface IGenerateSourceFromBlocksHandlingExporter
    {
    }
}
