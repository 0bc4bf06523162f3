/*
 * Generates F_READ_GLOBAL_D as three MC7+ statements. An F_READ_GLOBAL call receives actual value
 * 1, a temporary static pointer, actual value 0, a fixed USINT constant and actual value 2. Actual
 * value 3 is then moved into real native 0, typed UDINT. Last, a DWORD F_MOVE copies from an
 * indirect ident, built from the pointer and that native, into actual value 4.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GEqualsP = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_READ_GLOBAL_D
    /// </summary>
    internal class F_READ_GLOBAL_D : BaseInstruction
    {
        internal F_READ_GLOBAL_D(BaseInstructionDependency dependency)
            : base(dependency)
        { }

        /// <summary>
        /// Make one MC7+ call and two moves
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Actual values 0 to 4 are used, so at least five entries are needed; values 3 and 4
            // serve only the moves after the call.
            IReference sourceRef1 = new InstructionCompilerReference(ActualValues[0]);
            IReference sourceRef2 = new InstructionCompilerReference(ActualValues[1]);
            IReference sourceRef3 = new InstructionCompilerReference(ActualValues[2]);
            IReference outputNativeRef = new InstructionCompilerReference(ActualValues[3]);
            IReference intResultNativeRef = new InstructionCompilerReference(ActualValues[4]);
            // Temporary USINT constant from the fixed number 0x8B with UId 0, passed as the call's
            // fourth operand.
            IReference dbdConstantRef = new InstructionCompilerReference(0, CreateTempConstantForNumber(0x8B, TypeClass.USINT));

            // internal temps
            IReference tempPtrRef = CompilerTempIdentProvider.GetTempPtrRef(0, OperandScope.STATIC, -1);

            // Fixed flags: writeSrc2 becomes the call's Write setting, and nativeArgument becomes
            // the first flag given to CreateNativeIndirect.
            bool writeSrc2 = false;
            bool nativeArgument = true;

            GEqualsP gEqualsPFunction = GEqualsP.F_READ_GLOBAL;

            IInstructionCompilerStatement idbCallInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(gEqualsPFunction);

            // Operand order is actual value 1, pointer, actual value 0, constant, actual value 2;
            // it follows neither index order nor the order in which the references were created.
            idbCallInstruction.Write = writeSrc2;
            idbCallInstruction.AddReference(sourceRef2);
            idbCallInstruction.AddReference(tempPtrRef);
            idbCallInstruction.AddReference(sourceRef1);
            idbCallInstruction.AddReference(dbdConstantRef);
            idbCallInstruction.AddReference(sourceRef3);

            instructionCompilerStatementList.Add(idbCallInstruction);

            // UseVirtualNatives is shared provider state: saved, cleared so a real native is
            // handed out, and restored at once, so later temp requests keep the caller's setting.
            bool prevVirtual = CompilerTempIdentProvider.UseVirtualNatives;
            CompilerTempIdentProvider.UseVirtualNatives = false;
            // Native number 0 is requested directly, not keyed by an actual value's UId.
            IReference tempNativeW = CompilerTempIdentProvider.GetNativeRef(0, TypeClass.UDINT);
            CompilerTempIdentProvider.UseVirtualNatives = prevVirtual;

            // move D0 -> W0
            GenerateMoveMacro(instructionCompilerStatementList, tempNativeW, outputNativeRef);

            INativeIdent tempWident = tempNativeW.Operand as INativeIdent;

            // Built from the pointer's RefId plus the native's location, scope and number, so the
            // final move reads through the pointer the call filled, with the native's content as
            // the index.
            INativeIdent actualArgW = ((IIECPLObject)CompileUnit.Parent).IdentManager.IdentFactory.CreateNativeIndirect(
                                            tempPtrRef.Operand.RefId,
                                            ((INativeIdent)tempNativeW.Operand).Location,
                                            ((INativeIdent)tempNativeW.Operand).Scope,
                                            (int)((INativeIdent)tempNativeW.Operand).Number,
                                            nativeArgument,
                                            true);
            // Queued with the temp provider for freeing after generation, not freed here.
            CompilerTempIdentProvider.AddIdentToBeFreed(actualArgW);

            // Wrapped with UId 0, unlike the pointer-UId wrapping used for the same kind of ident
            // in the context read.
            IReference nativeW = new InstructionCompilerReference(0, actualArgW);

            // The variable is reused for the second statement; the call statement is already in
            // the list, so it is not affected.
            idbCallInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_MOVE);

            // DWORD is fixed here and does not come from the type of actual value 4.
            idbCallInstruction.Types = new TypeClass[] { TypeClass.DWORD };

            // Destination actual value 4 first, indirect source second.
            idbCallInstruction.AddReference(intResultNativeRef);
            idbCallInstruction.AddReference(nativeW);

            instructionCompilerStatementList.Add(idbCallInstruction);
        }

        /// <summary>
        /// Emits one F_MOVE from input to output, typed with the unordered form of the input's base
        /// type; the output operand is added first.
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
