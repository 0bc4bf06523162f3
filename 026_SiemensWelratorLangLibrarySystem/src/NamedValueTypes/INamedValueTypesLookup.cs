/*
 * Queries of named value types, each returning a list: all of them, those of one document, those
 * with a fully qualified name, or those with an entity name and namespace.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.NamedValueTypes
{
    /// <summary>
    /// The named value types lookup, as its users call it.
    /// </summary>
    public interface INamedValueTypesLookup
    {
        IList<INamedValueType> GetNamedValueTypes(SplDocumentId splDocumentId);

        IList<INamedValueType> GetNamedValueTypes();

        IList<INamedValueType> GetNamedValueTypes(string fqn);

        IList<INamedValueType> GetNamedValueTypes(string entityName, string @namespace);
    }
}
