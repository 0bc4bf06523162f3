namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// The pnv block importer data provider, as its users call it.
    /// </summary>
    public interface IPnvBlockImporterDataProvider
    {
    }
}
