using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// The lookup over one semantic tree that the semantic tree factory gives (used by the library types to find
    /// the declarations of a document).
    /// </summary>
    public interface ISemanticTreeLookup
    {
        /// <summary>The declarations of the tree whose source is the given document.</summary>
        IEnumerable<IDeclaration> GetDeclarationsDefinedInSource(SplDocumentId sourceId);
    }
}
