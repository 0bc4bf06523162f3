/*
 * Extends the named value type ident with a read-only UnitElementAccess qualifier, declared
 * without any reader-mode attribute.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    public interface INamedValueTypeIdentInternal : INamedValueTypeIdent
    {
        UnitElementAccess AccessQualifier { get; }
    }
}
