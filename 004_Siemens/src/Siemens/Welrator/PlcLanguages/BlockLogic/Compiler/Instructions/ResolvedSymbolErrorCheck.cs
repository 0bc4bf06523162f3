/*
 * Builds, as a list of compiler statements, the runtime checks that must pass before a value is
 * written through a resolved symbol pointer: a null-pointer test, a signature test on a computed
 * rid, a type test and, for array destinations, a length test. GenerateStatementsForErrorCheck
 * appends the four groups in that order. Each group ends by writing an ErrorCode into the result
 * reference and jumping to the shared end label when its test fails, and falls through to the next
 * group when it passes. The statements are only created here and are run later, so order inside
 * each list is the control flow of the generated code.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.AwlGenTia.Logging;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Ast;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Ast.ElreVia;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.Passes;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.DebugInformation.DOLInternal;
using Siemens.Welrator.Lang.Framework.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.HalExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.HalExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Stateless apart from the three injected generators, so one instance can emit checks for many
    /// symbols; every call creates its own temp labels and constants through the temp ident
    /// provider.
    /// </summary>
    internal class ResolvedSymbolErrorCheck : IResolvedSymbolErrorCheck
    {
        /// <summary>
        /// Type rids used only by GenerateCheckForHandlingBBoolType; the array pair is picked when
        /// the destination type class is ARRAY, the scalar pair otherwise.
        /// </summary>
        const ulong c_BBoolRuntimeRid = 0x02000028;
        const ulong c_BoolRid = 0x02000001;
        const ulong c_ArrayBBoolRuntimeRid = 0x02010028;
        const ulong c_ArrayBoolRid = 0x02010001;

        /// <summary>
        /// Supplies temp constants, temp labels and native references; every label and constant in
        /// the generated code comes from here.
        /// </summary>
        private readonly ICompilerTempIdentProvider m_CompilerTempIdentProvider;
        private readonly IPlusStatementsGenerator m_PlusStatementsGenerator;
        private readonly ICommonInstructionGenerator m_CommonInstructionGenerator;
        /// <summary>
        /// Only stores the collaborators; nothing is checked for null, so a null argument fails on
        /// first use.
        /// </summary>
        public ResolvedSymbolErrorCheck(ICompilerTempIdentProvider compilerTempIdentProvider,
            IPlusStatementsGenerator plusStatementsGenerator, ICommonInstructionGenerator commonInstructionGenerator)
        {
            m_CompilerTempIdentProvider = compilerTempIdentProvider;
            m_PlusStatementsGenerator = plusStatementsGenerator;
            m_CommonInstructionGenerator = commonInstructionGenerator;
        }

        /// <summary>
        /// Generate statements:
        /// - Null pointer check
        /// - Signature check
        /// - Type mismatch check
        /// - Array length mismatch check
        /// </summary>
        /// <param name="pointerToDestination"></param>
        /// <param name="resultReference"></param>
        /// <param name="destinationReference"></param>
        /// <param name="labelEnd"></param>
        /// <param name="resolvedSymbolData"></param>
        /// <returns></returns>
        public IList<IInstructionCompilerStatement> GenerateStatementsForErrorCheck(IReference pointerToDestination,
            IReference resultReference, IReference destinationReference, IReference labelEnd, ResolvedSymbolData resolvedSymbolData)
        {
            // The four groups are emitted in a fixed order, and each failing group jumps to
            // labelEnd, so at runtime only the first failing check writes its error code into
            // resultReference.
            List<IInstructionCompilerStatement> instructionCompilerStatementList = new List<IInstructionCompilerStatement>();

            // The pointer check must come first because the later checks read data behind
            // pointerToDestination and resolvedSymbolData and assume the pointer is not nil.
            GenerateCheckForPointerValidity(instructionCompilerStatementList, pointerToDestination, labelEnd,
                resultReference, resolvedSymbolData);

            // The signature group writes DbSignatureMismatch and jumps to labelEnd if the computed
            // rid does not match resolvedSymbolData.Signature.
            var signatureCheckInstructions = GenerateSignatureCheck(resolvedSymbolData, pointerToDestination,
                resultReference, labelEnd);
            instructionCompilerStatementList.AddRange(signatureCheckInstructions);

            // The cast to IOperand throws if destinationReference.Operand is of another type; the
            // type check needs its Type to pick the string or non-string path.
            var typeMismatchInstructions = GenerateTypeMismatchCheck(pointerToDestination, (IOperand)destinationReference.Operand,
                resolvedSymbolData, resultReference, labelEnd);
            instructionCompilerStatementList.AddRange(typeMismatchInstructions);

            // Returns an empty list for non-array destinations, so for scalars only three groups
            // are emitted.
            var arrayLengthMismatchInstructions =
                GenerateArrayLengthMismatchCheck(destinationReference, resolvedSymbolData, resultReference, labelEnd);
            instructionCompilerStatementList.AddRange(arrayLengthMismatchInstructions);

            return instructionCompilerStatementList;
        }

        /// <summary>
        /// Generates the basic instruction for writing the given error number in to the given result. 
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="result"></param>
        /// <param name="errorNumberToWrite"></param>
        /// <param name="setConditionFlag"></param>
        /// <param name="resolvedSymbol"></param>
        public void GenerateInstructionsOnError(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference result, ErrorCode errorNumberToWrite,
            bool setConditionFlag, ResolvedSymbolData resolvedSymbol = null)
        {
            // The error code becomes a WORD temp constant, so the enum value must fit in 16 bits
            // for the written value to equal the ErrorCode.
            IConstant errorCode = m_CompilerTempIdentProvider.CreateTempConstant((ulong)errorNumberToWrite, TypeClass.WORD);
            IInstructionCompilerStatement writeErrorInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
            // With setConditionFlag true the assignment runs only when the preceding statement set
            // the condition flag, as after IS_NIL; callers that reach this after a jump-on-equal
            // pass false because the passing case has already jumped past it.
            writeErrorInstruction.Cond = setConditionFlag;
            writeErrorInstruction.Types = new[] { TypeClass.WORD };
            writeErrorInstruction.AddReference(result);
            // The constant operand is wrapped with result.UId so that both operands of the
            // assignment carry the same source uid.
            writeErrorInstruction.AddReference(new InstructionCompilerReference(result.UId, errorCode));
            instructionCompilerStatementList.Add(writeErrorInstruction);
        }

        /// <summary>
        /// Generates null pointer check.
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        /// <param name="pointerToDestination"></param>
        /// <param name="labelToJumpOnError"></param>
        /// <param name="result"></param>
        /// <param name="resolvedSymbol"></param>
        private void GenerateCheckForPointerValidity(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference pointerToDestination, IReference labelToJumpOnError, IReference result, ResolvedSymbolData resolvedSymbol)
        {
            // IS_NIL sets the condition consumed by the conditional write and the conditional jump
            // that follow, so no other statement may be inserted between these three.
            m_CommonInstructionGenerator.GenerateIS_NIL(instructionCompilerStatementList, pointerToDestination);
            // Writes DbDoesNotExist only on a nil pointer; for a valid pointer the result is left
            // untouched and control falls through.
            GenerateInstructionsOnError(instructionCompilerStatementList, result, ErrorCode.DbDoesNotExist, true, resolvedSymbol);
            // The conditional jump to labelToJumpOnError skips all further checks once the pointer
            // is nil.
            m_CommonInstructionGenerator.GenerateJMP(instructionCompilerStatementList, labelToJumpOnError, true);
        }

        /// <summary>
        /// Generates array length mismatch check.
        /// </summary>
        /// <param name="destinationReference"></param>
        /// <param name="resolvedSymbol"></param>
        /// <param name="resultReference"></param>
        /// <param name="labelEnd"></param>
        /// <returns></returns>
        private IList<IInstructionCompilerStatement> GenerateArrayLengthMismatchCheck(
            IReference destinationReference, ResolvedSymbolData resolvedSymbol, IReference resultReference, IReference labelEnd)
        {
            List<IInstructionCompilerStatement> instructionCompilerStatementList = new List<IInstructionCompilerStatement>();
            // Only storage operands whose member is an array get a length check; a null member
            // makes the null-conditional yield null, which is not true, so it is treated as a
            // non-array and nothing is emitted.
            if (!(destinationReference.Operand is ISimaticStorage simaticStorageOperand) ||
                simaticStorageOperand.GetMember()?.TypeData.IsArray != true)
            {
                return instructionCompilerStatementList;
            }

            // Local pass label placed after the error path; every length comparison jumps here on
            // equality.
            var labelTypeMismatchCheckEnd = new InstructionCompilerReference(0, m_CompilerTempIdentProvider.CreateTempLabel()) as IReference;

            // The member is known to be non-null here because the guard above returned otherwise,
            // so GetMemberLayout returns a layout and the size computation does not see null.
            var (destinationOptimizedSize, destinationClassicSize) = GetOptimizedAndClassicSizeOfMember(simaticStorageOperand);
            // When the two layouts give different sizes the granted size may legitimately match
            // either one, so two comparisons are emitted; when they agree a single comparison is
            // enough.
            if (destinationOptimizedSize != destinationClassicSize)
            {
                var referencesToJumpList = GenerateArrayLengthMismatchCheckForArrayOfRequiredTypes(
                    destinationOptimizedSize, destinationClassicSize, resolvedSymbol, labelTypeMismatchCheckEnd);

                instructionCompilerStatementList.AddRange(referencesToJumpList);
            }
            else
            {
                // Sizes are divided by 8 with integer division, for example 80 gives 10 and 84
                // also gives 10, so any remainder below 8 is dropped before the comparison with
                // GrantedSize.
                IConstant destinationLengthReference = m_CompilerTempIdentProvider.CreateTempConstant(destinationOptimizedSize / 8, TypeClass.UDINT);
                instructionCompilerStatementList.Add(GetArrayLengthCheckInstruction(resolvedSymbol, destinationLengthReference, labelTypeMismatchCheckEnd));
            }

            // Reached only when no length comparison jumped to the pass label; it writes
            // unconditionally, which is why setConditionFlag is false.
            GenerateInstructionsOnError(instructionCompilerStatementList, resultReference, ErrorCode.TypeMismatchForCopy, false);

            // The jump to labelEnd skips every later statement after a length mismatch, and the
            // pass label that follows is where matching lengths continue.
            m_CommonInstructionGenerator.GenerateJMP(instructionCompilerStatementList, labelEnd);
            m_CommonInstructionGenerator.GenerateLabel(instructionCompilerStatementList, labelTypeMismatchCheckEnd);

            return instructionCompilerStatementList;
        }

        /// <summary>
        /// Returns two sizes from the member layout: the word-aligned padded size, and a classic
        /// size that is the raw BitSize for ISimaticStorageExtended operands in the IB_Q area and
        /// the byte-aligned padded size for all others.
        /// </summary>
        private static (uint optimizedSize, uint classicSize) GetOptimizedAndClassicSizeOfMember(ISimaticStorage destinationOperand)
        {
            var memberLayout = GetMemberLayout(destinationOperand);

            // The uint cast drops any value outside the uint range; callers divide the result by 8
            // afterwards.
            var destinationOptimizedSize = (uint)memberLayout.GetPaddedSize(PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.WordAligned);

            uint destinationClassicSize;
            // For the IB_Q area the unpadded bit size is used, so for example a 3-bit member
            // compares against 3 / 8, which is 0, instead of a padded value.
            if (destinationOperand is ISimaticStorageExtended simaticStorageExtended &&
                simaticStorageExtended.AccessedArea == ParameterArea.IB_Q)
            {
                destinationClassicSize = (uint)memberLayout.BitSize;
            }
            else
            {
                destinationClassicSize = (uint)memberLayout.GetPaddedSize(PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.ByteAligned);
            }

            return (destinationOptimizedSize, destinationClassicSize);
        }

        /// <summary>
        /// Emits the two-size variant in a fixed order: a DWORD_TO_DINT on
        /// resolvedSymbol.Optimized, the comparison against the optimized size, an operand-less
        /// LDL, then the comparison against the classic size; both comparisons jump to the same
        /// pass label, so matching either size is enough.
        /// </summary>
        private List<IInstructionCompilerStatement> GenerateArrayLengthMismatchCheckForArrayOfRequiredTypes(
            uint optimizedSize, uint classicSize, ResolvedSymbolData resolvedSymbol, IReference labelTypeMismatchCheckEnd)
        {
            var referencesToJumpList = new List<IInstructionCompilerStatement>();

            // Placed before the first comparison so that the Optimized reference of the resolved
            // symbol is processed ahead of the optimized-size test.
            IInstructionCompilerStatement loadDwIrInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.DWORD_TO_DINT);
            loadDwIrInstruction.AddReference(resolvedSymbol.Optimized);
            referencesToJumpList.Add(loadDwIrInstruction);

            // Word-aligned size in bits converted to a UDINT byte count, for example 96 becomes
            // 12.
            IConstant destinationLengthReference = m_CompilerTempIdentProvider.CreateTempConstant(optimizedSize / 8, TypeClass.UDINT);
            referencesToJumpList.Add(GetArrayLengthCheckInstruction(resolvedSymbol, destinationLengthReference, labelTypeMismatchCheckEnd));

            // Emitted without operands between the two comparisons; the second comparison is
            // reached only when the first did not jump.
            IInstructionCompilerStatement loadInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LDL);
            referencesToJumpList.Add(loadInstruction);

            // Reuses the local variable for the classic size, so the first comparison statement
            // keeps its own constant and is not changed by this assignment.
            destinationLengthReference = m_CompilerTempIdentProvider.CreateTempConstant(classicSize / 8, TypeClass.UDINT);
            referencesToJumpList.Add(GetArrayLengthCheckInstruction(resolvedSymbol, destinationLengthReference, labelTypeMismatchCheckEnd));

            return referencesToJumpList;
        }

        /// <summary>
        /// Returns null for operands that are not ISimaticStorage or have no member; otherwise the
        /// member's MemoryLayout.Member, which the size helpers use directly.
        /// </summary>
        private static IMemberLayout GetMemberLayout(IOperand destinationOperand)
        {
            if (destinationOperand is ISimaticStorage simaticStorageOperand)
            {
                var member = simaticStorageOperand.GetMember();
                if (member != null)
                {
                    return member.MemoryLayout.Member;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets Array length check instruction.
        /// </summary>
        /// <param name="resolvedSymbol"></param>
        /// <param name="destinationLengthReference"></param>
        /// <param name="labelTypeMismatchCheckEnd"></param>
        /// <returns></returns>
        private IInstructionCompilerStatement GetArrayLengthCheckInstruction(ResolvedSymbolData resolvedSymbol,
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant destinationLengthReference, IReference labelTypeMismatchCheckEnd)
        {
            // The constant gets uid 0 rather than the symbol uid, matching how the other local
            // constants and labels in this class are wrapped.
            InstructionCompilerReference destinationLengthReferenceForInstruction = new InstructionCompilerReference(0, destinationLengthReference);
            IInstructionCompilerStatement boolInstructionEQ = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EQ_D_ACCU);
            // JUMPC makes the EQ_D_ACCU statement a compare-and-jump: equal granted size jumps to
            // the given label, unequal falls through to the next statement.
            boolInstructionEQ.Condition = Condition.JUMPC;
            boolInstructionEQ.Types = new[] { TypeClass.UDINT };

            // Operand order is left value, right value, jump target; the same three-operand shape
            // is used for every EQ_D_ACCU check in this class.
            boolInstructionEQ.AddReference(resolvedSymbol.GrantedSize);
            boolInstructionEQ.AddReference(destinationLengthReferenceForInstruction);
            boolInstructionEQ.AddReference(labelTypeMismatchCheckEnd);
            return boolInstructionEQ;
        }

        /// <summary>
        /// Computes a rid into ridSlotReference from the block realm value in four steps, LID, AND
        /// with 3, a 16-bit shift, then OR with 0x90000000, and then jumps to signatureCheckLabel
        /// so the DB computation that follows in the list is skipped.
        /// </summary>
        private void GenerateIQMRidCalculation(IList<IInstructionCompilerStatement> instructionCompilerStatementList,
            IReference signatureCheckLabel, int sourceUid, IReference ridSlotReference, IReference blockRealmReference)
        {
            // LID loads the UINT realm value into the UDINT rid slot, which all later steps modify
            // in place.
            IInstructionCompilerStatement lidIInstruction =
                m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LID);
            lidIInstruction.Types = new[] { TypeClass.UDINT, TypeClass.UINT };
            lidIInstruction.AddReference(ridSlotReference);
            lidIInstruction.AddReference(blockRealmReference);
            instructionCompilerStatementList.Add(lidIInstruction);

            // The mask constant 3 keeps only the two lowest bits of the slot before the shift, so
            // any higher bits of the realm value do not reach the final rid.
            var blockTypeDWReference =
                new InstructionCompilerReference(sourceUid, m_CompilerTempIdentProvider
                    .CreateTempConstant(3, TypeClass.DWORD));
            IInstructionCompilerStatement shiftBTDInstruction =
                m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AND_D_ACCU);
            shiftBTDInstruction.Types = new[] { TypeClass.DWORD };
            shiftBTDInstruction.AddReference(ridSlotReference);
            shiftBTDInstruction.AddReference(ridSlotReference);
            shiftBTDInstruction
                .AddReference(blockTypeDWReference); //We need to provide the constant hard as a reference
            instructionCompilerStatementList.Add(shiftBTDInstruction);

            // Shift count 16 applied in place to the masked slot; with a masked value of 2 and a
            // left shift this step would give 0x00020000 before the OR.
            var temporaryReferenceBlockTypeBitShiftedByThired =
                new InstructionCompilerReference(sourceUid, m_CompilerTempIdentProvider
                    .CreateTempConstant(16, TypeClass.UDINT));
            IInstructionCompilerStatement shiftDTWInstruction =
                m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SHIFT_BIT_WISE_DINT);
            shiftDTWInstruction.Types = new[] { TypeClass.DWORD, TypeClass.UDINT };
            shiftDTWInstruction.AddReference(ridSlotReference);
            shiftDTWInstruction.AddReference(ridSlotReference);
            shiftDTWInstruction.AddReference(temporaryReferenceBlockTypeBitShiftedByThired);
            instructionCompilerStatementList.Add(shiftDTWInstruction);
            // The OR with 0x90000000 sets fixed high bits; the operands are slot, constant and
            // slot again, so the result is written back into the rid slot.
            var dynamicRidConstantReference =
                new InstructionCompilerReference(sourceUid,
                    m_CompilerTempIdentProvider.CreateTempConstant(0x90000000, TypeClass.DWORD));
            IInstructionCompilerStatement orDwInstruction =
                m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OR_D_VAR);
            orDwInstruction.Types = new[] { TypeClass.DWORD };
            orDwInstruction.AddReference(ridSlotReference);
            orDwInstruction.AddReference(dynamicRidConstantReference);
            orDwInstruction.AddReference(ridSlotReference);
            instructionCompilerStatementList.Add(orDwInstruction);
            // Unconditional jump past the DB rid computation, so the IQM and DB paths both reach
            // the signature comparison with the slot filled exactly once.
            m_CommonInstructionGenerator.GenerateJMP(instructionCompilerStatementList, signatureCheckLabel);
        }

        /// <summary>
        /// Fills the rid slot from the block number with LID and then ORs in 0x92000000; it emits
        /// no jump because the signature label is placed directly after it.
        /// </summary>
        private void GenerateDBRidCalculation(
            IList<IInstructionCompilerStatement> instructionCompilerStatementList, int sourceUid,
            IReference blockNumberReference, IReference ridSlotReference)
        {
            IInstructionCompilerStatement lidIInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LID);
            lidIInstruction.Types = new[] { TypeClass.UDINT, TypeClass.UINT };
            lidIInstruction.AddReference(ridSlotReference);
            lidIInstruction.AddReference(blockNumberReference);
            instructionCompilerStatementList.Add(lidIInstruction);

            // Unlike the IQM path there is no mask or shift, so all bits of the block number take
            // part in the OR with the fixed high bits.
            var blockTypeDWReference =
                new InstructionCompilerReference(sourceUid, m_CompilerTempIdentProvider
                    .CreateTempConstant(0x92000000, TypeClass.DWORD));
            IInstructionCompilerStatement orDwInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OR_D_VAR);
            orDwInstruction.Types = new[] { TypeClass.DWORD };
            orDwInstruction.AddReference(ridSlotReference);
            orDwInstruction.AddReference(blockTypeDWReference);
            orDwInstruction.AddReference(ridSlotReference);
            instructionCompilerStatementList.Add(orDwInstruction);
        }

        /// <summary>
        /// Compares the computed rid against the resolved signature: on equality control jumps to a
        /// local label; otherwise the destination pointer is loaded, DbSignatureMismatch is written
        /// into the result and control jumps to labelEnd.
        /// </summary>
        private void GenerateSignatureMismatchErrorCheck(
            IList<IInstructionCompilerStatement> instructionCompilerStatementList, ResolvedSymbolData resolvedSymbol,
            IReference ridSlotReference, IReference pointerToDestination, IReference resultReference, IReference labelEnd)
        {
            //Compare Rid Slot reference with signature
            var resolvedSymbolDbNrRedReference = m_CompilerTempIdentProvider.GetNativeRef(resolvedSymbol.UId, TypeClass.LINT);
            // BOOLEAN_TO_DWORD takes the LINT native reference of the symbol as first operand and
            // the rid slot as second, producing the value that the LWORD comparison below tests
            // against the signature.
            var compareRidSlotReference = m_PlusStatementsGenerator
                .CreateInstructionCompilerStatement(PlusOperator.BOOLEAN_TO_DWORD);
            compareRidSlotReference.AddReference(resolvedSymbolDbNrRedReference);
            compareRidSlotReference.AddReference(ridSlotReference);
            instructionCompilerStatementList.Add(compareRidSlotReference);

            // Local pass label placed after the error path; the comparison jumps here when the
            // signature matches.
            IReference labelToJumpOnRidSlotReferenceEqual = new InstructionCompilerReference(0, m_CompilerTempIdentProvider.CreateTempLabel()) as IReference;
            IInstructionCompilerStatement compareSignatureAndRidSlotReference =
                m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EQ_D_ACCU);

            compareSignatureAndRidSlotReference.Condition = Condition.JUMPC;
            compareSignatureAndRidSlotReference.Types = new[] { TypeClass.LWORD };
            compareSignatureAndRidSlotReference.AddReference(resolvedSymbolDbNrRedReference);
            compareSignatureAndRidSlotReference.AddReference(resolvedSymbol.Signature);
            compareSignatureAndRidSlotReference.AddReference(labelToJumpOnRidSlotReferenceEqual);
            instructionCompilerStatementList.Add(compareSignatureAndRidSlotReference);

            // LDP with pointerToDestination is emitted only on the mismatch path, before the error
            // code is written.
            IInstructionCompilerStatement loadInstructionPointerToDestination =
               m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LDP);
            loadInstructionPointerToDestination.AddReference(pointerToDestination);
            instructionCompilerStatementList.Add(loadInstructionPointerToDestination);
            // Unconditional write; it is reached only when the comparison did not jump, so no
            // condition flag is needed.
            GenerateInstructionsOnError(instructionCompilerStatementList, resultReference, ErrorCode.DbSignatureMismatch, false, resolvedSymbol);
            m_CommonInstructionGenerator.GenerateJMP(instructionCompilerStatementList, labelEnd);
            m_CommonInstructionGenerator.GenerateLabel(instructionCompilerStatementList, labelToJumpOnRidSlotReferenceEqual);
        }

        /// <summary>
        /// Emits a range test on the block realm, a conditional jump that selects the DB rid
        /// computation, otherwise the IQM rid computation, then the shared signature comparison;
        /// both computations write into the same UDINT native reference of the symbol.
        /// </summary>
        private IList<IInstructionCompilerStatement> GenerateSignatureCheck(ResolvedSymbolData resolvedSymbol,
            IReference pointerToDestination, IReference resultReference, IReference labelEnd)
        {
            List<IInstructionCompilerStatement> signatureCheckInstructions = new List<IInstructionCompilerStatement>();
            // The LIN statement produces the condition that the following conditional jump
            // consumes, so nothing may be emitted between them.
            var loadInQuestionInstruction = GenerateLdIn(resolvedSymbol.UId, resolvedSymbol.Area);
            signatureCheckInstructions.Add(loadInQuestionInstruction);
            // Target of the conditional jump; it is placed after the IQM computation, so a taken
            // jump runs only the DB computation.
            IReference labelToJumpForDbInGlobalRealm = new InstructionCompilerReference(0, m_CompilerTempIdentProvider.CreateTempLabel()) as IReference;
            //DB-in-global & IQM, else DB
            m_CommonInstructionGenerator.GenerateJMP(signatureCheckInstructions, labelToJumpForDbInGlobalRealm, true, true);

            // One rid slot shared by both computations and by the signature comparison, which
            // reads it after either path.
            var resolvedSymbolRidReference = m_CompilerTempIdentProvider.GetNativeRef(resolvedSymbol.UId, TypeClass.UDINT); //create reference
            IReference labelToJumpSignatureCheck = new InstructionCompilerReference(0, m_CompilerTempIdentProvider.CreateTempLabel()) as IReference;
            //Calculate the rid with the source-uid to the reference just build
            GenerateIQMRidCalculation(signatureCheckInstructions, labelToJumpSignatureCheck, resolvedSymbol.UId, resolvedSymbolRidReference, resolvedSymbol.Area);

            //Insert DB label
            m_CommonInstructionGenerator.GenerateLabel(signatureCheckInstructions, labelToJumpForDbInGlobalRealm);

            //Calculate the rid with the source-uid to the reference just build
            GenerateDBRidCalculation(signatureCheckInstructions, resolvedSymbol.UId, resolvedSymbol.BlockNumber, resolvedSymbolRidReference);

            // Both the fall-through from the DB computation and the jump at the end of the IQM
            // computation arrive here.
            m_CommonInstructionGenerator.GenerateLabel(signatureCheckInstructions, labelToJumpSignatureCheck);

            // Appended last so it sees the rid slot filled by whichever computation ran.
            GenerateSignatureMismatchErrorCheck(signatureCheckInstructions, resolvedSymbol, resolvedSymbolRidReference, pointerToDestination, resultReference, labelEnd);
            return signatureCheckInstructions;
        }

        /// <summary>
        /// Creates a LIN statement of type USINT over the block realm with the BYTE bounds 128 and
        /// 131, wrapped with the symbol's source uid; the caller adds it to its list.
        /// </summary>
        private IInstructionCompilerStatement GenerateLdIn(int sourceUid, IReference blockRealmReference)
        {
            IInstructionCompilerStatement loadInQuestionInstructionResetBits = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LIN);
            loadInQuestionInstructionResetBits.Types = new[] { TypeClass.USINT };
            loadInQuestionInstructionResetBits.AddReference(new InstructionCompilerReference(sourceUid, m_CompilerTempIdentProvider.
                    CreateTempConstant(128, TypeClass.BYTE) as IIdent));
            loadInQuestionInstructionResetBits.AddReference(blockRealmReference);
            loadInQuestionInstructionResetBits.AddReference(new InstructionCompilerReference(sourceUid, m_CompilerTempIdentProvider.
                    CreateTempConstant(131, TypeClass.BYTE) as IIdent));
            return loadInQuestionInstructionResetBits;
        }

        /// <summary>
        /// Generates Type mismatch check. 
        /// </summary>
        /// <param name="pointerToDestination"></param>
        /// <param name="destinationOperand"></param>
        /// <param name="resolvedSymbol"></param>
        /// <param name="resultReference"></param>
        /// <param name="labelEnd"></param>
        /// <returns></returns>
        private IList<IInstructionCompilerStatement> GenerateTypeMismatchCheck(
            IReference pointerToDestination, IOperand destinationOperand, ResolvedSymbolData resolvedSymbol,
            IReference resultReference, IReference labelEnd)
        {
            // Both branches fill the statement list and choose the constant that typeReference is
            // finally compared with.
            IList<IInstructionCompilerStatement> instructionCompilerStatementList;
            IConstant typeRidConstant;
            IReference typeReference = m_CompilerTempIdentProvider.GetNativeRef(resolvedSymbol.UId, TypeClass.UDINT);
            // STRING and WSTRING destinations use the masked XOR comparison; every other
            // destination type, not only bool types, goes through the bool handling path.
            if (destinationOperand.Type.TypeClass == TypeClass.STRING || destinationOperand.Type.TypeClass == TypeClass.WSTRING)
            {
                instructionCompilerStatementList = GenerateCheckForHandlingStringAndWStringType(resolvedSymbol, typeReference, destinationOperand);
                // Comparing with 0 works because the string path leaves in typeReference only the
                // masked bits that differ between source and destination rids.
                typeRidConstant = m_CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.DWORD);
            }
            else //BBool and Array of BBool
            {
                // For non-string types the source data type, possibly replaced by the bool rid, is
                // compared directly with the destination Rid.
                instructionCompilerStatementList = GenerateCheckForHandlingBBoolType(resolvedSymbol, typeReference, destinationOperand.Type);
                typeRidConstant = m_CompilerTempIdentProvider.CreateTempConstant((ulong)destinationOperand.Type.Rid, TypeClass.DWORD);
            }
            //Check for type-mismatch
            InstructionCompilerReference typeCheckReference = new InstructionCompilerReference(0, typeRidConstant);
            // Pass label for the type check; equality jumps here and skips the error write and the
            // jump to labelEnd.
            IReference labelMismatchCheckEnd = new InstructionCompilerReference(0, m_CompilerTempIdentProvider.CreateTempLabel()) as IReference;
            // A DWORD compare-and-jump of typeReference against the chosen constant; a mismatch
            // falls through to the TypeMismatchForCopy write.
            IInstructionCompilerStatement typeMismatchCheckInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EQ_D_ACCU);
            typeMismatchCheckInstruction.Condition = Condition.JUMPC;
            typeMismatchCheckInstruction.Types = new[] { TypeClass.DWORD };
            typeMismatchCheckInstruction.AddReference(typeReference);
            typeMismatchCheckInstruction.AddReference(typeCheckReference);
            typeMismatchCheckInstruction.AddReference(labelMismatchCheckEnd);
            instructionCompilerStatementList.Add(typeMismatchCheckInstruction);
            // Unconditional because it is reached only when the comparison above did not jump.
            GenerateInstructionsOnError(instructionCompilerStatementList, resultReference, ErrorCode.TypeMismatchForCopy, false);
            m_CommonInstructionGenerator.GenerateJMP(instructionCompilerStatementList, labelEnd);
            m_CommonInstructionGenerator.GenerateLabel(instructionCompilerStatementList, labelMismatchCheckEnd);
            return instructionCompilerStatementList;
        }

        /// <summary>
        /// Generates type mismatch check for STRING/WSTRING type.
        /// </summary>
        /// <param name="resolvedSymbol"></param>
        /// <param name="typeReference"></param>
        /// <param name="destinationOperand"></param>
        /// <returns></returns>
        private IList<IInstructionCompilerStatement> GenerateCheckForHandlingStringAndWStringType(ResolvedSymbolData resolvedSymbol,
            IReference typeReference, IOperand destinationOperand)
        {
            // Produces typeReference equal to (source DataType XOR destination Rid) AND
            // 0xFFFF0000, so only the upper 16 bits decide equality; for example source 0x00AB0020
            // and destination 0x00AB0010 give 0x00000030, which the mask turns into 0 and the
            // later test accepts.
            List<IInstructionCompilerStatement> instructionCompilerStatementList = new List<IInstructionCompilerStatement>();

            // L    type rid of destination           
            // L    type rid of source           
            // L    mask word to check if the destination and source map to the same type              
            // XOD  we check the given datatype with the datatype of resolvedSymbol and clear bits which are equal
            IInstructionCompilerStatement xorTypeInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
            xorTypeInstruction.Types = new[] { TypeClass.DWORD };
            xorTypeInstruction.AddReference(typeReference);
            xorTypeInstruction.AddReference(resolvedSymbol.DataType);
            instructionCompilerStatementList.Add(xorTypeInstruction);

            // The destination rid is fixed at compile time as a DWORD constant, while the source
            // DataType is only known at runtime.
            var typeDestinationConstant = m_CompilerTempIdentProvider.CreateTempConstant((ulong)destinationOperand.Type.Rid, TypeClass.DWORD);
            InstructionCompilerReference typeDestinationReference = new InstructionCompilerReference(0, typeDestinationConstant);

            IInstructionCompilerStatement andDTypeInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.XOR_D_ACCU);
            andDTypeInstruction.Types = new[] { TypeClass.DWORD };
            andDTypeInstruction.AddReference(typeReference);
            andDTypeInstruction.AddReference(typeReference);
            andDTypeInstruction.AddReference(typeDestinationReference);
            instructionCompilerStatementList.Add(andDTypeInstruction);

            // The mask clears the low 16 bits after the XOR, so differences only in those bits
            // never cause a type mismatch.
            typeDestinationConstant = m_CompilerTempIdentProvider.CreateTempConstant(0xFFFF0000, TypeClass.DWORD);
            typeDestinationReference = new InstructionCompilerReference(0, typeDestinationConstant);

            IInstructionCompilerStatement andDTypeForSizeInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AND_D_ACCU);
            andDTypeForSizeInstruction.Types = new[] { TypeClass.DWORD };
            andDTypeForSizeInstruction.AddReference(typeReference);
            andDTypeForSizeInstruction.AddReference(typeReference);
            andDTypeForSizeInstruction.AddReference(typeDestinationReference);
            instructionCompilerStatementList.Add(andDTypeForSizeInstruction);

            return instructionCompilerStatementList;
        }

        /// <summary>
        /// Generates type mismatch check for BOOL type and Array of BOOL type.
        /// </summary>
        /// <param name="resolvedSymbol"></param>
        /// <param name="typeReference"></param>
        /// <param name="destinationSplSwType"></param>
        /// <returns></returns>
        private IList<IInstructionCompilerStatement> GenerateCheckForHandlingBBoolType(ResolvedSymbolData resolvedSymbol, 
            IReference typeReference, ISplSwType destinationSplSwType)
        {
            // Loads the source DataType into typeReference, tests it with OR_ACCU_CASTED against
            // the runtime rid constant, and on a set condition overwrites typeReference with the
            // plain rid constant, so the later comparison with the destination Rid sees the
            // replaced value.
            List<IInstructionCompilerStatement> instructionCompilerStatementList = new List<IInstructionCompilerStatement>();

            IInstructionCompilerStatement xorTypeInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
            xorTypeInstruction.Types = new[] { TypeClass.DWORD };
            xorTypeInstruction.AddReference(typeReference);
            xorTypeInstruction.AddReference(resolvedSymbol.DataType);
            instructionCompilerStatementList.Add(xorTypeInstruction);

            InstructionCompilerReference bBoolConstant;
            InstructionCompilerReference boolConstant;
            // Only the ARRAY type class selects the array constants; any other class, including
            // non-bool types, uses the scalar pair.
            if (destinationSplSwType.TypeClass == TypeClass.ARRAY)
            {
                bBoolConstant = new InstructionCompilerReference(resolvedSymbol.UId,
                   m_CompilerTempIdentProvider.CreateTempConstant(c_ArrayBBoolRuntimeRid, TypeClass.DWORD));

                boolConstant = new InstructionCompilerReference(resolvedSymbol.UId,
                    m_CompilerTempIdentProvider.CreateTempConstant(c_ArrayBoolRid, TypeClass.DWORD));
            }
            else
            {
                bBoolConstant = new InstructionCompilerReference(resolvedSymbol.UId,
                  m_CompilerTempIdentProvider.CreateTempConstant(c_BBoolRuntimeRid, TypeClass.DWORD));

                boolConstant = new InstructionCompilerReference(resolvedSymbol.UId,
                    m_CompilerTempIdentProvider.CreateTempConstant(c_BoolRid, TypeClass.DWORD));
            }
            // The JUMPC condition lets this statement set the flag that the conditional assign
            // below consumes, so the two must stay adjacent.
            IInstructionCompilerStatement orTypedMaskingDwInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OR_ACCU_CASTED);
            orTypedMaskingDwInstruction.Condition = Condition.JUMPC;
            orTypedMaskingDwInstruction.Types = new[] { TypeClass.DWORD };
            orTypedMaskingDwInstruction.AddReference(typeReference);
            orTypedMaskingDwInstruction.AddReference(bBoolConstant);
            instructionCompilerStatementList.Add(orTypedMaskingDwInstruction);

            // Cond makes this assignment run only when the previous test set the flag; when it is
            // clear, typeReference keeps the source DataType.
            IInstructionCompilerStatement andTypedMaskingDwInstruction = m_PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGN);
            andTypedMaskingDwInstruction.Cond = true;
            andTypedMaskingDwInstruction.Types = new[] { TypeClass.DWORD };
            andTypedMaskingDwInstruction.AddReference(typeReference);
            andTypedMaskingDwInstruction.AddReference(boolConstant);
            instructionCompilerStatementList.Add(andTypedMaskingDwInstruction);

            return instructionCompilerStatementList;
        }

        /// <summary>
        /// Returns the SubType type class for IAbsoluteGlobalAccessInternal operands and otherwise
        /// the member's OperandType; the else branch reads member.TypeData without a null test, so
        /// it needs an operand whose GetMember returns a member.
        /// </summary>
        private TypeClass GetArraySubType(ISimaticStorage simaticStorageOperand)
        {
            if (simaticStorageOperand is IAbsoluteGlobalAccessInternal absoluteGlobalAccessInternal)
            {
                return absoluteGlobalAccessInternal.SubType.TypeClass;
            }
            else
            {
                var member = simaticStorageOperand.GetMember();

                ITypeData memberTypeData = member.TypeData;
                return memberTypeData.OperandType;
            }
        }
    }
}
