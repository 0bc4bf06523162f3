namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary
{
    /// <summary>
    /// The pnv block importer, as its users call it.
    /// </summary>
    public interface IPnvBlockImporter
    {
    }
}
