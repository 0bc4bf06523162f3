namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportDocumentValidator
{
    /// <summary>
    /// The import document validator, as its users call it.
    /// </summary>
    public interface IImportDocumentValidator
    {
    }
}
