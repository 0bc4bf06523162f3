namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport.ImportParsers
{
    /// <summary>
    /// The import parser, as its users call it.
    /// </summary>
    public interface IImportParser
    {
        string Parse(string fullFilePath);
    }
}
