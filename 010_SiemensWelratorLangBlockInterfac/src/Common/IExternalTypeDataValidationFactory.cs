/*
 * Declares how external type data is validated: a factory hands out a validator for one
 * declaration, and that validator checks a member, or a named value type unit's accessibility,
 * within a section and returns a compiler message.
 */
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Language.Entity;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    internal interface IExternalTypeDataValidationFactory
    {
        IExternalTypeDataValidator GetNamedValueTypeValidator(IDeclaration declaration);
    }

    internal interface IExternalTypeDataValidator
    {
        CompilerMessage ValidateMember(MemberID memberId, Section section);
        CompilerMessage ValidateNamedValueTypeUnitAccessibility(INamedValueType namedValueType, Section section);
    }
}
