/*
 * Reads the type class of the code-block or data-block operand of FLD call and instruction parts.
 * Each method walks the chain part, block and operand, and returns TypeClass.None as soon as any
 * link is null, so callers need no null checks of their own.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.Extensions
{
    internal static class PartExtensions
    {     
        /// <summary>
        /// Returns the type class of the CodeBlock operand.
        /// </summary>
        public static TypeClass GetCodeBlockOperandType(this IFLDCallPart callPart)
        {
            // The null part, block or operand cases end up at the same None result below.
            if (callPart != null && callPart.CodeBlock != null && callPart.CodeBlock.Operand != null)
            {
                return callPart.CodeBlock.Operand.Type.TypeClass;
            }

            return TypeClass.None;
        }

        /// <summary>
        /// Returns the type class of the DataBlock operand.
        /// </summary>
        public static TypeClass GetDataBlockOperandType(this IFLDCallPart callPart)
        {
            if (callPart != null && callPart.DataBlock != null && callPart.DataBlock.Operand != null)
            {
                return callPart.DataBlock.Operand.Type.TypeClass;
            }

            return TypeClass.None;
        }

        /// <summary>
        /// This overload mirrors the call-part version for instruction parts, using the same null
        /// chain and the same None fallback.
        /// </summary>
        public static TypeClass GetDataBlockOperandType(this IFLDInstructionPart callPart)
        {
            if (callPart != null && callPart.DataBlock != null && callPart.DataBlock.Operand != null)
            {
                return callPart.DataBlock.Operand.Type.TypeClass;
            }

            return TypeClass.None;
        }
    }
}
