using Siemens.Welrator.Lang.Library.SystemLibrary.DOL;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOL.Service
{
    /// <summary>
    /// The factory of the parser services of named value types, a service of the project's working context: the document
    /// library service is handed it to parse the named value types of the system library's documents with. Its callers
    /// ask nothing of it yet.
    /// </summary>
    internal class NamedValueTypesParserServiceFactory : INamedValueTypesParserServiceFactory
    {
    }
}
