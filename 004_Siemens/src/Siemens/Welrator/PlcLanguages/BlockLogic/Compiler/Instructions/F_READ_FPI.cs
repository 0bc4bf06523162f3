/*
 * Generates F_READ_FPI as a single data move out of the process image. The base type of the
 * destination, the first actual value, is handed to CreateProcessImageAccessReference together
 * with the address and offset actual values. The source reference built there is then copied into
 * the destination by the inherited GenerateMC7pToMoveData, which uses that one type for both
 * sides.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.Services.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_READ_FPI
    /// </summary>
    internal class F_READ_FPI : FFpiBase
    {
        // ****************************************************************

        internal F_READ_FPI(BaseInstructionDependency dependency)
            : base(dependency)
        { }

        // ****************************************************************

        #region used in GenerateMC7p

        /// <summary>
        /// Make one MC7+ call
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Actual values 0, 1 and 2 are the destination, the source address and the offset, so
            // at least three entries are needed; each is wrapped in a fresh
            // InstructionCompilerReference.
            IReference dstValue = new InstructionCompilerReference(ActualValues[0]);
            IReference srcAddr = new InstructionCompilerReference(ActualValues[1]);
            IReference srcOffset = new InstructionCompilerReference(ActualValues[2]);

            // The type comes from the destination operand, not the source, so the process image is
            // read with whatever type the destination declares.
            TypeClass dstBaseType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(dstValue.Operand);

            // The offset is passed through an as-cast, so an offset operand that is not an
            // IOperand arrives as null.
            IReference srcValueRef = CreateProcessImageAccessReference(dstBaseType, srcAddr, srcOffset.Operand as IOperand);

            // dstBaseType is given for both type arguments, so source and destination are
            // described with the same type.
            GenerateMC7pToMoveData(instructionCompilerStatementList, dstValue, srcValueRef, dstBaseType, dstBaseType);
        }

        #endregion
    }
}
