/*
 * Adds translation control to ISymbolicTypeInfo. InitializeTranslation takes an optional
 * INamedValueType that defaults to null, DisableTranslation has no arguments, and NamedValueType
 * reads the named value type back.
 */
using IECPL = Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;

namespace Siemens.Welrator.Lang.BlockLogic.SplTypeInfo
{
    public interface ISymbolicTypeInfoInternal : ISymbolicTypeInfo
    {
        INamedValueType NamedValueType { get; }

        void InitializeTranslation(INamedValueType newNamedValueType = null);

        void DisableTranslation();
    }
}
