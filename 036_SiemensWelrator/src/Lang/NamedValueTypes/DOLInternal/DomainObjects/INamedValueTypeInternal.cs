using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects
{
    /// <summary>A named value type as the PLC languages see it inside: with the access its unit grants to it.</summary>
    public interface INamedValueTypeInternal : INamedValueType
    {
        /// <summary>Who may use the type outside its unit.</summary>
        UnitElementAccess AccessQualifier { get; }

        /// <summary>The document the type is declared in; null for a type that has none.</summary>
        SplDocument Document { get; }
    }
}
