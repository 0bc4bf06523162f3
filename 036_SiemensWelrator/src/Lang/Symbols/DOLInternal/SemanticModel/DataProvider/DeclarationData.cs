using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider
{
    /// <summary>
    /// The declaration data, as its users build and read it: an entity's name and namespace, its kind
    /// and the location that identifies its source (e.g. a table's object id).
    /// </summary>
    public class DeclarationData
    {
        public DeclarationData(string name, string @namespace, DeclarationKind kind, string location, bool isSystemComponent = false)
        {
            Name = name;
            Namespace = @namespace;
            Kind = kind;
            Location = location;
            IsSystemComponent = isSystemComponent;
        }

        /// <summary>The same, for an entity that stands in a document (e.g. a named value type of a library document).</summary>
        public DeclarationData(string name, string @namespace, DeclarationKind kind, string location, SplDocumentId documentId, bool isSystemComponent)
            : this(name, @namespace, kind, location, isSystemComponent)
        {
            DocumentId = documentId;
        }

        public string Name { get; }

        public string Namespace { get; }

        public DeclarationKind Kind { get; }

        public string Location { get; }

        public bool IsSystemComponent { get; }

        /// <summary>The document the entity stands in; the default id for one that stands in none.</summary>
        public SplDocumentId DocumentId { get; }
    }
}
