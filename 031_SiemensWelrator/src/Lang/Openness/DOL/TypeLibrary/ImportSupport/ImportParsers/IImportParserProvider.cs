namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers
{
    /// <summary>
    /// The import parser provider, as its users call it.
    /// </summary>
    public interface IImportParserProvider
    {
        IImportParser GetImportParser(string documentExtension);
    }
}
