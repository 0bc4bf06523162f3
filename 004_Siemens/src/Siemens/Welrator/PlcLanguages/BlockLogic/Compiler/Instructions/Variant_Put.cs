/*
 * Compiles a variant put instruction into a list of MC7plus statements that copy the value between
 * the variant operand ActualValues[1] and operand ActualValues[2]. It first saves the variant into
 * a temporary pointer and checks it against a type, either by UDT type index or by a CHECK_TYPE on
 * a constant RID. It then emits a negated size check that jumps to a label placed after the copy.
 * When ActualValues[0] is a data type access, it also builds a void pointer from operands 0 and 1
 * and uses that pointer as the copy source. Two copy sequences are generated, and
 * AddMC7pSeqDependentOnVariant picks between them based on the variant.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// This instruction moves the variable contents or constants addressed by 	parameters IN and VAR_IN 
    /// into the variable addressed by parameter OUT or VAR_OUT.
    /// </summary>
    internal class Variant_Put : VariantInstruction
    {
        internal Variant_Put(BaseInstructionDependency dependency) : base(dependency)
        {
        }

        /// <summary>
        /// The statements are appended in emission order, so the type check and the size check
        /// always come before the copy and the jump destination is the last statement added.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // If the parameter check fails, nothing is appended and the list is left unchanged.
            if (!CheckParameters(instructionCompilerStatementList, 1))
                return;

            // store input value in variant variable
            INativeIdent var =
                CompilerTempIdentProvider.GetNativeIdent(TypeClass.POINTER);
            // The temporary pointer reference reuses the variant operand's UId, so later checks
            // and diagnostics refer back to that parameter.
            InstructionCompilerReference variable = new InstructionCompilerReference(ActualValues[1].UId, var);
            // MOVE copies ActualValues[1] into the temporary pointer, which the following
            // CHECK_TYPE or UDT index check then reads.
            IInstructionCompilerStatement storeInputShortIsz = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
            storeInputShortIsz.AddReference(variable);
            storeInputShortIsz.AddReference(ActualValues[1]);
            instructionCompilerStatementList.Add(storeInputShortIsz);

            // If one of both is an data type access, check the data type of the referenced variable. Both need to be the same also the
            // DATATYPE Parameter.

            bool srcOrDestIsDtFag = IsSrcOrDestTypeOperandDataTypeAccess(ActualValues[0].Operand);
            int typeOID = 0;
            ISplSwType type;
            // The type comes from operand 0 unless operand 2 is itself of class DATA_TYPE and
            // operand 0 is not a data type access. typeOID records which operand supplied it.
            if (!(((IOperand)ActualValues[2].Operand).Type.TypeClass == TypeClass.DATA_TYPE) || srcOrDestIsDtFag) // isn't data type variable
            {
                IIECPLObject srcOrDestObject;
                type = GetTypeForSrcOrDestTypeOperand(ActualValues[0].Operand as IOperand, out srcOrDestObject);
                typeOID = ActualValues[0].UId;
            }
            else
            {
                type = ((IOperand)ActualValues[2].Operand).Type;
                typeOID = ActualValues[2].UId; // data type pointer is operand 2 so uid is 2 
            }

            ICalleeListIndexRetriever calleeListIndexRetriever = new CalleeListIndexRetriever();
            var rID = type.Rid;
            bool isBlockUdt = calleeListIndexRetriever.IsBlockUDT(rID);

            // The UDT type index check is chosen only when all three conditions hold. For example,
            // language level 6 with PLC version 13 falls through to the RID constant check.
            if (LanguageLevel >= 6 &&
                    this.ESLanguageLevelVersionOfPLC >= 14 &&
                    isBlockUdt)
            {
                GenerateCheckTypeIndexForUDT(instructionCompilerStatementList, calleeListIndexRetriever, variable, rID,
                    true, typeOID);
            }
            else
            {
                // A RID that can be renumbered would be baked in as a constant below, so library
                // conformance is disabled for the block.
                if (IsTypeRIDRenumberable(rID))
                {
                    DisableLibraryConformanceForBlock();
                }

                InstructionCompilerReference iscRef = new InstructionCompilerReference(typeOID,
                    CompilerTempIdentProvider.CreateTempConstant(rID, TypeClass.NON_RETAIN));

                if (iscRef != null)
                {
                    // With Condition.UNEQUAL, the check fires when the variant's type differs from
                    // the constant RID given as NON_RETAIN.
                    IInstructionCompilerStatement testVarVarTypeIsCompatible = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHECK_TYPE);
                    testVarVarTypeIsCompatible.Condition = Condition.UNEQUAL;
                    testVarVarTypeIsCompatible.Types = new TypeClass[] { TypeClass.NON_RETAIN };
                    testVarVarTypeIsCompatible.AddReference(variable);
                    testVarVarTypeIsCompatible.AddReference(iscRef);
                    instructionCompilerStatementList.Add(testVarVarTypeIsCompatible);
                }
            }

            // jump destination for the case the target buffer is too small
            InstructionCompilerReference jmp =
                new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());

            // jump to jmp if var.len_is lower than in.len_is
            IInstructionCompilerStatement dsTest =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHECK_SIZE);
            // Negated and conditional, so the jump to jmp is taken when the size check fails,
            // which skips the whole copy.
            dsTest.Negated = true;
            dsTest.Cond = true;
            dsTest.AddReference(jmp);
            instructionCompilerStatementList.Add(dsTest);

            // If one of both is data type access, set pointer type correctly

            if (srcOrDestIsDtFag)
            {
                // In the data type access case, the copy uses operand 0's own type, overriding the
                // type chosen for the type check.
                type = ((IOperand)ActualValues[0].Operand).Type;
                IReference iTmp = null;
                // iTmp is set only in this branch, and the CLRCCV below tests the same condition,
                // so it uses the same ENO reference.
                if (GenerateEno || AutomaticalENOGeneration)
                {
                    iTmp = CompilerTempIdentProvider.GetNativeRef(GetEnoUid(), TypeClass.BYTE);
                    IInstructionCompilerStatement eNofalse =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SETCCV);
                    eNofalse.AddReference(iTmp);
                    instructionCompilerStatementList.Add(eNofalse);
                }

                IInstructionCompilerStatement storeSrcAddr =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LOAD);
                storeSrcAddr.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(storeSrcAddr);

                // GET_PTR writes a void pointer built from the variant and operand 0 into a
                // temporary pointer that shares the variant's UId.
                var tmpIndirect = GetTempNativePointerRef(ActualValues[1].UId, OperandScope.TEMPORARY_CONSTANT, -1);
                IInstructionCompilerStatement createPtr =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GET_PTR);
                createPtr.Types = new TypeClass[]
                {TypeClass.VOID_POINTER};
                createPtr.AddReference(tmpIndirect);
                createPtr.AddReference(ActualValues[1]);
                createPtr.AddReference(ActualValues[0]);
                instructionCompilerStatementList.Add(createPtr);
                // Replacing ActualValues[1] redirects both copy sequences below to the new pointer
                // instead of the original variant.
                ActualValues[1] = tmpIndirect;

                if (GenerateEno || AutomaticalENOGeneration)
                {
                    IInstructionCompilerStatement clrEno =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CLRCCV);
                    clrEno.AddReference(iTmp);
                    instructionCompilerStatementList.Add(clrEno);
                }
            }

            // Two alternative copy sequences are built into separate lists. They differ only in
            // the last two flags, false/false here and true/true for tmpIcTemp.
            var tmpIc = new List<IInstructionCompilerStatement>();
            GenerateMC7pToMoveData(tmpIc, ActualValues[1], ActualValues[2], type.TypeClass,
                ((IOperand)ActualValues[2].Operand).Type.TypeClass, false, false);

            var tmpIcTemp = new List<IInstructionCompilerStatement>();
            GenerateMC7pToMoveData(tmpIcTemp, ActualValues[1], ActualValues[2], type.TypeClass,
                ((IOperand)ActualValues[2].Operand).Type.TypeClass, true, true);

            // Only the combined sequence returned by this call is added to the main list. The two
            // temporary lists are never appended directly.
            AddMC7pSeqDependentOnVariant(instructionCompilerStatementList, ActualValues[1], tmpIc, tmpIcTemp);

            // jump destination for the case the target buffer is too small
            IInstructionCompilerStatement jmpDest =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMPDEST);
            jmpDest.AddReference(jmp);

            // The label is added after the copy, so a failed size check ends the instruction
            // without copying anything.
            instructionCompilerStatementList.Add(jmpDest);
        }
    }
}
