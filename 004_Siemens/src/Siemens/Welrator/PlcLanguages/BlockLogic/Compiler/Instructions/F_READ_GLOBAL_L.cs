/*
 * Generates F_READ_GLOBAL_L in the same three-step order as the DINT form. An F_READ_GLOBAL call
 * receives actual value 1, a temporary static pointer, actual value 0, a fixed USINT constant and
 * actual value 2. Actual value 3 is moved into real native 0, typed UDINT. An LWORD F_MOVE then
 * copies from an indirect ident, built from the pointer and that native, into actual value 4.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GEqualsP = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_READ_GLOBAL_L
    /// </summary>
    internal class F_READ_GLOBAL_L : BaseInstruction
    {
        internal F_READ_GLOBAL_L(BaseInstructionDependency dependency)
            : base(dependency)
        { }

        /// <summary>
        /// Make one MC7+ call and two moves
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Actual values 0 to 4 are used, so at least five entries are required; values 3 and 4
            // only feed the moves that follow the call.
            IReference sourceRef1 = new InstructionCompilerReference(ActualValues[0]);
            IReference sourceRef2 = new InstructionCompilerReference(ActualValues[1]);
            IReference sourceRef3 = new InstructionCompilerReference(ActualValues[2]);
            IReference outputNativeRef = new InstructionCompilerReference(ActualValues[3]);
            IReference intResultNativeRef = new InstructionCompilerReference(ActualValues[4]);
            // Temporary USINT constant from the fixed number 0x8B with UId 0; it becomes the
            // call's fourth operand.
            IReference dbdConstantRef = new InstructionCompilerReference(0, CreateTempConstantForNumber(0x8B, TypeClass.USINT));

            // internal temps
            IReference tempPtrRef = CompilerTempIdentProvider.GetTempPtrRef(0, OperandScope.STATIC, -1);

            // Fixed flags: writeSrc2 is the call's Write setting, and nativeArgument is the first
            // flag passed to CreateNativeIndirect.
            bool writeSrc2 = false;
            bool nativeArgument = true;

            GEqualsP gEqualsPFunction = GEqualsP.F_READ_GLOBAL;

            IInstructionCompilerStatement idbCallInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(gEqualsPFunction);

            // Operand order is actual value 1, pointer, actual value 0, constant, actual value 2;
            // changing it reorders the emitted call.
            idbCallInstruction.Write = writeSrc2;
            idbCallInstruction.AddReference(sourceRef2);
            idbCallInstruction.AddReference(tempPtrRef);
            idbCallInstruction.AddReference(sourceRef1);
            idbCallInstruction.AddReference(dbdConstantRef);
            idbCallInstruction.AddReference(sourceRef3);

            instructionCompilerStatementList.Add(idbCallInstruction);

            // move D0 -> W0
            var prevVirtual = CompilerTempIdentProvider.UseVirtualNatives;
            // Clears the shared UseVirtualNatives flag only around GetNativeRef so a real native
            // is returned, then puts the saved value back for later temp requests.
            CompilerTempIdentProvider.UseVirtualNatives = false;
            // Native number 0 is requested directly, typed UDINT, even though the final read is
            // 64-bit.
            IReference tempNative = CompilerTempIdentProvider.GetNativeRef(0, TypeClass.UDINT);
            CompilerTempIdentProvider.UseVirtualNatives = prevVirtual;

            // Fills the native from actual value 3 with a move typed from that value's base type;
            // this must come before the indirect read that uses the native.
            GenerateMoveMacro(instructionCompilerStatementList, tempNative, outputNativeRef);

            INativeIdent tempW1ident = tempNative.Operand as INativeIdent;

            // Uses the pointer's RefId with the native's location, scope and number, so the last
            // move reads through the pointer set by the call.
            INativeIdent actualArgW1 = ((IIECPLObject)CompileUnit.Parent).IdentManager.IdentFactory.CreateNativeIndirect(
                tempPtrRef.Operand.RefId,
                ((INativeIdent)tempNative.Operand).Location,
                ((INativeIdent)tempNative.Operand).Scope,
                (int)((INativeIdent)tempNative.Operand).Number,
                nativeArgument,
                true);
            // Handed to the temp provider to be freed later, not freed here.
            CompilerTempIdentProvider.AddIdentToBeFreed(actualArgW1);

            IReference temp1RefTmp = new InstructionCompilerReference(0, actualArgW1);

            // The variable now holds the final move; the call statement already added to the list
            // is unaffected.
            idbCallInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_MOVE);

            // LWORD is the one difference from the DINT form's last move and is fixed, not taken
            // from actual value 4.
            idbCallInstruction.Types = new TypeClass[] { TypeClass.LWORD };

            // Destination actual value 4 first, indirect source second.
            idbCallInstruction.AddReference(intResultNativeRef);
            idbCallInstruction.AddReference(temp1RefTmp);

            instructionCompilerStatementList.Add(idbCallInstruction);
        }

        /// <summary>
        /// Emits one F_MOVE from input to output, typed with the unordered form of the input's base
        /// type; output is added before input.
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
