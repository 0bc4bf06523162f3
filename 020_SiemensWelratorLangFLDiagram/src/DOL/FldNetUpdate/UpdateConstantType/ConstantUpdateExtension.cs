/*
 * Extension helpers that classify constants and idents by scope, format flags and kind, and
 * forward type-size and hardware-type lookups to the type system. Most classifiers return false
 * for null input instead of throwing. IsTypedConstant combines the type-qualified, global and
 * local tests.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType
{
    internal static class ConstantUpdateExtension
    {
        /// <summary>
        /// Global only when the constant is symbolic and has global operand scope.
        /// </summary>
        public static bool IsGlobalConstant(this IConstant constant)
        {
            if (constant == null)
                return false;
            return constant.IsSymbolic && constant.Scope == OperandScope.GlobalOperand;
        }

        public static bool IsNamedValueConstant(this IConstant constant)
        {
            if (constant == null)
                return false;
            return constant is INamedValueIdent;
        }

        /// <summary>
        /// Tests scope alone; unlike IsGlobalConstant it does not require the constant to be
        /// symbolic.
        /// </summary>
        public static bool IsLocalConstant(this IConstant constant)
        {
            if (constant == null)
                return false;
            return constant.Scope == OperandScope.LocalTempVarOperand;
        }

        public static bool IsTypeQualifiedLiteralConstant(this IConstant constant)
        {
            if (constant == null)
                return false;
            return constant.FormatFlags.HasFlag(FormatFlags.TypeQualified);
        }

        /// <summary>
        /// Returns false for idents that are not constants. Named value constants count only if
        /// they also pass one of the three tests combined here.
        /// </summary>
        public static bool IsTypedConstant(this IIdent ident)
        {
            var constant = ident as IConstant;
            if (constant == null)
                return false;
            return (IsTypeQualifiedLiteralConstant(constant) || IsGlobalConstant(constant) || IsLocalConstant(constant));
        }

        /// <summary>
        /// Forwards to the type system's bit-size mapping for the given type class.
        /// </summary>
        public static uint TypeToBitsize(this TypeClass type)
        {
            return IIECPLTypeSystemExtensions.TypeToBitsize(type);
        }

        /// <summary>
        /// Maps a hardware operand type to its base type through HWOperandTypeMapping.
        /// </summary>
        public static TypeClass HWTypeToBaseType(this TypeClass hwType)
        {
            return HWOperandTypeMapping.HWTypeToBaseType(hwType);
        }

        /// <summary>
        /// Unlike the other helpers, this throws ArgumentNullException for a null identInfo; the
        /// type test itself is left to identInfo.
        /// </summary>
        public static bool IsIntOrUnsignedIntOrUnorderedType(this TypeClass operandType, IIdentInfo identInfo)
        {
            if (identInfo == null)
                throw new System.ArgumentNullException("identInfo");

            return identInfo.IsIntOrUnsignedIntOrUnorderedType(operandType);
        }
    }
}
