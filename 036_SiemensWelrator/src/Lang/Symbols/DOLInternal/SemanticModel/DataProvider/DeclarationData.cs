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

        public string Name { get; }

        public string Namespace { get; }

        public DeclarationKind Kind { get; }

        public string Location { get; }

        public bool IsSystemComponent { get; }
    }
}
