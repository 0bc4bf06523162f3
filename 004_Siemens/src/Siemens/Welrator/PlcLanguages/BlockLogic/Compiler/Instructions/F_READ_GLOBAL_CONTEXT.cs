/*
 * Generates F_READ_GLOBAL_CONTEXT as a sequence of MC7+ statements. The sequence opens with an
 * F_MOVE_PTR statement and an F_READ_GLOBAL_CONTEXT call that takes a temporary static pointer,
 * the source type, a fixed USINT constant, the error and sourceClid. The source index is then
 * moved into a non-virtual UDINT native temp, and an indirect native ident built from the pointer
 * and that temp is read into the destination. Elementary destination types get one typed F_MOVE;
 * all other types get a BYTE F_MOVE_N that also takes the source number.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GEqualsP = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_READ_GLOBAL_CONTEXT
    /// </summary>
    internal class F_READ_GLOBAL_CONTEXT : BaseInstruction
    {
        internal F_READ_GLOBAL_CONTEXT(BaseInstructionDependency dependency)
            : base(dependency)
        { }

        // ****************************************************************

        /// <summary>
        /// Make one MC7+ call and three moves
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Actual values 0 to 5 are the source type, error, sourceClid, source index, source
            // number and destination, so at least six entries are required.
            IReference sourceType = new InstructionCompilerReference(ActualValues[0]);
            IReference error = new InstructionCompilerReference(ActualValues[1]);
            IReference sourceClid = new InstructionCompilerReference(ActualValues[2]);
            IReference sourceIndex = new InstructionCompilerReference(ActualValues[3]);
            IReference sourceNumber = new InstructionCompilerReference(ActualValues[4]);
            IReference dstContextRef = new InstructionCompilerReference(ActualValues[5]);

            // A temporary USINT constant made from the fixed number 0x8B, wrapped with UId 0; it
            // is passed as the third operand of the call.
            IReference tempDbdConstant = new InstructionCompilerReference(0, CreateTempConstantForNumber(0x8B, TypeClass.USINT));

            // The destination's base type picks between the elementary F_MOVE branch and the
            // F_MOVE_N branch further down.
            TypeClass dstBaseType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(dstContextRef.Operand);

            // The same pointer reference is passed to the call and later supplies the RefId and
            // UId of the indirect ident, so the final move reads through the pointer the call was
            // given.
            IReference ptrReference = CompilerTempIdentProvider.GetTempPtrRef(0, OperandScope.STATIC, -1);

            // MOVE for the parameters
            IInstructionCompilerStatement moveRef =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_MOVE_PTR);

            // Added before the call statement, so it precedes the call in the output.
            instructionCompilerStatementList.Add(moveRef);

            // 
            // F_READ_GLOBAL_CONTEXT
            // 

            GEqualsP gEqualsPFunction = GEqualsP.F_READ_GLOBAL_CONTEXT;

            IInstructionCompilerStatement callStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(gEqualsPFunction);

            // Write is cleared on the call statement only.
            callStatement.Write = false;
            // Operand order of the call is pointer, source type, constant, error, sourceClid; the
            // source index and source number are not operands here and are only used by the moves
            // below.
            callStatement.AddReference(ptrReference);
            callStatement.AddReference(sourceType);
            callStatement.AddReference(tempDbdConstant);
            callStatement.AddReference(error);
            callStatement.AddReference(sourceClid);
            instructionCompilerStatementList.Add(callStatement);

            // move source area to a place where we have content
            bool prevVirtual = CompilerTempIdentProvider.UseVirtualNatives;
            // UseVirtualNatives is shared provider state: it is saved, cleared so GetNativeRef
            // hands back a real native, and restored right after, so later temp requests see the
            // caller's setting again.
            CompilerTempIdentProvider.UseVirtualNatives = false;
            // The native is keyed by the UId of the source-index actual value and typed UDINT.
            IReference tempNativeW = CompilerTempIdentProvider.GetNativeRef(
                ActualValues[3].UId,
                TypeClass.UDINT);
            CompilerTempIdentProvider.UseVirtualNatives = prevVirtual;

            // Copies the source index into the native temp with a move typed from the source
            // index's own base type.
            GenerateMoveMacro(instructionCompilerStatementList, tempNativeW, sourceIndex);

            // Combines the pointer's RefId with the location, scope and number of the native temp,
            // so the resulting ident reaches the data through the pointer using the index held in
            // that temp.
            INativeIdent actualArgW = ((IIECPLObject)CompileUnit.Parent).IdentManager.IdentFactory.CreateNativeIndirect(
                    ptrReference.Operand.RefId,
                    ((INativeIdent)tempNativeW.Operand).Location,
                    ((INativeIdent)tempNativeW.Operand).Scope,
                    (int)((INativeIdent)tempNativeW.Operand).Number,
                    true,
                    true);
            // The indirect ident is queued with the temp provider to be freed, and is not freed
            // here.
            CompilerTempIdentProvider.AddIdentToBeFreed(actualArgW);

            // Wrapped under the pointer reference's UId, so the moves address the area through the
            // pointer.
            IReference tempAreaW = new InstructionCompilerReference(
                ptrReference.UId, 
                actualArgW);

            if (ElementaryDatatype(dstBaseType))
            {
                // For elementary types the unordered form of the destination type becomes the
                // single entry of the move's type list.
                TypeClass baseType = IdentInfo.UnorderedTypeFromType(dstBaseType);

                IInstructionCompilerStatement ccf =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_MOVE);

                ccf.Types = new TypeClass[] { baseType };

                // Destination first, source second, matching the output-then-input order used by
                // GenerateMoveMacro.
                ccf.AddReference(dstContextRef);
                ccf.AddReference(tempAreaW);

                instructionCompilerStatementList.Add(ccf);
            }
            else
            {
                IInstructionCompilerStatement moveInst =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_MOVE_N);

                // Non-elementary destinations are copied as BYTE data by F_MOVE_N.
                moveInst.Types = new TypeClass[] { TypeClass.BYTE };
                // Cond, Eno and NoInterrupt are cleared on this block move only; the elementary
                // F_MOVE leaves them untouched.
                moveInst.Cond = false;
                moveInst.Eno = false;
                moveInst.NoInterrupt = false;

                moveInst.AddReference(dstContextRef);
                moveInst.AddReference(tempAreaW);
                // sourceNumber is the third operand of F_MOVE_N, after the destination and the
                // indirect source.
                moveInst.AddReference(sourceNumber);

                instructionCompilerStatementList.Add(moveInst);
            }
        }

        /// <summary>
        /// Returns true only for the 13 integer, bit-string and TIME type classes listed; any other
        /// type class returns false and sends the caller to the F_MOVE_N branch.
        /// </summary>
        private static bool ElementaryDatatype(TypeClass valueType)
        {
            switch (valueType)
            {
                case TypeClass.BYTE:
                case TypeClass.WORD:
                case TypeClass.INT:
                case TypeClass.DWORD:
                case TypeClass.DINT:
                case TypeClass.TIME:
                case TypeClass.ULINT:
                case TypeClass.LINT:
                case TypeClass.LWORD:
                case TypeClass.USINT:
                case TypeClass.UINT:
                case TypeClass.UDINT:
                case TypeClass.SINT:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Emits one F_MOVE from input to output, typed with the unordered form of the input's base
        /// type; the output is added before the input, so swapping the arguments reverses the copy.
        /// </summary>
        protected void GenerateMoveMacro(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference output, IReference input)
        {
            TypeClass baseType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(input.Operand);

            var unorderedBaseType = IdentInfo.UnorderedTypeFromType(baseType);

            IInstructionCompilerStatement moveCall =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_MOVE);

            moveCall.Types = new TypeClass[] { unorderedBaseType };
            
            moveCall.AddReference(output);
            moveCall.AddReference(input);

            instructionCompilerStatementList.Add(moveCall);
        }
    }
}
