/*
 * Emits target-platform statements that work out a type value for a data block given as operand 0.
 * GenerateMC7p writes that value straight into operand 1. GenerateMC7pToCompareTypeOfDB instead
 * writes it into a temporary and compares it, as a DWORD, with a value taken from the type of
 * operand 1. The shared helper asks for a native pointer to the block, reads a DWORD through it,
 * splits it into high and low words and ORs a mask into the low word for each matching high-word
 * value. T_Comp compares two time or date operands, first converting the time types to native
 * values and then saving the result and ENO.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// "TypeOfDB" instruction
    /// </summary>
    internal class TypeOfDB : BaseInstruction
    {
        /// <summary>
        /// Instruction C'tor
        /// </summary>
        /// <param name="dependency">used to initialize the base class</param>
        internal TypeOfDB(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generate code for target platform MC7Plus.
        /// </summary>
        /// <param name="instructionCompilerStatementList">List to fill with new generated InstructionCompilerStatements</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Passing true makes the helper use operand 1 as the result holder, so the type value
            // lands there with no extra move; the reference it returns is ignored.
            GenerateMC7pToMove_Type_Of_DB_Any(instructionCompilerStatementList, ActualValues[0], useActValForTypeRes: true);
        }

        /// <summary>
        /// Generate compare insruction for platform MC7Plus.
        /// </summary>
        /// <param name="instructionCompilerStatementList"> List to fill with new generated InstructionCompilerStatements </param>
        /// <param name="condition"> condition to fill with new generated InstructionCompilerStatements </param>
        protected void GenerateMC7pToCompareTypeOfDB(IList<IInstructionCompilerStatement> instructionCompilerStatementList, Condition condition)
        {
            // Operand 0 names the data block to inspect, operand 1 supplies the type it is
            // compared with, and an optional operand 2 receives the comparison result.
            IReference reference = ActualValues[0];
            IReference reference2 = ActualValues[1];
            // With false, the helper writes into a fresh DWORD temporary instead of operand 1,
            // because operand 1 here is the comparison type and must not be overwritten.
            IReference reference3 = GenerateMC7pToMove_Type_Of_DB_Any(instructionCompilerStatementList, reference, useActValForTypeRes: false);
            // Only the static type of operand 1 matters here: its Rid becomes the value that the
            // block's type is compared against.
            uint rid = ((IOperand)reference2.Operand).Type.Rid;
            ICalleeListIndexRetriever calleeListIndexRetriever = new CalleeListIndexRetriever();
            IReference refValueToCompare;
            // When the language level is at least 6, the PLC's ES language level is at least 14
            // and the Rid names a block UDT, the compare value is produced by generated code
            // rather than a constant.
            if (LanguageLevel >= 6 && ESLanguageLevelVersionOfPLC >= 14 && calleeListIndexRetriever.IsBlockUDT(rid))
            {
                refValueToCompare = new InstructionCompilerReference(reference.UId, CompilerTempIdentProvider.GetNativeIdent(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD));
                // The macro fills the DWORD temporary for this Rid, so the comparison sees the
                // value computed at run time.
                GenerateMOVE_RID_OF_Macro_CASE(instructionCompilerStatementList, calleeListIndexRetriever, rid, refValueToCompare);
            }
            else
            {
                // In every other case the Rid is compared directly as a DWORD constant.
                refValueToCompare = new InstructionCompilerReference(reference.UId, CreateTempConstantForNumber(rid, TypeClass.DWORD));
            }
            // Both sides are DWORD, so this compares the value the helper produced with the
            // expected value under the caller's condition.
            GenerateLD_CMP(instructionCompilerStatementList, condition, TypeClass.DWORD, reference3, refValueToCompare);
            // With only two actual values there is nowhere to store the comparison result, so the
            // method ends after the compare.
            if (ActualValues.Count <= 2)
            {
                return;
            }
            IReference reference4 = ActualValues[2];
            // Stores the comparison result into operand 2.
            GenerateST(instructionCompilerStatementList, reference4);
        }

        /// <summary>
        /// Returns a reference to the computed value; it holds 0 when the block number check or the
        /// pointer requests lead straight to the end label. The inRef UId tags every temporary and
        /// label reference it creates.
        /// </summary>
        private IReference GenerateMC7pToMove_Type_Of_DB_Any(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference inRef, bool useActValForTypeRes = false)
        {
            // The result holder is either operand 1 or a new DWORD temporary; reference5 below
            // points at the same operand, so all later writes reach this holder.
            IReference reference = (useActValForTypeRes ? ActualValues[1] : new InstructionCompilerReference(inRef.UId, CompilerTempIdentProvider.GetNativeIdent(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD)));
            // A DWORD zero, used both to clear the result and as the last argument of each grant
            // request.
            IReference reference2 = CreateDWordConstantReference(0u);
            // Two anonymous labels: the first (reference3) marks the end of the sequence, the
            // second (reference4) marks the point where a granted pointer is read.
            ILabel value = ((IIECPLObject)CompileUnit.Parent).IdentManager.IdentFactory.CreateIdent(default(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation>), (string)null, OperandScope.Label, default(AccessModifier)) as ILabel;
            ILabel value2 = ((IIECPLObject)CompileUnit.Parent).IdentManager.IdentFactory.CreateIdent(default(System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation>), (string)null, OperandScope.Label, default(AccessModifier)) as ILabel;
            IReference reference3 = new InstructionCompilerReference(inRef.UId, value);
            IReference reference4 = new InstructionCompilerReference(inRef.UId, value2);
            // Byte temporary 0 holds the access-kind value passed to each grant request; it is
            // loaded with 4 first and later with 139.
            IReference tempRef = CompilerTempIdentProvider.GetTempRef(0, TypeClass.BYTE);
            InstructionCompilerReference reference5 = new InstructionCompilerReference(reference.UId, reference.Operand);
            // The result is cleared before any branch so that every jump to the end label leaves a
            // defined 0.
            GenerateMove(instructionCompilerStatementList, TypeClass.DWORD, reference, reference2, true);
            // A statically known data block gives its number at compile time; any other operand is
            // read as a WORD at run time.
            IDBBlock operand = inRef.Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IDBBlock;
            if (operand == null)
            {
                // Only a run-time block number is tested against 0, followed by a negated
                // conditional jump to the end label.
                GenerateLD_CMP(instructionCompilerStatementList, Condition.NE, TypeClass.WORD, inRef, 0u);
                GenerateJMP(instructionCompilerStatementList, reference3, cond: true, negated: true);
            }
            // A fresh temporary native pointer receives the address granted for the block.
            IReference tempNativePointerRef = GetTempNativePointerRef(inRef.UId, OperandScope.Temporary, -1);
            // Access kind 4 is used for the first grant request; its meaning is not interpreted
            // here.
            ulong accessKind = 4uL;
            IReference reference6 = new InstructionCompilerReference(inRef.UId, CompilerTempIdentProvider.CreateTempConstant(accessKind, TypeClass.BYTE));
            IReference reference7;
            // The block number comes from IDBBlock.Number when known, otherwise from a WORD
            // temporary filled from the operand.
            if (operand != null)
            {
                reference7 = new InstructionCompilerReference(inRef.UId, CreateTempConstantForNumber(operand.Number, TypeClass.WORD));
            }
            else
            {
                // A copy of inRef without its debug request serves as the move source, so the
                // original reference is not reused inside the move statement.
                InstructionCompilerReference valueRef = new InstructionCompilerReference(inRef, copyDebugRequest: false);
                INativeIdent numberIdent = CompilerTempIdentProvider.GetNativeIdent(TypeClass.WORD);
                reference7 = new InstructionCompilerReference(inRef.UId, numberIdent);
                GenerateMove(instructionCompilerStatementList, TypeClass.WORD, reference7, valueRef, true);
            }
            // The access kind must be in the byte temporary before the grant statement that reads
            // it.
            GenerateMove(instructionCompilerStatementList, TypeClass.BYTE, tempRef, reference6, true);
            ((InstructionCompilerReference)reference7).ArrayIndexReferences = (ActualValues[0] as InstructionCompilerReference)?.ArrayIndexReferences;
            // Requests a pointer with size 4 to the block given by reference7, using the access
            // kind in tempRef and the zero reference.
            GenerateNADDR_GRANT(instructionCompilerStatementList, new InstructionCompilerReference(inRef.UId, CompilerTempIdentProvider.CreateTempConstant(4uL, TypeClass.UDINT)), tempNativePointerRef, reference7, tempRef, reference2);
            // The nil test after the grant decides the negated jump that follows, which goes to
            // the read label.
            GenerateIS_NIL(instructionCompilerStatementList, tempNativePointerRef);
            GenerateJMP(instructionCompilerStatementList, reference4, cond: true, negated: true);
            // The second request reuses the same pointer, number and byte temporary, with access
            // kind 139 moved into the byte first.
            accessKind = 139uL;
            IReference reference8 = new InstructionCompilerReference(inRef.UId, CompilerTempIdentProvider.CreateTempConstant(accessKind, TypeClass.BYTE));
            GenerateMove(instructionCompilerStatementList, TypeClass.BYTE, tempRef, reference8, true);
            GenerateNADDR_GRANT(instructionCompilerStatementList, new InstructionCompilerReference(inRef.UId, CompilerTempIdentProvider.CreateTempConstant(4uL, TypeClass.UDINT)), tempNativePointerRef, reference7, tempRef, reference2);
            GenerateIS_NIL(instructionCompilerStatementList, tempNativePointerRef);
            // This jump is not negated and targets the end label, so it branches on the opposite
            // outcome of IS_NIL from the first jump; falling through reaches the read label.
            GenerateJMP(instructionCompilerStatementList, reference3, cond: true, negated: false);
            GenerateLabel(instructionCompilerStatementList, reference4);
            // An indirect reference at offset 0 through the granted pointer, from which the DWORD
            // is read.
            IReference declResultRef = VariantOrPointerToNativeIndirect(tempNativePointerRef, 0u, true);
            INativeIdent nativeIdent = CompilerTempIdentProvider.GetNativeIdent(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD);
            IReference reference9 = new InstructionCompilerReference(inRef.UId, nativeIdent);
            // The DWORD read from the block goes into the result holder; both words are then taken
            // apart from it.
            GenerateMove(instructionCompilerStatementList, TypeClass.DWORD, reference5, declResultRef, true);
            // 4294901760 is 0xFFFF0000, so reference9 keeps the high word. It must be computed
            // before the next line masks the result.
            GenerateAND(instructionCompilerStatementList, reference9, reference5, 4294901760u);
            // 65535 is 0xFFFF, so the result keeps only its low word, ready for a mask to be ORed
            // in.
            GenerateAND(instructionCompilerStatementList, reference5, reference5, 65535u);
            // Each CheckIfTypeSequence call compares the high word with one value and emits an OR
            // of a mask into the result plus a conditional jump to the end, so the first matching
            // entry decides the mask.
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 2336358400u, 33619968u);
            // A second temporary pointer is granted with size 8 for the special case below, whose
            // indirect read starts at offset 48.
            IReference tempNativePointerRef2 = GetTempNativePointerRef(inRef.UId, OperandScope.Temporary, -1);
            IReference declResultRef2 = VariantOrPointerToNativeIndirect(tempNativePointerRef2, 48u, true);
            GenerateNADDR_GRANT(instructionCompilerStatementList, new InstructionCompilerReference(inRef.UId, CompilerTempIdentProvider.CreateTempConstant(8uL, TypeClass.UDINT)), tempNativePointerRef2, reference7, tempRef, reference2);
            // In this case the low word is not kept: the UINT at offset 48 is converted into the
            // result and a constant is ORed in before the conditional jump to the end.
            GenerateLD_CMP(instructionCompilerStatementList, Condition.EQ, TypeClass.DWORD, reference9, 2319646720u);
            GenerateConvert(instructionCompilerStatementList, TypeClass.UDINT, TypeClass.UINT, reference5, declResultRef2, true, true);
            GenerateOR(instructionCompilerStatementList, TypeClass.DWORD, reference5, reference5, CreateDWordConstantReference(35127296u), true, true);
            GenerateJMP(instructionCompilerStatementList, reference3, cond: true, negated: false);
            // The remaining checks follow the same compare, OR and jump pattern; their constants
            // are used as given.
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 2319581184u, 2566914048u);
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 50331648u, 2466250752u);
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 134217728u, 2952790016u);
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 167772160u, 2432696320u);
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 201326592u, 2516582400u);
            // From here on the compare value and the mask are equal.
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 33554432u, 33554432u);
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 33751040u, 33751040u);
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 33816576u, 33816576u);
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 33882112u, 33882112u);
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 34078720u, 34078720u);
            CheckIfTypeSequence(instructionCompilerStatementList, reference9, reference5, reference3, 34340864u, 34340864u);
            // Every conditional jump to the end lands here, so the result holds either 0 or the
            // masked value.
            GenerateLabel(instructionCompilerStatementList, reference3);
            // The returned reference shares its operand with the holder chosen at the start.
            return reference5;
        }

        /// <summary>
        /// Wraps the uint in a temporary constant of the same type, tagged with src1's UId, and
        /// forwards to the reference overload.
        /// </summary>
        protected void GenerateLD_CMP(IList<IInstructionCompilerStatement> instructionCompilerStatementList, Condition cond, TypeClass type, IReference src1, uint src2)
        {
            GenerateLD_CMP(instructionCompilerStatementList, cond, type, src1, new InstructionCompilerReference(src1.UId, CompilerTempIdentProvider.CreateTempConstant(src2, type)));
        }

        /// <summary>
        /// Builds one CMP_Ctlg statement with the given condition and single type, referencing src1
        /// then src2, and appends it to the list.
        /// </summary>
        protected void GenerateLD_CMP(IList<IInstructionCompilerStatement> instructionCompilerStatementList, Condition cond, TypeClass type, IReference src1, IReference src2)
        {
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_Ctlg);
            instructionCompilerStatement.Condition = cond;
            instructionCompilerStatement.Types = new TypeClass[1] { type };
            instructionCompilerStatement.AddReference(src1);
            instructionCompilerStatement.AddReference(src2);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Builds a MOVE_DBLEN statement with the length reference first and the pointer second,
        /// and appends it.
        /// </summary>
        private void GenerateMOVE_DBLEN(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference len, IReference pointer)
        {
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_DBLEN);
            instructionCompilerStatement.AddReference(len);
            instructionCompilerStatement.AddReference(pointer);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        /// <summary>
        /// Emits three statements in order: compare maskedRef with comparetype, OR maskType into
        /// typedIdentRef, and a conditional jump to labelRef.
        /// </summary>
        private void CheckIfTypeSequence(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference maskedRef, IReference typedIdentRef, IReference labelRef, uint comparetype, uint maskType)
        {
            GenerateLD_CMP(instructionCompilerStatementList, Condition.EQ, TypeClass.DWORD, maskedRef, comparetype);
            // The OR is emitted for every entry, with both flags passed as true; whether it takes
            // effect depends on those flags.
            GenerateOR(instructionCompilerStatementList, TypeClass.DWORD, typedIdentRef, typedIdentRef, CreateDWordConstantReference(maskType), true, true);
            GenerateJMP(instructionCompilerStatementList, labelRef, cond: true, negated: false);
        }

        /// <summary>
        /// Tags the constant with operand 0's UId, so operand 0 must exist before this is called.
        /// </summary>
        private IReference CreateDWordConstantReference(uint value)
        {
            return new InstructionCompilerReference(ActualValues[0].UId, CompilerTempIdentProvider.CreateTempConstant(value, TypeClass.DWORD));
        }
    }

    /// <summary>
    /// Instruction to compare two date and time values
    /// </summary>
    internal class T_Comp : CompareInstruction
    {
        /// <summary>
        /// Instruction C'tor
        /// </summary>
        /// <param name="dependency">used to initialize the base class</param>
        internal T_Comp(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generate code for target platform MC7Plus.
        /// </summary>
        /// <param name="instructionCompilerStatementList">List to fill with new generated InstructionCompilerStatements</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Needs exactly two template values, a date_type operand type and a relation
            // operation; otherwise an InvalidOperationException is thrown before any statement is
            // emitted.
            if (InstructionTemplates.TemplateValueCount != 2 || !InstructionTemplates.OperandTypeDict.ContainsKey("date_type") || !InstructionTemplates.OperationDict.ContainsKey("relation"))
            {
                throw new System.InvalidOperationException("Incorrect template parameters");
            }
            // Operands 0 and 1 are compared and operand 2 receives the result, so a null in any of
            // them stops code generation.
            if (ActualValues[0] == null || ActualValues[1] == null || ActualValues[2] == null)
            {
                throw new Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionCompilerException("Wrong number of operands");
            }
            // Holds the statement last built or appended; StoreEnoResult may also assign it
            // through a ref argument.
            IInstructionCompilerStatement instructionCompilerStatement = null;
            TypeClass typeClass = InstructionTemplates.OperandTypeDict["date_type"];
            Condition cond = InstructionTemplates.OperationDict["relation"];
            // Stays null unless a branch sets up an ENO value, which later chooses between AND and
            // SET_RLO.
            IReference macroEnoRef = null;
            IInstructionCompilerStatement instructionCompilerStatement2 = null;
            // Each time type is first converted into native temporaries of a wider type and then
            // compared with T_COMP_MS, whose operator ModifyMacroForNE may change for the NE
            // relation.
            switch (typeClass)
            {
            case TypeClass.DATE_AND_TIME:
            {
                // DATE_AND_TIME operands are converted to DATE_AND_LTIME temporaries, keyed by the
                // operands' UIds, and compared typed as LINT.
                IReference nativeRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.DATE_AND_LTIME);
                IReference nativeRef2 = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.DATE_AND_LTIME);
                instructionCompilerStatement2 = GenerateConvertTime(instructionCompilerStatementList, TypeClass.DATE_AND_LTIME, TypeClass.DATE_AND_TIME, nativeRef, ActualValues[0]);
                // The first conversion has Cond false and the second Cond true, with ENO on for
                // both; every conversion case uses this same pattern.
                instructionCompilerStatement2.Cond = false;
                instructionCompilerStatement2.Eno = true;
                instructionCompilerStatement2 = GenerateConvertTime(instructionCompilerStatementList, TypeClass.DATE_AND_LTIME, TypeClass.DATE_AND_TIME, nativeRef2, ActualValues[1]);
                instructionCompilerStatement2.Cond = true;
                instructionCompilerStatement2.Eno = true;
                // Saves the conversion ENO into a BOOL native before the compare macro is emitted.
                StoreEnoResult(instructionCompilerStatementList, ref instructionCompilerStatement, ref macroEnoRef);
                PlusOperator plusOperator2 = PlusOperator.T_COMP_MS;
                // Runs before the statement is created, so any operator it substitutes is the one
                // used.
                ModifyMacroForNE(instructionCompilerStatementList, cond, ref plusOperator2);
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator2);
                instructionCompilerStatement.Condition = cond;
                instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.LINT };
                instructionCompilerStatement.AddReference(nativeRef);
                instructionCompilerStatement.AddReference(nativeRef2);
                instructionCompilerStatementList.Add(instructionCompilerStatement);
                break;
            }
            // S5TIME operands are converted to TIME temporaries, and those temporaries are
            // compared typed as DINT.
            case TypeClass.S5TIME:
            {
                IReference nativeRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.TIME);
                IReference nativeRef2 = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.TIME);
                instructionCompilerStatement2 = GenerateConvertTime(instructionCompilerStatementList, TypeClass.TIME, TypeClass.S5TIME, nativeRef, ActualValues[0]);
                instructionCompilerStatement2.Cond = false;
                instructionCompilerStatement2.Eno = true;
                instructionCompilerStatement2 = GenerateConvertTime(instructionCompilerStatementList, TypeClass.TIME, TypeClass.S5TIME, nativeRef2, ActualValues[1]);
                instructionCompilerStatement2.Cond = true;
                instructionCompilerStatement2.Eno = true;
                StoreEnoResult(instructionCompilerStatementList, ref instructionCompilerStatement, ref macroEnoRef);
                PlusOperator plusOperator = PlusOperator.T_COMP_MS;
                ModifyMacroForNE(instructionCompilerStatementList, cond, ref plusOperator);
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator);
                instructionCompilerStatement.Condition = cond;
                instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.DINT };
                instructionCompilerStatement.AddReference(nativeRef);
                instructionCompilerStatement.AddReference(nativeRef2);
                instructionCompilerStatementList.Add(instructionCompilerStatement);
                break;
            }
            // TIME_OF_DAY operands are converted to TIME temporaries, but the compare takes copies
            // of the operands themselves, typed UDINT.
            case TypeClass.TIME_OF_DAY:
            {
                IReference nativeRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.TIME);
                IReference nativeRef2 = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.TIME);
                instructionCompilerStatement2 = GenerateConvertTime(instructionCompilerStatementList, TypeClass.TIME, TypeClass.TIME_OF_DAY, nativeRef, ActualValues[0]);
                instructionCompilerStatement2.Cond = false;
                instructionCompilerStatement2.Eno = true;
                instructionCompilerStatement2 = GenerateConvertTime(instructionCompilerStatementList, TypeClass.TIME, TypeClass.TIME_OF_DAY, nativeRef2, ActualValues[1]);
                instructionCompilerStatement2.Cond = true;
                instructionCompilerStatement2.Eno = true;
                StoreEnoResult(instructionCompilerStatementList, ref instructionCompilerStatement, ref macroEnoRef);
                PlusOperator plusOperator3 = PlusOperator.T_COMP_MS;
                ModifyMacroForNE(instructionCompilerStatementList, cond, ref plusOperator3);
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator3);
                instructionCompilerStatement.Condition = cond;
                instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.UDINT };
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[0], copyDebugRequest: false));
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[1], copyDebugRequest: false));
                instructionCompilerStatementList.Add(instructionCompilerStatement);
                break;
            }
            // Both long types are converted to LTIME temporaries using the actual date type as
            // source, and the compare takes copies of the operands, typed ULINT.
            case TypeClass.LTIME_OF_DAY:
            case TypeClass.DATE_AND_LTIME:
            {
                IReference nativeRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.LTIME);
                IReference nativeRef2 = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.LTIME);
                instructionCompilerStatement2 = GenerateConvertTime(instructionCompilerStatementList, TypeClass.LTIME, typeClass, nativeRef, ActualValues[0]);
                instructionCompilerStatement2.Cond = false;
                instructionCompilerStatement2.Eno = true;
                instructionCompilerStatement2 = GenerateConvertTime(instructionCompilerStatementList, TypeClass.LTIME, typeClass, nativeRef2, ActualValues[1]);
                instructionCompilerStatement2.Cond = true;
                instructionCompilerStatement2.Eno = true;
                StoreEnoResult(instructionCompilerStatementList, ref instructionCompilerStatement, ref macroEnoRef);
                PlusOperator plusOperator = PlusOperator.T_COMP_MS;
                ModifyMacroForNE(instructionCompilerStatementList, cond, ref plusOperator);
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator);
                instructionCompilerStatement.Condition = cond;
                instructionCompilerStatement.Types = new TypeClass[1] { TypeClass.ULINT };
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[0], copyDebugRequest: false));
                instructionCompilerStatement.AddReference(new InstructionCompilerReference(ActualValues[1], copyDebugRequest: false));
                instructionCompilerStatementList.Add(instructionCompilerStatement);
                break;
            }
            // DTL is handled by a separate macro, which receives the ENO native only when ENO is
            // generated and null otherwise.
            case TypeClass.DTL:
                if (GenerateEno)
                {
                    // The ENO native is keyed by the ENO ident's UId, or by 0 when there is no ENO
                    // ident.
                    macroEnoRef = CompilerTempIdentProvider.GetNativeRef(EnoIdent?.UId ?? 0, TypeClass.BOOL);
                }
                CreateDTLCompareMacro(instructionCompilerStatementList, cond, ActualValues[0], ActualValues[1], macroEnoRef);
                break;
            // Any other type is compared with a plain CMP_Ctlg, using the math type derived from
            // it, and sets no ENO native.
            default:
                typeClass = CompilerUtility.MathTypeFromType(typeClass);
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_Ctlg);
                instructionCompilerStatement.Condition = cond;
                instructionCompilerStatement.Types = new TypeClass[1] { typeClass };
                instructionCompilerStatement.AddReference(ActualValues[0]);
                instructionCompilerStatement.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(instructionCompilerStatement);
                break;
            }
            // Saves the comparison result into operand 2 for every type.
            instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SAVE);
            instructionCompilerStatement.AddReference(ActualValues[2]);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
            // With ENO, the ENO native from a conversion or DTL macro is ANDed in; without one,
            // SET_RLO is emitted instead, as for the default case.
            if (GenerateEno)
            {
                if (macroEnoRef != null)
                {
                    instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AND);
                    instructionCompilerStatement.AddReference(macroEnoRef);
                    instructionCompilerStatementList.Add(instructionCompilerStatement);
                }
                else
                {
                    AddSET_RLO(instructionCompilerStatementList);
                }
            }
            // Emitted after the result and ENO handling and before the final ENO save.
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
            // The final SAVE into the ENO ident needs both ENO generation and an existing ENO
            // ident.
            if (GenerateEno && EnoIdent != null)
            {
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SAVE);
                instructionCompilerStatement.AddReference(EnoIdent);
                instructionCompilerStatementList.Add(instructionCompilerStatement);
            }
        }

        /// <summary>
        /// Does nothing unless ENO is generated. Otherwise it creates the BOOL ENO native, returns
        /// it through macroEnoRef and appends a SAVE into it, leaving that SAVE in the statement
        /// argument.
        /// </summary>
        private void StoreEnoResult(IList<IInstructionCompilerStatement> instructionCompilerStatementList, ref IInstructionCompilerStatement instructionCompilerStatement, ref IReference macroEnoRef)
        {
            if (GenerateEno)
            {
                // Uses the same key as the DTL branch, so every branch refers to one ENO native
                // per UId.
                macroEnoRef = CompilerTempIdentProvider.GetNativeRef(EnoIdent?.UId ?? 0, TypeClass.BOOL);
                instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SAVE);
                instructionCompilerStatement.AddReference(macroEnoRef);
                instructionCompilerStatementList.Add(instructionCompilerStatement);
            }
        }

        /// <summary>
        /// The eno variable of this Instruction is relevant or not
        /// </summary>
        internal override bool IsENORelevant => false;
    }
}
