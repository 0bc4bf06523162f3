/*
 * Emits the MC7+ statement list that turns a data block, given as the first actual value, into a
 * variant written to the second actual value, with an INT status written to the third. The
 * generated code checks in turn that the DB number is nonzero, that the block exists, that access
 * is granted and which type code the block starts with. Each failure hands an error code and the
 * shared end label to the error helper, or stores the code and jumps there itself. A matching type
 * code leads either to a general path that takes offset and size from the block, or to a string
 * path that tries several lengths. Both paths meet at a size check before MoveAnyViaReference
 * writes the variant. The private helpers only build single statements, so the order in which the
 * caller adds them to the list is the program order.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Compiler for Instruction DB_Any_To_Variant
    /// </summary>
    internal class DB_Any_To_Variant : VariantInstruction
    {
        #region constructor + destructor

        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="dependency"></param>
        internal DB_Any_To_Variant(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Generates MC7+ code for this instruction.
        /// </summary>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // ActualValues is used as 0 = input block, 1 = variant output, 2 = INT status output,
            // as the InitVariant, MoveAnyViaReference and final move statements show.
            ICompilerTempIdentProvider IdentProvider = CompilerTempIdentProvider;
            IInstructionCompilerStatement stmt;
            // The status is kept in this temporary while the code runs, and ActualValues[2] is
            // written only once, after the end label. Every jump to that label therefore delivers
            // whatever code was stored last.
            IReference tempInstrOutput = IdentProvider.GetNativeRef(ActualValues[2].UId, TypeClass.INTConstant);

            // DB number
            IReference dbNumber = IdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.INTConstant);

            // area of the pointer
            IReference areaValue = IdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.BYTEConstant);

            // tagSize becomes the length argument of MoveAnyViaReference. The general path sets it
            // to end offset minus start offset, the string path leaves it to the length checks,
            // and it must be nonzero at the size check.
            IReference tagSize = IdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.DWORDConstant);
            // anyType receives the DWORD read at offset 0 of the block and is compared against the
            // type-code constants. It is also the offset that AddNativePointerOffset adds to both
            // ptrAnyValue and the written variant.
            IReference anyType = IdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.DWORDConstant);
            IReference typeCheckResult = IdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.DWORDConstant);

            // Native PointerConstants
            IReference ptrAnyValue = IdentProvider.GetTempPtrRef(ActualValues[0].UId, OperandScope.Parameter, -1);
            // ptrHeaderValue is opened read-only with length 8, and only the second type-code
            // check uses it.
            IReference ptrHeaderValue = IdentProvider.GetTempPtrRef(ActualValues[0].UId, OperandScope.Parameter, -1);
            // anyToCompareValue first receives a copy of ptrAnyValue for the existence test. The
            // string path later reuses it as the running base for the length candidates.
            IReference anyToCompareValue = IdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.PSTRINGConstant);
            // defaultPtrValue becomes the offset argument of MoveAnyViaReference after 8 is
            // subtracted at the size check. The general path loads it from offset 64 of the block,
            // and the string path sets it to 8.
            IReference defaultPtrValue = IdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.DWORDConstant);

            IReference tempRefError;
            IReference indirectValue;

            // Jumps
            IReference jumpToEnd = CreateJumpDestination();
            // jumpHeaderCheck is given to the first three type checks and to the header helper
            // that starts the general path. jumpStringCheck is placed before the string path, and
            // jumpSizeCheck before the size check that both paths share.
            IReference jumpHeaderCheck = CreateJumpDestination();
            IReference jumpStringCheck = CreateJumpDestination();
            IReference jumpSizeCheck = CreateJumpDestination();

            // The output variant is initialised before any check, so it has been initialised on
            // every exit, including the earliest error jumps.
            stmt = GenerateSimpleOperation(PlusOperator.InitVariant, ActualValues[1]);
            instructionCompilerStatementList.Add(stmt);

            // errorcode = no error
            stmt = GenerateMove(false, TypeClass.INTConstant, tempInstrOutput, CreateConstant(0, TypeClass.INTConstant));
            instructionCompilerStatementList.Add(stmt);

            IReference variantPtrWordValue = null;
            // On PLCs that support references, a 32-bit temporary flag is cleared here and set to
            // 1 only on the general path. At the end it decides whether ConvertIndirectAnyNOP
            // runs. Otherwise variantPtrWordValue stays null, and each of its uses sits behind the
            // same PLC check.
            if (PlusExpandUtilities.DoesPLCSupportReferences(((ITargetInfoProvider)CompileUnit.Parent).PLC))
            {
                variantPtrWordValue = IdentProvider.GetTempRef(ActualValues[0].UId, TypeClass.WORDConstant, ParameterArea.Temp, 32 /* BitSize */);
                stmt = GenerateMove(false, TypeClass.DWORDConstant, variantPtrWordValue, CreateConstant(0, TypeClass.WORDConstant));
                instructionCompilerStatementList.Add(stmt);
            }

            IReference anyInputValue = ActualValues[0];
            // A DB given directly as a block operand is replaced by its number as a UINT constant
            // and passed to the DB-number helper with the constants 132 and 0. Any other operand
            // is moved into dbNumber as an INT.
            if (anyInputValue.Operand is IDBBlock)
            {
                // convert to constant if possible
                anyInputValue = CreateConstant((ulong)((IDBBlock)anyInputValue.Operand).Number, TypeClass.UINTConstant);
                GenerateMC7pToGetDBNumber(instructionCompilerStatementList, dbNumber, anyInputValue, CreateConstant(132, TypeClass.BYTEConstant), CreateConstant(0, TypeClass.BYTEConstant));
            }
            else
            {
                stmt = GenerateMove(false, TypeClass.INTConstant, dbNumber, anyInputValue);
                instructionCompilerStatementList.Add(stmt);
            }

            // DB number 0
            stmt = GenerateLDCompare(Condition.Equal, TypeClass.INTConstant, dbNumber, CreateConstant(0, TypeClass.INTConstant));
            instructionCompilerStatementList.Add(stmt);
            tempRefError = CreateErrorCode(tempInstrOutput.UId, ErrorCodes.DBNumber0);
            GenerateMC7pToHandleError(instructionCompilerStatementList, tempInstrOutput, tempRefError, jumpToEnd);

            // Requests a writeable native pointer with access grant: length 4, the DB number, area
            // constant 139 and offset 0. The same area constant is stored into areaValue on the
            // general path.
            stmt = GenerateNativePointerAndGrant(true, CreateConstant(4, TypeClass.PSTRINGConstant), ptrAnyValue, dbNumber, CreateConstant(139, TypeClass.BYTEConstant), CreateConstant(0, TypeClass.DWORDConstant));
            instructionCompilerStatementList.Add(stmt);

            // Check DB for exists
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveNativePointer);
            stmt.AddReference(anyToCompareValue);
            stmt.AddReference(ptrAnyValue);
            instructionCompilerStatementList.Add(stmt);

            stmt = GenerateLDCompare(Condition.DifferRelational, TypeClass.PSTRINGConstant, anyToCompareValue, CreateConstant(4, TypeClass.PSTRINGConstant));
            instructionCompilerStatementList.Add(stmt);

            tempRefError = CreateErrorCode(tempInstrOutput.UId, ErrorCodes.DBDoesNotExist);
            GenerateMC7pToHandleError(instructionCompilerStatementList, tempInstrOutput, tempRefError, jumpToEnd);

            // Check access granted
            stmt = GenerateSimpleOperation(PlusOperator.TestNativeAccessMask, ptrAnyValue);
            instructionCompilerStatementList.Add(stmt);
            tempRefError = CreateErrorCode(tempInstrOutput.UId, ErrorCodes.DBReadOnly);
            GenerateMC7pToHandleError(instructionCompilerStatementList, tempInstrOutput, tempRefError, jumpToEnd);

            // Check Any type
            indirectValue = VariantOrPointerToNativeIndirect(ptrAnyValue, 0u, true);
            stmt = GenerateMove(false, TypeClass.DWORDConstant, anyType, indirectValue);
            instructionCompilerStatementList.Add(stmt);

            GenerateMC7pToCheckTypeWithConstant(instructionCompilerStatementList, typeCheckResult, anyType, anyType);

            // A chain of type-code checks, each given a label. The first three receive
            // jumpHeaderCheck and lead to the general path, and the last three receive
            // jumpStringCheck and lead to the string path.
            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, typeCheckResult, CreateConstant(0x8B420000, TypeClass.DWORDConstant), anyType, anyType, CreateConstant(0x02010000, TypeClass.DWORDConstant), jumpHeaderCheck, true);

            // Before the second type check, ptrHeaderValue is opened on the same block without
            // write access (length 8, area 139, offset 0), because that check takes it as an
            // argument.
            stmt = GenerateNativePointerAndGrant(false, CreateConstant(8, TypeClass.PSTRINGConstant), ptrHeaderValue, dbNumber, CreateConstant(139, TypeClass.BYTEConstant), CreateConstant(0, TypeClass.DWORDConstant));
            instructionCompilerStatementList.Add(stmt);

            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, ptrHeaderValue, typeCheckResult, CreateConstant(0x8A430000, TypeClass.DWORDConstant), anyType, CreateConstant(0x02180000, TypeClass.DWORDConstant), jumpHeaderCheck);

            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, typeCheckResult, CreateConstant(0x8A420000, TypeClass.DWORDConstant), anyType, anyType, CreateConstant(0x99000000, TypeClass.DWORDConstant), jumpHeaderCheck, true);
            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, typeCheckResult, CreateConstant(0x0A000000, TypeClass.DWORDConstant), anyType, anyType, CreateConstant(0x91000000, TypeClass.DWORDConstant), jumpStringCheck, true);
            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, typeCheckResult, CreateConstant(0x02000000, TypeClass.DWORDConstant), anyType, anyType, CreateConstant(0x02000000, TypeClass.DWORDConstant), jumpStringCheck, true);
            GenerateMC7pToCheckTypeCode(instructionCompilerStatementList, typeCheckResult, CreateConstant(0x02080000, TypeClass.DWORDConstant), anyType, anyType, CreateConstant(0x02080000, TypeClass.DWORDConstant), jumpStringCheck, true);

            tempRefError = CreateErrorCode(tempInstrOutput.UId, ErrorCodes.WrongTypeCode);

            // Code that falls past all six type checks stores WrongTypeCode without condition and
            // leaves for the end label.
            stmt = GenerateMove(false, TypeClass.INTConstant, tempInstrOutput, tempRefError);
            instructionCompilerStatementList.Add(stmt);
            stmt = GenerateSimpleOperation(PlusOperator.Jump, jumpToEnd);
            instructionCompilerStatementList.Add(stmt);

            // The general path starts with the header check on ptrAnyValue and the DB number, and
            // its outcome is handled as DBTooShort.
            GenerateMC7pToCheckHeaderOfArrayDB(instructionCompilerStatementList, jumpHeaderCheck, ptrAnyValue, dbNumber);

            tempRefError = CreateErrorCode(tempInstrOutput.UId, ErrorCodes.DBTooShort);
            GenerateMC7pToHandleError(instructionCompilerStatementList, tempInstrOutput, tempRefError, jumpToEnd);

            // The area is fixed to 139 on this path, while the string path sets it through the
            // area helper with 132, then 138, then 139.
            stmt = GenerateMove(false, TypeClass.BYTEConstant, areaValue, CreateConstant(139, TypeClass.BYTEConstant));
            instructionCompilerStatementList.Add(stmt);

            indirectValue = VariantOrPointerToNativeIndirect(ptrAnyValue, 64u, true);
            stmt = GenerateMove(false, TypeClass.DWORDConstant, defaultPtrValue, indirectValue);
            instructionCompilerStatementList.Add(stmt);

            // The pointer is advanced by the type-code DWORD itself and then split into four
            // parts. This path uses only the third part, which is compared with 0 below.
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AddNativePointerOffset);
            stmt.AddReference(ptrAnyValue);
            stmt.AddReference(anyType);
            instructionCompilerStatementList.Add(stmt);

            IReference ptrAnyValueToGetTagSize = IdentProvider.GetNativeRef(ptrAnyValue.UId, TypeClass.PSTRINGConstant);
            IReference ptrAnyValueLenAnyFromWorkloadBeforeCompare = IdentProvider.GetNativeRef(ptrAnyValue.UId, TypeClass.PSTRINGConstant);
            IReference ptrAnyValueLenAnyFromToolBeforeCompare = IdentProvider.GetNativeRef(ptrAnyValue.UId, TypeClass.PSTRINGConstant);
            IReference last_ptrAnyValueLenAnyFromToolBeforeCompare = IdentProvider.GetNativeRef(ptrAnyValue.UId, TypeClass.PSTRINGConstant);

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SplitNativePointer);
            stmt.AddReference(ptrAnyValueToGetTagSize);
            stmt.AddReference(ptrAnyValueLenAnyFromWorkloadBeforeCompare);
            stmt.AddReference(ptrAnyValueLenAnyFromToolBeforeCompare);
            stmt.AddReference(last_ptrAnyValueLenAnyFromToolBeforeCompare);
            stmt.AddReference(ptrAnyValue);
            instructionCompilerStatementList.Add(stmt);

            // Both following statements have Cond set, so they act on this comparison. When the
            // third part is 0, the status becomes DBDoesNotExist and control leaves, and otherwise
            // both are skipped.
            stmt = GenerateLDCompare(Condition.Equal, TypeClass.DWORDConstant, ptrAnyValueLenAnyFromToolBeforeCompare, CreateConstant(0, TypeClass.DWORDConstant));
            instructionCompilerStatementList.Add(stmt);

            tempRefError = CreateErrorCode(tempInstrOutput.UId, ErrorCodes.DBDoesNotExist);

            stmt = GenerateMove(false, TypeClass.INTConstant, tempInstrOutput, tempRefError);
            stmt.Cond = true;
            instructionCompilerStatementList.Add(stmt);

            stmt = GenerateSimpleOperation(PlusOperator.Jump, jumpToEnd);
            stmt.Cond = true;
            instructionCompilerStatementList.Add(stmt);

            // tagSize is the DWORD at offset 192 minus the one at offset 224. For example, 40 and
            // 8 give a size of 32 bytes of the tag.
            IReference endOffsetValue = VariantOrPointerToNativeIndirect(ptrAnyValue, 192u, true);
            IReference startOffsetValue = VariantOrPointerToNativeIndirect(ptrAnyValue, 224u, true);
            stmt = GenerateMathOperation(PlusOperator.Sub, false, TypeClass.PSTRINGConstant, tagSize, endOffsetValue, startOffsetValue);
            instructionCompilerStatementList.Add(stmt);
            // The string/wstring helper receives the type code and the advanced pointer once the
            // size is known.
            GenerateMC7pStatementsForStringWStringCheck(instructionCompilerStatementList, anyType, ptrAnyValue);

            // On reference-capable PLCs the flag is set to 1, which marks this run as the general
            // path for the conversion at the end. The DWORDs at offsets 128 and 160 are copied
            // into two word temporaries.
            if (PlusExpandUtilities.DoesPLCSupportReferences(((ITargetInfoProvider)CompileUnit.Parent).PLC))
            {
                IReference mc7p1TemporaryReference = CreateConstant(1, TypeClass.WORDConstant);
                IReference variantPtrAddr = VariantOrPointerToNativeIndirect(ptrAnyValue, 128u, true);
                IReference variantPtrArea = VariantOrPointerToNativeIndirect(ptrAnyValue, 160u, true);

                IReference variantAddrTemp = IdentProvider.GetTempRef(ActualValues[0].UId, TypeClass.WORDConstant, ParameterArea.Temp, 32 /* BitSize */);
                IReference variantAreaTemp = IdentProvider.GetTempRef(ActualValues[0].UId, TypeClass.WORDConstant, ParameterArea.Temp, 32 /* BitSize */);
                stmt = GenerateMove(false, TypeClass.DWORDConstant, variantPtrWordValue, mc7p1TemporaryReference);
                instructionCompilerStatementList.Add(stmt);
                stmt = GenerateMove(false, TypeClass.DWORDConstant, variantAddrTemp, variantPtrAddr);
                instructionCompilerStatementList.Add(stmt);
                stmt = GenerateMove(false, TypeClass.DWORDConstant, variantAreaTemp, variantPtrArea);
                instructionCompilerStatementList.Add(stmt);
            }

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOP0);
            instructionCompilerStatementList.Add(stmt);

            // The general path skips the whole string section and goes straight to the size check.
            stmt = GenerateSimpleOperation(PlusOperator.Jump, jumpSizeCheck);
            instructionCompilerStatementList.Add(stmt);

            // string and wstring
            stmt = GenerateSimpleOperation(PlusOperator.Label, jumpStringCheck);
            instructionCompilerStatementList.Add(stmt);

            // String path: the default offset starts at 8, so the subtract of 8 before the
            // variant is written gives offset 0 on every length attempt.
            stmt = GenerateMove(false, TypeClass.DWORDConstant, defaultPtrValue, CreateConstant(8, TypeClass.DWORDConstant));
            instructionCompilerStatementList.Add(stmt);

            // Same offset advance and split as on the general path, but into fresh temporaries.
            // Here the second, fourth and third parts serve as length candidates.
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AddNativePointerOffset);
            stmt.AddReference(ptrAnyValue);
            stmt.AddReference(anyType);
            instructionCompilerStatementList.Add(stmt);

            IReference ptrAnyValueToGetTagSizeModified = IdentProvider.GetNativeRef(ptrAnyValue.UId, TypeClass.PSTRINGConstant);
            IReference ptrAnyValueLenAnyFromWorkloadBeforeCompareModified = IdentProvider.GetNativeRef(ptrAnyValue.UId, TypeClass.PSTRINGConstant);
            IReference ptrAnyValueLenAnyFromToolBeforeCompareModified = IdentProvider.GetNativeRef(ptrAnyValue.UId, TypeClass.PSTRINGConstant);
            IReference last_ptrAnyValueLenAnyFromToolBeforeCompareModified = IdentProvider.GetNativeRef(ptrAnyValue.UId, TypeClass.PSTRINGConstant);

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SplitNativePointer);
            stmt.AddReference(ptrAnyValueToGetTagSizeModified);
            stmt.AddReference(ptrAnyValueLenAnyFromWorkloadBeforeCompareModified);
            stmt.AddReference(ptrAnyValueLenAnyFromToolBeforeCompareModified);
            stmt.AddReference(last_ptrAnyValueLenAnyFromToolBeforeCompareModified);
            stmt.AddReference(ptrAnyValue);
            instructionCompilerStatementList.Add(stmt);

            // Each area step sets areaValue and rebuilds the pointer into anyToCompareValue, then
            // tries the candidates that go with that area. Any successful length check leaves for
            // jumpSizeCheck, so later attempts run only after earlier ones failed.
            GenerateMC7pToSetAreaAndCreatePointer(instructionCompilerStatementList, areaValue, CreateConstant(132, TypeClass.BYTEConstant), ptrAnyValue, dbNumber, anyToCompareValue);

            // check len
            GenerateMC7pToCheckLenAndSetSize(instructionCompilerStatementList, anyToCompareValue, ptrAnyValueLenAnyFromWorkloadBeforeCompareModified, tagSize, jumpSizeCheck);
            GenerateMC7pToCheckLenAndSetSize(instructionCompilerStatementList, anyToCompareValue, last_ptrAnyValueLenAnyFromToolBeforeCompareModified, tagSize, jumpSizeCheck);

            // Second area attempt, with constant 138, checked against the third split part.
            GenerateMC7pToSetAreaAndCreatePointer(instructionCompilerStatementList, areaValue, CreateConstant(138, TypeClass.BYTEConstant), ptrAnyValue, dbNumber, anyToCompareValue);

            GenerateMC7pToCheckLenAndSetSize(instructionCompilerStatementList, anyToCompareValue, ptrAnyValueLenAnyFromToolBeforeCompareModified, tagSize, jumpSizeCheck);

            // Last area attempt, with constant 139. The further candidates below are derived from
            // anyToCompareValue.
            GenerateMC7pToSetAreaAndCreatePointer(instructionCompilerStatementList, areaValue, CreateConstant(139, TypeClass.BYTEConstant), ptrAnyValue, dbNumber, anyToCompareValue);

            // CheckOverflowNumeric is applied to the third split part with DWORD and S5TIME types
            // and a zero S5TIME constant, before the derived lengths are tried.
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CheckOverflowNumeric);
            stmt.Types = new TypeClass[] { TypeClass.DWORDConstant, TypeClass.S5TIMEConstant };
            stmt.AddReference(ptrAnyValueLenAnyFromToolBeforeCompareModified);
            stmt.AddReference(CreateConstant(0, TypeClass.S5TIMEConstant));
            instructionCompilerStatementList.Add(stmt);

            // This increment has Cond set and writes anyToCompareValue in place. The next two
            // candidates add 4 and then 8 to the result, so a base of 9 incremented to 10 gives
            // 14, then 18.
            stmt = GenerateMathOperation(PlusOperator.Add, true, TypeClass.PSTRINGConstant, anyToCompareValue, anyToCompareValue, CreateConstant(1, TypeClass.PSTRINGConstant));
            instructionCompilerStatementList.Add(stmt);

            IReference last_anyToCompareValue = IdentProvider.GetNativeRef(anyToCompareValue.UId, TypeClass.PSTRINGConstant);

            stmt = GenerateMathOperation(PlusOperator.Add, false, TypeClass.PSTRINGConstant, last_anyToCompareValue, anyToCompareValue, CreateConstant(4, TypeClass.PSTRINGConstant));
            instructionCompilerStatementList.Add(stmt);

            GenerateMC7pToCheckLenAndSetSize(instructionCompilerStatementList, last_anyToCompareValue, ptrAnyValueLenAnyFromToolBeforeCompareModified, tagSize, jumpSizeCheck);

            stmt = GenerateMove(false, TypeClass.DWORDConstant, defaultPtrValue, CreateConstant(8, TypeClass.DWORDConstant));
            instructionCompilerStatementList.Add(stmt);

            stmt = GenerateMathOperation(PlusOperator.Add, false, TypeClass.PSTRINGConstant, last_anyToCompareValue, anyToCompareValue, CreateConstant(8, TypeClass.PSTRINGConstant));
            instructionCompilerStatementList.Add(stmt);

            GenerateMC7pToCheckLenAndSetSize(instructionCompilerStatementList, last_anyToCompareValue, ptrAnyValueLenAnyFromToolBeforeCompareModified, tagSize, jumpSizeCheck);

            // so far no length error
            tempRefError = CreateErrorCode(tempInstrOutput.UId, ErrorCodes.DBTooShort);
            stmt = GenerateMove(false, TypeClass.INTConstant, tempInstrOutput, tempRefError);
            instructionCompilerStatementList.Add(stmt);

            stmt = GenerateSimpleOperation(PlusOperator.Jump, jumpToEnd);
            instructionCompilerStatementList.Add(stmt);

            stmt = GenerateSimpleOperation(PlusOperator.Label, jumpSizeCheck);
            instructionCompilerStatementList.Add(stmt);

            // Check size
            stmt = GenerateLDCompare(Condition.Equal, TypeClass.PSTRINGConstant, tagSize, CreateConstant(0, TypeClass.DWORDConstant));
            instructionCompilerStatementList.Add(stmt);

            tempRefError = CreateErrorCode(tempInstrOutput.UId, ErrorCodes.UnknownTypeCode);
            stmt = GenerateMove(true, TypeClass.INTConstant, tempInstrOutput, tempRefError);
            instructionCompilerStatementList.Add(stmt);

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOPNeg);
            instructionCompilerStatementList.Add(stmt);

            stmt = GenerateSimpleOperation(PlusOperator.Jump, jumpToEnd);
            stmt.Cond = true;
            stmt.Negated = true;
            instructionCompilerStatementList.Add(stmt);

            // The offset taken into the variant is defaultPtrValue minus 8. On the general path, a
            // header value of 24 gives 16.
            stmt = GenerateMathOperation(PlusOperator.Sub, false, TypeClass.PSTRINGConstant, defaultPtrValue, defaultPtrValue, CreateConstant(8, TypeClass.PSTRINGConstant));
            instructionCompilerStatementList.Add(stmt);

            // Writes the variant into ActualValues[1] from five references in a fixed order:
            // target, DB number, area, offset and length.
            IReference tempResult_1 = new InstructionCompilerReference(ActualValues[1], false);
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveAnyViaReference);
            stmt.Write = true;
            stmt.AddReference(tempResult_1);
            stmt.AddReference(dbNumber);
            stmt.AddReference(areaValue);
            stmt.AddReference(defaultPtrValue);
            // len
            stmt.AddReference(tagSize);
            instructionCompilerStatementList.Add(stmt);

            // The written variant is advanced by the type-code DWORD, just as ptrAnyValue was
            // before it was split.
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AddNativePointerOffset);
            stmt.AddReference(tempResult_1);
            stmt.AddReference(anyType);
            instructionCompilerStatementList.Add(stmt);

            // ConvertIndirectAnyNOP has Cond set and depends on the flag being 1. The flag is
            // cleared at the start and set only on the general path, so a string-path run never
            // converts.
            if (PlusExpandUtilities.DoesPLCSupportReferences(((ITargetInfoProvider)CompileUnit.Parent).PLC))
            {
                stmt = GenerateLDCompare(Condition.Equal, TypeClass.WORDConstant, variantPtrWordValue, CreateConstant(1, TypeClass.WORDConstant));
                instructionCompilerStatementList.Add(stmt);

                // move variant to Any
                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConvertIndirectAnyNOP);
                stmt.Cond = true;
                stmt.AddReference(new InstructionCompilerReference(ActualValues[1], false));
                stmt.AddReference(CreateConstant(3, TypeClass.PSTRINGConstant));
                stmt.AddReference(variantPtrWordValue);
                instructionCompilerStatementList.Add(stmt);

                stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOP0);
                instructionCompilerStatementList.Add(stmt);
            }

            // End code  0 means no error
            stmt = GenerateSimpleOperation(PlusOperator.Label, jumpToEnd);
            instructionCompilerStatementList.Add(stmt);
            stmt = GenerateMove(false, TypeClass.INTConstant, ActualValues[2], tempInstrOutput);
            instructionCompilerStatementList.Add(stmt);
        }

        /// <summary>
        /// Builds a Move with one type class and references ordered destination, then source. When
        /// condition is true, the move depends on the preceding comparison result, as with
        /// UnknownTypeCode. The statement is not added to any list, so the caller must add it.
        /// </summary>
        private IInstructionCompilerStatement GenerateMove(bool condition, TypeClass type, IReference dest, IReference source)
        {
            IInstructionCompilerStatement stmt;

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move);
            stmt.Cond = condition;
            stmt.Types = new TypeClass[] { type };
            stmt.AddReference(dest);
            stmt.AddReference(source);

            return stmt;
        }

        /// <summary>
        /// Builds an LDCompare of leftSide against rightSide under the given condition and type.
        /// The following statements that have Cond set act on its result, such as the conditional
        /// move and jump after the zero test of the third split part.
        /// </summary>
        private IInstructionCompilerStatement GenerateLDCompare(Condition cond, TypeClass type, IReference leftSide, IReference rightSide)
        {
            IInstructionCompilerStatement stmt;

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LDCompare);
            stmt.Condition = cond;
            stmt.Types = new TypeClass[] { type };
            stmt.AddReference(leftSide);
            stmt.AddReference(rightSide);

            return stmt;
        }

        /// <summary>
        /// Create error code
        /// </summary>
        private IReference CreateErrorCode(int uId, ErrorCodes code)
        {
            IConstant errorCode = CompilerTempIdentProvider.CreateTempConstant((ulong)(int)code, TypeClass.INTConstant);
            IReference errorCoderef = new InstructionCompilerReference(uId, errorCode);
            return errorCoderef;
        }

        /// <summary>
        /// The five references are added in a fixed order: length, pointer, DB, area, offset. The
        /// two callers use write true with length 4 and write false with length 8, both at area 139
        /// and offset 0.
        /// </summary>
        private IInstructionCompilerStatement GenerateNativePointerAndGrant(bool write, IReference len, IReference ptr, IReference db, IReference area, IReference offset)
        {
            IInstructionCompilerStatement stmt;

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ConvertToNativePointerAndGrant);
            stmt.Write = write;
            // 1
            stmt.AddReference(len);
            // 2
            stmt.AddReference(ptr);
            // 3
            stmt.AddReference(db);
            // 4
            stmt.AddReference(area);
            // 5
            stmt.AddReference(offset);

            return stmt;
        }

        /// <summary>
        /// Builds a three-operand math statement with references ordered result, left, right. With
        /// Sub this computes left minus right, as in the tagSize and defaultPtrValue steps.
        /// </summary>
        private IInstructionCompilerStatement GenerateMathOperation(PlusOperator operation, bool cond, TypeClass type, IReference result, IReference leftSide, IReference rightSide)
        {
            IInstructionCompilerStatement stmt;
            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(operation);
            stmt.Cond = cond;
            stmt.Types = new TypeClass[] { type };
            stmt.AddReference(result);
            stmt.AddReference(leftSide);
            stmt.AddReference(rightSide);
            return stmt;
        }

        /// <summary>
        /// Create jump destination reference to be used as temporary label
        /// </summary>
        /// <returns>new IReference jump destination</returns>
        private IReference CreateJumpDestination()
        {
            ILabel label = CompilerTempIdentProvider.CreateTempLabel();

            return new InstructionCompilerReference(0, label);
        }

        /// <summary>
        /// Builds a statement with exactly one reference. This is used for InitVariant, Jump, Label
        /// and TestNativeAccessMask, with no condition or type set.
        /// </summary>
        private IInstructionCompilerStatement GenerateSimpleOperation(PlusOperator operation, IReference reference)
        {
            IInstructionCompilerStatement stmt;

            stmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(operation);
            stmt.AddReference(reference);

            return stmt;
        }

        #endregion
    }
}
