namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// The factory of the parser services of named value types, a service of the working context:
    /// the document library service it is handed to parses the named value types of the system
    /// library's documents with them.
    /// </summary>
    public interface INamedValueTypesParserServiceFactory
    {
    }
}
