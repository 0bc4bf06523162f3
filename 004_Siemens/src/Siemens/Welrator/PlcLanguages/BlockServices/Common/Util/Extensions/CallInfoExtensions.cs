/*
 * Decides whether an actual call parameter counts as a real global access. IsGlobalAccessParameter
 * first needs the actual parameter's operand to be an IGlobalAccess. It then passes index minus
 * one to IsRealGlobalAccess, which looks up the formal parameter's type class and rules out a
 * fixed set of type classes and all system data types.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.Extensions
{
    /// <summary>
    /// Provides extension methods for the <see cref="ICallInfo"/>-interface.
    /// </summary>
    internal static class CallInfoExtensions
    {

        /// <summary>
        /// Checks if the specified parameter is a global access parameter.
        /// </summary>
        public static bool IsGlobalAccessParameter(this ICallInfo callinfo, int paramIndex)
        {
            // The actual-parameter index is one higher than the formal-parameter index used below,
            // e.g. actual parameter 3 is checked against formal entry 2.
            var parmValue = callinfo.GetActPara(paramIndex);
            // This parses as (not null and IGlobalAccess) ? check : false, so a null value or a
            // non-global operand gives false without reading any type info.
            return (parmValue != null && parmValue.Operand is IGlobalAccess ? IsRealGlobalAccess(callinfo, paramIndex - 1) : false);
        }

        private static bool IsRealGlobalAccess(ICallInfo callInfo, int paramIndex)
        {
            TypeClass typeClass = TypeClass.None;

            // Expanded library parameter info takes priority; block interface info is used only
            // when it is absent.
            var libParameterInfoExpanded = callInfo.LibraryParameterExpanded;
            if (libParameterInfoExpanded != null)
            {
                typeClass = libParameterInfoExpanded[paramIndex].Type.TypeClass;
            }
            else
            {
                var blockParameterInfos = callInfo.BlockInterfaceInfo;
                if (blockParameterInfos != null)
                {
                    // No bounds check is done here, so paramIndex must be valid for the chosen
                    // parameter list.
                    typeClass = blockParameterInfos.BlockParameterInfos[paramIndex].Type.TypeClass;
                }
            }

            // If neither info source exists, typeClass keeps its initial None value when it
            // reaches this switch.
            switch (typeClass)
            {
                case TypeClass.TIMER:
                case TypeClass.COUNTER:
                case TypeClass.BLOCK_FC:
                case TypeClass.BLOCK_FB:
                case TypeClass.BLOCK_OB:
                case TypeClass.BLOCK_DB:
                case TypeClass.BLOCK_SDB:
                case TypeClass.TIME:
                case TypeClass.LTIME:
                case TypeClass.S5TIME:
                case TypeClass.DATE:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.DATE_AND_TIME:
                case TypeClass.POINTER:
                case TypeClass.REMOTE:
                case TypeClass.DINT:
                case TypeClass.LDT:
                case TypeClass.LTIME_OF_DAY:
                case TypeClass.SL_BYTE_DUAL:
                case TypeClass.SL_BYTE_SIGNED:
                case TypeClass.SL_BYTE_UNSIGNED:
                case TypeClass.SL_DOUBLE_INT_DUAL:
                case TypeClass.SL_INT:
                case TypeClass.SL_WORD_DUAL:
                case TypeClass.SL_WORD_SIGNED:
                case TypeClass.SL_WORD_UNSIGNED:
                case TypeClass.VOID:
                case TypeClass.DYN_NONE:
                case TypeClass.DYN_PARAMETER_TYPE:
                case TypeClass.NONE:
                    return false;

                default:
                    // Every type class not listed above counts as a real global access unless it
                    // is a system data type.
                    return !typeClass.IsSystemDataType();
            }
        }
    }
}
