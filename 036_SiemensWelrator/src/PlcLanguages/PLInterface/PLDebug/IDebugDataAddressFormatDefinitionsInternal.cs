/*
 * Returns the default display Format for a debug data address, chosen from its type info and
 * operand range.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public interface IDebugDataAddressFormatDefinitionsInternal
    {
        Format GetDefaultFormat(ISplTypeInfo typeInfo, OperandRange operandRange);
    }
}
