using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// The expansion's ident and area helpers as the callers name them, on the ident or area they ask
    /// about; each hands on to <see cref="PlusExpandUtilities"/>.
    /// </summary>
    internal static class PlusExpandUtilitiesExtensions
    {
        internal static bool IsRootTempReference(this IIdent operand) => PlusExpandUtilities.IsRootTempReference(operand);

        internal static bool IsVariableIndexedAccess(this IIdent access) => PlusExpandUtilities.IsVariableIndexedAccess(access);

        internal static bool NeedsArrayAccessSequence(this IIdent access) => PlusExpandUtilities.NeedsArrayAccessSequence(access);

        internal static bool LevelHasVarIndex(this IBaseAccessObject level, IBaseIdentManager identManager) => PlusExpandUtilities.LevelHasVarIndex(level, identManager);

        internal static uint GetParentOffset(this ISimaticStorageExtended storage, IIdentManager identManager) => PlusExpandUtilities.GetParentOffset(storage, identManager);

        internal static MemoryArea ParamAreaToMemoryArea(this ParameterArea parameterArea) => PlusExpandUtilities.ParamAreaToMemoryArea(parameterArea);

        internal static Location NativeRangeForTypeFC(this TypeClass type) => PlusExpandUtilities.NativeRangeForTypeFC(type);
    }
}
